using UnityEngine;

public class ResetSwitch : Widget
{
	public override bool CanUse(UseContext context)
	{
		return true;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return false;
	}

	/// <summary>
	/// The context is null when the game itself throws the switch (quick reset, a failed ending).
	/// </summary>
	public override void Use(UseContext context)
	{
		DefaultUseEffects();
		Game.instance.OnRestartSwitch();
	}
}
