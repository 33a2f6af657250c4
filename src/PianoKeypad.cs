using System;
using UnityEngine;

public class PianoKeypad : Widget
{
	private static readonly string[] values = { "L", "M", "R" };

	/// <summary>
	/// One collider per key, in the order left, middle, right.
	/// </summary>
	[SerializeField] private Collider[] keys;

	public override bool CanUse(UseContext context)
	{
		return Array.IndexOf(keys, context.hitCollider) >= 0;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return false;
	}

	/// <summary>
	/// With one activate clip per key, each key plays its own note; otherwise a random activate clip plays.
	/// </summary>
	public override void Use(UseContext context)
	{
		int key = Array.IndexOf(keys, context.hitCollider);
		if (key < 0)
			return;

		if (activateClips.Length == keys.Length && audioSource)
		{
			if (animator)
				TriggerAnimation(useAnimTrigger, useAnimState);
			audioSource.clip = activateClips[key];
			audioSource.Play();
		}
		else
		{
			DefaultUseEffects();
		}
		Game.instance.OnButtonPress();
		Game.instance.OnScreenInput(Game.ScreenInputMode.PianoKeypad, values[key]);
	}
}
