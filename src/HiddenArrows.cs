using System;
using UnityEngine;

/// <summary>
/// Arrows shown after the first red press, pointing at hidden buttons; each lights when pressed, and pressing them
/// all tells the game. A restart puts them out.
/// </summary>
public class HiddenArrows : Widget
{
	[SerializeField] private Collider[] buttons;
	/// <summary>
	/// One light per button, in the same order, shown once that button is pressed.
	/// </summary>
	[SerializeField] private Renderer[] buttonLights;

	private bool[] pressed;

	protected override void Start()
	{
		base.Start();
		pressed = new bool[buttons.Length];
		ClearButtons();
	}

	public override bool CanUse(UseContext context)
	{
		int button = Array.IndexOf(buttons, context.hitCollider);
		return button >= 0 && !pressed[button];
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return false;
	}

	public override void Use(UseContext context)
	{
		int button = Array.IndexOf(buttons, context.hitCollider);
		if (button < 0 || pressed[button])
			return;

		SetPressed(button, true);
		PlayActivateSound();
		Game.instance.OnButtonPress();

		if (Array.TrueForAll(pressed, p => p))
			Game.instance.OnAllHiddenButtonsPressed();
	}

	private void SetPressed(int index, bool isPressed)
	{
		pressed[index] = isPressed;
		if (buttonLights != null && index < buttonLights.Length)
			buttonLights[index].enabled = isPressed;
	}

	private void ClearButtons()
	{
		for (int i = 0; i < pressed.Length; i++)
		{
			SetPressed(i, false);
		}
	}

	protected override void OnRestartBegin()
	{
		if (pressed != null)
			ClearButtons();
	}
}
