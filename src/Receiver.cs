using UnityEngine;

/// <summary>
/// The top drawer's phone receiver: hidden until the drawer opens, dials the phone keys while
/// held, and tells the drawer when it is picked up or put down.
/// </summary>
public class Receiver : Holdable
{
	protected override WidgetMode StartMode {
		get { return WidgetMode.Unrevealed; }
	}

	public override bool CanBeUsedOnTarget(UseContext useContext)
	{
		return useContext.target is TopDrawerPhoneKey || base.CanBeUsedOnTarget(useContext);
	}

	public override void UseOnTarget(UseContext context)
	{
		if (context.target is TopDrawerPhoneKey) {
			context.target.Use(context);
		} else {
			PutDown(context);
		}
	}

	protected override void OnPickUp()
	{
		Game.instance.topDrawerWidget.OnReceiverPickUp();
	}

	protected override void OnPutDown(SlotForHoldable slot)
	{
		Game.instance.topDrawerWidget.OnReceiverPutDown(slot);
	}

	/// <summary>
	/// Once locked (on the coupler for the modem call) it cannot be picked up until a restart.
	/// </summary>
	public void Lock()
	{
		mode = WidgetMode.Locked;
	}

	public void OnDrawerClosed()
	{
		OnRestartScene();
	}
}
