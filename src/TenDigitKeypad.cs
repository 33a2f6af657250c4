using UnityEngine;

public class TenDigitKeypad : ScreenInputPanel
{
	private static readonly string[] values = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

	protected override Game.ScreenInputMode InputMode { get { return Game.ScreenInputMode.TenDigit; } }

	protected override string[] Values { get { return values; } }

	/// <summary>
	/// The word wheels: revealed by RevealSpinners, closed again when the keypad restarts.
	/// </summary>
	[SerializeField] private WordWheelWidget[] spinners;

	public void RevealSpinners()
	{
		foreach (var spinner in spinners)
			spinner.Reveal();
	}

	protected override void OnRestartBegin()
	{
		// Each wheel waits in its own restart until the keypad closes over it.
		foreach (var spinner in spinners)
		{
			if (spinner.mode != WidgetMode.Unrevealed)
				spinner.OnKeypadClosed();
		}
	}
}
