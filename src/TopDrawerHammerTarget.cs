using UnityEngine;

/// <summary>
/// TargetForHoldable for the use of the hammer at the top drawer after the coupler is revealed.
/// </summary>
public class TopDrawerHammerTarget : TargetForHoldable
{
    /// <summary>
    /// Re-enables the target on every restart, since Use disables it; returning false leaves the
    /// rest of the restart to the base handling.
    /// </summary>
    public override bool OnRestartScene()
    {
        // Target disabled when the game initially begins
        enabled = true;
        return false;
    }

    public override void Use(UseContext context)
    {
        // Target can only be used once
        enabled = false;
    }

    public override bool CanUse(UseContext context)
    {
        return false;
    }

    /// <summary>
    /// Only a held hammer can act on this target.
    /// </summary>
    public override bool CanBeUsedByHeld(UseContext useContext)
    {
        return useContext.held is Hammer;
    }
}
