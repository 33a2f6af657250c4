using UnityEngine;

/// <summary>
/// The music player: one looping track at a time; the pause menu's music replaces it while
/// paused and the track resumes where it was.
/// </summary>
public class Music : MonoBehaviour
{
	public static Music instance;

	[SerializeField] private AudioSource source;
	[SerializeField] private AudioClip idle;
	[SerializeField] private AudioClip idleQuiet;
	[SerializeField] private AudioClip mainTheme;
	[SerializeField] private AudioClip piano;
	[SerializeField] private AudioClip pause;
	[SerializeField] private AudioClip wargamesEnd;
	[SerializeField] private AudioClip nukeEnd;
	[SerializeField] private AudioClip bloodyBabyEnd;

	private AudioClip clipBeforePause;
	private bool wasPlayingBeforePause;
	private bool loopBeforePause;
	private float timeBeforePause;

	void Awake()
	{
		instance = this;
		if (source == null)
			source = GetComponent<AudioSource>();
	}

	public static void PlayIdle(bool quiet)
	{
		instance.Play(quiet ? instance.idleQuiet : instance.idle, true);
	}

	public static void PlayMainTheme()
	{
		instance.Play(instance.mainTheme, true);
	}

	/// <summary>
	/// An ending without its own music leaves the current track playing.
	/// </summary>
	public static void PlayEnding(EndingInfo info)
	{
		if (info.music != null)
			instance.Play(info.music, true);
	}

	public static void PlayPianoKeypad()
	{
		instance.Play(instance.piano, true);
	}

	public static void PlayTrack(AudioClip clip)
	{
		instance.Play(clip, true);
	}

	public static void PlayWargamesEnd()
	{
		instance.Play(instance.wargamesEnd, false);
	}

	public static void PlayNukeEnd()
	{
		instance.Play(instance.nukeEnd, false);
	}

	public static void PlayBloodyBabyEnd()
	{
		instance.Play(instance.bloodyBabyEnd, false);
	}

	public static void PlayPauseMusic()
	{
		var m = instance;
		m.clipBeforePause = m.source.clip;
		m.wasPlayingBeforePause = m.source.isPlaying;
		m.loopBeforePause = m.source.loop;
		m.timeBeforePause = m.source.time;
		m.Play(m.pause, true);
	}

	public static void RestorePauseMusic()
	{
		var m = instance;
		m.source.Stop();
		m.source.clip = m.clipBeforePause;
		m.source.loop = m.loopBeforePause;
		if (m.wasPlayingBeforePause && m.clipBeforePause != null)
		{
			m.source.Play();
			m.source.time = m.timeBeforePause;
		}
	}

	public void Stop()
	{
		source.Stop();
	}

	/// <summary>
	/// A track already playing is left alone rather than started over.
	/// </summary>
	private void Play(AudioClip clip, bool loop)
	{
		if (source.clip == clip && source.isPlaying)
			return;
		source.Stop();
		source.clip = clip;
		source.loop = loop;
		if (clip != null)
			source.Play();
	}
}
