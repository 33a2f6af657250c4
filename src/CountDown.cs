/*
 * A widget that plays a countdown animation and exposes its progress as Idle, CountingDown and
 * Complete. DoCountDownAnimation is a coroutine: it reveals the widget, marks CountingDown, fires
 * the Activate trigger and waits through the Util coroutine, whose completion callback sets
 * Complete. Restart puts the animator back in the bind pose at time 0 and returns to Idle.
 */
using System.Collections;
using UnityEngine;

public class CountDown : Widget
{
    public CountdownState CurrentState { get; private set; }

    public override bool CanUse(UseContext context) {
        return false;
    }

    public override bool CanBeUsedByHeld(UseContext useContext) {
        return false;
    }

    public override bool OnRestartScene() {
        CurrentState = CountdownState.Idle;
        animator.Play("Bind Pose");
        animator.SetTime(0);
        // Clearing the trigger stops an unconsumed Activate from replaying the countdown after a
        // restart.
        animator.ResetTrigger("Activate");
        SimpleRestart();
        return false;
    }

    public override void Reveal() {
        SimpleReveal();
    }

    public IEnumerator DoCountDownAnimation()
    {
        Reveal();
        CurrentState = CountdownState.CountingDown;
        yield return Util.SetAnimatorTriggerWithCallbacks_Coro(animator, "Activate", "Activate", null, () =>
        {
            CurrentState = CountdownState.Complete;
        });
    }
    
    
    public enum CountdownState
    {
        Idle,
        CountingDown,
        Complete,
    }
}
