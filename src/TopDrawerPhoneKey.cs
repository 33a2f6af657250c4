/*
 * Each key tells the drawer that created it which digit was pressed, then plays a short
 * press-and-release animation. It only accepts use while the player holds the receiver. Its digit
 * is read in Awake, its drawer is assigned by TopDrawer.Start, and its rest position is captured
 * in Start.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Receiver phone keys that can be pressed to set off a simple modem-based puzzle.
/// </summary>
public class TopDrawerPhoneKey : TargetForHoldable
{
    private const float BUTTON_DEPRESS_AMOUNT = 0.5f;
    private const float BUTTON_DEPRESS_DURATION = 0.15f;

    internal TopDrawer drawer;
    internal char digit;

    private Vector3 restPosition;
    private Sequence currentTween;

    private void Awake()
    {
        // Get the key digit from the name
        // Expected format: (whatever)_(key digit)
        digit = name[name.Length - 1];
    }

    private void Start()
    {
        // Tweens and scene restarts both return the key to this captured position.
        restPosition = transform.localPosition;
    }

    public override bool OnRestartScene()
    {
        if (currentTween != null)
        {
            currentTween.Kill(false);
        }
        transform.localPosition = restPosition;
        return false;
    }

    public override void Use(UseContext context)
    {
        // The drawer ignores the digit unless the phone is at dial tone or dialing, but the
        // animation and button-press callbacks below still run.
        drawer.OnPhoneKey(this);

        if (currentTween != null)
        {
            currentTween.Kill(false);
        }
        currentTween = DOTween.Sequence();

        // Killing the old sequence and snapping back to rest keeps rapid presses from starting
        // mid-travel and drifting the key downward.
        transform.localPosition = restPosition;
        currentTween.Append(transform.DOLocalMove(Vector3.down * BUTTON_DEPRESS_AMOUNT + restPosition, BUTTON_DEPRESS_DURATION));
        currentTween.Append(transform.DOLocalMove(restPosition, BUTTON_DEPRESS_DURATION));
        currentTween.OnComplete(() => { currentTween = null; });
        currentTween.Play();

        Game.instance.OnButtonPress();
        Game.instance.OnPerfectionistButtonPress();
    }

    public override bool CanUse(UseContext context)
    {
        return true;
    }

    public override bool CanBeUsedByHeld(UseContext context)
    {
        return context.held is Receiver;
    }
}
