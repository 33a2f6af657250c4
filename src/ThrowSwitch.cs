using UnityEngine;

/// <summary>
/// A lever that starts in the middle and is thrown left or right; throwing it to the side it is already on does nothing.
/// </summary>
public class ThrowSwitch : Widget
{
	[SerializeField] private Collider leftCollider;
	[SerializeField] private Collider rightCollider;

	/// <summary>
	/// -1 left, 0 middle, 1 right.
	/// </summary>
	private int position;

	public override bool CanUse(UseContext context)
	{
		return (context.hitCollider == leftCollider && position != -1) ||
			(context.hitCollider == rightCollider && position != 1);
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return false;
	}

	public override void Use(UseContext context)
	{
		if (context.hitCollider == leftCollider && position != -1)
		{
			position = -1;
			TriggerAnimation("Left", "Left");
			PlayActivateSound();
			Game.instance.OnThrowSwitchLeft();
		}
		else if (context.hitCollider == rightCollider && position != 1)
		{
			position = 1;
			TriggerAnimation("Right", "Right");
			PlayActivateSound();
			Game.instance.OnThrowSwitchRight();
		}
	}

	protected override void OnRestartBegin()
	{
		position = 0;
	}
}
