using UnityEngine;

/// <summary>
/// The drawer holding the blacklight; once the drawer has opened, the blacklight in it is revealed (unless something
/// revealed it already).
/// </summary>
public class BlackLightDrawer : Widget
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
		var tool = Game.instance.blacklightWidget;
		if (tool.mode == WidgetMode.Unrevealed)
			tool.Reveal();
	}
}
