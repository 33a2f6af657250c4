using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A display showing the start of the Fibonacci sequence. While it shows, the ten-digit keypad types into it
/// (Game.OnScreenInput): each right number typed joins the sequence; a wrong digit starts it over.
/// Using the panel turns the display on or off; it also comes on when the panel is revealed.
/// </summary>
public class FibonacciPanel : Widget
{
	private static readonly long[] start = { 1, 1, 2, 3, 5, 8 };
	private const int numbersShown = 6;

	[SerializeField] private GameObject display;
	[SerializeField] private Text displayText;

	private readonly List<long> sequence = new List<long>();
	private string typed = string.Empty;
	private bool isShowing;

	protected override void Start()
	{
		base.Start();
		ShowDisplay(false);
	}

	public override bool CanUse(UseContext context)
	{
		return true;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return false;
	}

	public override void Use(UseContext context)
	{
		DefaultUseEffects();
		Game.instance.OnButtonPress();
		ShowDisplay(!isShowing);
	}

	public bool IsDisplayShowing()
	{
		return isShowing && IsRevealed;
	}

	public void PushInput(string input)
	{
		typed += input;
		string next = (sequence[sequence.Count - 1] + sequence[sequence.Count - 2]).ToString();
		if (typed == next)
		{
			sequence.Add(long.Parse(next));
			typed = string.Empty;
			PlayActivateSound();
		}
		else if (!next.StartsWith(typed))
		{
			StartSequence();
		}
		UpdateDisplay();
	}

	protected override void OnRevealEnd()
	{
		ShowDisplay(true);
	}

	protected override void OnRestartBegin()
	{
		ShowDisplay(false);
	}

	private void ShowDisplay(bool show)
	{
		isShowing = show;
		StartSequence();
		if (display)
			display.SetActive(show);
		UpdateDisplay();
	}

	private void StartSequence()
	{
		sequence.Clear();
		sequence.AddRange(start);
		typed = string.Empty;
	}

	private void UpdateDisplay()
	{
		if (!displayText)
			return;
		var text = string.Empty;
		for (int i = Mathf.Max(0, sequence.Count - numbersShown); i < sequence.Count; i++)
		{
			text += sequence[i] + " ";
		}
		displayText.text = isShowing ? text + typed + "_" : string.Empty;
	}
}
