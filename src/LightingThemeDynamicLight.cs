/*
 * Registers its Light with the enabled parent LightingTheme that Util.GetEnabledComponentInParent
 * returns. That theme records the light's starting intensity and shadow strength and later sets
 * the multiplier, and the Scaled properties turn those into the values the theme writes back.
 */
using JetBrains.Annotations;
using UnityEngine;
[ExecuteInEditMode]
[RequireComponent(typeof(Light))]
public class LightingThemeDynamicLight : MonoBehaviour
{
    [SerializeField]
    LightRenderMode _lightRenderMode;

    [SerializeField]
    [HideInInspector]
    float _serializedIntensity;

    [SerializeField]
    [HideInInspector]
    float _serializedShadowStrength;
    Light _light;

    [SerializeField]
    [HideInInspector]
    float _intensityMultiplier;


    public float IntensityMultiplier
    {
        get
        {
            return _intensityMultiplier;
        }
        set
        {
            _intensityMultiplier = value;
        }
    }

    public float SerializedIntensity
    {
        get { return _serializedIntensity; }
        set { _serializedIntensity = value; }
    }

    public float SerializedShadowStrength
    {
        get { return _serializedShadowStrength; }
        set { _serializedShadowStrength = value; }
    }

    public float ScaledIntensity
    {
        // For example, a serialized intensity of 2 at multiplier 0.5 yields 1.
        get { return (SerializedIntensity * IntensityMultiplier); }
    }

    public float ScaledShadowStrength
    {
        get { return (SerializedShadowStrength * IntensityMultiplier); }
    }




    [UsedImplicitly]
    void Awake()
    {
        _light = GetComponent<Light>();
        // Runs in the editor as well, since the class is marked ExecuteInEditMode.
        _light.renderMode = _lightRenderMode;
        SerializeLightData();
    }


    public void SerializeLightData()
    {
        LightingTheme theme = Util.GetEnabledComponentInParent<LightingTheme>(transform);
        // With no such theme the light is left unregistered.
        if (theme)
        {
            theme.SerializeLightData(_light, _serializedIntensity, this);
        }
    }
}
