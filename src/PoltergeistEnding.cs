/*
 * Haunting sequence run as one coroutine. After a restart and hiding the passport, it stops the
 * clock and spins its hands, then strobes the lights. It shakes the camera and every
 * PoltergeistSurface-tagged object for six seconds, then spawns effects and a ghost. It waits
 * until a camera-forward raycast hits the ghost, then plays a scream and blacks out. Finally it
 * restores lighting and the clock, restarts and reports completion.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class PoltergeistEnding : BaseEnding
{
    public GameObject fxPrefab;
    public GameObject ghostPrefab;

    [SerializeField] AudioSource screamSFX;

    private bool waitLoop = true;

    GameObject fx;
    GameObject ghost;

    Clock clock;
    float ghostSpawnTimestamp;

    public IEnumerator Start()
    {
        waitLoop = true;

        Game game = Game.instance;
        game.RestartScene();

        // hide passport so we can see ghoul
        var passport = FindObjectOfType<Passport>();
        if (passport != null)
        {
            passport.Hide();
        }

        game.screenWidget.SetScreenEndingState(Ending.Poltergeist);

        clock = FindObjectOfType<Clock>();
        // The clock is stopped and its hands spin freely; both are reverted later in this routine,
        // or in CleanUp.
        clock.enabled = false;
        var clockHands = FindObjectsOfType<ClockHand>();
        foreach (ClockHand ch in clockHands)
        {
            ch.GetComponent<SpinObject>().enabled = true;
        }

        yield return new WaitForSeconds(1.0f);

        // strobe lightning
        SceneLighting.StartStrobe(0.1f, 0f, 0.1f);

        yield return new WaitForSeconds(2.0f);
        game.screenWidget.SetScreenEndingState(-1);

        Game.instance.ShakeCamera(6.0f, 0.025f);

        var shakeWidgets = GameObject.FindGameObjectsWithTag("PoltergeistSurface");

        foreach (var widget in shakeWidgets)
        {
            // Shake of 6 s, strength 0.025, vibrato 40; the later DOKill(true) completes these
            // tweens so each object returns to its start position.
            widget.transform.DOShakePosition(6.0f, 0.025f, 40);
        }

        yield return new WaitForSeconds(2.0f);
        fx = Instantiate(fxPrefab);
        fx.transform.SetParent(transform, true);

        yield return new WaitForSeconds(4.0f);
        // turn off room
        game.SetRoomFxActive(false);

        // break screenframe
        game.screenWidget.Smash();

        SceneLighting.StopStrobe();

        foreach (ClockHand ch in clockHands)
        {
            ch.GetComponent<SpinObject>().enabled = false;
        }
        foreach (var widget in shakeWidgets)
        {
            widget.transform.DOKill(true);
        }
        // Completes any tween running on the main camera transform.
        Camera.main.transform.DOKill(true);

        // spawn the ghost
        ghost = Instantiate(ghostPrefab);
        ghost.transform.SetParent(transform, true);
        // The gaze check compares hit.collider.name, the name of the object carrying the collider,
        // with this string, so only a collider on this renamed root matches.
        ghost.name = "NecroGhost";
        // Spawn time, used to measure how long the ghost stayed up before being seen.
        ghostSpawnTimestamp = Time.time;

        yield return new WaitForSeconds(1.0f);

        // loop until player looks at the ghost
        while (waitLoop)
        {
            // While paused or transitioning, it checks every half second instead of every frame.
            if (game.IsPaused || game.IsPauseTransitioning)
            {
                yield return new WaitForSeconds(0.5f);
                continue;
            }

            RaycastHit hit = new RaycastHit();
            // The ray has no length limit and reports the first collider hit, so anything in front
            // of the ghost blocks the match.
            if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit))
            {
                if (hit.collider.name == "NecroGhost")
                {
                    waitLoop = false;
                    break;
                }
            }

            yield return null;
        }

        float ghostUpTime = Time.time - ghostSpawnTimestamp;

        ghost.GetComponent<NecroGhost>().ShowEyes();
        screamSFX.Play();

        yield return new WaitForSeconds(0.25f);

        SceneLighting.FadeOut(0f, Color.black, 0);

        ghost.gameObject.SetActive(false);
        fx.gameObject.SetActive(false);

        yield return new WaitForSeconds(2f);

        SceneLighting.ResetLighting();
        SceneLighting.FadeIn(0f, 0f, null, changeColore: false);
        game.SetRoomFxActive(true);

        // Example: spawned at 10 s and seen at 26 s gives 16, which is over 15 and unlocks the
        // achievement.
        if (ghostUpTime > 15)
        {
            Game.instance.UnlockAchievement(SteamGame.Achievement.ACH_SEE_NO_EVIL);
        }

        clock.enabled = true;

        game.RestartScene();

        game.screenWidget.ManualRestart();

        game.OnEndingFinished();
    }

    public override void CleanUp()
    {
        // A restart can end the routine above before it puts the clock back.
        clock.enabled = true;
        foreach (ClockHand ch in FindObjectsOfType<ClockHand>())
        {
            ch.GetComponent<SpinObject>().enabled = false;
        }
        Destroy(gameObject);
    }
}
