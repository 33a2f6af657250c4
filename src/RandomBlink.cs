/*
 * Toggles its Renderer, and a child Light if present, on and off at random intervals for as long
 * as the component is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomBlink : MonoBehaviour
{
    [SerializeField]
    float DelayStart;

    [SerializeField]
    float RandomMin;

    [SerializeField]
    float RandomMax;

    float blinkSpeedScale = 1f;
    public float BlinkSpeedScale
    {
        get { return blinkSpeedScale; }
        set
        {
            blinkSpeedScale = Math.Abs(value);
        }
    }

    public Renderer MeshRenderer { get; private set; }

    Light _light;
    // Use this for initialization
    void Start()
    {
        MeshRenderer = GetComponent<Renderer>();
        _light = GetComponentInChildren<Light>();
    }

    void OnEnable()
    {
        StopAllCoroutines();
        // On first enabling, OnEnable runs before Start, so the renderer is not cached yet; the
        // coroutine's initial wait lets Start run before the renderer is used.
        if (MeshRenderer != null)
        {
            MeshRenderer.enabled = true;
        }

        StartCoroutine(OnTick());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator OnTick()
    {
        yield return new WaitForSeconds(DelayStart + UnityEngine.Random.Range(0, 2.0f));
        while (true)
        {
            var randomRange = UnityEngine.Random.Range(RandomMin, RandomMax);
            // A zero scale pauses blinking but keeps waiting unscaled intervals.
            if (Math.Abs(BlinkSpeedScale) > Mathf.Epsilon)
            {
                MeshRenderer.enabled = !MeshRenderer.enabled;
                if (_light)
                {
                    _light.enabled = MeshRenderer.enabled;
                }

                // For example, a 0.4 s draw at scale 2 becomes 0.2 s.
                randomRange /= BlinkSpeedScale;
            }

           
            yield return new WaitForSeconds(randomRange);
        }
    }
}
