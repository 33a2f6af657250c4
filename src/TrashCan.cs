using System;
using UnityEngine;

/// <summary>
/// Slot to throw paperballs away into.
/// </summary>
public class TrashCan : SlotForHoldable
{
    private int thrownAwayIndex;

    [SerializeField]
    private Transform[] thrownAwayLocations;

    public override Type GetOverrideType()
    {
        return typeof(Paperball);
    }

    public override bool OnRestartScene()
    {
        thrownAwayIndex = 0;
        return false;
    }

    /// <summary>
    /// Each call takes the next location; with three locations, the third ball starts the LitterBug
    /// ending.
    /// </summary>
    public override Transform GetSlotPosition(Holdable holdable)
    {
        // A call after the last location has been used indexes past the array and throws.
        Transform location = thrownAwayLocations[thrownAwayIndex];

        // Advance to each consecutive position uniquely the thrown away paperballs
        thrownAwayIndex++;
        // After max # of paperballs, trigger the joke ending as the player is being a
        // iumentum fossorium
        if (thrownAwayIndex == thrownAwayLocations.Length)
        {
            Game.instance.SetModeEnding(Ending.LitterBug);
        }

        return location;
    }
}
