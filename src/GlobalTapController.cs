/*
 * Turns a tap anywhere on screen into a one-shot flag: DoGuiUpdate, run in a GUI pass, draws a
 * transparent button over activeArea and sets the flag when clicked, and reading IsTapped returns
 * it and clears it.
 */
using UnityEngine;

public class GlobalTapController : MonoBehaviour {
    public Texture2D TransparentTexture;
    private Rect activeArea = new Rect(0,0,Screen.width, Screen.height);
    private bool isTapped;

    public bool IsTapped
    {
        get
        {
            if (isTapped)
            {
                isTapped = false;
                return true;
            }
            return false;
        }
    }

    public void Reset()
    {
        isTapped = false;
    }
    public void DoGuiUpdate()
    {
        // clear GUI skin to be able to work with textures
        GUI.skin.button = null;

        if (GUI.Button(activeArea, TransparentTexture))
        {
            isTapped = true;
        }
    }
}
