using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a dialog's lines one after another on its AudioSource, with their subtitles.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class DialogPlayer : MonoBehaviour
{
	[Serializable]
	public class Line
	{
		public AudioClip clip;
		public string subtitle;
		// Silence before the line, in seconds.
		public float delay;
	}

	[SerializeField] private Line[] lines = new Line[0];

	/// <summary>
	/// Seconds from the start of the dialog to the end of its last line.
	/// </summary>
	public float TotalLength
	{
		get
		{
			float total = 0;
			foreach (var line in lines)
				total += line.delay + LineLength(line);
			return total;
		}
	}

	private static float LineLength(Line line)
	{
		return line.clip != null ? line.clip.length : 0;
	}

	private IEnumerator Start()
	{
		var audioSource = GetComponent<AudioSource>();
		foreach (var line in lines)
		{
			if (line.delay > 0)
				yield return new WaitForSeconds(line.delay);

			float length = LineLength(line);
			audioSource.clip = line.clip;
			if (line.clip != null)
				audioSource.Play();
			if (!string.IsNullOrEmpty(line.subtitle))
				Game.instance.SetSubtitleText(line.subtitle, length);

			if (length > 0)
				yield return new WaitForSeconds(length);
		}
	}
}
