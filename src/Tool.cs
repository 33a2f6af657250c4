using System;
using UnityEngine;

/// <summary>
/// A holdable that is used on points: it moves there, plays its animator trigger, and comes back.
/// Target is where it rests, the default position it goes back to.
/// </summary>
public abstract class Tool : Holdable
{
	public bool startsRevealed;
	[SerializeField] private Vector3 focusLocalPos = new Vector3(0f, -0.05f, 0.4f);
	[SerializeField] private string focusTrigger = "Use";
	[SerializeField] private AudioClip failedCombineClip;
	// Seconds the tool stays on the point while its animation plays.
	[SerializeField] private float useTime = 0.4f;

	protected Animator animator;

	public bool IsIdle {
		get { return !IsMoving && mode != WidgetMode.HeldUseOnPoint; }
	}

	public Transform Target {
		get { return home; }
	}

	protected override WidgetMode StartMode {
		get { return startsRevealed ? WidgetMode.Revealed : WidgetMode.Unrevealed; }
	}

	protected override void Awake()
	{
		base.Awake();
		animator = GetComponentInChildren<Animator>();
	}

	/// <summary>
	/// Used on nothing: the tool is used on the point in front of the camera.
	/// </summary>
	public void UseOnFocusPoint()
	{
		if (!IsHeld || !transform.parent) return;
		UseOnPoint(transform.parent.TransformPoint(focusLocalPos), Vector3.zero, focusTrigger, null, true);
	}

	public void OnFailedCombine()
	{
		if (audioSource && failedCombineClip) audioSource.PlayOneShot(failedCombineClip);
	}

	public virtual void UseOnPoint(Vector3 pos, Vector3 offsetDir, string trigger = null, Action animCallback = null, bool returnAfterComplete = false)
	{
		if (!IsHeld || !transform.parent) return;
		mode = WidgetMode.HeldUseOnPoint;
		var parent = transform.parent;
		var heldRot = Quaternion.Euler(heldLocalEuler.x, heldLocalEuler.y, heldLocalEuler.z);
		MoveTo(parent, parent.InverseTransformPoint(pos + offsetDir * 0.05f), transform.localRotation, 0f, () => {
			if (animator && !string.IsNullOrEmpty(trigger)) animator.SetTrigger(trigger);
			if (animCallback != null) animCallback();
			// The callback may have put the tool down; only a tool still on the point goes on.
			if (mode != WidgetMode.HeldUseOnPoint) return;
			if (returnAfterComplete) {
				MoveTo(parent, heldLocalPos, heldRot, useTime, () => mode = WidgetMode.HeldIdle);
			} else {
				mode = WidgetMode.HeldIdle;
			}
		});
	}
}
