using System.Collections;
using UnityEngine;

public class TimeMachineKeypad : ScreenInputPanel
{
	private static readonly string[] values = { "0", "1" };

	protected override Game.ScreenInputMode InputMode { get { return Game.ScreenInputMode.TimeMachine; } }

	protected override string[] Values { get { return values; } }

	[SerializeField] private AudioClip timeTravelClip;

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
