using UnityEngine;

/// <summary>
/// Revealed by the illuminati ending; pressed once, it tells the ending. Hidden again after every
/// restart.
/// </summary>
public class IlluminatiButton : Widget
{
	private bool isPressed;

	public override bool CanUse(UseContext context)
	{
		return !isPressed;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return false;
	}

	public override void Use(UseContext context)
	{
		isPressed = true;
		DefaultUseEffects();
		Game.instance.OnButtonPress();
		var ending = Game.instance.activeEnding as IlluminatiEnding;
		if (ending) ending.OnButtonPressed();
	}

	public void Hide()
	{
		SimpleRestart();
	}

	protected override void OnRestartEnd()
	{
		isPressed = false;
	}
}
