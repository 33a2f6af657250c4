/// <summary>
/// Keys in the order left, middle, right.
/// </summary>
public class PianoKeypad : ScreenInputPanel
{
	private static readonly string[] values = { "L", "M", "R" };

	protected override Game.ScreenInputMode InputMode { get { return Game.ScreenInputMode.PianoKeypad; } }

	protected override string[] Values { get { return values; } }

	/// <summary>
	/// With one activate clip per key, each key plays its own note; otherwise a random activate clip plays.
	/// </summary>
	protected override void PlayKeyEffects(int key)
	{
		if (activateClips.Length == keys.Length && audioSource)
		{
			if (animator)
				TriggerAnimation(useAnimTrigger, useAnimState);
			audioSource.clip = activateClips[key];
			audioSource.Play();
		}
		else
		{
			DefaultUseEffects();
		}
	}
}
