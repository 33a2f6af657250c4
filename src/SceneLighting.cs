/*
 * Drives scene-wide lighting through one static instance. Static entry points set or tween fields
 * on the scene's LightmapInterpolationManager (theme crossfade, global, screen and blacklight
 * levels, color and diffuse overrides) and on RenderSettings fog, and send a matching color to
 * ColoreManager. Awake must run first, because every static method goes through _instance and its
 * cached lightmapInterpolation and decal list. Themes share two slots, ThemeA and ThemeB, and
 * SetThemeToAvailableSlot picks which slot a new theme overwrites. FadeOutPause stores fog, LUT
 * and blacklight state that FadeInPause later restores, so the two are called as a pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Corale.Colore.Core;
using DG.Tweening;
using DG.Tweening.Core;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Color = UnityEngine.Color;

public class SceneLighting : MonoBehaviour 
{
    [SerializeField]
    private LightingTheme OverheadLighting;

    [SerializeField]
    private LightingTheme RedAlert;

    [SerializeField]
    private LightingTheme CampFire;

    [SerializeField]
    private Ease PauseFadeInEase = Ease.InExpo;

    [SerializeField]
    private Shader blacklightShader;

    [SerializeField]
    private Shader blacklightShaderNoStencil;

    /// <summary>
    /// Assigned in Awake; every static method reads through it, so static calls depend on Awake
    /// having run.
    /// </summary>
    static SceneLighting _instance;

    LightmapInterpolationManager lightmapInterpolation;

    GameObject[] blacklightDecals;
    bool blacklightOn;

    /// <summary>
    /// Snapshot written by FadeOutPause and read back by FadeInPause; prevLutTexture stays null
    /// unless a non-neutral LUT was active at pause time.
    /// </summary>
    private struct LightSettings
    {
        public bool FogEnabled;
        public Color FogColor;
        public FogMode FogMode;
        public float FogDensity;
        public float FogStart;
        public float FogEnd;
        public Texture3D prevLutTexture;
        public bool blacklightOn;
    }

    private LightSettings prevLightSettings;

    /// <summary>
    /// Handle to the endlessly looping red alert pulse, kept so that StopRedAlert can kill that one
    /// tween alone.
    /// </summary>
    Tween redAlertTween;

    /// <summary>
    /// Default color sent to ColoreManager whenever the overhead look is restored.
    /// </summary>
    static Color overheadLightColore = new Color(.12f, .29f, .12f);

    [UsedImplicitly]
    void Awake()
    {
        _instance = this;

        // Cached once; all later calls use this reference, so the scene is expected to contain
        // one.
        lightmapInterpolation = FindObjectOfType<LightmapInterpolationManager>();

        blacklightDecals = GameObject.FindGameObjectsWithTag("BlacklightDecal");

        // Zero density keeps fog invisible until TweenFog or a pause fade changes it.
        RenderSettings.fogDensity = 0;

        // ensure decal renderers are enabled and set to the correct shader, then disable
        List<Renderer> decalRenderers = new List<Renderer>();
        for (int i = 0; i < blacklightDecals.Length; i++)
            decalRenderers.AddRange(blacklightDecals[i].GetComponentsInChildren<Renderer>());

        // Accessing renderer.material gives each renderer its own material instance, so the shader
        // swap affects only these decals.
        foreach (var renderer in decalRenderers)
        {
            renderer.enabled = true;

            if (renderer.material.shader == blacklightShaderNoStencil)
                renderer.material.shader = blacklightShader;
        }

        // Decals start hidden; only ToggleBlacklight(true) shows them.
        ToggleBlacklightDecals(false);

        ColoreManager.SetColor(overheadLightColore);
    }

    void ToggleBlacklightDecals(bool show)
    {
        for (int i = 0; i < blacklightDecals.Length; i++)
            blacklightDecals[i].SetActive(show);
    }

    public static void CancelCallbacks()
    {        
        // KillAll stops every running DOTween tween in the game, not only lighting tweens, and
        // StopAllCoroutines ends a running strobe.
        DOTween.KillAll();
        _instance.StopAllCoroutines();
    }

    public static void ResetLighting()
    {
        DOTween.KillAll();
        _instance.StopAllCoroutines();

        ColorCorrection.ResetLUT();

        // The overhead theme is placed in a slot and the crossfade jumps to it with no tween,
        // since all tweens were just killed.
        _instance.lightmapInterpolation.ThemeCrossfade = _instance.SetThemeToAvailableSlot(_instance.OverheadLighting);

        _instance.lightmapInterpolation.DiffuseOverrideAmount = 0;
        _instance.lightmapInterpolation.ScreenLightIntensity = 1;
        _instance.lightmapInterpolation.GlobalLightIntensity = 1;            

        RenderSettings.fogDensity = 0;

        ColoreManager.SetColor(overheadLightColore);
    }

    public static void ToggleBlacklight(bool blacklightOn)
    {
        _instance.blacklightOn = blacklightOn;

        // Ends the red alert pulse so it no longer drives GlobalLightIntensity under the
        // blacklight.
        StopRedAlert();

        float blacklightTarget = 0;
        
        // always disable decal renderers when the blacklight isn't on.
        _instance.ToggleBlacklightDecals(blacklightOn);

        if (blacklightOn)
        {
            blacklightTarget = 1;
            ColoreManager.SetColor(new Color(0.3764706f, 0f, 0.5019608f));
        }
        else
        {
            ColoreManager.SetColor(overheadLightColore);
        }

        // OnKill snaps BlacklightOverride to its target even when the tween is killed early, for
        // example by CancelCallbacks, so the override never stays partway.
        DOTween.To(() => _instance.lightmapInterpolation.BlacklightOverride, x => _instance.lightmapInterpolation.BlacklightOverride = x, blacklightTarget, .5f)
            .OnKill(() => _instance.lightmapInterpolation.BlacklightOverride = blacklightTarget);
    }

    internal static void StartCampfire()
    {
        // Campfire is applied instantly rather than tweened; the ambient color is scaled by 10
        // before it is sent to ColoreManager.
        float target = _instance.SetThemeToAvailableSlot(_instance.CampFire);

        _instance.lightmapInterpolation.ThemeCrossfade = target;
        ColoreManager.SetColor(_instance.CampFire.AmbientColor * 10);
    }

    public static void StartStrobe(float strobeSpeed = 0.1f, float accelerationRate = 0, float startSpeed = 0.1f)
    {
        _instance.StartCoroutine(StrobeLighting(strobeSpeed, accelerationRate, startSpeed));
    }

    /// <summary>
    /// Resets the slots so that crossfade 0 shows overhead lighting, then on each wait flips
    /// GlobalLightIntensity to 1 minus itself, so 1 becomes 0 and back, and 0.3 alternates with
    /// 0.7.
    /// </summary>
    static IEnumerator StrobeLighting(float strobeSpeed, float accelerationRate, float startSpeed)
    {
        _instance.lightmapInterpolation.ThemeA = _instance.OverheadLighting;
        _instance.lightmapInterpolation.ThemeB = _instance.RedAlert;
        _instance.lightmapInterpolation.ThemeCrossfade = 0;        

        float nextFlicker = strobeSpeed;
        // With acceleration, the interval starts at startSpeed and is multiplied by the rate each
        // cycle; startSpeed 0.4 and rate 0.5 give waits of 0.2, then 0.1, and then strobeSpeed 0.1
        // from there on.
        if (accelerationRate > 0)
            nextFlicker = startSpeed;

        // Runs until something stops this component's coroutines, such as StopStrobe,
        // CancelCallbacks or ResetLighting.
        while (true)
        {
            if (accelerationRate > 0)
            {
                nextFlicker *= accelerationRate;

                // Once the interval drops below strobeSpeed, acceleration is switched off and the
                // interval is held at strobeSpeed.
                if (nextFlicker < strobeSpeed)
                {
                    accelerationRate = 0;
                    nextFlicker = strobeSpeed;
                }
            }        

            yield return new WaitForSeconds(nextFlicker);
            float intensity = 1 - _instance.lightmapInterpolation.GlobalLightIntensity;
            _instance.lightmapInterpolation.GlobalLightIntensity = intensity;        
            ColoreManager.SetColor(intensity > 0 ? Color.white : Color.black);   
        }
    }

    public static void StopStrobe()
    {
        // StopAllCoroutines ends every coroutine on this component, and the lights are left fully
        // dark at intensity 0.
        _instance.StopAllCoroutines();
        _instance.lightmapInterpolation.ThemeA = _instance.OverheadLighting;
        _instance.lightmapInterpolation.ThemeB = _instance.RedAlert;
        _instance.lightmapInterpolation.ThemeCrossfade = 0;
        _instance.lightmapInterpolation.GlobalLightIntensity = 0;
    }

    public static void StartRedAlert(float strobeTime = 1)
    {
        // An earlier pulse is ended first, so its handle is not lost.
        StopRedAlert();
        float target = _instance.SetThemeToAvailableSlot(_instance.RedAlert);

        // The crossfade moves to the red alert slot over 0.25 s, the same length as the pulse's
        // delay below.
        DOTween.To(() => _instance.lightmapInterpolation.ThemeCrossfade, x => _instance.lightmapInterpolation.ThemeCrossfade = x, target, 0.25f);

        // If the lights are dark, intensity is raised to 1 first; otherwise the pulse would tween
        // from 0 to 0 and show nothing.
        if (_instance.lightmapInterpolation.GlobalLightIntensity == 0)
            _instance.lightmapInterpolation.GlobalLightIntensity = 1;

        // Yoyo with -1 loops swings GlobalLightIntensity between its start value and 0 forever,
        // one half-cycle per strobeTime, and ColoreManager gets red scaled by the current level
        // each frame.
        _instance.redAlertTween = DOTween.To(() =>
        { return _instance.lightmapInterpolation.GlobalLightIntensity; },
                x =>
                { _instance.lightmapInterpolation.GlobalLightIntensity = x; },
                0, strobeTime)
            .SetEase(Ease.InOutSine)
            .SetLoops(-1, DG.Tweening.LoopType.Yoyo)
            .SetDelay(0.25f)
            .OnUpdate(() => { ColoreManager.SetColor(Color.red * _instance.lightmapInterpolation.GlobalLightIntensity); });
    }

    public static void StopRedAlert()
    {
        if (_instance.redAlertTween != null)
            _instance.redAlertTween.Kill();
    }

    public static void StartDarkRoom(float time = 0.5f, float delay = 0)
    {
        _instance.DOKill();

        // Intensity falls to 0 after the delay, but the Colore color turns black at once.
        DOTween.To(() => 
        { return _instance.lightmapInterpolation.GlobalLightIntensity; },
                x => 
                { _instance.lightmapInterpolation.GlobalLightIntensity = x; }, 
                0, time)
            .SetDelay(delay);

        ColoreManager.SetColor(Color.black);
    }

    public static void ChangeScreenIntensity(float newIntensity, float time = 0.5f, float delay = 0)
    {
        _instance.DOKill();

        // Only the screen light level changes; the theme and global intensity stay as they are.
        DOTween.To(() => 
        { return _instance.lightmapInterpolation.ScreenLightIntensity; }, 
                x => 
                { _instance.lightmapInterpolation.ScreenLightIntensity = x; }, 
                newIntensity, time)
            .SetDelay(delay);
    }

    public static void StartOverheadLighting(float time = 0.5f, float delay = 0)
    {
        _instance.DOKill();

        // The overhead theme lands in the free slot, and the crossfade is tweened toward whichever
        // end shows it.
        float target = _instance.SetThemeToAvailableSlot(_instance.OverheadLighting);

        DOTween.To(() => 
        { return _instance.lightmapInterpolation.ThemeCrossfade; }, 
                x => 
                    { _instance.lightmapInterpolation.ThemeCrossfade = x; }, 
                    target, time)
                .SetDelay(delay);

        ColoreManager.SetColor(overheadLightColore);        
    }

    public static void FlickerLights(float time)
    {
        _instance.DOKill();

        // OutBounce makes the intensity bounce down to 0; on completion it is 0, so the crossfade
        // becomes 1 - 0 = 1 and ThemeB is shown.
        DOTween.To(() =>
                { return _instance.lightmapInterpolation.GlobalLightIntensity; },
                x =>
                { _instance.lightmapInterpolation.GlobalLightIntensity = x; }, 0, time)
            .SetEase(Ease.OutBounce)
            .OnComplete(() => { _instance.lightmapInterpolation.ThemeCrossfade = 1 - _instance.lightmapInterpolation.GlobalLightIntensity;});
    }

    public static void FlashWhite()
    {
        // Full white is shown at once, held for 0.25 s, then faded over 0.8 s while ColoreManager
        // follows the fading amount.
        _instance.lightmapInterpolation.ColorOverride = Color.white;
        _instance.lightmapInterpolation.ColorOverrideAmount = 1;
        DOTween.To(() => _instance.lightmapInterpolation.ColorOverrideAmount, 
            x => _instance.lightmapInterpolation.ColorOverrideAmount = x, 0, .8f)
            .SetDelay(.25f)
            .OnUpdate(UpdateColoreToOverrideColor);
    }

    static void UpdateColoreToOverrideColor()
    {
        var lmInterpolation = _instance.lightmapInterpolation;
        ColoreManager.SetColor(lmInterpolation.ColorOverride * lmInterpolation.ColorOverrideAmount);
    }

    /// <summary>
    /// Returns the crossfade end that shows the theme. A theme already in a slot returns that
    /// slot's end. Otherwise the slot not currently shown is overwritten: crossfade 0.2 rounds to
    /// 0, so ThemeB takes the theme and 1 is returned. Crossfade 0.7 rounds to 1, so ThemeA is
    /// replaced and 0 is returned. Mathf.RoundToInt rounds 0.5 to the even 0.
    /// </summary>
    float SetThemeToAvailableSlot(LightingTheme theme)
    {
        int roundedCrossfade = Mathf.RoundToInt(lightmapInterpolation.ThemeCrossfade);

        if (lightmapInterpolation.ThemeA == theme)
            return 0;

        if (lightmapInterpolation.ThemeB == theme)
            return 1;

        if (roundedCrossfade == 0)
            lightmapInterpolation.ThemeB = theme;
        else        
            lightmapInterpolation.ThemeA = theme;

        return 1 - roundedCrossfade;
    }

    /// <summary>
    /// Looks the decals up again instead of using the cached list, and flips each renderer on its
    /// own, so a mix of enabled and disabled renderers stays mixed, inverted.
    /// </summary>
    public void ToggleEditorDecals()
    {
        GameObject[] decals = GameObject.FindGameObjectsWithTag("BlacklightDecal");
                
        List<Renderer> renderers = new List<Renderer>();

        for (int i = 0; i < decals.Length; i++)
        {
            renderers.AddRange(decals[i].GetComponentsInChildren<Renderer>());
        }

        foreach (var r in renderers)
            r.enabled = !r.enabled;
    }

    internal static void TweenDiffuseOverride(float time, Color color, float overrideAmount, float delay = 0, Action callback = null)
    {
        // The color is set at once; only the override amount is tweened, and the callback runs
        // only if one was given.
        _instance.lightmapInterpolation.DiffuseOverride = color;
        DOTween.To(() => _instance.lightmapInterpolation.DiffuseOverrideAmount, x => _instance.lightmapInterpolation.DiffuseOverrideAmount = x, overrideAmount, time)
            .SetDelay(delay)
            .OnComplete(()=> { if (callback != null) callback(); });
    }

    internal static void FadeOut(float time, Color color, float delay = 0, Action callback = null, bool ignoreTimescale = false)
    {
        // The amount restarts at 0, so each fade begins from no overlay even if an earlier fade
        // stopped partway.
        _instance.lightmapInterpolation.ColorOverrideAmount = 0;
        _instance.lightmapInterpolation.ColorOverride = color;

        DOTween.To(() => _instance.lightmapInterpolation.ColorOverrideAmount, x => _instance.lightmapInterpolation.ColorOverrideAmount = x, 1, time)
            .SetDelay(delay)
            .SetUpdate(ignoreTimescale)
            .OnUpdate(UpdateColoreToOverrideColor)
            .OnComplete(() => { if (callback != null) callback(); });
    }

    internal static void FadeIn(float time, float delay = 0, Action callback = null, bool ignoreTimescale = false, bool changeColore = true)
    {
        // Keeps the current ColorOverride and fades from the current amount to 0; with
        // changeColore false the Colore color is left untouched.
        DOTween.To(() => _instance.lightmapInterpolation.ColorOverrideAmount, x => _instance.lightmapInterpolation.ColorOverrideAmount = x, 0, time)
            .SetDelay(delay)
            .SetUpdate(ignoreTimescale)
            .OnUpdate(() => {
                if(changeColore)
                    UpdateColoreToOverrideColor();
            }).OnComplete(() => { if (callback != null) callback(); });
    }

    internal static void TweenFog(float time, Color color, float density, float delay = 0)
    {
        // Density restarts from 0 on every call, and the Colore color is the fog color scaled by
        // density, so small densities give a dim color.
        RenderSettings.fog = true;
        RenderSettings.fogMode = FogMode.ExponentialSquared;
        RenderSettings.fogDensity = 0f;
        RenderSettings.fogColor = color;        

        DOTween.To(() => RenderSettings.fogDensity, x => RenderSettings.fogDensity = x, density, time)
            .SetDelay(delay)
            .OnUpdate(() => ColoreManager.SetColor(RenderSettings.fogDensity * RenderSettings.fogColor));
    }

    internal static void FadeOutPause(float duration, Action onComplete)
    {
        // Taken before anything below changes fog or blacklight, so the snapshot holds the
        // pre-pause look.
        _instance.prevLightSettings = new LightSettings
        {
            FogEnabled = RenderSettings.fog,
            FogColor = RenderSettings.fogColor,
            FogMode = RenderSettings.fogMode,
            FogDensity = RenderSettings.fogDensity,
            FogStart = RenderSettings.fogStartDistance,
            FogEnd = RenderSettings.fogEndDistance,
            blacklightOn = _instance.blacklightOn
        };

        ColorCorrection imageEffect = ColorCorrection._instance;

        // Only a non-neutral LUT is stored and faded out, so FadeInPause restores a LUT only when
        // one was in use.
        if(imageEffect.CurrentLUT != imageEffect.NeutralLUT)
        {
            _instance.prevLightSettings.prevLutTexture = imageEffect.CurrentLUT;
            ColorCorrection.ResetLUT(duration);
        }

        // Switched off after the snapshot, so blacklightOn stays true in prevLightSettings for
        // FadeInPause to restore.
        if (_instance.blacklightOn)
            ToggleBlacklight(false);

        // Pauses tweens whose target is this component or the ColorCorrection instance until
        // FadeInPause resumes them.
        _instance.DOPause();
        ColorCorrection._instance.DOPause();

        RenderSettings.fog = true;
        // Linear fog whose start and end distances both reach 0 covers the whole view in the fog
        // color; all three tweens run regardless of timescale.
        RenderSettings.fogMode = FogMode.Linear;

        DOTween.To(() => RenderSettings.fogColor, c => RenderSettings.fogColor = c, new Color(0.07058824f, 0.12941177f, 0.078431375f), duration).SetUpdate(true);
        DOTween.To(() => RenderSettings.fogStartDistance, c => RenderSettings.fogStartDistance = c, 0, duration).SetUpdate(true);
        // onComplete is tied only to the end-distance tween, which has the same duration as the
        // other two.
        DOTween.To(() => RenderSettings.fogEndDistance, c => RenderSettings.fogEndDistance = c, 0, duration)
            .SetUpdate(true)
            .OnComplete(() => { if (onComplete != null) onComplete(); });
    }

    internal static void FadeInPause(float duration, Action onComplete)
    {
        // Copied once so that the completion callback uses the snapshot as it was at the start of
        // the fade-in.
        var prevFogSettings = _instance.prevLightSettings;

        DOTween.To(() => RenderSettings.fogColor, c => RenderSettings.fogColor = c, prevFogSettings.FogColor, duration).SetUpdate(true).SetEase(_instance.PauseFadeInEase);
        DOTween.To(() => RenderSettings.fogStartDistance, c => RenderSettings.fogStartDistance = c, prevFogSettings.FogStart, duration).SetUpdate(true).SetEase(_instance.PauseFadeInEase);
        
        if(prevFogSettings.prevLutTexture != null)
            ColorCorrection.SetLUT(prevFogSettings.prevLutTexture, duration);

        // Blacklight is toggled only when its state differs, which avoids restarting its tween
        // needlessly.
        if (prevFogSettings.blacklightOn != _instance.blacklightOn)
            ToggleBlacklight(prevFogSettings.blacklightOn);

        // Fog mode and the fog flag are restored only at the end, because the linear fog must stay
        // active while its distances animate back; paused tweens also resume only then.
        DOTween.To(() => RenderSettings.fogEndDistance, c => RenderSettings.fogEndDistance = c, prevFogSettings.FogEnd, duration).SetEase(_instance.PauseFadeInEase).SetUpdate(true)
            .OnComplete(() => {
                _instance.DOPlay();
                ColorCorrection._instance.DOPlay();
                RenderSettings.fogMode = prevFogSettings.FogMode;
                RenderSettings.fog = prevFogSettings.FogEnabled;

                if(onComplete != null)
                    onComplete();
            });
    }
}
