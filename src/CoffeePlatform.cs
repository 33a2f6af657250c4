/*
 * A platform that, when revealed, hides the SevenBySevenKeypad object and reveals the coffee cup.
 * Restarting resets the cup and shows the keypad again. Hide plays the restart animation with
 * callbacks in the same order as a restart: OnRestartBegin, then on completion the start mode,
 * OnRestartEnd and the toggler's OnRestartEnd. It also plays the reveal clip.
 */
using UnityEngine;

public class CoffeePlatform : Widget
{
    private GameObject sevenBySevenGO;

    protected override void Start()
    {
        // The keypad is found once here, so the reveal and restart hooks toggle that object.
        sevenBySevenGO = FindObjectOfType<SevenBySevenKeypad>().gameObject;
    }

    protected override void OnRevealBegin() {
        sevenBySevenGO.SetActive(false);
        Game.instance.coffeeCupWidget.Reveal();
    }

    protected override void OnRestartBegin() {
        Game.instance.coffeeCupWidget.OnRestartScene();
    }

    protected override void OnRestartEnd() {
        sevenBySevenGO.SetActive(true);
    }

    public override bool CanBeUsedByHeld(UseContext useContext)
    {
        return useContext.held is CoffeeCup;
    }

    public override bool CanUse(UseContext context)
    {
        return false;
    }

    public void Hide()
    {
        Util.SetAnimatorTriggerWithCallbacks(this, animator, GetRestartTrigger(), GetRestartState(), OnRestartBegin, () => {
            mode = GetStartMode();
            OnRestartEnd();
            if (toggler)
                toggler.OnRestartEnd();
        });
        audioSource.clip = revealClip;
        audioSource.Play();
    }
}
