using UnityEngine;

/// <summary>
/// The 5x5 keypad, shown when the counter submits 666. It is only looked at: it cannot be used.
/// </summary>
public class FiveByFiveKeypad : Widget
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
