/*
 * A ten-position wheel: each use plays a random activate clip and tweens the wheel a tenth of a
 * turn, and index advances modulo 10 when the tween completes. The key-holder variant can reveal
 * its Key and hide the wheel labels. Restart is split: OnRestartScene only reports whether a reset
 * is needed, while OnKeypadClosed performs the base restart.
 */
using UnityEngine;
using DG.Tweening;

public class WordWheelWidget : Widget {
	[HideInInspector]
	public int index;
	[HideInInspector]
	public bool canSpin = true;

	private bool isKeyRevealed;
	[SerializeField]
	private bool isKeyHolder;
	public bool IsKeyHolder { get { return isKeyHolder; } }
	[SerializeField]
	private Key key;
	[SerializeField]
	private MeshRenderer wheelLabels; // disabled when key is revealed
	[SerializeField]
	private AudioClip revealKeyClip;

	public override bool CanUse(UseContext context) {
		return canSpin;
	}

	public override bool CanBeUsedByHeld(UseContext useContext) {
		return isKeyHolder && useContext.held is Key;
	}

	public override void Use(UseContext context) {
		int activateClipIndex = UnityEngine.Random.Range(0, activateClips.Length);
		audioSource.clip = activateClips[activateClipIndex];
		audioSource.Play();
		// canSpin stays false until the 0.25 s rotation completes; then index advances, 9 becoming
		// 0.
		canSpin = false;

		var target = animator.transform;
		var fin = target.localRotation.eulerAngles + new Vector3(0f, 0f, -36f);
		target.DOLocalRotate(fin, 0.25f).OnComplete(() => {
			index = (index + 1) % 10;
			canSpin = true;
		});
	}

	protected override string GetRevealState() {
		return "Bind_Pose";
	}

	protected override void OnRestartEnd() {
		if (wheelLabels != null) {
			wheelLabels.enabled = true;
		}
		index = 0;
		canSpin = true;
		isKeyRevealed = false;
	}

	protected override void OnRevealEnd() {
		animator.transform.localRotation = Quaternion.identity;
	}

	public override string GetRestartState() {
		// The reset animation depends on whether RevealKey has opened the key panel.
		if (isKeyRevealed) {
			return "Key_Panel_Reset";
		} else {
			return "Bind_Pose";
		}
	}

	public void RevealKey() {
		isKeyRevealed = true;
		wheelLabels.enabled = false;
		key.gameObject.GetComponentInChildren<BoxCollider>().enabled = true;
		key.Reveal();
		TriggerAnimation("Reveal Key", "Key_Panel_Open");
		audioSource.clip = revealKeyClip;
		audioSource.Play();
	}

	public override bool OnRestartScene() {
		if (mode == WidgetMode.Unrevealed) {
			// the wheel hasn't been revealed, therefore you cannot win unless you get super damn lucky
			return false;
		}

		// Returns true without resetting anything here; the reset itself runs from OnKeypadClosed
		// through the base restart.
		return true;
	}

	public void OnKeypadClosed() {
		if (key != null) {
			key.gameObject.GetComponentInChildren<BoxCollider>().enabled = false;
		}
		base.OnRestartScene();
	}
}
