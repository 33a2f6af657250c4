using UnityEngine;

/// <summary>
/// Hits whatever accepts it: the swing goes to the hit point (the drawer's pry point for the top
/// drawer), then the target reacts. The clock breaks into manual mode, the top drawer is pried
/// open to its coupler, anything else is used with the hammer in hand.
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
			if (target is TopDrawerHammerTarget) target.Use(context);
			target.GetComponentInParent<TopDrawer>().RevealCoupler();
			return;
		}
		target.Use(context);
	}

	void PlayClip(AudioClip clip)
	{
		if (audioSource && clip) audioSource.PlayOneShot(clip);
	}
}
