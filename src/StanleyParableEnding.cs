/*
 * Runs the StanleyParable ending. On start it restarts the scene, hides the passport if one is
 * present, puts the screen widget into this ending's state and arms the delay before the first
 * idle voice line. Update then plays the idle clips in order, each waiting for the previous clip
 * to end plus the next clip's own delay. When the child panel raises OnWaveComplete, idle playback
 * stops for good and the next wave-completed clip plays, either at once or after its delay. Once
 * those clips run out, the handler unsubscribes itself. Only StanleyButton and ResetSwitch targets
 * may be used.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class StanleyParableEnding : BaseEnding {
    int idleTextIdx;
    /// <summary>
    /// Both indices start at 0. idleTextIdx set to -1 means idle playback is over.
    /// </summary>
    int waveCompletedIdx;

    [SerializeField] StanleyVoData[] idleClips;
    [SerializeField] StanleyVoData[] waveCompletedClips;
    AudioSource scriptAudioSource;
    private float idleTimer = 0.0f;
    private StanleyPanelController panelcontroller;

    #region Initialization
    void Start() {
        this.scriptAudioSource = GetComponent<AudioSource>();
        this.panelcontroller = GetComponentInChildren<StanleyPanelController>();
        panelcontroller.OnWaveComplete += OnWaveComplete;
        StartCoroutine(StartEnding());
    }

    IEnumerator StartEnding() {
        Game game = Game.instance;
        game.RestartScene();
        Passport passport = FindObjectOfType<Passport>();
        if (passport != null) passport.Hide();
        game.screenWidget.SetScreenEndingState(Ending.StanleyParable);
        // Needs at least one idle clip. The first clip's delay is the wait before any idle line
        // plays.
        idleTimer = idleClips[0].delayInSeconds;

        yield return null;
    }

    private void OnWaveComplete() {
        // Setting this to -1 makes Update return at once, so idle lines never resume after the
        // first wave completes.
        idleTextIdx = -1;
        if (waveCompletedIdx >= waveCompletedClips.Length) {
            panelcontroller.OnWaveComplete -= OnWaveComplete;
            return;
        }

        var v = waveCompletedClips[waveCompletedIdx];

        if(v != null) {

            scriptAudioSource.Stop();
            // Cancels a PlayDelayed still waiting from an earlier wave, so two wave lines cannot
            // start on top of each other.
            StopAllCoroutines();

            var vo = waveCompletedClips[waveCompletedIdx];
            scriptAudioSource.clip = vo.VOClip;

            if (vo.delayInSeconds > 0)
                StartCoroutine(PlayDelayed(vo));
            else {
                scriptAudioSource.Play();
                // The subtitle stays up a quarter second longer than the clip.
                Game.instance.SetSubtitleText(vo.subtitle, vo.VOClip.length + 0.25f);
            }
        }

        waveCompletedIdx++;
    }

    private IEnumerator PlayDelayed(StanleyVoData voData) {
        yield return new WaitForSeconds(voData.delayInSeconds);
        scriptAudioSource.Play();
        Game.instance.SetSubtitleText(voData.subtitle, voData.VOClip.length + 0.25f);
    }

    // Update is called once per frame
    void Update() {

        if (idleTextIdx < 0) return;
        if (idleTextIdx >= idleClips.Length) return;

        // Subtracts at most the remaining time, so the timer clamps at zero. For example, with
        // 0.01 left and a 0.016 frame, it becomes 0 rather than -0.006.
        idleTimer -= Mathf.Min(Time.deltaTime, idleTimer);

        if (idleTimer > 0.0f) return;
        // Even after the timer runs out, a line still playing (such as a wave clip) holds the next
        // idle line back.
        if (scriptAudioSource.isPlaying) return;
        
        var v = idleClips[idleTextIdx];

        scriptAudioSource.clip = v.VOClip;
        // The next wait is this clip's length plus the next clip's delay. For example, a 3 s clip
        // followed by a clip with a 2 s delay gives 5 s.
        idleTimer = v.VOClip.length;
        Game.instance.SetSubtitleText(v.subtitle, v.VOClip.length + 0.25f);
        scriptAudioSource.Play();
        idleTextIdx++;
        if (idleTextIdx >= idleClips.Length) idleTextIdx = -1;
        else idleTimer += idleClips[idleTextIdx].delayInSeconds;
    }
    #endregion Initialization

    #region IUsable interface methods
    public override bool AllowUse(UseContext useContext) {
        // Use things.
        if (useContext.target is StanleyButton
            || useContext.target is ResetSwitch) {
            return true;
        }
        return false;
    }

    #endregion

    #region IPickupable interface methods
    public override void CleanUp() {
        // Unsubscribes before destruction so the panel does not call back into a destroyed
        // component.
        panelcontroller.OnWaveComplete -= OnWaveComplete;
        Destroy(gameObject);
    }
    #endregion
}
