using UnityEngine;

/// <summary>
/// Hits whatever accepts it: the swing goes to the hit point (the drawer's pry point for the top
/// drawer), then the target reacts. The clock breaks into manual mode, the shut top drawer is pried
/// open at its hammer target (as a screwdriver opens a widget at its screwdriver target), anything
/// else is used with the hammer in hand.
/// </summary>
public class Hammer : Tool
{
	[SerializeField] private AudioClip[] hitClips;
	[SerializeField] private string hitTrigger = "Hit";

	public override bool CanBeUsedOnTarget(UseContext useContext)
	{
		return true;
	}

	public override void UseOnTarget(UseContext context)
	{
		if (IsMySlot(context.target)) {
			PutDown(context);
			return;
		}

		var hit = context.pointer.RaycastHit;
		var point = hit.point;
		var drawer = context.target.GetComponentInParent<TopDrawer>();
		if ((context.target is TopDrawer || context.target is TopDrawerHammerTarget) && drawer && drawer.hammerPryPos) {
			point = drawer.hammerPryPos.position;
		}
		UseOnPoint(point, hit.normal, hitTrigger, () => Hit(context), true);
	}

	/// <summary>
	/// In the BloodyBaby ending the hammer cannot be put down, so it stays in hand through that ending's restart.
	/// </summary>
	public override bool OnRestartScene()
	{
		if (IsHeld && Game.IsInEnding(Ending.BloodyBaby)) return false;
		return base.OnRestartScene();
	}

	void Hit(UseContext context)
	{
		var target = context.target;
		var clock = target as Clock;
		if (clock) {
			PlayClip(clock.GetHitClip());
			clock.ClockMode = ClockMode.Manual;
			return;
		}

		PlayClip(hitClips != null && hitClips.Length > 0 ? Util.RandomElement(hitClips) : null);
		if (target is TopDrawer || target is TopDrawerHammerTarget) {
			// A widget that is not revealed takes no held item, so the shut drawer is reached at its
			// hammer target. The open drawer only takes the blow.
			var drawer = target.GetComponentInParent<TopDrawer>();
			if (target is TopDrawerHammerTarget) target.Use(context);
			if (drawer.mode == WidgetMode.Unrevealed) drawer.Reveal();
			return;
		}
		target.Use(context);
	}

	void PlayClip(AudioClip clip)
	{
		if (audioSource && clip) audioSource.PlayOneShot(clip);
	}
}
