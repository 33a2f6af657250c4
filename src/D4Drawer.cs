using UnityEngine;

/// <summary>
/// The drawer holding the diamond; the 7x7 keypad's diamond pattern opens it (Game.On7x7Diamond).
/// </summary>
public class D4Drawer : Widget
{
	public bool IsOpened { get; private set; }

	public override bool CanUse(UseContext context)
	{
		return false;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return false;
	}

	public void Open()
	{
		if (IsOpened)
			return;
		IsOpened = true;
		PlayActivateSound();
		if (animator)
			TriggerAnimation("Open", "Open", null, RevealDiamond);
		else
			RevealDiamond();
	}

	private void RevealDiamond()
	{
		Game.instance.diamondWidget.Reveal();
	}

	protected override void OnRestartBegin()
	{
		IsOpened = false;
	}
}
