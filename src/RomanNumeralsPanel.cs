using System;
using UnityEngine;

public class RomanNumeralsPanel : Widget
{
	private static readonly string[] values = { "1", "2", "3" };

	/// <summary>
	/// One collider per key, in the order I, II, III.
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

	public override void Use(UseContext context)
	{
		int key = Array.IndexOf(keys, context.hitCollider);
		if (key < 0)
			return;

		DefaultUseEffects();
		Game.instance.OnButtonPress();
		Game.instance.OnScreenInput(Game.ScreenInputMode.RomanNumeral, values[key]);
	}
}
