using UnityEngine;

public class WingsPanel : Widget {
	public enum WingsPanelActionSources {
		Color = 0,
		Keypad = 1
	}

	/// <summary>
	/// Indexed by WingsPanelActionSources, so its length must match the number of enum values.
	/// </summary>
	private bool[] sourcesUsed = new bool[2]; // hard-coded count of actions that can make the panel to reveal
	private enum States {
		NotRevealed = 0,
		Wings = 1,
		FullRevealed = 2,
		DiamondLocked = 3
	}

	[SerializeField]
	private AudioClip activateClip2;
	[SerializeField]
	private Collider buttonCollider;

	private States currState = States.NotRevealed;

	protected override void Start() {
		// The diamond's wings slot stays hidden until both covers are open.
		Game.instance.diamondWidget.wingsSlot.gameObject.SetActive(false);
	}

	public override bool CanUse(UseContext context) {
		return currState == States.DiamondLocked || currState == States.FullRevealed;
	}

	public override bool CanBeUsedByHeld(UseContext useContext) {
		return false;
	}

	public override void Use(UseContext context) {
		var target = context.pointer.RaycastHit.collider;
		if (target == buttonCollider) {
			if (currState == States.DiamondLocked) {
				// Pressing the button ends the game only once the diamond is locked in; the ending
				// starts after the animation ends.
				TriggerAnimation("Activate", "Activate", null, () => {
					Game.instance.SetModeEnding(Ending.Sandworm);
				});
				PlayActivateSound();
				Game.instance.OnButtonPress();
			} else {
				// activate animation without real effect
				TriggerAnimation("Activate", "Useless Activate");
			}
		}
	}

	protected override void OnRestartBegin() {
		Game.instance.diamondWidget.wingsSlot.gameObject.SetActive(false);
		currState = States.NotRevealed;
		for (int i = 0; i < sourcesUsed.Length; ++i) {
			sourcesUsed[i] = false;
		}
	}

	public override string GetRestartState() {
		switch (currState) {
		case States.Wings:
			return "Reveal_Reset";
		case States.FullRevealed:
			return "Reset";
		case States.DiamondLocked:
			return "Pin_Reset";
		default:
			// NotRevealed has no reset state; the empty name is passed on to the reset call
			// unchanged.
			return string.Empty;
		}
	}

	/// <summary>
	/// Each wing's cover can be opened by both the screwdriver (with keypad) and the color password. It does not matter which one was used last.
	/// </summary>
	/// <param name="source"></param>
	public void DoNextActivate(WingsPanelActionSources source) {
		// Each source counts only once, so the same source twice cannot open both covers.
		if (currState == States.FullRevealed || sourcesUsed[(int)source]) {
			return; // triggered by the color password input or the keypad screwdriver, both can't do anything if the wings are already revealed. Don't play animations or sounds
		}

		sourcesUsed[(int)source] = true;
		// The first source reveals the wings; the second opens the cover and shows the diamond
		// slot.
		if (mode != WidgetMode.Revealed) {
			Reveal();
			currState = States.Wings;
		} else {
			TriggerAnimation("Reveal 2", "Cover_Open");
			currState = States.FullRevealed;
			audioSource.clip = activateClip2;
			audioSource.Play();
			Game.instance.diamondWidget.wingsSlot.gameObject.SetActive(true);
		}
	}

	public void InsertDiamond() {
		TriggerAnimation("Insert Diamond", "Pin_Down");
		currState = States.DiamondLocked;
	}
}
