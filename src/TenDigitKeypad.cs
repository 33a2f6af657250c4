using System;
using UnityEngine;

public class TenDigitKeypad : Widget
{
	private static readonly string[] values = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

	/// <summary>
	/// One collider per key, in the order 0 to 9.
	/// </summary>
	[SerializeField] private Collider[] keys;
	/// <summary>
	/// The word wheels: revealed by RevealSpinners, closed again when the keypad restarts.
	/// </summary>
	[SerializeField] private WordWheelWidget[] spinners;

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
		Game.instance.OnScreenInput(Game.ScreenInputMode.TenDigit, values[key]);
	}

	public void RevealSpinners()
	{
		foreach (var spinner in spinners)
			spinner.Reveal();
	}

	protected override void OnRestartBegin()
	{
		// Each wheel waits in its own restart until the keypad closes over it.
		foreach (var spinner in spinners)
		{
			if (spinner.mode != WidgetMode.Unrevealed)
				spinner.OnKeypadClosed();
		}
	}
}
