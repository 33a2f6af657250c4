using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The monitor. It shows the code being entered (inputText), an ending's picture (endingStates,
/// indexed by (int)Ending, and the animator state "ending_name" followed by "ending_name_loop"),
/// the passport verdict (papersStates), and the broken frame once smashed. It cannot be used.
/// </summary>
public class ScreenController : Widget
{
	public GameObject brokenMonitor;
	[SerializeField] private Text inputText;
	[SerializeField] private GameObject[] endingStates;
	[SerializeField] private GameObject[] papersStates;

	private bool isDisplayingInput;
	private bool isSmashed;
	private Coroutine endingAnimation;

	public string InputDisplayText { get; private set; }

	public bool IsDisplayingInput
	{
		get { return isDisplayingInput; }
		set
		{
			isDisplayingInput = value;
			RefreshInputText();
		}
	}

	protected override void Start()
	{
		base.Start();
		InputDisplayText = string.Empty;
		ManualRestart();
	}

	public void SetInputDisplay(string text)
	{
		InputDisplayText = text ?? string.Empty;
		RefreshInputText();
	}

	private void RefreshInputText()
	{
		inputText.text = isDisplayingInput && !isSmashed ? InputDisplayText : string.Empty;
	}

	public void SetScreenEndingState(Ending ending)
	{
		SetScreenEndingState((int)ending);
	}

	/// <summary>
	/// Shows the picture of the ending with that value; -1 shows none.
	/// </summary>
	public void SetScreenEndingState(int endingIndex)
	{
		ShowOnly(endingStates, endingIndex);

		if (endingAnimation != null)
		{
			StopCoroutine(endingAnimation);
			endingAnimation = null;
		}
		// A screen put away (OfficeSpace) shows nothing and can run no coroutine.
		if (animator && isActiveAndEnabled)
		{
			if (endingIndex < 0)
				animator.Play("idle");
			else
				endingAnimation = StartCoroutine(PlayEndingAnimation("ending_" + ((Ending)endingIndex).ToString().ToLower()));
		}
	}

	/// <summary>
	/// Plays the ending's opening state once, then its loop.
	/// </summary>
	private IEnumerator PlayEndingAnimation(string state)
	{
		animator.Play(state);
		yield return null;
		while (animator.GetCurrentAnimatorStateInfo(0).IsName(state) &&
		       animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
			yield return null;

		if (animator.GetCurrentAnimatorStateInfo(0).IsName(state))
			animator.Play(state + "_loop");
		endingAnimation = null;
	}

	/// <summary>
	/// 0: the passport is shown, 1: approved, 2: denied; -1 shows none.
	/// </summary>
	public void SetScreenPapersState(int state)
	{
		ShowOnly(papersStates, state);
	}

	private static void ShowOnly(GameObject[] states, int index)
	{
		for (int i = 0; i < states.Length; i++)
		{
			if (states[i] != null)
				states[i].SetActive(i == index);
		}
	}

	public void Smash()
	{
		isSmashed = true;
		if (brokenMonitor != null)
			brokenMonitor.SetActive(true);
		else
			Debug.LogError("No broken monitor registered", this);
		SetScreenEndingState(-1);
		SetScreenPapersState(-1);
		RefreshInputText();
	}

	/// <summary>
	/// Puts the screen back to normal: whole, blank, no ending shown.
	/// </summary>
	public void ManualRestart()
	{
		isSmashed = false;
		if (brokenMonitor != null)
			brokenMonitor.SetActive(false);
		SetScreenEndingState(-1);
		SetScreenPapersState(-1);
		InputDisplayText = string.Empty;
		isDisplayingInput = false;
		RefreshInputText();
	}

	/// <summary>
	/// Endings restart the scene while they use the screen, so only ManualRestart resets it.
	/// </summary>
	public override bool OnRestartScene()
	{
		return false;
	}

	public override bool CanUse(UseContext context)
	{
		return false;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return false;
	}
}
