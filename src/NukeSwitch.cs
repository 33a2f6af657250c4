/*
 * A widget used by hand, never with a held item. Using it calls the game's nuke enable, lights the
 * switch and locks it. The restart state it reports depends on that light.
 */
using UnityEngine;

public class NukeSwitch : Widget
{
	public Renderer nukeswitchLight;

	public override bool CanUse(UseContext context)
	{
		return true;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return false;
	}
	
	public override void Reveal()
	{
		base.Reveal();
		nukeswitchLight.enabled = false; // light must start turned off because of bake.
	}

	public override void Use(UseContext context)
	{
		Game.instance.OnNukeEnable();
		nukeswitchLight.enabled = true;
		mode = WidgetMode.Locked;
		DefaultUseEffects();
	}

	public override string GetRestartState()
	{
		if (nukeswitchLight.enabled) {
			// The light is only turned on by Use, so this means the switch has been pressed.
			return "Reset";
		}
		return "Reset_SwitchOff";
	}
}
