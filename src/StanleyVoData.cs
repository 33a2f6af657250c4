/*
 * Serializable record pairing a voice-over clip with a delay in seconds (default zero) and its
 * subtitle text.
 */
using UnityEngine;

[System.Serializable]
public class StanleyVoData
{
	public AudioClip VOClip;

	public float delayInSeconds = 0f;

	public string subtitle;
}
