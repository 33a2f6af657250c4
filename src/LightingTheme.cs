using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

[ExecuteInEditMode]
public class LightingTheme : MonoBehaviour
{
    /// <summary>
    /// The value is clamped to 0..1 and pushed to every registered light. For example, 1.4 is
    /// stored as 1, and a light with a serialized intensity of 2 at a multiplier of 0.5 gets an
    /// intensity of 1.
    /// </summary>
    public float LightIntensity
    {
        get { return _lightIntensityMultiplier; }
        set
        {
            _lightIntensityMultiplier = Mathf.Clamp01(value);
            foreach (LightingThemeData data in _dynamicLightData)
            {
                // Entries whose Light has been destroyed compare equal to null and are skipped.
                if (data.Light == null) continue;


                // The multiplier must be set first, because both Scaled values are computed from
                // it when read.
                data.ThemeLight.IntensityMultiplier = _lightIntensityMultiplier;
                data.Light.intensity = data.ThemeLight.ScaledIntensity;
                data.Light.shadowStrength = data.ThemeLight.ScaledShadowStrength;

                // At a multiplier of zero the light is switched off entirely, not left on at zero
                // intensity.
                data.Light.enabled = !(Math.Abs(_lightIntensityMultiplier) < Mathf.Epsilon);
            }
        }
    }


    /// <summary>
    /// Each light is registered once, and its intensity and shadow strength at that time are kept
    /// as the values the multiplier scales. A repeat call for a light already listed leaves its
    /// entry unchanged.
    /// </summary>
    public void SerializeLightData(Light incomingLight, float intensity, LightingThemeDynamicLight themeLight)
    {
        if (incomingLight == null)
        {
            Debug.LogWarning("Can't serialize a null light!");
            return;
        }

        LightingThemeData data = GetDataForLight(incomingLight);
        if (data == null)
        {
            themeLight.SerializedIntensity = incomingLight.intensity;
            themeLight.SerializedShadowStrength = incomingLight.shadowStrength;
            data = new LightingThemeData()
            {
                Light = incomingLight,
                ThemeLight = themeLight
            };
            _dynamicLightData.Add(data);
        }
    }

    /// <summary>
    /// This is a linear search that matches by reference on the Light.
    /// </summary>
    LightingThemeData GetDataForLight(UnityEngine.Object thisLight)
    {
        foreach (LightingThemeData data in _dynamicLightData)
        {
            if (data.Light == thisLight)
                return data;
        }
        return null;
    }



    [SerializeField]
    UnityEngine.Renderer[] _lumigons;


    [UsedImplicitly]
    void Awake()
    {
        if (!Application.isPlaying)
            return;
    }

    /// <summary>
    /// This colour is scaled by LightIntensity wherever it feeds the scene ambient.
    /// </summary>
    public Color AmbientColor;

    [SerializeField]
    [HideInInspector]
    List<LightingThemeData> _dynamicLightData = new List<LightingThemeData>();

    /// <summary>
    ///     Everything works based on this multiplier under the hood.  This way we can fade out this whole theme as a whole.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    float _lightIntensityMultiplier = 1f;

    public void ForceUpdate()
    {
        // Each child re-registers itself, so lights added since the last call get entries.
        LightingThemeDynamicLight[] dynamics = gameObject.GetComponentsInChildren<LightingThemeDynamicLight>();
        foreach (LightingThemeDynamicLight data in dynamics)
        {
            data.SerializeLightData();
        }
    }

    public void PreviewAmbient()
    {
        // This overwrites the scene-wide ambient with this theme alone, ignoring any blend. For
        // example, grey at an intensity of 0.5 gives a darker grey.
        RenderSettings.ambientLight = AmbientColor * LightIntensity;
    }
}

[Serializable]
public class LightingThemeData
{
    public LightingThemeDynamicLight ThemeLight { get; set; }

    public Light Light { get; set; } 

    public Renderer Lumigon { get; set; }
}
