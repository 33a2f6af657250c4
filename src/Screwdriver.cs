/*
 * Any target other than a WidgetScrewdriverTarget makes UseOnTarget fall back to PutDown. A screw
 * target passes the hit point, normal and screwTrigger to UseOnPoint, with a callback that uses
 * the target.
 */
using UnityEngine;

/// <summary>
/// Unscrews a WidgetScrewdriverTarget: its widget, while still unrevealed, is revealed.
/// </summary>
public class Screwdriver : Tool
{
	[SerializeField] private string screwTrigger = "Screw";

	public override bool CanBeUsedOnTarget(UseContext useContext)
	{
		return useContext.target is WidgetScrewdriverTarget || base.CanBeUsedOnTarget(useContext);
	}

	public override void UseOnTarget(UseContext context)
	{
		var screwTarget = context.target as WidgetScrewdriverTarget;
		if (!screwTarget) {
			PutDown(context);
			return;
		}

		var hit = context.pointer.RaycastHit;
		UseOnPoint(hit.point, hit.normal, screwTrigger, () => {
			screwTarget.Use(context);
			var widget = screwTarget.TargetWidget;
			// The mode check keeps a widget that is already revealed from being revealed again.
			if (widget && widget.mode == WidgetMode.Unrevealed) widget.Reveal();
		}, true);
	}
}
