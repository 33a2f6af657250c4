using UnityEngine;

/// <summary>
/// The morse code book in the top drawer, shown when the drawer opens. It is only looked at: it cannot be used.
/// </summary>
public class MorseCodeBook : Widget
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
