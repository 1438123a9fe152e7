using UnityEngine;

// Handles player field position
public class PlayerController : MonoBehaviour {
	/// <summary>
	/// Gets the current position.
	/// </summary>
	/// <value>The current position.</value>
    public int CurrentPosition { get; private set; }
	
	public FieldController Field;
	
	public void ResetPosition()
	{
		// Positions run 0 to 9. MoveLeft and MoveRight stop at those ends, and a reset starts at
		// 5.
		CurrentPosition = 5;
	}
	
	public void MoveLeft()
	{
		if(CurrentPosition > 0)
		{
			CurrentPosition --;
		}
	}
	
	public void MoveRight()
	{
		if(CurrentPosition < 9)
		{
			CurrentPosition ++;
		}
	}
	
	public void Initialize()
	{
		ResetPosition();
	}
	
	public void DoUpdate()
	{
		Field.UpdatePlayerPosition(CurrentPosition);
	}
}
