/*
 * Passport-inspection ending. Start resets the screen, restarts the scene, sets Ending mode and
 * subscribes to a static mode-change event. Approving sets EndingFailed; denying sets
 * EndingFinished and, four seconds later, shows fxRoot in a dark room. Entering EndingReward
 * starts a coroutine that tilts the held trophy by how far the camera pitches, until the showcase
 * is put away. CleanUp stops that coroutine and unsubscribes, since a static event keeps a
 * reference to this handler after the object is destroyed.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class PapersPleaseEnding : BaseEnding
{
    [SerializeField] GameObject fxRoot;

    /// <summary>
    /// Camera pitch in degrees at which the eased step reaches its clamp of 1.
    /// </summary>
    const float maxCamPitch = 64f;
    Vector3 originalTrophyTiltParams;
    Coroutine updateTrophyParamsRoutine;

    public void Start()
    {
        fxRoot.SetActive(false);

        Game.instance.screenWidget.SetScreenPapersState(0);

        Game game = Game.instance;
        game.RestartScene();
        game.screenWidget.SetScreenEndingState(Ending.PapersPlease);
        game.state.Mode = Game.Mode.Ending;
        Game.State.OnGameChangedMode += OnGameModeChanged;
    }

    void OnGameModeChanged(Game.Mode newMode, Game.Mode oldMode)
    {
        if (newMode != Game.Mode.EndingReward)
        {
            return;
        }
        updateTrophyParamsRoutine = StartCoroutine(UpdateTrophyTilt());
    }

    IEnumerator UpdateTrophyTilt()
    {
        Game game = Game.instance;
        PosterRewardParams trophyHeldParams = null;

        // Polls once per frame until this ending's reward showcase is active, then takes its held
        // params.
        while (trophyHeldParams == null)
        {
            if (game.activeEndingInfo == null ||
                game.activeEndingInfo.ending != Ending.PapersPlease ||
                game.PosterShowcase == null ||
                game.PosterShowcase.CurrentMode == PosterShowcase.PosterShowcaseMode.Inactive)
            {
                yield return null;
                continue;
            }

            trophyHeldParams = game.PosterShowcase.targetHeldParams;
        }

        originalTrophyTiltParams = trophyHeldParams.relPitchYawRoll;

        while (game.PosterShowcase.CurrentMode != PosterShowcase.PosterShowcaseMode.PutAway)
        {
            float diff = Camera.main.transform.localEulerAngles.x;
            // Euler x runs 0 to 360, so looking up at 300 becomes -60 here and 60 after Abs,
            // giving 60 / 64 = 0.9375 before easing.
            if (diff > 180f) diff -= 360f; // wrap around
            diff = Mathf.Abs(diff);
            float step = Mathf.Clamp01(diff / maxCamPitch);
            step = Easing.EaseIn(step, EasingType.Quadratic);
            float targetPitch = Mathf.Lerp(0, -60, step);
            trophyHeldParams.relPitchYawRoll = new Vector3(targetPitch, trophyHeldParams.relPitchYawRoll.y, trophyHeldParams.relPitchYawRoll.z);

            yield return null;
        }

        // Puts back the pitch captured before tilting began once the showcase is put away.
        trophyHeldParams.relPitchYawRoll = originalTrophyTiltParams;
        yield return null;
    }

    public override bool AllowUse(UseContext useContext)
    {
        return useContext.target is Passport;
    }

    public override void CleanUp()
    {
        if (updateTrophyParamsRoutine != null)
        {
            StopCoroutine(updateTrophyParamsRoutine);
            updateTrophyParamsRoutine = null;
        }

        Game.State.OnGameChangedMode -= OnGameModeChanged;

        Destroy(gameObject);
    }

    public void OnApprove()
    {
        Game.instance.screenWidget.SetScreenPapersState(1);
        Game.instance.state.Mode = Game.Mode.EndingFailed;
    }

    public void OnDeny()
    {
        Game.instance.screenWidget.SetScreenPapersState(2);
        Game.instance.state.Mode = Game.Mode.EndingFinished;
        StartCoroutine(DoEndingSequence());
    }

    private IEnumerator DoEndingSequence()
    {
        yield return new WaitForSeconds(4.0f);
        fxRoot.SetActive(true);
        SceneLighting.StartDarkRoom(0.5f);
    }
}
