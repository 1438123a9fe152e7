using UnityEngine;

// Handles share and rate buttons
public class ShareButtonsContainer : MonoBehaviour {
    public TouchButton Google, Facebook;
    public TouchButton WindowsStore;
    TouchButton marketButton;
    public float RateButtonsMarginTop = 0.6f;
    public float RateButtonsMarginBetween = 0.1f;
	
	void Start () {
#if UNITY_ANDROID
        marketButton = Google;
#else
		marketButton = Google;
#endif
	}
	
	/// <summary>
	/// Show share and market buttons. Market button depends on the current platform.
	/// </summary>
	public void Show()
    {
        marketButton.enabled = true;
        Facebook.enabled = true;
    }
	
	/// <summary>
	/// Hides all buttons.
	/// </summary>
	public void Hide()
    {
        Google.enabled = false;
        WindowsStore.enabled = false;
        Facebook.enabled = false;
    }


	/// <summary>
	/// Handles buttons position.
	/// </summary>
	/// <param name="blockWidth">Width of the block.</param>
	/// <param name="infoWidth">Info pane width.</param>
	public void DoUpdate(float blockWidth, float infoWidth)
	{
		float buttonsHorizontalCenter = (Screen.width - infoWidth)/2;
		float buttonWidth = blockWidth * 2;
		
		float marketButtonX = buttonsHorizontalCenter - buttonWidth - Screen.width * RateButtonsMarginBetween/2;
		Rect marketButtonRect = new Rect(marketButtonX, Screen.height * RateButtonsMarginTop, buttonWidth, buttonWidth);
		marketButton.SetPosition(marketButtonRect);
		
		float facebookButtonX = buttonsHorizontalCenter + Screen.width * RateButtonsMarginBetween/2;
		Rect facebookButtonRect = new Rect(facebookButtonX, Screen.height * RateButtonsMarginTop, buttonWidth, buttonWidth);
		Facebook.SetPosition(facebookButtonRect);
	}
}
