/*
 * Copies the Clock's three hand angles onto this panel's hands, rotated about Y. It does this
 * every frame while the game is Playing and the panel is revealing or revealed. A hand counts as
 * lit while it is within 15 degrees of zero. Each change in lit state swaps that hand's lamp
 * material and, once fully revealed, plays that hand's strike clip. When all three hands are lit,
 * the panel reveals its punch card, but only if the card is still unrevealed and the panel has
 * finished revealing.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ClockPanel : Widget
{
    [SerializeField] AudioClip hourStrikeMidnightClip;
    [SerializeField] AudioClip minuteStrikeMidnightClip;
    [SerializeField] AudioClip secondStrikeMidnightClip;

    [Header("Clock Hands")]
    [SerializeField] private Transform hourHand;
    [SerializeField] private Transform minuteHand;
    [SerializeField] private Transform secondHand;

    [SerializeField] private Renderer hourLight;
    [SerializeField] private Renderer minuteLight;
    [SerializeField] private Renderer secondLight;

    [SerializeField] private Material litLightMaterial;
    [SerializeField] private Material dimLightMaterial;

    [SerializeField] private Punchcard punchCard;

    private Vector3 punchcardStartingPosition;

    /// <summary>
    /// It is looked up once in Start with FindObjectOfType, so the first Clock found is the one
    /// mirrored.
    /// </summary>
    private Clock clocktoSyncWith;
    private AudioSource struckMidnightSound;

    public string PunchcardCode {
        get { return punchCard.PunchcardCode; }
    }

    protected override void Start()
    {
        struckMidnightSound = GetComponent<AudioSource>();
        clocktoSyncWith = FindObjectOfType<Clock>();
    }

    public override bool CanBeUsedByHeld(UseContext context)
    {
        return context.held is Screwdriver;
    }

    public override bool CanUse(UseContext context)
    {
        return false;
    }

    private void Update()
    {
        if (Game.instance.state.Mode != Game.Mode.Playing)
            return;

        if (mode != WidgetMode.Revealed && mode != WidgetMode.Revealing)
            return;

        ClockSync();
    }

    protected override void OnRevealBegin() {
        // Forcing the update sets all three lamp materials at reveal start, even if no lit state
        // changes.
        ClockSync(forceMaterialUpdate: true);
        base.OnRevealBegin();
    }

    private void ClockSync(bool forceMaterialUpdate = false)
    {
        // The lit state before this frame's copy is read from the panel's own Y angles, so a
        // transition can be spotted by comparing it with the new state.
        var curHourHandLit = AngleStruckMidnight(hourHand.transform.localEulerAngles.y);
        var curMinuteHandLit = AngleStruckMidnight(minuteHand.transform.localEulerAngles.y);
        var curSecondHandLit = AngleStruckMidnight(secondHand.transform.localEulerAngles.y);

        // The Clock's Angles can be negative or exceed a turn, so they are wrapped before they are
        // applied or tested.
        var modelHour = MathEsc.WrapAngle360(clocktoSyncWith.hourHand.Angle);
        var modelMinute = MathEsc.WrapAngle360(clocktoSyncWith.minuteHand.Angle);
        var modelSecond = MathEsc.WrapAngle360(clocktoSyncWith.secondHand.Angle);

        hourHand.transform.localEulerAngles = new Vector3(0f, modelHour, 0f);
        minuteHand.transform.localEulerAngles = new Vector3(0f, modelMinute, 0f);
        secondHand.transform.localEulerAngles = new Vector3(0f, modelSecond, 0f);

        var newHourHandLit = AngleStruckMidnight(modelHour);
        var newMinuteHandLit = AngleStruckMidnight(modelMinute);
        var newSecondHandLit = AngleStruckMidnight(modelSecond);

        var newHourLightMaterial = newHourHandLit ? litLightMaterial : dimLightMaterial;
        var newMinuteLightMaterial = newMinuteHandLit ? litLightMaterial : dimLightMaterial;
        var newSecondLightMaterial = newSecondHandLit ? litLightMaterial : dimLightMaterial;

        // The material changes only on a transition or when forced. The strike clip plays only
        // when a hand turns lit and the panel is fully Revealed.
        if (curHourHandLit != newHourHandLit || forceMaterialUpdate) {
            hourLight.material = newHourLightMaterial;
            
            if (newHourHandLit && mode == WidgetMode.Revealed) {
                struckMidnightSound.PlayOneShot(hourStrikeMidnightClip);
            }
        }

        if (curMinuteHandLit != newMinuteHandLit || forceMaterialUpdate) {
            minuteLight.material = newMinuteLightMaterial;
            
            if (newMinuteHandLit && mode == WidgetMode.Revealed) {
                struckMidnightSound.PlayOneShot(minuteStrikeMidnightClip);
            }
        }

        if (curSecondHandLit != newSecondHandLit || forceMaterialUpdate) {
            secondLight.material = newSecondLightMaterial;

            if (newSecondHandLit && mode == WidgetMode.Revealed) {
                struckMidnightSound.PlayOneShot(secondStrikeMidnightClip);
            }
        }
        
        // The punch card needs all three lamps lit, a card that is still unrevealed, and a panel
        // that has finished revealing.
        if (!newHourHandLit || !newMinuteHandLit || !newSecondHandLit)
            return; // not all 3 hands are lit

        if (!punchCard.IsUnrevealed)
            return;

        if (mode == WidgetMode.Revealing)
            return;

        punchCard.Reveal();
    }

    /// <summary>
    /// This is true within 15 degrees either side of zero: 10 is lit, 350 is lit because 350 + 15
    /// &gt;= 360, and 340 is not.
    /// </summary>
    private bool AngleStruckMidnight(float angle)
    {
        return angle - 15f <= 0f || angle + 15f >= 360f;
    }

    /// <summary>
    /// On restart all three lamps go dim before the base restart runs.
    /// </summary>
    public override bool OnRestartScene() {
        hourLight.material = dimLightMaterial;
        minuteLight.material = dimLightMaterial;
        secondLight.material = dimLightMaterial;
        return base.OnRestartScene();
    }
}
