/*
 * Pressing it restarts the scene, sets the Coffee ending and reports a button press to Game, in
 * that order.
 */
using UnityEngine;

public class CoffeeButton : Widget
{
    public override bool CanBeUsedByHeld(UseContext context)
    {
        return false;
    }

    public override bool CanUse(UseContext context)
    {
        return true;
    }

    public override void Use(UseContext context) {
        DefaultUseEffects();
        Game.instance.RestartScene();
        Game.instance.SetModeEnding(Ending.Coffee);
        Game.instance.OnButtonPress();
    }
}
