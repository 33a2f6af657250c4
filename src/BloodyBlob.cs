using DG.Tweening;
using UnityEngine;

/// <summary>
/// A blob of a bloody baby wave: one hammer hit kills it; while any blob lives the baby is shielded.
/// </summary>
public class BloodyBlob : TargetForHoldable
{
	[SerializeField] private AudioClip deathClip;

	private bool isDead;

	public bool CanTakeDamage()
	{
		return !isDead;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return useContext.held is Hammer && !isDead;
	}

	public override bool CanUse(UseContext context)
	{
		return false;
	}

	public override void Use(UseContext context)
	{
		if (isDead) return;
		isDead = true;
		var animator = GetComponentInChildren<Animator>();
		if (animator) animator.SetTrigger("Die");
		if (deathClip) AudioSource.PlayClipAtPoint(deathClip, transform.position);
		transform.DOScale(0f, 0.3f).SetEase(Ease.InBack).OnComplete(() => gameObject.SetActive(false));
	}

	public override bool OnRestartScene()
	{
		return false;
	}
}
