/*
 * Turns keyboard and axis input into game events each frame: Escape raises Exit, a positive
 * Vertical axis raises Fire, and the Horizontal axis raises MoveLeft or MoveRight. Held input
 * fires at most every 0.2 s at first, then after 0.15 s of holding repeats every 0.07 s.
 */
using UnityEngine;
using System;

// Constants for moving repeat and normal buttons clicks delays
public class InputController : MonoBehaviour {
    const float holdTimeBeforeRepeat = 0.15f; // required hold time before repeat actions start
	const float repeatTimeDelay = 0.07f; // delay between while moving and fire clicks
    const float singleClickTimeDelay = 0.2f; // delay between single clicks
	
	float fireHoldTime = 0;
    float moveHoldTime = 0;
	float repeatTimeCumulative = 0;
    float repeatMoveTimeCumulative = 0;
	float shotTimeCumulative = 0;
    float moveTimeCumulative = 0;
    bool isEscapeHolded = false;

	public event Action MoveRight;
	public event Action MoveLeft;
	public event Action Fire;
    public event Action Exit;
	
	// On hold repeat keys pressed
	void Update () {
	    // GetKeyDown is true only on the press frame, so Exit is raised once per press.
	    if(Input.GetKeyDown(KeyCode.Escape))
	    {
	        if(!isEscapeHolded)
	        {
	            RaiseEvent(Exit);
	        }
	        isEscapeHolded = true;
	    }
        else
        {
            isEscapeHolded = false;
        }

        //checking FIRE
	    float vertical = Input.GetAxisRaw("Vertical");
	    if (vertical > 0)
        {
            fireHoldTime += Time.deltaTime;
            shotTimeCumulative += Time.deltaTime;

            // repeatTimeCumulative is reset only when Fire is raised, not on release, so leftover
            // time can make the first repeat of a later hold come sooner than 0.07 s.
            if (fireHoldTime >= holdTimeBeforeRepeat)
            {
                repeatTimeCumulative += Time.deltaTime;
                if (repeatTimeCumulative >= repeatTimeDelay)
                {
                    repeatTimeCumulative = 0;
                    RaiseEvent(Fire);
                }
            }
            else
            {
                if (shotTimeCumulative >= singleClickTimeDelay)
                {
                    shotTimeCumulative = 0;
                    RaiseEvent(Fire);
                }
            }			
		}
		else
        {
            // Priming to the single-click delay makes the first frame of the next press fire at
            // once: the counter then reaches at least 0.2 while fireHoldTime is still below 0.15.
            shotTimeCumulative = singleClickTimeDelay;
			fireHoldTime = 0;
		}

        // checking move
		float moveValue = Input.GetAxisRaw("Horizontal");
		if(moveValue != 0)
        {
            moveHoldTime += Time.deltaTime;
            moveTimeCumulative += Time.deltaTime;
			
			if(moveHoldTime >= holdTimeBeforeRepeat)
			{
			    repeatMoveTimeCumulative += Time.deltaTime;
                if (repeatMoveTimeCumulative >= repeatTimeDelay)
			    {
			        repeatMoveTimeCumulative = 0;
			        // moveValue is nonzero here, so exactly one direction event is raised.
			        if (moveValue > 0)
			        {
			            RaiseEvent(MoveRight);
			        }
			        else if (moveValue < 0)
			        {
			            RaiseEvent(MoveLeft);
			        }
			    }
			}
			else
			{
				if (moveTimeCumulative >= singleClickTimeDelay)
				{
				    moveTimeCumulative = 0;
                    if (moveValue > 0)
                    {
                        RaiseEvent(MoveRight);
                    }
                    else if (moveValue < 0)
                    {
                        RaiseEvent(MoveLeft);
                    }
				}
			}
		}
		else
        {
            moveTimeCumulative = singleClickTimeDelay;
            moveHoldTime = 0;
		}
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
