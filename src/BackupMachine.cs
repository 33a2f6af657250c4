using UnityEngine;

/// <summary>
/// The backup machine: the time-travel endings break it (animation, sound, broken state shown);
/// a restart mends it.
/// </summary>
public class BackupMachine : Widget
{
	[SerializeField] private GameObject brokenState;
	[SerializeField] private AudioClip breakClip;

	private bool isBroken;

	public override bool CanUse(UseContext context)
	{
		return false;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return false;
	}

	public void BreakMachine()
	{
		isBroken = true;
		if (animator) animator.SetTrigger("Break");
		if (audioSource && breakClip) {
			audioSource.clip = breakClip;
			audioSource.Play();
		}
		if (brokenState) brokenState.SetActive(true);
	}

	public override bool OnRestartScene()
	{
		if (isBroken) {
			isBroken = false;
			if (animator) animator.SetTrigger("Reset");
			if (brokenState) brokenState.SetActive(false);
		}
		return base.OnRestartScene();
	}
}
