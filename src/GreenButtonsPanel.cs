/*
 * Gives ScreenInputPanel the Green4Buttons mode and the values TL, TR, BL, BR. It also holds a
 * keyhole that Start and each restart hide, and that RevealKeyhole shows along with its sound.
 */
using UnityEngine;

public class GreenButtonsPanel : ScreenInputPanel
{
	private static readonly string[] values = { "TL", "TR", "BL", "BR" };

	protected override Game.ScreenInputMode InputMode { get { return Game.ScreenInputMode.Green4Buttons; } }

	protected override string[] Values { get { return values; } }

	/// <summary>
	/// Hidden until RevealKeyhole; the held key can be used on the panel only on a collider under it.
	/// </summary>
	[SerializeField] private GameObject keyhole;

	public bool IsKeyholeRevealed { get; private set; }

	protected override void Start()
	{
		base.Start();
		keyhole.SetActive(false);
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		// The hit collider must be the keyhole or one of its children, so a key aimed elsewhere on
		// the panel is refused.
		return IsKeyholeRevealed && useContext.held is Key &&
			useContext.hitCollider != null && useContext.hitCollider.transform.IsChildOf(keyhole.transform);
	}

	public void RevealKeyhole()
	{
		IsKeyholeRevealed = true;
		keyhole.SetActive(true);
		if (revealClip)
			AudioSource.PlayClipAtPoint(revealClip, keyhole.transform.position);
	}

	protected override void OnRestartBegin()
	{
		IsKeyholeRevealed = false;
		keyhole.SetActive(false);
	}
}
