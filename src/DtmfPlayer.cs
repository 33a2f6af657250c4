using UnityEngine;

/// <summary>
/// Plays a phone key's tone on its AudioSource.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class DtmfPlayer : MonoBehaviour
{
	// The tones of 0-9, then * and #.
	[SerializeField] private AudioClip[] tones = new AudioClip[12];

	private AudioSource audioSource;

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
	}

	public void PlayDigit(char digit)
	{
		int index = digit >= '0' && digit <= '9' ? digit - '0' : digit == '*' ? 10 : digit == '#' ? 11 : -1;
		if (index < 0 || index >= tones.Length)
		{
			Debug.LogWarning("No tone for key " + digit, this);
			return;
		}

		audioSource.Stop();
		audioSource.clip = tones[index];
		audioSource.Play();
	}

	public void Stop()
	{
		audioSource.Stop();
	}
}
