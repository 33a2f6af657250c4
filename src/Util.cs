using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public static class Util
{
	public static readonly WaitForEndOfFrame WaitForEndOfFrame = new WaitForEndOfFrame();

	/// <summary>
	/// Sets the trigger (after delay seconds when delay is above 0), calls startCallback once the
	/// animator is in the named state and endCallback once that state has played through.
	/// </summary>
	public static Coroutine SetAnimatorTriggerWithCallbacks(MonoBehaviour owner, Animator animator, string trigger, string state, Action startCallback, Action endCallback, float delay = 0)
	{
		return owner.StartCoroutine(TriggerWithCallbacks(animator, trigger, state, startCallback, endCallback, delay));
	}

	public static IEnumerator SetAnimatorTriggerWithCallbacks_Coro(Animator animator, string trigger, string state, Action startCallback, Action endCallback)
	{
		return TriggerWithCallbacks(animator, trigger, state, startCallback, endCallback, 0);
	}

	static IEnumerator TriggerWithCallbacks(Animator animator, string trigger, string state, Action startCallback, Action endCallback, float delay)
	{
		if (delay > 0)
			yield return new WaitForSeconds(delay);

		animator.SetTrigger(trigger);
		// The animator takes the trigger on its next update.
		yield return null;

		while (!animator.GetCurrentAnimatorStateInfo(0).IsName(state))
			yield return null;

		if (startCallback != null) startCallback();

		while (animator.GetCurrentAnimatorStateInfo(0).IsName(state) && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
			yield return null;

		if (endCallback != null) endCallback();
	}

	public static T RandomElement<T>(T[] array)
	{
		return array[Random.Range(0, array.Length)];
	}

	/// <summary>
	/// The first T on the transform or its parents that is an active and enabled behaviour, or a
	/// component that cannot be disabled.
	/// </summary>
	public static T GetEnabledComponentInParent<T>(this Transform transform) where T : Component
	{
		for (var t = transform; t != null; t = t.parent)
		{
			foreach (var component in t.GetComponents<T>())
			{
				var behaviour = component as Behaviour;
				if (behaviour == null || behaviour.isActiveAndEnabled)
					return component;
			}
		}
		return null;
	}

	/// <summary>Time into the current state of layer 0, in seconds.</summary>
	public static float GetTime(this Animator animator)
	{
		var info = animator.GetCurrentAnimatorStateInfo(0);
		return info.normalizedTime * info.length;
	}

	/// <summary>Replays the current state of layer 0 from the given time in seconds.</summary>
	public static void SetTime(this Animator animator, float time)
	{
		var info = animator.GetCurrentAnimatorStateInfo(0);
		animator.Play(info.shortNameHash, 0, info.length > 0 ? time / info.length : 0);
	}
}
