using System;
using System.Collections;
using UnityEngine;

public class TimeMachineKeypad : Widget
{
	private static readonly string[] values = { "0", "1" };

	/// <summary>
	/// One collider per key, in the order 0 (back in time), 1 (forwards in time).
	/// </summary>
	[SerializeField] private Collider[] keys;
	[SerializeField] private AudioClip timeTravelClip;

	public override bool CanUse(UseContext context)
	{
		return Array.IndexOf(keys, context.hitCollider) >= 0;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return false;
	}

	public override void Use(UseContext context)
	{
		int key = Array.IndexOf(keys, context.hitCollider);
		if (key < 0)
			return;

		DefaultUseEffects();
		Game.instance.OnButtonPress();
		Game.instance.OnScreenInput(Game.ScreenInputMode.TimeMachine, values[key]);
	}

	/// <summary>
	/// Plays the machine's forwards animation and ends when it has played through.
	/// </summary>
	public IEnumerator DoForwardsTimeAnimation()
	{
		return DoTimeAnimation("Time Forwards", "Time_Forwards");
	}

	public IEnumerator DoBackwardsTimeAnimation()
	{
		return DoTimeAnimation("Time Backwards", "Time_Backwards");
	}

	private IEnumerator DoTimeAnimation(string trigger, string state)
	{
		if (timeTravelClip)
			AudioSource.PlayClipAtPoint(timeTravelClip, transform.position);
		// Anything still running on this animator (the key press) is stopped first.
		Game.instance.StopAnimatorCoroutine(animator);
		yield return Util.SetAnimatorTriggerWithCallbacks_Coro(animator, trigger, state, null, null);
	}
}
