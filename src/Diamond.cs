/// <summary>
/// The diamond from the D4 drawer. Put into the wings panel's slot, it locks there and the panel
/// takes it.
/// </summary>
public class Diamond : Tool
{
	public SlotForHoldable wingsSlot;

	public override bool CanBeUsedOnTarget(UseContext useContext)
	{
		return useContext.target == wingsSlot || base.CanBeUsedOnTarget(useContext);
	}

	public override void UseOnTarget(UseContext context)
	{
		PutDown(context);
		if (context.target == wingsSlot) {
			mode = WidgetMode.Locked;
			Game.instance.wingsPanelWidget.InsertDiamond();
		}
	}
}
