/*
 * A three-digit mechanical counter with a grey increment button and a red submit button. A grey
 * press adds one and starts auto-counting while the accept button is held. The rate steps through
 * speedDefinitions every SpeedSettingDuration seconds. Each increment turns the ones wheel to
 * digit * 36 degrees and carries into the tens and hundreds at rollover. Red plays its animation
 * and then submits count % 1000 to Game. Update also counts button releases for two achievements.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class Counter : Widget
{
    [System.Serializable]
    public class CounterSpeedInfo
    {
        public float NumbersPerSecond = 1f;
        public float AnimatorSpeed = 1f;
        public float SpeedSettingDuration = 3f;
    }

    public int count = 0;

    [SerializeField] Collider greyButtonCollider;
    [SerializeField] Collider redButtonCollider; 
    [SerializeField] Transform[] wheelXforms;
    [SerializeField] AudioClip greyAudioClip;
    [SerializeField] AudioClip redAudioClip;
    [SerializeField] CounterSpeedInfo[] speedDefinitions;

    bool spinnerIsActive;
    int speedSettingIdx;
    int numOfButtonPresses;
    float spinnerTimer;
    float speedStateTimer;

    /// <summary>
    /// It stays at MaxValue until a grey press from zero, so the 60-second check cannot pass before
    /// that.
    /// </summary>
    float fastestInTheWildStartTime = float.MaxValue;

    float baseAnimationTime = 0.15f;

    void AdvanceSpeedState()
    {
        SetSpeedState(speedSettingIdx + 1);
    }

    protected override void OnRevealBegin() {
        Collider[] colliders = GetComponentsInChildren<Collider>();

        foreach(Collider collider in colliders) {
            collider.enabled = true;
        }

        ResetWheel(0);
        ResetWheel(1);
        ResetWheel(2);
        base.OnRevealBegin();
    }

    /// <summary>
    /// Indices past the last definition are ignored, so the spinner stays at its fastest stage.
    /// </summary>
    private void SetSpeedState(int newStateIdx)
    {
        if (newStateIdx >= speedDefinitions.Length)
            return;

        speedSettingIdx = newStateIdx;
        var newStateInfo = speedDefinitions[speedSettingIdx];
        speedStateTimer = newStateInfo.SpeedSettingDuration;
    }

    public override bool CanBeUsedByHeld(UseContext useContext) {
        return false;
    }

    public override bool CanUse(UseContext context) {
        return true;
    }

    public override void Use(UseContext context)
    {
        var hitCollider = context.pointer.RaycastHit.collider;
        if (hitCollider == greyButtonCollider)
        {
            // Every grey press restarts at speed stage 0.
            SetSpeedState(0);

            if (count == 0) {
                fastestInTheWildStartTime = Time.time;
            }
            spinnerIsActive = true;
            // With NumbersPerSecond 2 the next automatic increment comes after 0.5 seconds; with
            // AnimatorSpeed 2 the wheel turn lasts 0.15 / 2 = 0.075 seconds.
            spinnerTimer = 1 / speedDefinitions[speedSettingIdx].NumbersPerSecond;
            var animationTime = baseAnimationTime / speedDefinitions[speedSettingIdx].AnimatorSpeed;
            animator.Play("Grey_Button", 0, 0);
            animator.speed = 1;
            animator.SetTime(0);
            ++count;
            // Wheels turn to absolute angles, 36 degrees per digit. At 120 the ones wheel goes to
            // 0 and the tens wheel to 72. At 200 the hundreds wheel goes to 72 as well.
            var onesPlace = count % 10;
            IncrementWheel(0, animationTime, onesPlace * 36);

            if (onesPlace == 0)
            {
                var tensPlace = ((count % 100) / 10);
                IncrementWheel(1, animationTime, tensPlace * 36);
                if (tensPlace == 0)
                {
                    var hundredsPlace = count / 100;
                    IncrementWheel(2, animationTime, hundredsPlace * 36);
                }
            }
        }
        else if (hitCollider == redButtonCollider) {
            TriggerAnimation("Red Button", "Red_Button", null, SubmitCounter);
            Game.instance.OnButtonPress();
            Game.instance.OnPerfectionistButtonPress();
        }
    }

    private void SubmitCounter()
    {
        audioSource.clip = redAudioClip;
        audioSource.Play();
        // An accepted code clears count and presses but leaves the wheels where they are.
        if (Game.instance.OnCounterSubmit(count % 1000))
        {
            // We're only incrementing wheels for the last 3 digits anyway
            // Might need to change if we use more than the last 3
            count = 0;
            numOfButtonPresses = 0;
            return;
        }

        // Wheel i's part is count % 10^(i+1) - count % 10^i. For 305 that is 5, 0 and 300, so
        // wheels 0 and 2 reset and wheel 1 stays at zero.
        int zerosLeftToPop = 10;
        for (int i = 0; i < wheelXforms.Length; ++i)
        {
            int digit = ((count % zerosLeftToPop) - (count % (zerosLeftToPop / 10)));
            if (digit != 0)
            {
                ResetWheel(i);
            }
            zerosLeftToPop *= 10;
        }
        count = 0;
        numOfButtonPresses = 0;
    }

    void Update()
    {
        if (mode == WidgetMode.Unrevealed)
            return;

        // Reason for last condition is to prevent the Fastest in the West ach
        // from popping from button mashers
        if (spinnerIsActive && Game.instance.Input.IsAcceptButtonUp)
        {
            // Releases are counted while the spinner is active. Reaching 276 within 60 seconds of
            // the first press unlocks one achievement and 277 unlocks the other. The tally clears
            // only on submit or restart.
            numOfButtonPresses++;
            Game.instance.OnButtonPress();
            if (numOfButtonPresses == 276 && (Time.time - fastestInTheWildStartTime <= 60)) {
                Game.instance.UnlockAchievement(SteamGame.Achievement.ACH_FASTEST_IN_THE_WEST);
            }

            if (numOfButtonPresses == 277) {
                Game.instance.UnlockAchievement(SteamGame.Achievement.ACH_DONT_BE_DISTRACTED);
            }
        }
        // Auto-counting lasts only while the accept button is held, so letting go stops the
        // spinner.
        spinnerIsActive &= Game.instance.Input.IsAcceptButtonDown;

        if (!spinnerIsActive)
        {
            animator.speed = 1f;
            return;
        }

        // Freezing the press animation after 0.08 keeps the grey button looking held down.
        if (animator.GetTime() > 0.08f)
        {
            animator.speed = 0;
        }
        // Mathf.Min stops the timers below zero.
        speedStateTimer -= Mathf.Min(speedStateTimer, Time.deltaTime);
        if (speedStateTimer <= 0f)
        {
            AdvanceSpeedState();
        }

        // At most one increment happens per frame. The timer reloads only after it reaches zero.
        spinnerTimer -= Mathf.Min(spinnerTimer, Time.deltaTime);
        if (spinnerTimer > 0)
        {
            return;
        }

        spinnerTimer = 1 / speedDefinitions[speedSettingIdx].NumbersPerSecond;
        var animationTime = baseAnimationTime / speedDefinitions[speedSettingIdx].AnimatorSpeed;
        ++count;
        var onesPlace = count % 10;
        IncrementWheel(0, animationTime, onesPlace * 36);
        if (onesPlace == 0)
        {
            var tensPlace = ((count % 100) / 10);
            IncrementWheel(1, animationTime, tensPlace * 36);
            if (tensPlace == 0)
            {
                var hundredsPlace = count / 100;
                IncrementWheel(2, animationTime, hundredsPlace * 36);
            }
        }
    }

    protected override void OnRestartBegin() {
        count = 0;
        numOfButtonPresses = 0;
        // Restart disables every child collider; OnRevealBegin turns them back on.
        Collider[] colliders = GetComponentsInChildren<Collider>();

        foreach (Collider collider in colliders) {
            collider.enabled = false;
        }

        for (int i = 0; i < wheelXforms.Length; ++i) {
            ResetWheel(i);
        }
    }

    /// <summary>
    /// DOKill lets a new turn replace an unfinished one. The grey clip plays for each wheel turned,
    /// so a carry retriggers it up to three times.
    /// </summary>
    void IncrementWheel(int index, float animationTime, float goalAngle)
    {
        audioSource.clip = greyAudioClip;
        audioSource.Play();
        Transform wheel = wheelXforms[index];
        wheel.DOKill();
        Vector3 newRotation = new Vector3(0, 0, goalAngle);
        wheel.DOLocalRotate(newRotation, animationTime);
    }

    void ResetWheel(int index)
    {
        Transform wheel = wheelXforms[index];
        wheel.DOKill();
        wheel.DOLocalRotate(Vector3.zero, baseAnimationTime);
    }

    /// <summary>
    /// These submit fixed values straight to Game without touching count or the wheels.
    /// </summary>
    public void CheatTwoSevenSix() {
        Game.instance.OnCounterSubmit(276);
    }

    public void CheatSixSixSix() {
        Game.instance.OnCounterSubmit(666);
    }
}
