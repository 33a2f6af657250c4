/*
 * Randomizes an attached AudioSource's pitch, volume, stereo pan, clip and position within
 * inspector ranges, then plays it. Awake records the source's own play-on-awake flag and clears
 * it, then randomizes once. Start plays the sound only if that flag was set, so the first sound
 * already uses random values. PlaySound plays again, re-randomizing first only when
 * randomizeOnPlay is set.
 */
using UnityEngine;
[RequireComponent(typeof(AudioSource))]
public class AudioSourceRandomizer : MonoBehaviour
{
	[SerializeField]
	[Range(-3f, 3f)]
	private float minPitch = 1f;

	[SerializeField]
	[Range(-3f, 3f)]
	private float maxPitch = 1f;

	[SerializeField]
	[Range(0f, 1f)]
	private float minVolume = 1f;

	[SerializeField]
	[Range(0f, 1f)]
	private float maxVolume = 1f;

	[SerializeField]
	[Range(-1f, 1f)]
	private float minPan;

	[SerializeField]
	[Range(-1f, 1f)]
	private float maxPan;

	[Range(0f, 6f)]
	[SerializeField]
	private float positionRadius;

	[SerializeField]
	private bool randomizeOnPlay;

	[SerializeField]
	private AudioClip[] audioClips;

	private AudioSource audioSource;

	private bool playOnAwake = true;

	private Vector3 startPosition;

	private void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		// Taking over the flag hands the first play to Start, which runs after this Awake has
		// applied the random settings.
		playOnAwake = audioSource.playOnAwake;
		audioSource.playOnAwake = false;
		startPosition = base.transform.position;
		RandomizeAudioSource();
	}

	public void PlaySound()
	{
		if (randomizeOnPlay)
		{
			RandomizeAudioSource();
		}
		audioSource.Play();
	}

	private void RandomizeAudioSource()
	{
		// Float Random.Range includes both ends, so equal bounds such as the default 1 and 1 leave
		// the value fixed.
		audioSource.pitch = Random.Range(minPitch, maxPitch);
		audioSource.volume = Random.Range(minVolume, maxVolume);
		audioSource.panStereo = Random.Range(minPan, maxPan);
		// The offset is taken from where the object woke, so the sound stays within the radius
		// of its placed spot.
		base.transform.position = startPosition + Random.insideUnitSphere * positionRadius;
		// With no clips the source keeps its current clip; the int Range excludes Length, so the
		// index always stays in bounds.
		if (audioClips != null && audioClips.Length > 0)
		{
			audioSource.clip = audioClips[Random.Range(0, audioClips.Length)];
		}
	}

	private void Start()
	{
		if (playOnAwake)
		{
			audioSource.Play();
		}
	}
}
