using UnityEngine;

/// <summary>
/// The office ending's printer: each hammer hit puts a new message on the ending's screen.
/// </summary>
public class Printer : TargetForHoldable
{
	[SerializeField] private AudioClip[] hitClips;

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return useContext.held is Hammer;
	}

	public override bool CanUse(UseContext context)
	{
		return false;
	}

	public override void Use(UseContext context)
	{
		var source = GetComponentInChildren<AudioSource>();
		if (source && hitClips != null && hitClips.Length > 0) source.PlayOneShot(Util.RandomElement(hitClips));
		var office = Game.instance.activeEnding as OfficeSpace;
		if (office) office.UpdateScreen();
	}

	public override bool OnRestartScene()
	{
		return false;
	}
}
