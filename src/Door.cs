using System.Collections;
using UnityEngine;

/// <summary>
/// The room's door, opened and closed by the game (intro, Peace and Litterbug endings); the player cannot use it.
/// </summary>
public class Door : Widget
{
	[SerializeField] private float openDelay = 2f;

	private bool isOpen;
	private Coroutine delayedOpen;

	public override bool CanUse(UseContext context)
	{
		return false;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return false;
	}

	public void Open()
	{
		CancelDelayedOpen();
		SetOpen(true);
	}

	public void OpenWithDelay()
	{
		CancelDelayedOpen();
		delayedOpen = StartCoroutine(OpenAfterDelay());
	}

	public void Close()
	{
		CancelDelayedOpen();
		SetOpen(false);
	}

	private IEnumerator OpenAfterDelay()
	{
		yield return new WaitForSeconds(openDelay);
		delayedOpen = null;
		SetOpen(true);
	}

	private void CancelDelayedOpen()
	{
		if (delayedOpen != null)
			StopCoroutine(delayedOpen);
		delayedOpen = null;
	}

	private void SetOpen(bool open)
	{
		if (isOpen == open)
			return;
		isOpen = open;
		if (animator)
			animator.Play(open ? "Open" : "Close");
		PlayActivateSound();
	}
}
