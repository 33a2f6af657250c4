/*
 * Central controller for a one-room puzzle scene. It finds each widget once at startup, tracks the
 * game's mode through a nested State object, and turns widget events (red button presses, screen
 * input, switches, counters) into reveals of further widgets or into endings. An ending goes
 * through SetModeEnding, which waits for tagged button animations to finish before it instantiates
 * the ending prefab. A restart fades out, asks every NukeObject to reset, waits for those still
 * restarting, and fades back in before returning to Playing. The class also handles pausing (time
 * scale, audio, cursor, hidden renderers), Steam achievements and settings kept in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// Scene-wide singleton. The static instance is assigned in Awake, so other scripts can rely on
/// Game.instance only after this object's Awake has run.
/// </summary>
public class Game : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key for the number of reset-switch uses across all sessions. OnRestartSwitch
    /// increments it and unlocks an achievement when it reaches exactly 100.
    /// </summary>
    private const string restartCountPrefsKey = "RESTARTS";
    private const string subtitlesEnabledPrefsKey = "SUBTITLES";
    private const string globalVolumePrefsKey = "GLOBALVOLUME";
    private const string invertControlsKey = "InvertControls";
    private const string sensitivityKey = "LookSensitivity";
    public static Game instance;
    public Material endingLightOffMaterial;
    public Material endingLightOnMaterial;
    public GameObject IntroDialogPrefab;
    public GameObject CoffeeDialogPrefab;
    /// <summary>
    /// Honoured only when Application.isEditor is true; in a build, Intro ignores it.
    /// </summary>
    public bool skipIntroInEditor;
    public ScreenController screenWidget;
    public RigidbodyInteractions rigidBodies;
    [SerializeField] private GameObject pauseMenuPrefab;
    [SerializeField] private GameObject touchPauseMenuPrefab;
    internal BlackLight blacklightWidget;
    internal CountDown countdownWidget;
    internal Diamond diamondWidget;
    internal Door door;
    internal Hammer hammerWidget;
    internal Key keyWidget;
    internal Screwdriver screwdriverWidget;
    /// <summary>
    /// SetModePlaying replaces this with a new State after every restart, so per-run fields such as
    /// redButtonCount, isNukePrimed and inputList start fresh each run.
    /// </summary>
    internal State state;
    internal TimeMachineKeypad timeMachineKeypadWidget;

    /// <summary>
    /// Crosshair found in Awake. Update uses it to find the held object and to build each
    /// UseContext, and EndingReward raycasts through it to find the poster slot.
    /// </summary>
    internal IPointer pointer;
    internal EndingInfo activeEndingInfo;
    internal BaseEnding activeEnding;
    internal IlluminatiButton illuminatiButtonWidget;
    internal RGBYPanel rgbyButtonsWidget;
    internal FibonacciPanel fibonacciPanelWidget;
    internal TopDrawer topDrawerWidget;
    internal Receiver topDrawerReceiverWidget;
    internal CoffeeCup coffeeCupWidget;
    internal HamsterDoor hamsterDoorWidget;
    internal WingsPanel wingsPanelWidget;
    internal BackupMachine backupMachine;
    internal ClockPanel clockPanel;
    
    private HammerDrawer hammerDrawerWidget;
    private BinaryKeypad benderKeypadWidget;
    /// <summary>
    /// Holds one coroutine handle per animator. Adding a second coroutine for the same animator
    /// replaces the stored handle without stopping the earlier coroutine.
    /// </summary>
    private Dictionary<Animator, Coroutine> animatorCoroutines = new Dictionary<Animator, Coroutine>();
    private BlackLightDrawer blackLightDrawerWidget;
    private Clock clockWidget;
    private Counter counterWidget;
    private D4Drawer d4DrawerWidget;
    private Endings endings;
    private FourDigitKeypad fourDigitKeypadWidget;
    private GreenButtonsPanel greenButtonsWidget;
    /// <summary>
    /// Sticky for the whole run: it becomes true on the first successful use of anything other than
    /// the reset switch, and only Restart clears it. OnRestartSwitch reads it to choose between a
    /// full restart and a plain music and peace-timer reset.
    /// </summary>
    private bool hasUsedAnything;
    /// <summary>
    /// CanRestart refuses while any member still has mode Revealing. Restart empties the set at its
    /// very end.
    /// </summary>
    internal readonly HashSet<Widget> widgetsBeingRevealed = new HashSet<Widget>();
    /// <summary>
    /// Starts at float.MinValue, so before any paper ball is picked up Time.time minus this is
    /// enormous and the 15-second litterbug check in SetModeEnding cannot pass.
    /// </summary>
    private float litterbugStartTime = float.MinValue;
    private NukeSwitch nukeEnableWidget;
    private PianoKeypad pianoKeypadWidget;
    private RomanNumeralsPanel romanNumeralsWidget;
    private GameObject pauseMenu;
    private GameObject[] roomFX;
    private ScrewdriverDrawer screwdriverDrawerWidget;
    private SevenBySevenKeypad sevenBySevenKeypad;
    private TenDigitKeypad tenDigitKeypadWidget;
    private ThreeByFiveKeypad threeByFiveKeypad;
    private ThrowSwitch throwSwitchWidget;
    private Passport passportWidget;
    private FiveByFiveKeypad fiveByFiveKeypad;
    private CoffeeButton coffeeButton;
    private CoffeePlatform coffeePlatform;
    private HiddenArrows hiddenArrowsWidget;
    private ResetSwitch resetSwitch;
    private bool wasUserPresent;

    /// <summary>
    /// Non-null while SetEndingAfterButtonAnimationsComplete is pending. SetModeEnding ignores new
    /// requests during that time, and Restart sets it back to null.
    /// </summary>
    private Coroutine buttonsCheck;
    /// <summary>
    /// Non-null once an error message has been started. The next PushScreenInput stops it, discards
    /// the buffered input and makes the screen input visible again.
    /// </summary>
    private Coroutine screenInputBlinking;
    [SerializeField] private ScreenFader screenFader;
    [SerializeField] private AudioClip rewardPlacementClip;
    [SerializeField] private AudioClip screenInputIncorrect;
    [SerializeField] private AudioClip screenInputBadTime;
    [SerializeField] private GameObject touchIndicatorPrefab;
    /// <summary>
    /// NukeObjects whose OnRestartScene returned true and that have not yet called
    /// OnWidgetRestartFinished. Restart waits for this list to empty, and CanRestart requires it to
    /// be empty.
    /// </summary>
    public List<NukeObject> widgetsStillRestarting { get; private set; }
    public PosterShowcase PosterShowcase { get; private set; }

    #region Pause Perms
    public bool IsPaused { get; private set; }
    /// <summary>
    /// True from the start of TogglePauseMenu until its lighting-fade callback runs. Update ignores
    /// pause presses during that window, so a second press cannot start an overlapping transition.
    /// </summary>
    public bool IsPauseTransitioning { get; private set; }
    /// <summary>
    /// Invoked with the paused value the game is about to have, before the pause or resume
    /// transition begins.
    /// </summary>
    public Action<bool> OnPauseOrResume { get; set; }
    #endregion

    public InputManager Input { get; private set; }

    /// <summary>
    /// Replaced on each accept press. It keeps the last use, including one whose result was
    /// InvalidObject.
    /// </summary>
    public UseContext CurrUseContext { get; private set; }

    /// <summary>
    /// Persisted under "PerfectionistButtonPresses" on every press. Restart compares it to exactly
    /// 470 when the coffee ending is ready.
    /// </summary>
    private int perfectionistButtonPresses;
    private int totalButtonPresses;
    /// <summary>
    /// Ensures only the first paper ball pickup of a run sets litterbugStartTime. OnRestartSwitch
    /// clears it when it restarts or rewards.
    /// </summary>
    private bool litterbugStarted;

    public Action<bool> SubtitlesEnabled;
    /// <summary>
    /// Raised by SetSubtitleText with the text and a duration.
    /// </summary>
    public Action<string, float> SubtitlesChanged;

    /// <summary>
    /// ORed into every coffee-ending readiness check. Intro clears it once the coffee or intro
    /// dialog has played. NonSerialized keeps Unity from saving it with the scene.
    /// </summary>
    [NonSerialized] public bool forceCoffeeEnding;

    /// <summary>
    /// Playing, EndingFinished and EndingFailed allow a restart. Ending allows one only while the
    /// countdown has not reached Complete. Intro, Restarting and EndingReward never allow one. In
    /// every case, no widget may still be Revealing and no NukeObject may still be restarting. For
    /// example, Playing with one NukeObject still restarting returns false.
    /// </summary>
    public static bool CanRestart
    {
        get
        {
            var gameCanRestart = instance.state.Mode == Mode.Playing || instance.state.Mode == Mode.EndingFinished ||
                          instance.state.Mode == Mode.EndingFailed;

            if (instance.state.Mode == Mode.Ending)
                gameCanRestart = instance.countdownWidget.CurrentState != CountDown.CountdownState.Complete;

            return gameCanRestart &&
                   instance.widgetsBeingRevealed.All(w => w.mode != WidgetMode.Revealing) &&
                   instance.widgetsStillRestarting.Count <= 0;
        }
    }

    void Awake()
    {
        instance = this;

        // Endings must be found before State is built, because the initializer asks it whether the
        // coffee ending is due.
        endings = FindObjectOfType<Endings>();
        // The coffee-ending flag is computed in Awake, and again in Intro once the endings save is
        // loaded. It is recomputed in SetModePlaying after every restart.
        state = new State {IsCoffeeEndingReady = endings.ShouldDoCoffeeEnding() || forceCoffeeEnding};

        PosterShowcase = FindObjectOfType<PosterShowcase>();
        // Cached once. Unity's tag lookup skips inactive objects, so only room effects that are
        // active at Awake are later toggled by SetRoomFxActive.
        roomFX = GameObject.FindGameObjectsWithTag("RoomFX");
        pointer = FindObjectOfType<Crosshair3D>();
        // Overrides any serialized screenFader with the component on this same object.
        screenFader = GetComponent<ScreenFader>();

        widgetsStillRestarting = new List<NukeObject>();

        // AudioListener.pause is static and survives scene loads, so it is cleared in case the
        // previous scene was left paused.
        AudioListener.pause = false;

        // Each call needs exactly one instance of the type in the scene. A missing or duplicated
        // widget leaves its field null after logging an error, and later calls on that field will
        // throw.
        FindWidget(out benderKeypadWidget);
        FindWidget(out blackLightDrawerWidget);
        FindWidget(out blacklightWidget);
        FindWidget(out clockWidget);
        FindWidget(out countdownWidget);
        FindWidget(out counterWidget);
        FindWidget(out d4DrawerWidget);
        FindWidget(out diamondWidget);
        FindWidget(out door);
        FindWidget(out fourDigitKeypadWidget);
        FindWidget(out greenButtonsWidget);
        FindWidget(out hammerDrawerWidget);
        FindWidget(out hammerWidget);
        FindWidget(out illuminatiButtonWidget);
        FindWidget(out nukeEnableWidget);
        FindWidget(out pianoKeypadWidget);
        FindWidget(out rgbyButtonsWidget);
        FindWidget(out romanNumeralsWidget);
        FindWidget(out screwdriverDrawerWidget);
        FindWidget(out screwdriverWidget);
        FindWidget(out sevenBySevenKeypad);
        FindWidget(out tenDigitKeypadWidget);
        FindWidget(out threeByFiveKeypad);
        FindWidget(out throwSwitchWidget);
        FindWidget(out timeMachineKeypadWidget);
        FindWidget(out wingsPanelWidget);
        FindWidget(out keyWidget);
        FindWidget(out fibonacciPanelWidget);
        FindWidget(out passportWidget);
        FindWidget(out topDrawerWidget);
        FindWidget(out topDrawerReceiverWidget);
        FindWidget(out coffeeCupWidget);
        FindWidget(out hamsterDoorWidget);
        FindWidget(out fiveByFiveKeypad);
        FindWidget(out backupMachine);
        FindWidget(out coffeeButton);
        FindWidget(out coffeePlatform);
        FindWidget(out hiddenArrowsWidget);
        FindWidget(out clockPanel);
        FindWidget(out resetSwitch);

        Resources.Load(string.Empty);

        perfectionistButtonPresses = PlayerPrefs.GetInt("PerfectionistButtonPresses", 0);
        totalButtonPresses = PlayerPrefs.GetInt("TotalButtonPresses", 0);

        rigidBodies = FindObjectOfType<RigidbodyInteractions>();
        // Asks Steam for the current user's stats and achievements; the results arrive
        // asynchronously through Steam callbacks.
        Steamworks.SteamUserStats.RequestCurrentStats();
        
    }

    void Update()
    {
        // && binds tighter than ||, so the pause button always toggles, while cancel toggles only
        // when the game is already paused, which means it can only resume.
        if( Input.IsNewPauseButtonDown || Input.IsNewCancelButtonDown && IsPaused){
            if(!IsPauseTransitioning){
                    TogglePauseMenu();
            }
        }
        // While paused, no quick reset, drop or use input reaches the game.
        if(IsPaused){
            return;
        }

        // Quick reset puts back any held object first, then acts as if the reset switch were used,
        // passing null as the user. Like the switch itself, it does nothing during the ending reward.
        if (Input.IsNewQuickResetButtonDown && state.Mode != Mode.EndingReward)
        {
            // The held object is put back before the reset, so it does not stay attached to the
            // pointer through the scene reset.
            if (pointer.AttachedHoldable != null)
                pointer.AttachedHoldable.PutBack();

            // Passing null as the user goes through the same path as pressing the reset switch.
            // The return keeps cancel and accept from also being handled in this frame.
            resetSwitch.Use(null);
            return;
        }
        else if (Input.IsNewCancelButtonDown && pointer.AttachedHoldable != null && !IsInEnding(Ending.BloodyBaby))
        {
            // Cancel drops the held object, except during the BloodyBaby ending, where the player
            // keeps it.
            pointer.AttachedHoldable.PutDown();
        }

        if (Input.IsNewAcceptButtonDown)
        {
            // The context is built from what the pointer currently targets. An InvalidObject
            // result returns early, so such a press neither counts as a use nor cancels the peace
            // timer.
            CurrUseContext = new UseContext(pointer);
            CurrUseContext.Apply();

            if (CurrUseContext.result == UseResult.InvalidObject)
            {
                return;
            }
            // Using only the reset switch never sets the flag. Once it is true, every later use
            // cancels the peace timer again, so the timer cannot survive any interaction.
            hasUsedAnything = hasUsedAnything || !(CurrUseContext.target is ResetSwitch);
            if (hasUsedAnything)
            {
                CancelPeaceTimer();
            }
        }
    }
    

    /// <summary>
    /// Input is looked up here rather than in Awake. Update reads it every frame, and Update first
    /// runs after Start.
    /// </summary>
    void Start()
    {        
        FindObjectOfType<GazeInputModule>().enabled = false;

        Input = FindObjectOfType<InputManager>();
        Input.OnLongPausePress += OnLongPausePress;

        Crosshair3D crosshair = pointer as Crosshair3D;
        OnPauseOrResume += crosshair.OnGameUnpaused;
        OnPauseOrResume += PosterShowcase.OnGamePaused;

        // The self-assignment runs the setter, which pushes the stored volume to
        // AudioListener.volume. For example, a stored 7 becomes 0.7.
        GlobalVolume = GlobalVolume;

        StartCoroutine(StartGame());
    }

    /// <summary>
    /// Intro runs as its own coroutine, so the screen fade-in starts in the same frame as the intro
    /// rather than after it.
    /// </summary>
    private IEnumerator StartGame()
    {
        state.Mode = Mode.Intro;
        Music.PlayIdle(false);

        StartCoroutine(Intro());
        endings.InitFlair();
        PosterShowcase.gameObject.SetActive(false);
        UpdateEndingRelatedWidgets();

        screenFader.FadeIn();
        yield break;
    }

    /// <summary>
    /// Returns false when there is no live instance (Unity's object bool check) or when the mode is
    /// anything but Ending, even if activeEndingInfo still names the ending.
    /// </summary>
    public static bool IsInEnding(Ending e)
    {
        return instance &&
               instance.state.Mode == Mode.Ending &&
               instance.activeEndingInfo.ending == e;
    }

    /// <summary>
    /// The achievement check runs before the save is cleared, so it fires only if every ending was
    /// already completed. When paused, the method reloads scene index 1 and unpauses so that time
    /// scale and audio are restored; otherwise it restarts inside the current scene.
    /// </summary>
    public void ClearSave()
    {
        StopAllCoroutines();
        if (endings.GetCompletedEndingsCount() == endings.GetEndingsCount())
            UnlockAchievement(SteamGame.Achievement.ACH_ONCE_AGAIN);
        endings.ClearSave();
        PlayerPrefs.SetInt("PerfectionistButtonPresses", 0);
        PlayerPrefs.SetString(TopDrawer.DialedNumbersKey, string.Empty);

        if (IsPaused)
        {
            SceneManager.LoadScene(1);
            SetGamePaused(false);
        }
        else
        {
            SetModeRestart();
        }
    }

    /// <summary>
    /// The ending is marked unlocked and saved first. The coffee ending then restarts straight
    /// away. Every other ending shows its poster in the showcase under dark-room lighting and waits
    /// for the player to place it before restarting.
    /// </summary>
    private IEnumerator EndingReward()
    {
        activeEndingInfo.isUnlocked = true;
        endings.Save();
        if (activeEndingInfo.ending == Ending.Coffee)
        {
            activeEndingInfo.isUnlocked = true;
            endings.Save();
            endings.InitFlair();
            SetModeRestart();

        }
        else
        {
            // HappyDemon and Pentagram each hide the other's poster and outline while their own
            // poster is being placed.
            if (activeEndingInfo.ending == Ending.HappyDemon)
            {
                var pent = endings.Get(Ending.Pentagram);
                pent.poster.Hide();
                pent.poster.ShowOutline(false);
            }

            if (activeEndingInfo.ending == Ending.Pentagram)
            {
                var happy = endings.Get(Ending.HappyDemon);
                happy.poster.Hide();
                happy.poster.ShowOutline(false);
            }

            activeEndingInfo.BeginShowcase(PosterShowcase);

            SceneLighting.StartDarkRoom();

            // WaitForSeconds uses scaled time, so this pause does not advance while the game is
            // paused.
            yield return new WaitForSeconds(1);

            // The loop ends only in a frame where accept is held and the pointer's raycast hits a
            // collider tagged PosterSlot. Any collider with that tag qualifies.
            while (Input.IsAcceptButtonUp || pointer.RaycastHit.collider == null ||
                pointer.RaycastHit.collider.tag != "PosterSlot")
                yield return null;

            var targetXform = activeEndingInfo.poster.transform;
            // The showcase moves to the ending's poster transform. Only when that finishes does
            // the callback end the showcase, start the restart and play the placement sound at the
            // poster.
            PosterShowcase.PutAway(targetXform.position, targetXform.rotation,
                () =>
                {
                    activeEndingInfo.EndShowcase(PosterShowcase);
                    SetModeRestart();

                    AudioSource.PlayClipAtPoint(rewardPlacementClip, targetXform.position);
                });

        }
    }

    /// <summary>
    /// Requires exactly one object of type T. For zero or several, it logs an error and outputs
    /// null rather than picking one.
    /// </summary>
    static void FindWidget<T>(out T o) where T : Object
    {
        var objs = FindObjectsOfType<T>();
        if (objs.Length == 0)
        {
            Debug.LogError("Failed to find widget: " + typeof(T));
            o = null;

        }
        else if (objs.Length > 1)
        {
            Debug.LogError("More than one widget found: " + typeof(T));
            o = null;
        }
        else
        {
            o = objs[0];
        }
    }

    /// <summary>
    /// A failed endings load means there is no save, so the intro dialog plays unless skipped in
    /// the editor. When the coffee ending is due, the door opens at once and the peace timer is
    /// cancelled. If both apply, the intro dialog is chosen. For example, with no save, the method
    /// waits for the dialog's length plus 8 seconds and then closes the door; with the coffee
    /// ending due and a save present, it waits the coffee dialog's length plus 4 seconds.
    /// </summary>
    private IEnumerator Intro()
    {
        bool endingsLoaded = endings.Load();
        bool shouldDoIntro = !endingsLoaded && !(skipIntroInEditor && Application.isEditor);
        bool triggerCoffeeDialog = endings.ShouldDoCoffeeEnding() || forceCoffeeEnding;
        // Recomputed here because the load above may change what ShouldDoCoffeeEnding reports
        // compared with Awake.
        state.IsCoffeeEndingReady = triggerCoffeeDialog;

        if (shouldDoIntro || triggerCoffeeDialog)
        {
            state.Mode = Mode.Intro;

            if (triggerCoffeeDialog)
            {
                door.Open();
                CancelPeaceTimer();
            } else
            {
                door.OpenWithDelay();
            }
            var dialogPlayer = PlayDialog(shouldDoIntro ? Ending.None : Ending.Coffee);
            yield return new WaitForSeconds(dialogPlayer.TotalLength);

            yield return new WaitForSeconds(shouldDoIntro ? 8 : 4);
            door.Close();

            forceCoffeeEnding = false;
        }
        // Reached on every path, whether or not a dialog played.
        state.Mode = Mode.Playing;

        // Skip peace timer on Coffee ending
        if(!triggerCoffeeDialog)
            StartPeaceTimer();

        yield return null;
    }

    /// <summary>
    /// Only Ending.None (the intro) and Ending.Coffee have dialogs; any other value throws. Intro
    /// passes only these two.
    /// </summary>
    private DialogPlayer PlayDialog(Ending ending)
    {
        GameObject dialogPrefab;
        switch (ending)
        {
            case Ending.None:
                dialogPrefab = IntroDialogPrefab;
                break;
            case Ending.Coffee:
                dialogPrefab = CoffeeDialogPrefab;
                break;
            default:
                throw new NotImplementedException("Dialog for ending not implemented: " + ending);
        }

        Music.PlayIdle(true);
        var dialogObj = Instantiate(dialogPrefab);
        var dialogPlayer = dialogObj.GetComponentInChildren<DialogPlayer>();
        return dialogPlayer;
    }

    /// <summary>
    /// IsParableReady is true only when the run that just ended was the Broken ending. This works
    /// only because Restart clears activeEndingInfo after calling this method.
    /// </summary>
    private void SetModePlaying()
    {
        state = new State
        {
            Mode = Mode.Playing,
            IsParableReady = activeEndingInfo != null && activeEndingInfo.ending == Ending.Broken,
            IsCoffeeEndingReady = endings.ShouldDoCoffeeEnding() || forceCoffeeEnding
        };

        Music.PlayIdle(false);

        StartPeaceTimer();
    }

    /// <summary>
    /// A request is ignored while an ending is running or one is still waiting on button
    /// animations. Mode switches to Ending at once, while the ending prefab is created later by the
    /// coroutine. The litterbug achievement needs this ending within 15 seconds of the first paper
    /// ball pickup.
    /// </summary>
    public void SetModeEnding(Ending e)
    {
        if (state.Mode == Mode.Ending || buttonsCheck != null )
            return;

        CancelPeaceTimer();
        state.Mode = Mode.Ending;

        if (e == Ending.LitterBug && Time.time - litterbugStartTime <= 15)
            UnlockAchievement(SteamGame.Achievement.ACH_ON_FIRE);

        buttonsCheck = StartCoroutine(SetEndingAfterButtonAnimationsComplete(e));
    }
    

    private IEnumerator SetEndingAfterButtonAnimationsComplete(Ending e)
    {
        // Waits one frame before sampling the tagged buttons' animators.
        yield return null;

        // The tag lookup is done once, so buttons activated during the wait are not checked.
        var buttons = GameObject.FindGameObjectsWithTag("Animated Button");
        while (ButtonsAreAnimating(buttons))
            yield return null;

        activeEndingInfo = endings.Get(e);

        Debug.Log("Ending: " + Enum.GetName(typeof(Ending), e));
        screenWidget.IsDisplayingInput = false;

        var info = endings.Get(e);
        Music.PlayEnding(info);
        activeEnding = Instantiate(info.prefab);

        buttonsCheck = null;
    }

    /// <summary>
    /// Returns true on the first enabled animator whose layer-0 state is non-looping, has finite
    /// length and has normalizedTime below 1. For example, a one-shot press at 0.4 keeps the ending
    /// waiting. Looping, finished, infinite, disabled or missing animators all count as idle.
    /// </summary>
    private bool ButtonsAreAnimating(IEnumerable<GameObject> buttons)
    {
        foreach (var button in buttons)
        {
            var animator = button.GetComponent<Animator>();
            if (animator == null)
            {
                Debug.LogErrorFormat("Object {0} has an 'Animated Button' tag but no animator!", button.name);
                continue;
            }

            if (!animator.isActiveAndEnabled)
                continue;

            var info = animator.GetCurrentAnimatorStateInfo(0);
            if (info.loop || info.normalizedTime >= 1 || float.IsPositiveInfinity(info.length))
                continue;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Moving to EndingFinished lets CanRestart pass and lets OnRestartSwitch offer the reward for
    /// a newly unlocked ending.
    /// </summary>
    public void OnEndingFinished()
    {
        Debug.Log("Ending finished");
        state.Mode = Mode.EndingFinished;
    }
    
    private void SetModeRestart()
    {
        state.Mode = Mode.Restarting;
        StartCoroutine(Restart());
    }

    private void SetModeEndingReward()
    {
        state.Mode = Mode.EndingReward;
        StartCoroutine(EndingReward());
    }

    /// <summary>
    /// Renderers disabled by TogglePauseRenderables on pause. Only renderers that were enabled at
    /// that moment are stored, so resume does not turn on anything that was already hidden.
    /// </summary>
    private readonly List<Renderer> _cachedEndingRenderers = new List<Renderer>();
    
    public void OnWidgetRestartFinished(NukeObject obj)
    {
        widgetsStillRestarting.Remove(obj);
    }

    private IEnumerator Restart()
    {
        buttonsCheck = null;
        // Captured before SetModePlaying replaces the State, so it reflects the run that is
        // ending. Two consecutive Broken endings make this and the new state's flag both true,
        // which starts the StanleyParable ending automatically.
        bool parableWasReady = state.IsParableReady && !IsInEnding(Ending.StanleyParable);

        hasUsedAnything = false;

        var fadeFinished = false;

        SceneLighting.CancelCallbacks();
        screenWidget.IsDisplayingInput = false;
        // While the screen is black, the callback levels the camera rig's roll to zero and resets
        // the screen widget, then sets the flag the loop below waits on.
        SceneLighting.FadeOut(1, Color.black, 0, () =>
        {
            Debug.Log("Fade is finished");
            var vec = Camera.main.transform.parent.eulerAngles;
            vec.z = 0;
            Camera.main.transform.parent.eulerAngles = vec;
            screenWidget.ManualRestart();
            fadeFinished = true;
        }, false);

        // Widget resets run during the fade-out rather than after it.
        RestartScene();

        // Continues only when the fade has ended and every widget that asked for extra time has
        // called OnWidgetRestartFinished.
        while (widgetsStillRestarting.Count > 0 || !fadeFinished)
            yield return null;

        Debug.Log("Resetting scene lighting and effects");
        SceneLighting.ResetLighting();
        rigidBodies.Reset();
        SetRoomFxActive(true);

        DestroyEndingFx();
        if(activeEnding){
            activeEnding.CleanUp();
            activeEnding = null;
        }

        clockWidget.ClockMode = ClockMode.Run;

        // Hides the illuminati button at the end of the frame, after the ending has been cleaned
        // up.
        yield return new WaitForEndOfFrame();
        illuminatiButtonWidget.Hide();

        var fadingIn = true;
        SceneLighting.FadeIn(1, 0, () => { fadingIn = false; }, false, false);
        while (fadingIn)
            yield return new WaitForEndOfFrame();

        // The new State has to exist before UpdateEndingRelatedWidgets and the coffee or parable
        // checks below run.
        SetModePlaying();
        UpdateEndingRelatedWidgets();
        // When the coffee ending is due, the intro coroutine runs inline, so the coffee dialog
        // plays before this restart finishes. The perfectionist achievement needs exactly 470
        // presses at this point.
        if (endings.ShouldDoCoffeeEnding() || forceCoffeeEnding)
        {
            if (perfectionistButtonPresses == 470)
                UnlockAchievement(SteamGame.Achievement.ACH_PERFECTIONIST);
            UnlockAchievement(SteamGame.Achievement.ACH_DECORATE_THE_ROOM);
            yield return Intro();
        }
        else if (parableWasReady && state.IsParableReady)
        {
            passportWidget.Hide();
            SetModeEnding(Ending.StanleyParable);
        }

        // Cleared last, because SetModePlaying above reads it to decide whether the parable is
        // ready.
        activeEndingInfo = null;
        widgetsBeingRevealed.Clear();
    }

    /// <summary>
    /// Unity's tag lookup returns only active objects, so inactive ending effects survive this
    /// cleanup.
    /// </summary>
    private static void DestroyEndingFx()
    {
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("EndingFX"))
        {
            Destroy(go);
        }
    }

    public void SetRoomFxActive(bool isActive)
    {
        foreach (var fx in roomFX)
        {
            fx.SetActive(isActive);
        }
    }

    /// <summary>
    /// Objects already waiting are skipped so that a repeated call neither restarts them twice nor
    /// adds duplicate entries to the list.
    /// </summary>
    public void RestartScene()
    {
        var objs = FindObjectsOfType<NukeObject>();
        foreach (NukeObject obj in objs)
        {
            if (widgetsStillRestarting.Contains(obj))
            {
                continue;
            }

            // If restart returns true, wait until the widget calls OnWidgetRestartFinished
            if (obj.OnRestartScene())
            {
                widgetsStillRestarting.Add(obj);
            }
        }
    }

    /// <summary>
    /// The total is persisted on every press. The check uses equality, so the achievement request
    /// is made only on the press that reaches 1000.
    /// </summary>
    public void OnButtonPress()
    {
        totalButtonPresses++;
        PlayerPrefs.SetInt("TotalButtonPresses", totalButtonPresses);
        if (totalButtonPresses == 1000)
            UnlockAchievement(SteamGame.Achievement.ACH_BUTTON_MANIAC);
    }

    public void OnPerfectionistButtonPress()
    {
        perfectionistButtonPresses++;
        PlayerPrefs.SetInt("PerfectionistButtonPresses", perfectionistButtonPresses);
    }

    /// <summary>
    /// Only the first pickup of a run records the time; later pickups leave litterbugStartTime
    /// unchanged.
    /// </summary>
    public void OnPaperBallPickedUp()
    {
        if (!litterbugStarted)
            litterbugStartTime = Time.time;

        litterbugStarted = true;
    }

    /// <summary>
    /// Cancels any pending call first, so at most one peace timer is ever queued. Invoke runs on
    /// scaled time, so the 60 seconds do not count down while Time.timeScale is 0 during a pause.
    /// </summary>
    private void StartPeaceTimer()
    {
        CancelPeaceTimer();
        Invoke("OnPeaceTimerElapsed", 60f);
    }

    public void CancelPeaceTimer()
    {
        CancelInvoke("OnPeaceTimerElapsed");
    }

    /// <summary>
    /// Starts a 180-second timer whose only effect is an achievement. OnRestartSwitch cancels it
    /// when the reset switch is used after the Peace ending.
    /// </summary>
    public void StartErgophobiaTimer()
    {
        Invoke("OnErgophobiaTimerElapsed", 180);
    }

    private void CancelErgophobiaTimer()
    {
        CancelInvoke("OnErgophobiaTimerElapsed");
    }

    /// <summary>
    /// Reached when 60 seconds pass with no use that counts, and it starts the Peace ending through
    /// the normal SetModeEnding checks.
    /// </summary>
    private void OnPeaceTimerElapsed()
    {
        SetModeEnding(Ending.Peace);
    }

    private void OnErgophobiaTimerElapsed()
    {
        UnlockAchievement(SteamGame.Achievement.ACH_ERGOPHOBIA);
    }

    public void OnThrowSwitchLeft()
    {
        tenDigitKeypadWidget.Reveal();
    }

    public void OnThrowSwitchRight()
    { 
        benderKeypadWidget.Reveal();
        blackLightDrawerWidget.Reveal();
    }

    /// <summary>
    /// Hidden arrows that are showing are reset before the Nuke ending starts.
    /// </summary>
    public void OnNukeEnable()
    {
        if (hiddenArrowsWidget.mode == WidgetMode.Revealed)
        {
            hiddenArrowsWidget.OnRestartScene();
        }

        SetModeEnding(Ending.Nuke);
    }

    /// <summary>
    /// The count rises on every press, even on the coffee path. When the coffee ending is ready or
    /// active, a press starts it if nothing is running and reveals the platform. A primed nuke
    /// hands the press to the running NukeEnding. Otherwise only press counts 1, 2, 8, 16 and 20 do
    /// anything; the 20th press starts the Broken ending.
    /// </summary>
    public void OnRedButton()
    {
        state.redButtonCount++;

        if (state.IsCoffeeEndingReady || (activeEndingInfo != null && activeEndingInfo.ending == Ending.Coffee))
        {
            if (activeEnding == null)
            {
                SetModeEnding(Ending.Coffee);
            }

            if (coffeePlatform.mode == WidgetMode.Hidden)
                coffeePlatform.Reveal();
            
            return;
        }

        if (state.isNukePrimed)
        {
            var nukeEnding = activeEnding as NukeEnding;
            nukeEnding.OnNuke();

        } else { 

        switch (state.redButtonCount)
        {
            case 1:
                passportWidget.Hide();
                Music.PlayMainTheme();
                nukeEnableWidget.Reveal();
                hiddenArrowsWidget.Reveal();
                break;
            case 2:
                romanNumeralsWidget.Reveal();
                hiddenArrowsWidget.OnRestartScene();
                break;
            case 8:
                screwdriverDrawerWidget.Reveal();
                break;
            case 16:
                hammerDrawerWidget.Reveal();
                break;
            case 20:
                SetModeEnding(Ending.Broken);
                break;
            }
        }
    }

    /// <summary>
    /// The press is counted in PlayerPrefs even when it then has no effect. During an unfinished
    /// Poltergeist ending the switch does nothing further.
    /// </summary>
    public void OnRestartSwitch()
    {
        var restartCount = PlayerPrefs.GetInt(restartCountPrefsKey, 0);
        restartCount++;
        PlayerPrefs.SetInt(restartCountPrefsKey, restartCount);

        if (restartCount == 100)
        {
            UnlockAchievement(SteamGame.Achievement.ACH_GROUNDHOG_DAY);
        }
        
        if (activeEndingInfo != null && activeEndingInfo.ending == Ending.Poltergeist &&
            state.Mode != Mode.EndingFinished)
            return;

        if (hasUsedAnything || 
            state.Mode == Mode.EndingFinished ||
            state.Mode == Mode.EndingFailed ||
            state.Mode == Mode.Ending)
        {
            // A reward is given for a real ending that finished and was not yet unlocked, or for
            // the coffee ending in any mode. For example, finishing Panda for the first time gives
            // the reward, while finishing it again gives a plain restart.
            if (activeEndingInfo != null && ((activeEndingInfo.ending != Ending.None && !activeEndingInfo.isUnlocked && state.Mode == Mode.EndingFinished) || activeEndingInfo.ending == Ending.Coffee))
            {
                SetModeEndingReward();
                Analytics.LogEvent(AnalyticsEvents.EndingReward, "Ending", activeEndingInfo.ending.ToString(), "TotalEndings", endings.GetCompletedEndingsCount().ToString(), "CurrState", endings.GetSaveState().ToString());
            } else {
                SetModeRestart();
            }
            
            litterbugStarted = false;

            if (activeEndingInfo != null)
            {
                if (activeEndingInfo.ending == Ending.Peace)
                {
                    CancelErgophobiaTimer();
                }
                else if (activeEndingInfo.ending == Ending.Illuminati)
                {
                    UnlockAchievement(SteamGame.Achievement.ACH_WE_ARE_WATCHING);
                }
            }
        } else {
            // Nothing was used and no ending ran, so the scene is not reset; only the idle music
            // and the peace timer restart.
            Music.instance.Stop();
            Music.PlayIdle(false);

            StartPeaceTimer();
        }
    }

    /// <summary>
    /// Returns whether this call opened the drawer. It stays false while the drawer is hidden or
    /// already open.
    /// </summary>
    public bool On7x7Diamond()
    {
        if (d4DrawerWidget.mode == WidgetMode.Revealed && !d4DrawerWidget.IsOpened)
        {
            d4DrawerWidget.Open();
            return true;
        }
        return false;
    }

    public void OnAllHiddenButtonsPressed()
    {
        threeByFiveKeypad.Reveal();
    }

    /// <summary>
    /// While the fibonacci display shows, ten-digit input goes to that panel and the screen input
    /// is hidden. Input from any other mode makes the screen input visible again and goes through
    /// the normal screen buffer.
    /// </summary>
    public void OnScreenInput(ScreenInputMode mode, string input)
    {
        if (fibonacciPanelWidget.IsDisplayShowing())
        {
            if (mode == ScreenInputMode.TenDigit)
            {
                fibonacciPanelWidget.PushInput(input);
                screenWidget.IsDisplayingInput = false;
                return;
            }

            screenWidget.IsDisplayingInput = true;
        }
        PushScreenInput(mode, input);
    }

    public void OnClockCodeEntered()
    {
        SetModeEnding(Ending.Poltergeist);
    }

    /// <summary>
    /// 276 starts the Panda ending and returns true. 666 reveals a keypad but still returns false,
    /// as does every other count.
    /// </summary>
    public bool OnCounterSubmit(int count)
    {
        if (count == 276)
        {
            SetModeEnding(Ending.Panda);
            return true;
        }
        if (count == 666)
        {
            fiveByFiveKeypad.Reveal();
        }

        return false;
    }

    /// <summary>
    /// The passport appears once at least 10 endings are complete. The coffee button is active only
    /// when every ending is complete.
    /// </summary>
    private void UpdateEndingRelatedWidgets()
    {
        var augEnabled = endings.GetCompletedEndingsCount() >= 10;
        passportWidget.gameObject.SetActive(augEnabled);
        if (augEnabled)
            passportWidget.Show();

        coffeeButton.gameObject.SetActive((endings.GetCompletedEndingsCount() >= endings.GetEndingsCount()));
    }



    /// <summary>
    /// Sets how many entries complete a code in each mode; for example, RomanNumeral takes 6 and
    /// TimeMachine takes 1. None sets 0, which also hides the screen input. Any buffered entries
    /// from the previous mode are discarded.
    /// </summary>
    private void ChangeScreenInputMode(ScreenInputMode newMode)
    {
        switch (newMode)
        {
            case ScreenInputMode.None:
                state.maxInputLength = 0;
                break;
            case ScreenInputMode.RomanNumeral:
                state.maxInputLength = 6;
                break;
            case ScreenInputMode.Colors:
            case ScreenInputMode.Green4Buttons:
            case ScreenInputMode.Panel1234:
                state.maxInputLength = 4;
                break;
            case ScreenInputMode.TenDigit:
                state.maxInputLength = 4;
                break;
            case ScreenInputMode.Binary:
                state.maxInputLength = 7;
                break;
            case ScreenInputMode.PianoKeypad:
                state.maxInputLength = 8;
                break;
            case ScreenInputMode.TimeMachine:
                state.maxInputLength = 1;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        screenWidget.IsDisplayingInput = state.maxInputLength != 0;

        state.inputList.Clear();
        state.screenMode = newMode;
    }

    /// <summary>
    /// Each call appends one entry. When the number of entries equals the mode's length, their
    /// concatenation is compared with fixed codes. Entries can be longer than one character:
    /// Green4Buttons completes after 4 entries but compares 8-character codes, for example
    /// "BL","TL","TL","BL".
    /// </summary>
    private void PushScreenInput(ScreenInputMode mode, string input)
    {
        // Drops the delayed redraw queued by the previous full code, so it cannot wipe out this
        // newer entry.
        CancelInvoke("UpdateScreenInputDisplay");

        //Cancel error message
        if (screenInputBlinking != null)//if screenInputBlinking not null, there is an error message being shown
        {
            StopCoroutine(screenInputBlinking);
            state.inputList.Clear(); //resetting the input list
            screenWidget.IsDisplayingInput = true;
            screenInputBlinking = null;
        }


        // Input from a different mode discards the partial entry and sets the new length before
        // this entry is added.
        if (mode != state.screenMode)
        {
            ChangeScreenInputMode(mode);
        }

        state.inputList.Add(input);

        var fullInput = string.Empty;
        foreach (var s in state.inputList)
        {
            fullInput += s;
        }
        Debug.Log("Full Input: " + fullInput);

        UpdateScreenInputDisplay();

        // Partial codes only update the display. In None mode the length is 0, so after the Add
        // above the count can never match and nothing is checked.
        if (state.inputList.Count != state.maxInputLength)
            return;

        switch (state.screenMode)
        {
            case ScreenInputMode.None:
                break;
            case ScreenInputMode.RomanNumeral:
                if (fullInput.Equals("312213"))
                {
                    greenButtonsWidget.Reveal();
                    throwSwitchWidget.Reveal();
                }
                else if (!string.IsNullOrEmpty(clockPanel.PunchcardCode) && fullInput.Equals(clockPanel.PunchcardCode))
                {
                    SetModeEnding(Ending.DeathStar);
                }
                else
                    screenInputBlinking = StartCoroutine(ScreenInputError("INVALID NUMERALS", screenInputIncorrect));
                break;
            case ScreenInputMode.Colors:
                if (fullInput == "GRYB")
                {
                    SetModeEnding(Ending.YinYang);
                }
                else if (fullInput == "YRBB")
                {
                    wingsPanelWidget.DoNextActivate(WingsPanel.WingsPanelActionSources.Color);
                }
                else if (fullInput == "YYYY")
                {
                    // "YYYY" reveals the keyhole only when the green buttons are revealed and the
                    // keyhole is still hidden. Otherwise it shows "???" with the bad-time sound
                    // instead of the incorrect-code sound.
                    if (greenButtonsWidget.mode == WidgetMode.Revealed && greenButtonsWidget.IsKeyholeRevealed == false)
                        greenButtonsWidget.RevealKeyhole();
                    else
                        screenInputBlinking = StartCoroutine(ScreenInputError("???", screenInputBadTime));
                }
                else if (fullInput == "RYYB")
                {
                    if (topDrawerWidget.mode == WidgetMode.Revealed)
                        topDrawerWidget.RevealCoupler();
                    else
                        screenInputBlinking = StartCoroutine(ScreenInputError("???", screenInputBadTime));
                }
                else
                    screenInputBlinking = StartCoroutine(ScreenInputError("INVALID COLOR SEQUENCE", screenInputIncorrect));
                break;
            case ScreenInputMode.TenDigit:
                if (fullInput == "8267")
                {
                    fourDigitKeypadWidget.Reveal();
                    // The seven-by-seven keypad is revealed with the four-digit keypad only while
                    // the three-by-five keypad is not revealed.
                    if (threeByFiveKeypad.mode != WidgetMode.Revealed)
                        sevenBySevenKeypad.Reveal();
                }
                else if (fullInput == "8008")
                {
                    timeMachineKeypadWidget.Reveal();
                }
                else if (fullInput == "8020")
                {
                    wingsPanelWidget.DoNextActivate(WingsPanel.WingsPanelActionSources.Keypad);
                }
                else if (fullInput == "2001")
                {
                    tenDigitKeypadWidget.RevealSpinners();
                }
                else
                    screenInputBlinking = StartCoroutine(ScreenInputError("INVALID CODE", screenInputIncorrect));
                break;
            case ScreenInputMode.Binary:
                if (fullInput == "0010110")
                {
                    SetModeEnding(Ending.Bender);
                }
                else if (fullInput == "1001000")
                {
                    SetModeEnding(Ending.Ocean);
                }
                else
                    screenInputBlinking = StartCoroutine(ScreenInputError("INVALID BINARY", screenInputIncorrect));
                break;
            case ScreenInputMode.Green4Buttons:
                if (fullInput == "BLTLTLBL")
                {
                    SetModeEnding(Ending.SpaceInvader);
                }
                else if (fullInput == "TRBRBRTR")
                {
                    d4DrawerWidget.Reveal();
                    counterWidget.Reveal();
                }
                else
                    screenInputBlinking = StartCoroutine(ScreenInputError("INVALID PATTERN", screenInputIncorrect));
                break;
            case ScreenInputMode.Panel1234:
                if (fullInput == "1244")
                {
                    SetModeEnding(Ending.BlackHole);
                }
                else if (fullInput == "3121")
                {
                    pianoKeypadWidget.Reveal();
                    Music.PlayPianoKeypad();
                }
                else
                    screenInputBlinking = StartCoroutine(ScreenInputError("INVALID CODE", screenInputIncorrect));
                break;
            case ScreenInputMode.PianoKeypad:
                if (fullInput == "RRMLLLMR")
                {
                    SetModeEnding(Ending.Asteroid);
                }
                else
                    screenInputBlinking = StartCoroutine(ScreenInputError("INVALID SEQUENCE", screenInputIncorrect));
                break;
            case ScreenInputMode.TimeMachine:
                // Any value other than "0" or "1" is ignored silently, with no error message.
                if (fullInput == "0")
                {
                    SetModeEnding(Ending.Past);
                    clockWidget.ClockMode = ClockMode.TimeTravel;

                }
                if (fullInput == "1")
                {
                    SetModeEnding(Ending.Future);
                    clockWidget.ClockMode = ClockMode.TimeTravel;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // On any result without an error, the buffer is cleared and the display is redrawn half a
        // second later, so the final entry stays visible briefly. On an error, the blinking
        // coroutine takes over the display instead.
        if (screenInputBlinking == null)
        {
            state.inputList.Clear();
            Invoke("UpdateScreenInputDisplay", 0.5f);
        }
    }

    /// <summary>
    /// After 0.1 s, the entered code is drawn as masked blocks by briefly treating the mode as
    /// Colors. The buffer is then cleared and the message appended. The display blinks three times
    /// at 0.2 s intervals, 1.2 s in total, and is finally redrawn as empty slots.
    /// </summary>
    private IEnumerator ScreenInputError(string message, AudioClip errorSound)
    {
        AudioSource.PlayClipAtPoint(errorSound, screenWidget.transform.position);
        yield return new WaitForSeconds(0.1f);
        var prevMode = state.screenMode;
        state.screenMode = ScreenInputMode.Colors;
        UpdateScreenInputDisplay();
        state.screenMode = prevMode;
        state.inputList.Clear();
        screenWidget.SetInputDisplay(screenWidget.InputDisplayText + message);
        for (int i = 0; i < 3; i++)
        {
            yield return new WaitForSeconds(0.2f);
            screenWidget.IsDisplayingInput = false;
            yield return new WaitForSeconds(0.2f);
            screenWidget.IsDisplayingInput = true;
        }
        UpdateScreenInputDisplay();

    }

    /// <summary>
    /// Digit-style modes show each entry followed by a space, and symbol modes show one block per
    /// entry; one "_ " is added for each missing entry. For example, TenDigit with "8" and "2"
    /// shows "8 2 _ _ ". TimeMachine clears the display, and None throws.
    /// </summary>
    private void UpdateScreenInputDisplay()
    {
        var s = string.Empty;

        switch (state.screenMode)
        {
            case ScreenInputMode.RomanNumeral:
            case ScreenInputMode.TenDigit:
            case ScreenInputMode.Binary:
            case ScreenInputMode.Panel1234:
                for (int i = 0; i < state.inputList.Count; i++)
                {
                    s += state.inputList[i] + " ";
                }
                break;
            case ScreenInputMode.Colors:
            case ScreenInputMode.Green4Buttons:
            case ScreenInputMode.PianoKeypad:
                for (int i = 0; i < state.inputList.Count; i++)
                {
                    s += '▪' + " ";
                }
                break;
            case ScreenInputMode.TimeMachine:
                screenWidget.SetInputDisplay(string.Empty);
                return;
            default:
                throw new ArgumentException();
        }

        for (int i = 0; i < state.maxInputLength - state.inputList.Count; i++)
        {
            s += "_ ";
        }

        screenWidget.SetInputDisplay(s);
    }

    /// <summary>
    /// Pausing freezes time immediately, hides the reset switch and screen input, and frees the
    /// cursor unless the command input is held; the menu appears after the fade. Resuming destroys
    /// the menu, relocks the cursor and restores renderers, but unfreezes time only in the fade-in
    /// callback.
    /// </summary>
    public void TogglePauseMenu()
    {
        if (OnPauseOrResume != null) OnPauseOrResume(!IsPaused);

        IsPauseTransitioning = true;
        if (!IsPaused)
        {
            resetSwitch.gameObject.SetActive(false);
            screenWidget.IsDisplayingInput = false;
            SetGamePaused(true);
            MouseControlPC.Instance.IsLookAllowed = false;
            TouchControls.Instance.IsLookAllowed = false;
            if(!Input.inputDevice.Command.IsPressed){
                UnityEngine.Cursor.visible = true;
                UnityEngine.Cursor.lockState = CursorLockMode.None;
            }

            SceneLighting.FadeOutPause(0.25f, () =>
            {
                TogglePauseRenderables(true);
                pauseMenu = Instantiate(pauseMenuPrefab);
                IsPauseTransitioning = false;
            });
        }
        else
        { 
            Destroy(pauseMenu);
            TouchControls.Instance.IsLookAllowed = true;
            MouseControlPC.Instance.IsLookAllowed = true;
            UnityEngine.Cursor.visible = false;
            UnityEngine.Cursor.lockState = CursorLockMode.Locked;
            TogglePauseRenderables(false);
            SceneLighting.FadeInPause(0.25f, () =>
            {
                resetSwitch.gameObject.SetActive(true);
                IsPauseTransitioning = false;
                SetGamePaused(false);
            });
        }
        
    }

    void OnLongPausePress()
    {
    }

    /// <summary>
    /// Skipped when Steam is not initialized or when SteamGame already marks the achievement as
    /// earned; the flag array is indexed by the enum value. StoreStats sends the unlock to Steam.
    /// </summary>
    public void UnlockAchievement(SteamGame.Achievement achievement)
    {
        var steamGame = GetComponent<SteamGame>();
        if (SteamManager.Initialized && !steamGame.Achievements[(int)achievement])
        {
            SteamUserStats.SetAchievement(achievement.ToString());
            SteamUserStats.StoreStats();
        }
    }

    #region Pause Stuff
    /// <summary>
    /// Setting the current value again returns early, so the pause and restore music are not played
    /// twice.
    /// </summary>
    private void SetGamePaused(bool newState)
    {
        if (newState == IsPaused) return;

        if (newState)
        {
            Music.PlayPauseMusic();
        }
        else
        {
            Music.RestorePauseMusic();
        }

        IsPaused = newState;
        Time.timeScale = newState ? 0 : 1;
        AudioListener.pause = newState;
    }

    /// <summary>
    /// enable true means the game is pausing and renderers get hidden; false restores them. The
    /// held object's own renderer is disabled before its children are scanned.
    /// GetComponentsInChildren also returns that renderer, but it is now disabled and so is not
    /// stored twice.
    /// </summary>
    private void TogglePauseRenderables(bool enable)
    {
        if (enable)
        {
            _cachedEndingRenderers.Clear();
        }
        else
        { 
            foreach (var r in _cachedEndingRenderers)
            {
                r.enabled = true;
            }
        }
        // The showcase mesh and the ghost of the active ending's poster are hidden only while the
        // showcase is in use.
        if (PosterShowcase.CurrentMode != PosterShowcase.PosterShowcaseMode.Inactive)
        {
            if (PosterShowcase.meshRenderer != null)
            {
                PosterShowcase.meshRenderer.enabled = !enable;
            }
            if (activeEndingInfo != null && activeEndingInfo.poster)
            {
                if (enable)
                {
                    activeEndingInfo.poster.HideGhost();
                }
                else
                {
                    activeEndingInfo.poster.ShowGhost();
                }
            }
        }

        if (!enable)
            return;

        var heldObject = pointer.AttachedHoldable;
        if (heldObject != null)
        {
            var rendr = heldObject.gameObject.GetComponent<Renderer>();
            if (rendr != null && rendr.enabled)
            {
                rendr.enabled = false;
                _cachedEndingRenderers.Add(rendr);
            }

            var childRenderers = heldObject.gameObject.GetComponentsInChildren<Renderer>();
            foreach (var cRender in childRenderers)
            {
                if (cRender.enabled)
                {
                    cRender.enabled = false;
                    _cachedEndingRenderers.Add(cRender);
                }
            }
        }

        // Relies on the Mode enum order: Ending, EndingFinished, EndingReward and EndingFailed all
        // compare greater than or equal to Ending.
        if (activeEnding != null && state.Mode >= Mode.Ending)
        {
            var rends = activeEnding.GetComponentsInChildren<Renderer>();
            foreach (var rend in rends)
            {
                if (rend.enabled)
                {
                    rend.enabled = false;
                    _cachedEndingRenderers.Add(rend);
                }
            }
        }

    }
    #endregion
    public void AddAnimatorCoroutine(Animator animator, Coroutine coroutine)
    {
        if (animatorCoroutines.ContainsKey(animator))
            animatorCoroutines[animator] = coroutine;
        else
            animatorCoroutines.Add(animator, coroutine);
    }

    /// <summary>
    /// Stops the stored coroutine but leaves its entry in the dictionary.
    /// </summary>
    public void StopAnimatorCoroutine(Animator animator)
    {
        Coroutine coroutine;
        if (animatorCoroutines.TryGetValue(animator, out coroutine) && coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }

    void OnDestroy()
    {
        // Unassign this
        if (Input != null)
            Input.OnLongPausePress -= OnLongPausePress;

        ColoreManager.ClearAllDevices();
    }

    /// <summary>
    /// The same strength value is scaled by 10 for the rigidbody force but passed unscaled to the
    /// DOTween camera shake; the default 0.1 gives a force strength of 1.
    /// </summary>
    public void ShakeCamera(float duration, float strength = 0.1f)
    {
        StartCoroutine(RigidbodyShake(duration, strength*10f));
        var tween = Camera.main.transform.DOShakePosition(duration, strength)
                        .OnUpdate(() => { });
    }

    /// <summary>
    /// Shared by every running shake. Starting a new shake moves this start time, which also
    /// extends any shake already running.
    /// </summary>
    float shakeStart;
    private IEnumerator RigidbodyShake(float duration, float strength){
        shakeStart = Time.time;
        while(Time.time - shakeStart < duration)
        {
            rigidBodies.AddGlobalForce(Vector3.down * 1f, strength);
            // The downward force is applied once per physics step until the duration has elapsed.
            yield return new WaitForFixedUpdate();
        }
    }

    public void RigidbodyUseGravity(){
        rigidBodies.UseGravityOnAll();
    }

    public void SetSubtitleText(string text, float time)
    {
        if (SubtitlesChanged != null) SubtitlesChanged(text, time);
    }

    #region Prefs
    public bool ShowSubtitles
    {
        // Stored as 1 or 0; subtitles are off when nothing has been saved yet.
        get { return PlayerPrefs.GetInt(subtitlesEnabledPrefsKey, 0) == 1; }
        set { PlayerPrefs.SetInt(subtitlesEnabledPrefsKey, value ? 1 : 0); }
    }
    
    public bool InvertControls
    {
        get { return PlayerPrefs.GetInt(invertControlsKey, 0) == 1; }
        set { PlayerPrefs.SetInt(invertControlsKey, value ? 1 : 0); }
    }

    public static int LookSensitivity
    {
        // Defaults to 100 when no value has been saved.
        get { return PlayerPrefs.GetInt(sensitivityKey, 100); }
        set { PlayerPrefs.SetInt(sensitivityKey, value); }
    }

    public static int GlobalVolume
    {
        get
        {
            // Stored as an integer, with 10 when nothing has been saved.
            return PlayerPrefs.GetInt(globalVolumePrefsKey, 10);
        }
        set
        {
            PlayerPrefs.SetInt(globalVolumePrefsKey, value);
            // The setter divides by 10 without clamping; for example, 5 gives AudioListener.volume
            // 0.5.
            AudioListener.volume = value / 10.0f;
        }
    }

    #endregion
    // -------------------------------------------- State control class which contains all game states
    public class State
    {
        #region temp_state
        public bool isNukePrimed;
        public bool areWargamesReady;
        public int maxInputLength;
        public int redButtonCount;
        public ScreenInputMode screenMode;

        /// <summary>
        /// Readonly, so callers clear it rather than replacing it, and a new State starts with an
        /// empty list.
        /// </summary>
        public readonly List<string> inputList = new List<string>();
        #endregion

        private Mode mode;
        public bool IsParableReady;
        public bool IsCoffeeEndingReady;

        /// <summary>
        /// The event fires only on a real change. A new State's mode field starts as Intro, so the
        /// initializer in SetModePlaying reports a change from Intro to Playing.
        /// </summary>
        public Mode Mode
        {
            get { return mode; }
            set
            {
                if (mode == value) return;

                var oldMode = mode;
                mode = value;

                if (OnGameChangedMode != null) OnGameChangedMode(mode, oldMode);
            }
        }

        public delegate void OnGameChangedModeHandler(Mode newMode, Mode oldMode);

        /// <summary>
        /// Static, so its subscribers stay attached when SetModePlaying replaces the State
        /// instance.
        /// </summary>
        public static event OnGameChangedModeHandler OnGameChangedMode;
    }

    /// <summary>
    /// The order is significant: TogglePauseRenderables treats every value from Ending onward as an
    /// ending mode.
    /// </summary>
    public enum Mode
    {
        Intro,
        Playing,
        Restarting,
        Ending,
        EndingFinished,
        EndingReward,
        EndingFailed
    }

    public enum ScreenInputMode
    {
        None,
        RomanNumeral,
        Colors,
        TenDigit,
        Binary,
        Green4Buttons,
        Panel1234,
        PianoKeypad,
        TimeMachine
    }
}
