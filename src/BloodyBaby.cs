using DG.Tweening;
using UnityEngine;

/// <summary>
/// The baby of the bloody baby ending: hit with the hammer once no blob can take damage, it tells
/// the ending and flashes.
/// </summary>
public class BloodyBaby : TargetForHoldable
{
	[SerializeField] private string flashProperty = "_HitFlash";
	[SerializeField] private AudioClip[] hitClips;

	private Material flashMaterial;
	private float hitFlashOpacity;

	public float HitFlashOpacity {
		get { return hitFlashOpacity; }
		set {
			hitFlashOpacity = value;
			if (flashMaterial) flashMaterial.SetFloat(flashProperty, value);
		}
	}

	private BloodyBabyEnding Ending {
		get { return Game.instance.activeEnding as BloodyBabyEnding; }
	}

	void Awake()
	{
		var rend = GetComponentInChildren<Renderer>();
		if (rend) flashMaterial = rend.material;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		var ending = Ending;
		return useContext.held is Hammer && ending && ending.CanHitBaby();
	}

	public override bool CanUse(UseContext context)
	{
		return false;
	}

	public override void Use(UseContext context)
	{
		var ending = Ending;
		if (!ending) return;
		var source = GetComponentInChildren<AudioSource>();
		if (source && hitClips != null && hitClips.Length > 0) source.PlayOneShot(Util.RandomElement(hitClips));
		DOTween.To(() => HitFlashOpacity, x => HitFlashOpacity = x, 1f, 0.1f).OnComplete(() =>
			DOTween.To(() => HitFlashOpacity, x => HitFlashOpacity = x, 0f, 0.2f));
		ending.HandleBabyTookDamage();
	}

	public override bool OnRestartScene()
	{
		return false;
	}
}
