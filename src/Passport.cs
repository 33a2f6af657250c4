/*
 * Runs a passport widget that a Stamp can be used on. Show and Hide tween its root scale up from
 * zero or down to zero, and Hide also locks it so Reveal ignores it. The stamp collider that is
 * hit decides whether the approve or the deny mark shows, and both marks are cleared at restart.
 */
using DG.Tweening;
using UnityEngine;

public class Passport : Widget
{
	[SerializeField]
	private Collider approveCollider;
	[SerializeField]
	private MeshRenderer approveStamp;
	[SerializeField]
	private Collider denyCollider;
	[SerializeField]
	private MeshRenderer denyStamp;

	[SerializeField]
	private Transform passportRoot;
	/// <summary>
	/// Filled once, by whichever of Start, Show or Hide runs first. The later zero scale of Hide
	/// never replaces it.
	/// </summary>
	private Vector3? originalScale;

	protected override void Start()
	{
		base.Start();
		CacheOriginalScale();
	}

	public override bool OnRestartScene()
	{
		var game = Game.instance;
		// Only restart if the game is actively restarting and we're in a shown state
		if (game.state.Mode == Game.Mode.Restarting && mode == WidgetMode.Revealed && gameObject.activeSelf) {
			base.OnRestartScene();
			return true;
		}
		return false;
	}

	public override void Reveal()
	{
		if (mode == WidgetMode.Locked) {
			return;
		}
		base.Reveal();
	}

	public void Show()
	{
		CacheOriginalScale();

		mode = WidgetMode.Unrevealed;
		passportRoot.localScale = Vector3.zero;
		passportRoot.DOScale(originalScale.Value, 0.5f).SetEase(Ease.OutBack);
	}

	public void Hide()
	{
		CacheOriginalScale();

		mode = WidgetMode.Locked;
		passportRoot.localScale = originalScale.Value;
		passportRoot.DOScale(0.0f, 0.5f).SetEase(Ease.InBack);
	}

	private void CacheOriginalScale()
	{
		if (!originalScale.HasValue) {
			originalScale = passportRoot.localScale;
		}
	}
	
	protected override void OnRestartBegin()
	{
		approveStamp.enabled = false;
		denyStamp.enabled = false;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return useContext.held is Stamp;
	}
	
	public override bool CanUse(UseContext context)
	{
		return true;
	}

	public bool OnStamp(Collider collider)
	{
		// Any collider other than approveCollider counts as a deny.
		if (collider == approveCollider) {
			approveStamp.enabled = true;
			return true;
		} else {
			denyStamp.enabled = true;
			return false;
		}
	}
}
