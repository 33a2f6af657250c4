/*
 * Lets the player click the screen to pass input to the ending, but only while it is playing; held
 * items can never use it.
 */
using UnityEngine;

public class CityboomScreen : Widget
{
    private CityboomEnding ending;

    protected override void Start()
    {
        ending = FindObjectOfType<CityboomEnding>();
    }

    public override bool CanUse(UseContext context)
    {
        return ending.IsPlaying;
    }

    public override void Use(UseContext context)
    {
        ending.OnScreenClick();
    }

    public override bool CanBeUsedByHeld(UseContext useContext)
    {
        return false;
    }
}
