using System;
using UnityEngine;

/// <summary>
/// A 7x7 grid of buttons that toggle on and off. The diamond is the twelve cells at a distance of exactly 3 from
/// the centre cell (|row - 3| + |column - 3| == 3): the outline of a diamond touching the middle of each edge.
/// When exactly those cells are on, the game is told.
/// </summary>
public class SevenBySevenKeypad : Widget
{
	private const int size = 7;

	/// <summary>
	/// The 49 button colliders, row by row from the top left.
	/// </summary>
	[SerializeField] private Collider[] buttons;
	/// <summary>
	/// The 49 button lights in the same order, shown while the button is on.
	/// </summary>
	[SerializeField] private Renderer[] lights;

	private readonly bool[] isOn = new bool[size * size];

	protected override void Start()
	{
		base.Start();
		ClearButtons();
	}

	public override bool CanUse(UseContext context)
	{
		return Array.IndexOf(buttons, context.hitCollider) >= 0;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return false;
	}

	public override void Use(UseContext context)
	{
		int button = Array.IndexOf(buttons, context.hitCollider);
		if (button < 0)
			return;

		SetButton(button, !isOn[button]);
		DefaultUseEffects();
		Game.instance.OnButtonPress();

		if (IsDiamond())
			Game.instance.On7x7Diamond();
	}

	private bool IsDiamond()
	{
		for (int i = 0; i < isOn.Length; i++)
		{
			int row = i / size, column = i % size;
			bool inDiamond = Math.Abs(row - size / 2) + Math.Abs(column - size / 2) == size / 2;
			if (isOn[i] != inDiamond)
				return false;
		}
		return true;
	}

	private void SetButton(int index, bool on)
	{
		isOn[index] = on;
		if (lights != null && index < lights.Length)
			lights[index].enabled = on;
	}

	private void ClearButtons()
	{
		for (int i = 0; i < isOn.Length; i++)
		{
			SetButton(i, false);
		}
	}

	protected override void OnRestartBegin()
	{
		ClearButtons();
	}
}
