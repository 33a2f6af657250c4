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

	/// <summary>
	/// The place (0-9) at which each wheel spells the word, in the order of the spinners.
	/// </summary>
	[SerializeField] private int[] word;

	private bool isKeyRevealed;

	/// <summary>
	/// Once every wheel is revealed and stands at its place of the word, the wheel that holds the key
	/// reveals it, once a run: a restart closes the wheels, and their next reveal starts a new run.
	/// </summary>
	private void Update()
	{
		bool atWord = true;
		for (int i = 0; i < spinners.Length; i++)
		{
			if (spinners[i].mode == WidgetMode.Unrevealed)
				isKeyRevealed = false;
			atWord &= spinners[i].mode == WidgetMode.Revealed && spinners[i].index == word[i];
		}
		if (!atWord || isKeyRevealed)
			return;
		isKeyRevealed = true;
		foreach (var spinner in spinners)
		{
			if (spinner.IsKeyHolder)
				spinner.RevealKey();
		}
	}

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
