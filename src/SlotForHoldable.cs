using System;
using UnityEngine;

/// <summary>
/// A place a holdable is put down on. It takes held items of the type named by holdableType (a
/// class name such as "Receiver"); the item goes to GetSlotPosition.
/// </summary>
public class SlotForHoldable : TargetForHoldable
{
	[SerializeField] private string holdableType;

	public virtual Type GetOverrideType()
	{
		return string.IsNullOrEmpty(holdableType) ? null : Type.GetType(holdableType);
	}

	public virtual Transform GetSlotPosition(Holdable holdable)
	{
		return transform;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		var type = GetOverrideType();
		return useContext.held && type != null && type.IsInstanceOfType(useContext.held);
	}

	public override bool CanUse(UseContext context)
	{
		return false;
	}

	public override void Use(UseContext context)
	{
	}

	public override bool OnRestartScene()
	{
		return false;
	}
}
