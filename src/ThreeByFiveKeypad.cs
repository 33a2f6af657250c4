using UnityEngine;

/// <summary>
/// The 3x5 keypad, shown when all the hidden buttons are pressed. It is only looked at: it cannot be used.
/// </summary>
public class ThreeByFiveKeypad : Widget
{
	public override bool CanUse(UseContext context)
	{
		return false;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return false;
	}
}
