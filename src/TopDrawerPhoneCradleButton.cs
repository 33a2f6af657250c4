using UnityEngine;

/// <summary>
/// Phone cradle button that lets the player reset the phone dial tone.
/// </summary>
public class TopDrawerPhoneCradleButton : NukeObject
{
    [SerializeField]
    private TopDrawer drawer;

    public override bool OnRestartScene()
    {
        // Changes apply with the new drawer
        return false;
    }

    /// <summary>
    /// Starts a fresh dial tone and clears any partly dialed number.
    /// </summary>
    public override void Use(UseContext context)
    {
        drawer.ResetDialTone();
    }

    /// <summary>
    /// Usable only while the drawer is revealed and the receiver sits on the coupler.
    /// </summary>
    public override bool CanUse(UseContext context)
    {
        return drawer.IsRevealed && drawer.IsReceiverOnCoupler;
    }
}
