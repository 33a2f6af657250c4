using System;
using UnityEngine;

public class GreenButtonsPanel : Widget
{
	private static readonly string[] values = { "TL", "TR", "BL", "BR" };

	/// <summary>
	/// One collider per button, in the order top left, top right, bottom left, bottom right.
	/// </summary>
	[SerializeField] private Collider[] keys;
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

	public override bool CanUse(UseContext context)
	{
		return Array.IndexOf(keys, context.hitCollider) >= 0;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return IsKeyholeRevealed && useContext.held is Key &&
			useContext.hitCollider != null && useContext.hitCollider.transform.IsChildOf(keyhole.transform);
	}

	public override void Use(UseContext context)
	{
		int key = Array.IndexOf(keys, context.hitCollider);
		if (key < 0)
			return;

		DefaultUseEffects();
		Game.instance.OnButtonPress();
		Game.instance.OnScreenInput(Game.ScreenInputMode.Green4Buttons, values[key]);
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
