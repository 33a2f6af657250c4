using System;
using UnityEngine;

/// <summary>
/// The game's buttons, read from InControl's active device: accept = Action1, cancel = Action2,
/// quick reset = Action4, pause = Command.
/// </summary>
public class InputManager : MonoBehaviour
{
	private const float longPausePressSeconds = 1f;

	/// <summary>Raised once each time pause has been held for a second.</summary>
	public event Action OnLongPausePress;

	private float pauseUpTime;
	private bool longPausePressRaised;

	public InControl.InputDevice inputDevice { get { return InControl.InputManager.ActiveDevice; } }

	public bool IsNewAcceptButtonDown { get { return inputDevice.Action1.WasPressed; } }
	public bool IsAcceptButtonDown { get { return inputDevice.Action1.IsPressed; } }
	// Not held (not only "released this frame"): Game.Restart waits for it to be false.
	public bool IsAcceptButtonUp { get { return !inputDevice.Action1.IsPressed; } }
	public bool IsNewCancelButtonDown { get { return inputDevice.Action2.WasPressed; } }
	public bool IsNewPauseButtonDown { get { return inputDevice.Command.WasPressed; } }
	public bool IsNewQuickResetButtonDown { get { return inputDevice.Action4.WasPressed; } }

	void Update()
	{
		// Unscaled, so the hold counts while the game is paused.
		if (!inputDevice.Command.IsPressed)
		{
			pauseUpTime = Time.unscaledTime;
			longPausePressRaised = false;
		}
		else if (!longPausePressRaised && Time.unscaledTime - pauseUpTime >= longPausePressSeconds)
		{
			longPausePressRaised = true;
			if (OnLongPausePress != null) OnLongPausePress();
		}
	}
}
