/*
 * Drives a clock's three hands from the system time of day, switches between running, hand-set and
 * spinning modes, and plays tick sounds. In Run mode each change of the wall-clock second kicks
 * the second hand with an elastic tween, then SetCurrentTime writes Seconds, Minutes and Hours.
 * Those setters store each hand's logical Angle and set its local rotation. Switching to Manual
 * zeroes and flings the hands and enables them for grabbing; ClockHand reports each lock back
 * through OnManualPositionLocked. TimeTravel flings the hands again once per second.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Clock : Widget
{
    /// <summary>
    /// The constants are negative so the hands turn in the negative direction about local X: 6
    /// degrees per second or minute and 30 per hour.
    /// </summary>
    private const float degPerSec = 360f / 60f * -1f;
    private const float degPerMin = 360f / 60f * -1f;
    private const float degPerHour = 360f / 12f * -1f;
    public ClockHand hourHand, minuteHand, secondHand;
    public AudioClip poltergeistLockSound;
    public AudioClip clockSmashClip;

    private float normalVolume;
    private TimeSpan now;
    private float seconds;
    private float minutes;
    private float hours;
    private ClockMode clockMode;
    private bool isFirstTick;
    
    public float Seconds
    {
        get { return seconds; }
        set
        {
            // The second hand is placed one step behind the value, so Seconds = 15 gives (15 - 1)
            // * -6 = -84 degrees; the stored Angle stays unwrapped.
            secondHand.Angle = (value - 1) * degPerSec;
            secondHand.transform.localRotation = Quaternion.Euler(MathEsc.WrapAngle360(secondHand.Angle), 0f, 0f);
            seconds = value;
        }
    }

    public float Minutes
    {
        get { return minutes; }
        set
        {
            // Minutes may carry a fraction, so 10 minutes 30 seconds arrives as 10.5 and gives
            // 10.5 * -6 = -63 degrees.
            minuteHand.Angle = value * degPerMin;
            minuteHand.transform.localRotation = Quaternion.Euler(MathEsc.WrapAngle360(value * degPerMin), 0f, 0f);
            minutes = value;
        }
    }

    public float Hours
    {
        get { return hours; }
        set
        {
            // Hours comes from TimeOfDay (0 to 23) plus a fraction, so 15:30 gives 15.5 * -30 =
            // -465, passed through MathEsc.WrapAngle360 only for the rotation.
            hourHand.Angle = value * degPerHour;
            hourHand.transform.localRotation = Quaternion.Euler(MathEsc.WrapAngle360(value * degPerHour), 0f, 0f);
            hours = value;
        }
    }

    public ClockMode ClockMode
    {
        get { return clockMode; }
        set
        {
            // Setting the same mode again returns early, so the hands are not re-zeroed and
            // re-flung.
            if (value == clockMode)
                return;
            SetHandsInteractive(value == ClockMode.Manual);
            clockMode = value;
        }
    }

    private void Update()
    {
        // Manual does no per-frame work here because ClockHand moves the hands itself; an unknown
        // mode throws.
        switch (ClockMode)
        {
            case ClockMode.Run:
                UpdateRun();
                break;
            case ClockMode.Manual:
                break;
            case ClockMode.TimeTravel:
                UpdateTimeTravel();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Each hand gets a back reference so it can call OnManualPositionLocked. The audio volume is
    /// saved because the lock and half-minute sounds raise it to 1. SetCurrentTime runs before
    /// UpdateRun has read the clock, so the hands first show the default zero TimeSpan.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        hourHand.clock = this;
        minuteHand.clock = this;
        secondHand.clock = this;
        normalVolume = audioSource.volume;
        isFirstTick = true;
        SetCurrentTime();
        SetHandsInteractive(false);
    }

    /// <summary>
    /// Only a held Hammer can act on the clock, while direct use is always refused.
    /// </summary>
    public override bool CanBeUsedByHeld(UseContext useContext)
    {
        return useContext.held is Hammer;
    }

    public override bool CanUse(UseContext context)
    {
        return false;
    }

    /// <summary>
    /// Running tweens are killed first. Each hand then gets a random integer offset from
    /// Random.Range(-range, range), with the upper bound excluded. Its Angle is set to that offset
    /// rather than added to it, and the transform is tweened additively by the same amount over one
    /// second.
    /// </summary>
    void FlingHands(int range)
    {
        hourHand.transform.DOKill();
        minuteHand.transform.DOKill();
        secondHand.transform.DOKill();
        var one = new Vector3(UnityEngine.Random.Range(-range, range), 0f, 0f);
        var two = new Vector3(UnityEngine.Random.Range(-range, range), 0f, 0f);
        var three = new Vector3(UnityEngine.Random.Range(-range, range), 0f, 0f);
        hourHand.Angle = one.x;
        hourHand.transform.DOLocalRotate(one, 1f, RotateMode.LocalAxisAdd).SetEase(Ease.OutElastic);
        minuteHand.Angle = two.x;
        minuteHand.transform.DOLocalRotate(two, 1f, RotateMode.LocalAxisAdd).SetEase(Ease.OutElastic);
        secondHand.Angle = three.x;
        secondHand.transform.DOLocalRotate(three, 1f, RotateMode.LocalAxisAdd).SetEase(Ease.OutElastic);
    }

    /// <summary>
    /// Each lock plays at full pitch and volume. ClockHand forces a locked hand's Angle to exactly
    /// 180, so all three Angles become equal once every hand is locked, and the code-entered event
    /// fires then.
    /// </summary>
    public void OnManualPositionLocked(ClockHand clockHand)
    {
        audioSource.pitch = 1f;
        audioSource.volume = 1f;
        audioSource.PlayOneShot(poltergeistLockSound);
        if (secondHand.Angle == minuteHand.Angle && minuteHand.Angle == hourHand.Angle)
        {
            Game.instance.OnClockCodeEntered();
        }
    }

    private void PlayTickTockSound()
    {
        if (!audioSource.gameObject.activeInHierarchy)
        {
            // hack for pooling simulations - unfortunately should only be hidden at start so no issue in production
            return;
        }
        
        // helps solve half notes overlapping a sudden tick
        if ((int) Seconds == 30)
        {
            // The half pitch at second 30 makes a lower, louder note than the regular ticks.
            audioSource.pitch = 0.5f;
            audioSource.volume = 1f;
        }
        else
        {
            // Odd seconds play at pitch 1 and even seconds at 0.8, alternating tick and tock.
            audioSource.pitch = ((int) Seconds & 0x1) == 1 ? 1f : 0.8f;
            audioSource.volume = normalVolume;
        }

        audioSource.Play();
    }

    /// <summary>
    /// Each unit feeds the next. For example, 03:30:00 gives Seconds 0, Minutes 30 + 0/60 = 30, and
    /// Hours 3 + 30/60 = 3.5, which puts the hour hand at -105 degrees.
    /// </summary>
    private void SetCurrentTime()
    {
        Seconds = now.Seconds;
        Minutes = now.Minutes + Seconds / 60f;
        Hours = now.Hours + Minutes / 60f;
    }

    private void SetHandsInteractive(bool isInteractive)
    {
        if (isInteractive)
        {
            // Zeroing comes before the fling, so the random offsets start from the top of the
            // dial.
            Seconds = 0f;
            Minutes = 0f;
            Hours = 0f;
            FlingHands(145);
        }

        // While the hands are interactive the clock body's collider is off, so pointer hits reach
        // the hands instead.
        GetComponent<Collider>().enabled = !isInteractive;
        hourHand.enabled = isInteractive;
        minuteHand.enabled = isInteractive;
        secondHand.enabled = isInteractive;
    }

    private void UpdateRun()
    {
        // The time is polled every frame, but work happens only when the seconds field changes.
        // The first change after start is only recorded.
        var oldTime = now;
        now = DateTime.Now.TimeOfDay;

        if (oldTime.Seconds == now.Seconds)
            return;

        if (isFirstTick)
        {
            isFirstTick = false;
            return;
        }

        // Killing the previous tween stops one-second kicks from stacking up when they overlap.
        secondHand.transform.DOKill();
        secondHand.transform.DOLocalRotate(new Vector3(degPerSec, 0, 0), 0.25f, RotateMode.LocalAxisAdd).SetEase(Ease.OutElastic);
        SetCurrentTime();
        PlayTickTockSound();
    }

    private void UpdateTimeTravel()
    {
        var oldTime = now;
        now = DateTime.Now.TimeOfDay;
        if (oldTime.Seconds == now.Seconds)
            return;

        if (isFirstTick)
        {
            isFirstTick = false;
            return;
        }
        
        // In TimeTravel the hands get a wider random fling, up to 720 degrees either way, on each
        // new second instead of showing the time.
        FlingHands(720);
        PlayTickTockSound();
    }

    /// <summary>
    /// Returns the clip for a hammer strike for the caller to play.
    /// </summary>
    public AudioClip GetHitClip()
    {
        return clockSmashClip;
    }
}
