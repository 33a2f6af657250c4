using UnityEngine;

/// <summary>
/// The drawer holding the hammer; once the drawer has opened, the hammer in it is revealed (unless something
/// revealed it already).
/// </summary>
public class HammerDrawer : Widget
{
	public override bool CanUse(UseContext context)
	{
		return false;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return false;
	}

	protected override void OnRevealEnd()
	{
		var tool = Game.instance.hammerWidget;
		if (tool.mode == WidgetMode.Unrevealed)
			tool.Reveal();
	}
}
