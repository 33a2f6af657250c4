using System;
using UnityEngine;

/// <summary>
/// A panel whose keys each send their value to the screen's code input; the key pressed is told
/// apart by the collider hit.
/// </summary>
public abstract class ScreenInputPanel : Widget
{
	/// <summary>
	/// One collider per key, in the order of Values.
	/// </summary>
	[SerializeField] protected Collider[] keys;

	protected abstract Game.ScreenInputMode InputMode { get; }

	protected abstract string[] Values { get; }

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

		PlayKeyEffects(key);
		Game.instance.OnButtonPress();
		Game.instance.OnScreenInput(InputMode, Values[key]);
	}

	protected virtual void PlayKeyEffects(int key)
	{
		DefaultUseEffects();
	}
}
