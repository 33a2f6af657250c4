using DG.Tweening;
using UnityEngine;

/// <summary>
/// The printer's button in the office ending: pressed (with the hammer in hand, the only use the
/// ending allows) it dips and the ending's screen shows a new message.
/// </summary>
public class PrinterButton : TargetForHoldable
{
	private Vector3 restPosition;
	private Sequence press;

	void Awake()
	{
		restPosition = transform.localPosition;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return useContext.held is Hammer;
	}

	public override bool CanUse(UseContext context)
	{
		return true;
	}

	public override void Use(UseContext context)
	{
		if (press != null) press.Kill(false);
		transform.localPosition = restPosition;
		press = DOTween.Sequence();
		press.Append(transform.DOLocalMove(restPosition + Vector3.down * 0.01f, 0.1f));
		press.Append(transform.DOLocalMove(restPosition, 0.1f));
		press.OnComplete(() => { press = null; });
		var source = GetComponentInChildren<AudioSource>();
		if (source) source.Play();
		Game.instance.OnButtonPress();
		var office = Game.instance.activeEnding as OfficeSpace;
		if (office) office.UpdateScreen();
	}

	public override bool OnRestartScene()
	{
		if (press != null) press.Kill(false);
		transform.localPosition = restPosition;
		return false;
	}
}
