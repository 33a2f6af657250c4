using UnityEngine;

/// <summary>
/// A button of the parable ending's panel: pressed once per wave, it tells its panel controller.
/// </summary>
public class StanleyButton : NukeObject
{
	internal StanleyPanelController controller;

	public bool IsPressed { get; private set; }

	public override bool CanUse(UseContext context)
	{
		return !IsPressed;
	}

	public override void Use(UseContext context)
	{
		IsPressed = true;
		var animator = GetComponentInChildren<Animator>();
		if (animator) animator.SetTrigger("Press");
		var source = GetComponentInChildren<AudioSource>();
		if (source) source.Play();
		Game.instance.OnButtonPress();
		if (controller) controller.OnButtonPressed(this);
	}

	internal void ResetButton()
	{
		IsPressed = false;
	}

	public override bool OnRestartScene()
	{
		IsPressed = false;
		return false;
	}
}
