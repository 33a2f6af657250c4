using UnityEngine;

/// <summary>
/// Stamps the passport: the approve or deny side is told by the collider hit. During the papers
/// ending that approves or denies the entry.
/// </summary>
public class Stamp : Tool
{
	[SerializeField] private string stampTrigger = "Stamp";
	[SerializeField] private AudioClip stampClip;

	/// <summary>
	/// Taking up the stamp in play opens the passport, unless it is hidden, and starts the papers ending.
	/// </summary>
	protected override void OnPickUp()
	{
		var passport = FindObjectOfType<Passport>();
		if (Game.instance.state.Mode != Game.Mode.Playing || !passport || passport.mode == WidgetMode.Locked) return;
		if (passport.mode == WidgetMode.Unrevealed) passport.Reveal();
		Game.instance.SetModeEnding(Ending.PapersPlease);
	}

	/// <summary>
	/// The papers ending restarts the room as it starts, with the stamp in hand: it stays there.
	/// </summary>
	public override bool OnRestartScene()
	{
		if (IsHeld && Game.IsInEnding(Ending.PapersPlease)) return false;
		return base.OnRestartScene();
	}

	public override bool CanBeUsedOnTarget(UseContext useContext)
	{
		return useContext.target is Passport || base.CanBeUsedOnTarget(useContext);
	}

	public override void UseOnTarget(UseContext context)
	{
		var passport = context.target as Passport;
		if (!passport) {
			PutDown(context);
			return;
		}

		var hit = context.pointer.RaycastHit;
		UseOnPoint(hit.point, hit.normal, stampTrigger, () => {
			if (audioSource && stampClip) audioSource.PlayOneShot(stampClip);
			bool approved = passport.OnStamp(context.hitCollider);
			var ending = Game.instance.activeEnding as PapersPleaseEnding;
			if (!ending) return;
			if (approved) {
				ending.OnApprove();
			} else {
				ending.OnDeny();
			}
		}, true);
	}
}
