/*
 * Base for widgets that stay hidden until revealed and can be reset on scene restart. The mode
 * property drives this and keeps Game.instance.widgetsBeingRevealed in step: Reveal enters
 * Revealing, plays the reveal animation and reaches Revealed in its end callback, while restarts
 * return to the start mode. Subclasses hook in through the virtual Begin/End methods and state and
 * trigger names, and a toggler whose nukeObject is this widget is told of each step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Widget : TargetForHoldable, IManipulatable {
	public string useAnimTrigger = "Activate";
	public string useAnimState = "Activate";
	public AudioClip[] activateClips;
	public AudioClip revealClip;
	public bool startsRevealed;
	protected internal Animator animator; // base class needs access, can't use Player's getter

	private WidgetMode myMode;
	protected AudioSource audioSource;
	protected NukeObjectComponentToggler toggler;

	protected internal WidgetMode mode { // base needs access for Game
		get {
			return myMode;
		}
		set {
			// Setting the same mode returns early, so a widget is not added to the reveal list
			// twice; Unrevealed and Locked change the mode without touching the list.
			if (myMode == value) {
				return;
			}

			switch (value) {
			case WidgetMode.Revealing:
				Game.instance.widgetsBeingRevealed.Add(this);
				break;
			case WidgetMode.Revealed:
				if (Game.instance != null) Game.instance.widgetsBeingRevealed.Remove(this);
				break;
			}

			myMode = value;
		}
	}

	public bool IsRevealed {
		get {
			return isActiveAndEnabled && mode == WidgetMode.Revealed;
		}
	}

	private void Awake() {
		animator = GetComponentInChildren<Animator>();
		audioSource = GetComponentInChildren<AudioSource>();
		var togglers = GetComponents<NukeObjectComponentToggler>();
		// If several togglers point at this widget, the last one found is kept.
		foreach (var t in togglers) {
			if (t.nukeObject == this) {
				toggler = t;
			}
		}

		mode = GetStartMode();
		// An empty array lets PlayActivateSound test Length without a null check.
		if (activateClips == null) activateClips = new AudioClip[] { };
	}

	protected virtual void Start() {
	}

	/// <summary>
	/// Returns true only when the reset runs as an animation, in which case
	/// Game.instance.OnWidgetRestartFinished is called when it ends; false means the restart
	/// already finished or was not needed.
	/// </summary>
	public override bool OnRestartScene() {
		if (mode == WidgetMode.Unrevealed) {
			// this widget hasn't even been revealed, no need to restart it
			return false;
		}

		if (startsRevealed || animator == null) {
			// either there is no meaningful method to restart this widget, or it is instantly restarted
			// (a widget that starts revealed keeps the reveal set its toggler starts with)
			mode = GetStartMode();
			OnRestartBegin();
			if (toggler && !startsRevealed) toggler.OnRestartEnd();
			OnRestartEnd();
			return false;
		} else {
			// use animation to reset
			Util.SetAnimatorTriggerWithCallbacks(this, animator, GetRestartTrigger(), GetRestartState(), null, () => {
				mode = GetStartMode();
				Game.instance.OnWidgetRestartFinished(this);
				OnRestartEnd();
				if (toggler) toggler.OnRestartEnd();
			});
			OnRestartBegin();
			return true;
		}
	}

	public override void Use(UseContext context) {
		Debug.LogError("Default OnUse called - widget does nothing!", this);
	}

	protected void DefaultUseEffects() {
		if (animator && !string.IsNullOrEmpty(useAnimTrigger)) {
			TriggerAnimation(useAnimTrigger, useAnimState);
		}
		PlayActivateSound();
	}

	/// <summary>
	/// Game stops the coroutine it tracks for this animator before the new one is started, then
	/// stores the new one under the same animator.
	/// </summary>
	protected void TriggerAnimation(string animTrigger, string animState, System.Action startCallback = null, System.Action endCallback = null) {
		var game = Game.instance;
		game.StopAnimatorCoroutine(animator);
		var coroutine = Util.SetAnimatorTriggerWithCallbacks(game, animator, animTrigger, animState, startCallback, endCallback);
		game.AddAnimatorCoroutine(animator, coroutine);
	}

	public virtual string GetRestartState() {
		return "Reset";
	}

	protected virtual string GetRestartTrigger() {
		return "Reset";
	}

	protected virtual string GetRevealState() {
		return "Reveal";
	}

	protected virtual string GetRevealTrigger() {
		return "Reveal";
	}

	protected WidgetMode GetStartMode() {
		return startsRevealed ? WidgetMode.Revealed : WidgetMode.Unrevealed;
	}

	protected virtual void OnRestartBegin() {
	}

	protected virtual void OnRestartEnd() {
	}

	protected virtual void OnRevealBegin() {
	}

	protected virtual void OnRevealEnd() {
	}

	public void PlayActivateSound() {
		if (audioSource && activateClips.Length > 0) {
			audioSource.clip = Util.RandomElement(activateClips);
			audioSource.Play();
		}
	}

	public virtual void Reveal() {
		if (mode == WidgetMode.Revealed || mode == WidgetMode.Revealing || mode == WidgetMode.Locked) {
			Debug.LogWarning("Ignoring redundant reveal", this);
			return;
		}
		mode = WidgetMode.Revealing;
		if (toggler) toggler.OnRevealPrepare();

		if (animator) {
			// StandardRevealBegin runs as the start callback and StandardRevealEnd, which sets
			// Revealed and so leaves the reveal list, as the end callback; without an animator
			// both run at once.
			TriggerAnimation(GetRevealTrigger(), GetRevealState(), StandardRevealBegin, StandardRevealEnd);
		} else {
			StandardRevealBegin();
			StandardRevealEnd();
		}
	}

	private void StandardRevealEnd() {
		mode = WidgetMode.Revealed;
		OnRevealEnd();
	}

	private void StandardRevealBegin() {
		if (toggler) toggler.OnRevealBegin();
		OnRevealBegin();
		if (revealClip) {
			AudioSource.PlayClipAtPoint(revealClip, transform.position);
		}
	}

	/// <summary>
	/// Simpliest restart action, for widgets that cannot be restarted.
	/// </summary>
	protected void SimpleRestart() {
		if (mode == WidgetMode.Unrevealed) return; // already

		mode = WidgetMode.Unrevealed;
		OnRestartBegin();
		if (toggler) toggler.OnRestartEnd();
		OnRestartEnd();
	}

	/// <summary>
	/// Simpliest reveal action, for widgets that cannot be revealed in another way.
	/// </summary>
	protected void SimpleReveal() {
		if (mode == WidgetMode.Revealed) return; // already

		// Jumps straight to Revealed without passing Revealing, so the widget never joins the
		// reveal list and the toggler gets prepare and begin back to back.
		mode = WidgetMode.Revealed;
		if (toggler) {
			toggler.OnRevealPrepare();
			toggler.OnRevealBegin();
		}
		OnRevealBegin();
		OnRevealEnd();

	}

	public void OnManipulateBegin() {
		// Only a Crosshair3D pointer shows the grabbed state; any other pointer is ignored.
		var pointer = Game.instance.pointer as Crosshair3D;
		if (pointer == null) return;

		pointer.SetCrosshairGrabbed(true);
	}
	public void OnManipulateEnd() {
		var pointer = Game.instance.pointer as Crosshair3D;
		if (pointer == null) return;

		pointer.SetCrosshairGrabbed(false);
	}
}
