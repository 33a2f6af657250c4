using UnityEngine;

/// <summary>
/// The drawer holding the screwdriver; once the drawer has opened, the screwdriver in it is revealed (unless something
/// revealed it already).
/// </summary>
public class ScrewdriverDrawer : Widget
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
		var tool = Game.instance.screwdriverWidget;
		if (tool.mode == WidgetMode.Unrevealed)
			tool.Reveal();
	}
}
