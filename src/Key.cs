using UnityEngine;

/// <summary>
/// The key from the word wheel. Used on the wheel that holds it, it goes back; on a slot for it, it
/// is put there; on anything else that accepts it (a keyhole), it turns there and the target is
/// used with the key in hand.
/// </summary>
public class Key : Tool
{
	[SerializeField] private string turnTrigger = "Turn";

	public override bool CanBeUsedOnTarget(UseContext useContext)
	{
		return true;
	}

	public override void UseOnTarget(UseContext context)
	{
		if (context.target is WordWheelWidget) {
			PutDown();
			return;
		}
		if (IsMySlot(context.target)) {
			PutDown(context);
			return;
		}

		var hit = context.pointer.RaycastHit;
		UseOnPoint(hit.point, hit.normal, turnTrigger, () => context.target.Use(context), true);
	}
}
