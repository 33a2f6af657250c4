/*
 * Blends lighting between two themes, A and B, and a dark-room theme, all scaled by a global
 * intensity, while a screen theme follows its own intensity. Setting a theme, the crossfade or the
 * global intensity pushes new multipliers to each assigned theme and rebuilds the scene ambient
 * colour. The override properties instead write shader globals. OnEnable pushes those globals, has
 * every child theme re-register its lights, then updates the multipliers, and Start updates them
 * once more.
 */
using UnityEngine;

public class LightmapInterpolationManager : MonoBehaviour
{
    [SerializeField]
    LightingTheme _themeA;
    [SerializeField]
    LightingTheme _themeB;

    [SerializeField]
    float _themeCrossfade;

    public LightingTheme ScreenLightingTheme;
    public LightingTheme DarkRoomLightingTheme;
    /// <summary>
    /// A plain field, so changing it takes effect only at the next UpdateDynamicLights call.
    /// </summary>
    public float ScreenLightIntensity;

    public LightingTheme ThemeA
    {
        set { _themeA = value; UpdateDynamicLights();}
        get { return _themeA; }
    }
    public LightingTheme ThemeB
    {
        set { _themeB = value; UpdateDynamicLights();}
        get { return _themeB; }
    }
    
    public float ThemeCrossfade
    {
        // 0 gives all of the global intensity to theme A and 1 gives it all to theme B.
        set { _themeCrossfade = value; UpdateDynamicLights();}
        get { return _themeCrossfade; }
    }

  
    /// <summary>
    ///     Everything works based on this multiplier under the hood.  This way we can fade out 
    ///     the whole render as a whole vs. the evils of light mapping which lead to dull environments
    /// </summary>
    public float GlobalLightIntensity
    {
        set { _globalLightIntensity = value; UpdateDynamicLights(); }
        get { return _globalLightIntensity; }
    }

    [SerializeField]
    float _colorOverrideAmount;

    public float ColorOverrideAmount 
    {
        get { return _colorOverrideAmount; }
        set
        {
            _colorOverrideAmount = value;
            // One amount drives both the colour and the specular transitions.
            Shader.SetGlobalFloat("_ColorOverrideTransition", _colorOverrideAmount);
            Shader.SetGlobalFloat("_SpecularOverrideTransition", _colorOverrideAmount);
        }
    }


    [SerializeField]
    float _diffuseOverrideAmount;
    public float DiffuseOverrideAmount
    {
        get { return _diffuseOverrideAmount; }
        set
        {
            _diffuseOverrideAmount = value;
            Shader.SetGlobalFloat("_DiffuseOverrideTransition", _diffuseOverrideAmount);
        }
    }


    [SerializeField]
    float _blacklightOverride;
    public float BlacklightOverride
    {
        get { return _blacklightOverride; }
        set
        {
            _blacklightOverride = value;
            Shader.SetGlobalFloat("_BlackLightOverride", _blacklightOverride);
        }
    }

    [SerializeField]
    private float _globalLightIntensity = 1;

    [SerializeField]
    Color _colorOverride = Color.black;
    public Color ColorOverride
    {
        get { return _colorOverride; }
        set
        {
            _colorOverride = value;
            Shader.SetGlobalColor("_ColorOverride", _colorOverride);
        }
    }

    [SerializeField]
    Color _diffuseOverride = Color.white;
    public Color DiffuseOverride
    {
        get
        {
            return _diffuseOverride;
        }
        set
        {
            _diffuseOverride = value;
            Shader.SetGlobalColor("_DiffuseOverride", _diffuseOverride);
        }
    }

    public void UpdateDynamicLights()
    {
        if (ScreenLightingTheme)
        {
            ScreenLightingTheme.LightIntensity = ScreenLightIntensity;
        }
        if (ThemeA)
        {
            // With crossfade 0.25 and global intensity 0.8, A gets 0.6, B gets 0.2 and the dark
            // room 0.2; LightingTheme.LightIntensity clamps each value to the 0..1 range.
            ThemeA.LightIntensity = (1-ThemeCrossfade) * _globalLightIntensity;
        }

        if (ThemeB)
        {
            ThemeB.LightIntensity = ThemeCrossfade * _globalLightIntensity;
        }
        if (DarkRoomLightingTheme)
        {
            // The dark room rises as the global intensity falls, so at 0 it is fully lit while A
            // and B are off.
            DarkRoomLightingTheme.LightIntensity = 1f - _globalLightIntensity;
        }

        // An unassigned theme adds nothing to this sum. The A and B terms use the clamped
        // intensities read back from those themes, while the dark-room term uses
        // 1 - GlobalLightIntensity directly.
        RenderSettings.ambientLight = (ThemeA ? ThemeA.AmbientColor * ThemeA.LightIntensity : Color.clear) +
                                      (ThemeB ? ThemeB.AmbientColor * ThemeB.LightIntensity : Color.clear) +
                                      (DarkRoomLightingTheme ? DarkRoomLightingTheme.AmbientColor * (1f - GlobalLightIntensity) : Color.clear);

    }

    bool _dirty = true;


    [JetBrains.Annotations.UsedImplicitlyAttribute]
    void Start()
    {
        UpdateDynamicLights();
    }

    [JetBrains.Annotations.UsedImplicitlyAttribute]
    void OnEnable()
    {
        _dirty = false;
        // Values set in the inspector bypass the property setters, so this is how the serialized
        // overrides reach the shaders.
        ForceUpdateShaders();
        ForceUpdateLights();
    }

    public void ForceUpdateLights()
    {
        LightingTheme[] themes = gameObject.GetComponentsInChildren<LightingTheme>();
        foreach (LightingTheme theme in themes)
        {
            // Each theme has its child dynamic lights register with it, so lights not yet listed
            // get their starting intensity recorded.
            theme.ForceUpdate();
        }

        UpdateDynamicLights();
    }

    public void ForceUpdateShaders()
    {
        // If any of these three is unassigned, no shader globals are sent at all.
        if (ThemeA == null || ThemeB == null || ScreenLightingTheme == null)
        {
            return;
        }



        Shader.SetGlobalFloat("_ColorOverrideTransition", ColorOverrideAmount);
        Shader.SetGlobalFloat("_DiffuseOverrideTransition", DiffuseOverrideAmount);
        Shader.SetGlobalFloat("_SpecularOverrideTransition", ColorOverrideAmount);
        Shader.SetGlobalFloat("_BlackLightOverride", BlacklightOverride);

        Shader.SetGlobalColor("_ColorOverride", _colorOverride);
        Shader.SetGlobalColor("_DiffuseOverride", _diffuseOverride);
    }
}
