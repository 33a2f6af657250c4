using UnityEngine;

/// <summary>
/// The door of the hamster's cage. Using it opens it: the hamster runs, and escapes once the door is open.
/// A restart closes it and brings the hamster back.
/// </summary>
public class HamsterDoor : Widget
{
	[SerializeField] private Hamster hamster;

	private bool isOpen;

	public override bool CanUse(UseContext context)
	{
		return !isOpen;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return false;
	}

	public override void Use(UseContext context)
	{
		if (isOpen)
			return;
		isOpen = true;
		PlayActivateSound();
		hamster.Run();
		if (animator)
			TriggerAnimation("Open", "Open", null, hamster.Escape);
		else
			hamster.Escape();
	}

	protected override void OnRestartBegin()
	{
		if (!isOpen)
			return;
		isOpen = false;
		if (animator)
			animator.Play("Closed");
		hamster.StopAllCoroutines();
		hamster.Restart();
	}
}
