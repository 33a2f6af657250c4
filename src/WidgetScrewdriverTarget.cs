/*
 * Refuses plain use and never restarts; it accepts only a held Screwdriver, and only while
 * targetWidget is unset or still Unrevealed.
 */
using UnityEngine;

public class WidgetScrewdriverTarget : TargetForHoldable {
	[SerializeField]
	private Widget targetWidget;

	public Widget TargetWidget {
		get {
			return targetWidget;
		}
	}

	public override bool CanUse(UseContext context) {
		return false;
	}

	public override bool CanBeUsedByHeld(UseContext useContext) {
		return useContext.held is Screwdriver && (targetWidget == null || targetWidget.mode == WidgetMode.Unrevealed);
	}

	public override bool OnRestartScene() {
		return false;
	}

	public override void Use(UseContext context) {
	}
}
