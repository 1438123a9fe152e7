/*
 * Draws on-screen move, fire and music buttons and turns touches on them into events. DoGuiUpdate,
 * run in a GUI pass, computes the rectangles, draws them and stores them in fields. DoUpdate then
 * tests each touch against those stored rectangles, so the buttons only respond after DoGuiUpdate
 * has run. A touch that begins on a button raises its event at once. A stationary touch builds up
 * hold time and, after 0.15 s, repeats the event through DelayExecutor about every 0.07 s.
 */
using UnityEngine;
using System;
using Assets.Scripts.Extensions;
using Helpers;

// Handles touch buttons
public class TouchControls : MonoBehaviour {
    const float holdTimeBeforeRepeat = 0.15f; // required hold time before repeat actions start
    const float repeatTimeDelay = 0.07f; // delay between while moving and fire clicks

    public Texture2D MoveTexture;
    public Texture2D FireTexture;
    public Texture2D MusicOnTexture;
    public Texture2D MusicOffTexture;
	/// <summary>
	/// Button rectangles in GUI coordinates, with the origin at the top-left, rewritten by each
	/// DoGuiUpdate and read by DoUpdate.
	/// </summary>
	Rect fireButton;
	Rect leftButton;
	Rect rightButton;
    Rect musicOnOffButton;
    /// <summary>
    /// Seconds a stationary touch has stayed on the fire button; reset to 0 when a touch begins on
    /// it, and not increased once the repeat threshold is reached.
    /// </summary>
    float holdTimeFireCumulative;
    /// <summary>
    /// Shared by the left and right buttons, so a new touch on either one restarts the hold for
    /// both.
    /// </summary>
    float holdTimeMoveCumulative;
    public event Action MoveRight;
	public event Action MoveLeft;
	public event Action Fire;
    public event Action MusicOnOff;
	
    /// <summary>
    /// Checks touches against the buttons and calls corresponding events
    /// </summary>
    public void DoUpdate()
	{
        if (Input.touches.Length > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                var t = Input.GetTouch(i);

                if (t.phase == TouchPhase.Began)
                {
                    // Touch positions are converted with InvertY before testing against GUI-space
                    // rectangles. The checks are separate ifs, so one touch inside several
                    // rectangles raises each matching event.
                    if (fireButton.Contains(t.position.InvertY()))
                    {
                        holdTimeFireCumulative = 0;
                        RaiseEvent(Fire);
                    }

                    if (leftButton.Contains(t.position.InvertY()))
                    {
                        holdTimeMoveCumulative = 0;
                        RaiseEvent(MoveLeft);
                    }

                    if (rightButton.Contains(t.position.InvertY()))
                    {
                        holdTimeMoveCumulative = 0;
                        RaiseEvent(MoveRight);
                    }

                    if (musicOnOffButton.Contains(t.position.InvertY()))
                    {
                        RaiseEvent(MusicOnOff);
                    }
                }
                else if (t.phase == TouchPhase.Stationary)
                {
                    // Until the hold reaches 0.15 s only time is added. After that the counter
                    // stays put, and DelayExecutor paces the repeats.
                    if (fireButton.Contains(t.position.InvertY()))
				    {
                        if (holdTimeFireCumulative >= holdTimeBeforeRepeat)
                        {
                            // Each call builds a new delegate, but delegates with the same method
                            // and target compare equal, so DelayExecutor finds the same entry
                            // every frame. The first call for a new entry runs at once. After
                            // that, at 0.02 s per frame, four frames add up to 0.08 and the fifth
                            // raises Fire. Entries are never removed, so leftover time carries
                            // into later holds.
                            DelayExecutor.Execute(() =>
                                {
                                    RaiseEvent(Fire);
                                }, repeatTimeDelay, Time.deltaTime);
                        }
                        else
                        {
                            holdTimeFireCumulative += Time.deltaTime;
                        }
				    }

                    // Left and right both add to the same counter, so two stationary touches on
                    // them add time twice per frame.
                    if (leftButton.Contains(t.position.InvertY()))
				    {
                        if (holdTimeMoveCumulative >= holdTimeBeforeRepeat)
                        {
                            DelayExecutor.Execute(() =>
                            {
                                RaiseEvent(MoveLeft);
                            }, repeatTimeDelay, Time.deltaTime);
                        }
                        else
                        {
                            holdTimeMoveCumulative += Time.deltaTime;
                        }
                    }

                    if (rightButton.Contains(t.position.InvertY()))
                    {
                        if (holdTimeMoveCumulative >= holdTimeBeforeRepeat)
                        {
                            DelayExecutor.Execute(() =>
                            {
                                RaiseEvent(MoveRight);
                            }, repeatTimeDelay, Time.deltaTime);
                        }
                        else
                        {
                            holdTimeMoveCumulative += Time.deltaTime;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles controls logic and draws 
    /// </summary>
    /// <param name="blockWidth">Width of the block.</param>
	/// <param name="controlsWidth">Controls width.</param>
	/// <param name="controlsHeight">Controls height.</param>
	/// <param name="infoWidth">Info pane width.</param> 
	/// <param name="infoHeight">Info pane height.</param>
    public void DoGuiUpdate(float blockWidth, float controlsWidth, float controlsHeight, float infoWidth, float infoHeight, bool isMusicOn)
    {
		// Each move button is 30% of the screen wide; left covers the first 30% and right the
		// next.
		float moveButtonWidth = Screen.width * 0.3f;
		float moveButtonHorizontalCenter = moveButtonWidth/2;
        float buttonVerticalCenter = controlsHeight / 2;
		float blockOffset = blockWidth/2;

        // The fire button is a square three blocks wide, 25 px from the right edge and centred
        // vertically in the bottom strip. For example, on an 800x600 screen with blockWidth 20 and
        // controlsHeight 200, it is at x 715, y 470, size 60.
        float fireButtonSize = blockWidth * 3;
        int controlsNormalizeHorizontal = 25;
        // horizontal distance from right edge
        fireButton = new Rect(Screen.width - fireButtonSize - controlsNormalizeHorizontal, Screen.height - buttonVerticalCenter - fireButtonSize / 2, fireButtonSize, fireButtonSize);
        GUI.DrawTexture(fireButton, FireTexture);

        // These calls also store leftButton and rightButton, which DoUpdate hit-tests.
        DrawLeftButton(blockWidth, controlsHeight, moveButtonWidth, moveButtonHorizontalCenter, buttonVerticalCenter, blockOffset);
        DrawRightButton(blockWidth, controlsHeight, moveButtonWidth, moveButtonHorizontalCenter, buttonVerticalCenter, blockOffset);

		// drawing music on off button
        float musicOnOffButtonSize = Mathf.Min(infoWidth, infoHeight*.1f);
        // The music button is centred in the info pane at the right edge. Its size is the smaller
        // of infoWidth and a tenth of infoHeight, and it sits that size plus a tenth of infoHeight
        // above the controls strip.
        float musicOnOffButtonLeft = Screen.width - infoWidth/2 - musicOnOffButtonSize/2;
        float musicOnOffButtonTop = Screen.height -  controlsHeight - (musicOnOffButtonSize) - infoHeight * .1f;
        musicOnOffButton = new Rect(musicOnOffButtonLeft, musicOnOffButtonTop, musicOnOffButtonSize, musicOnOffButtonSize);
        GUI.DrawTexture(musicOnOffButton, isMusicOn ? MusicOnTexture : MusicOffTexture);
    }

    private void DrawLeftButton(float blockWidth, float controlsHeight, float moveButtonWidth, float moveButtonHorizontalCenter, float buttonVerticalCenter, float blockOffset)
    {
        // The hit area is the whole bottom-left strip, not just the drawn arrow.
        leftButton = new Rect(0, Screen.height - controlsHeight, moveButtonWidth, controlsHeight);
        // Inside the group, the arrow rectangles are relative to the button's top-left corner.
        GUI.BeginGroup(leftButton);

        // Three blocks form a left-pointing arrow: a tip block left of centre, with one block
        // above and one below just right of it.
        GUI.DrawTexture(new Rect(moveButtonHorizontalCenter - blockWidth, buttonVerticalCenter - blockOffset, blockWidth, blockWidth), MoveTexture);
        GUI.DrawTexture(new Rect(moveButtonHorizontalCenter, buttonVerticalCenter - blockOffset - blockWidth, blockWidth, blockWidth), MoveTexture);
        GUI.DrawTexture(new Rect(moveButtonHorizontalCenter, buttonVerticalCenter + blockOffset, blockWidth, blockWidth), MoveTexture);

        GUI.EndGroup();
    }

    private void DrawRightButton(float blockWidth, float controlsHeight, float moveButtonWidth, float moveButtonHorizontalCenter, float buttonVerticalCenter, float blockOffset)
    {
        rightButton = new Rect(0 + moveButtonWidth, Screen.height - controlsHeight, moveButtonWidth, controlsHeight);
        GUI.BeginGroup(rightButton);
        // The same arrow mirrored: the tip block sits right of centre, and the other two sit a
        // block to its left.
        GUI.DrawTexture(new Rect(moveButtonHorizontalCenter, buttonVerticalCenter - blockOffset, blockWidth, blockWidth), MoveTexture);
        GUI.DrawTexture(new Rect(moveButtonHorizontalCenter - blockWidth, buttonVerticalCenter - blockOffset - blockWidth, blockWidth, blockWidth), MoveTexture);
        GUI.DrawTexture(new Rect(moveButtonHorizontalCenter - blockWidth, buttonVerticalCenter + blockOffset, blockWidth, blockWidth), MoveTexture);
        GUI.EndGroup();
    }

    /// <summary>
    /// Skips events that have no subscribers.
    /// </summary>
    void RaiseEvent(Action @event)
	{
		if(@event != null)
		{
			@event();
		}
	}
}
