using UnityEngine;
using System;

// Button for touch screen and GUI handling
public class TouchButton : MonoBehaviour {
	public Texture2D Texture;
	
	/// <summary>
	/// Until SetPosition is called, the button is 128x128 at the top-left corner.
	/// </summary>
	Rect buttonRect = new Rect(0,0,128,128);
	
	public event Action Touched;
	
	public virtual void SetPosition(Rect newPosition)
	{
		buttonRect = newPosition;
	}
	
	void OnGUI()
	{
		// clear GUI skin to be able to work with textures
		GUI.skin.button = null;
		
		// Lower depth draws on top, so -10 keeps this button above default-depth GUI.
		GUI.depth = -10;
		if(GUI.Button(buttonRect, Texture))
		{
			RaiseEvent(Touched);
		}
    }

	void RaiseEvent(Action @event)
	{
		if(@event != null)
		{
			@event();
		}
	}
}
