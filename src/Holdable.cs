using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An item the player picks up with an empty hand, carries in front of the camera and puts on a
/// slot or back where it rests (its parent at Awake, at its Awake local position).
/// </summary>
public abstract class Holdable : NukeObject
{
	const float moveTime = 0.25f;

	public Vector3 heldLocalPos = new Vector3(0.2f, -0.2f, 0.5f);
	public Vector3 heldLocalEuler;
	public AudioSource audioSource;

	public WidgetMode mode { get; protected set; }

	protected Vector3 startLocalPos;
	protected Quaternion startLocalRot;
	protected Transform home;
	protected NukeObjectComponentToggler toggler;

	private Crosshair3D holder;
	private Coroutine moveRoutine;
	private Vector3 movePos;
	private Quaternion moveRot;
	private Action moveDone;
	// Colliders switched off while held, so the camera ray passes the held item.
	private readonly List<Collider> heldColliders = new List<Collider>();

	public bool IsRevealed {
		get { return isActiveAndEnabled && (mode == WidgetMode.Revealed || IsHeld); }
	}

	protected bool IsHeld {
		get { return mode == WidgetMode.HeldIdle || mode == WidgetMode.HeldUseOnPoint; }
	}

	protected bool IsMoving {
		get { return moveRoutine != null; }
	}

	protected virtual WidgetMode StartMode {
		get { return WidgetMode.Revealed; }
	}

	protected virtual void Awake()
	{
		audioSource = GetComponentInChildren<AudioSource>();
		home = transform.parent;
		startLocalPos = transform.localPosition;
		startLocalRot = transform.localRotation;
		foreach (var t in GetComponents<NukeObjectComponentToggler>()) {
			if (t.nukeObject == this) toggler = t;
		}
		mode = StartMode;
	}

	protected virtual void Start()
	{
	}

	void OnDisable()
	{
		// A move cut short by deactivation ends at once, so the item is never left half-way.
		if (moveRoutine != null) {
			moveRoutine = null;
			EndMove();
		}
	}

	protected virtual void OnPickUp()
	{
	}

	protected virtual void OnReveal()
	{
	}

	/// <summary>
	/// Called when the player lets go of the item: slot is where it went, null when it went home.
	/// </summary>
	protected virtual void OnPutDown(SlotForHoldable slot)
	{
	}

	public virtual bool CanBeUsedOnTarget(UseContext useContext)
	{
		return IsMySlot(useContext.target);
	}

	public virtual void UseOnTarget(UseContext context)
	{
		PutDown(context);
	}

	public bool IsMySlot(NukeObject target)
	{
		var slot = target as SlotForHoldable;
		if (slot == null) return false;
		var type = slot.GetOverrideType();
		return type != null && type.IsInstanceOfType(this);
	}

	public void Reveal()
	{
		if (IsRevealed || mode == WidgetMode.Locked) return;
		if (!gameObject.activeSelf) gameObject.SetActive(true);
		mode = WidgetMode.Revealed;
		if (toggler) {
			toggler.OnRevealPrepare();
			toggler.OnRevealBegin();
		}
		OnReveal();
	}

	public void PickUp(IPointer pointer)
	{
		var crosshair = pointer as Crosshair3D;
		if (crosshair != null && crosshair.AttachedHoldable != null && crosshair.AttachedHoldable != this) {
			crosshair.AttachedHoldable.PutBack();
		}
		if (!gameObject.activeSelf) gameObject.SetActive(true);
		if (!IsHeld) {
			foreach (var c in GetComponentsInChildren<Collider>()) {
				if (c.enabled) {
					c.enabled = false;
					heldColliders.Add(c);
				}
			}
		}
		mode = WidgetMode.HeldIdle;
		holder = crosshair;
		if (holder != null) holder.AttachedHoldable = this;
		MoveTo(Camera.main.transform, heldLocalPos, Quaternion.Euler(heldLocalEuler.x, heldLocalEuler.y, heldLocalEuler.z), 0f, null);
		OnPickUp();
	}

	public void PutDown()
	{
		PutDown(0f);
	}

	/// <summary>
	/// Lets go at once and sends the item home after delay seconds; a negative delay puts it there
	/// at once.
	/// </summary>
	public void PutDown(float delay)
	{
		if (!IsHeld) return;
		Release();
		if (delay < 0f) {
			StopMove();
			transform.SetParent(home, false);
			transform.localPosition = startLocalPos;
			transform.localRotation = startLocalRot;
		} else {
			MoveTo(home, startLocalPos, startLocalRot, delay, null);
		}
		OnPutDown(null);
	}

	/// <summary>
	/// Puts the item on the target slot's position, or home when the target is no slot.
	/// </summary>
	public void PutDown(UseContext context)
	{
		var slot = context == null ? null : context.target as SlotForHoldable;
		if (slot == null) {
			PutDown();
			return;
		}
		if (!IsHeld) return;
		Release();
		MoveTo(slot.GetSlotPosition(this), Vector3.zero, Quaternion.identity, 0f, null);
		OnPutDown(slot);
	}

	public void PutBack()
	{
		PutDown(-1f);
	}

	public override bool OnRestartScene()
	{
		StopMove();
		Release();
		transform.SetParent(home, false);
		transform.localPosition = startLocalPos;
		transform.localRotation = startLocalRot;
		mode = StartMode;
		if (toggler && mode == WidgetMode.Unrevealed) toggler.OnRestartEnd();
		return false;
	}

	public override bool CanUse(UseContext context)
	{
		return !context.held && mode == WidgetMode.Revealed;
	}

	public override void Use(UseContext context)
	{
		PickUp(context.pointer);
	}

	/// <summary>
	/// Moves to a local position and rotation under parent over a short time, after delay seconds,
	/// then calls done.
	/// </summary>
	protected void MoveTo(Transform parent, Vector3 localPos, Quaternion localRot, float delay, Action done)
	{
		StopMove();
		if (transform.parent != parent) transform.SetParent(parent, true);
		movePos = localPos;
		moveRot = localRot;
		moveDone = done;
		if (!gameObject.activeInHierarchy) {
			EndMove();
			return;
		}
		moveRoutine = StartCoroutine(Move(delay));
	}

	IEnumerator Move(float delay)
	{
		if (delay > 0f) yield return new WaitForSeconds(delay);
		var from = transform.localPosition;
		transform.localRotation = moveRot;
		for (float t = 0f; t < moveTime; t += Time.deltaTime) {
			transform.localPosition = from + (movePos - from) * (t / moveTime);
			yield return null;
		}
		moveRoutine = null;
		EndMove();
	}

	void EndMove()
	{
		transform.localPosition = movePos;
		transform.localRotation = moveRot;
		var done = moveDone;
		moveDone = null;
		if (done != null) done();
	}

	void StopMove()
	{
		if (moveRoutine != null) StopCoroutine(moveRoutine);
		moveRoutine = null;
		moveDone = null;
	}

	void Release()
	{
		if (holder != null && holder.AttachedHoldable == this) holder.AttachedHoldable = null;
		holder = null;
		foreach (var c in heldColliders) {
			if (c) c.enabled = true;
		}
		heldColliders.Clear();
		mode = WidgetMode.Revealed;
	}
}
