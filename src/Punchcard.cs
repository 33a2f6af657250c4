using System.Text;
using UnityEngine;

/// <summary>
/// The card the clock panel reveals once all its hands strike midnight. It carries a new code of six roman
/// numerals (I to III) each time it is revealed; the code typed on the roman numerals panel gives DeathStar.
/// </summary>
public class Punchcard : Widget
{
	private const int codeLength = 6;

	/// <summary>
	/// The punched holes, three per column (I, II, III) for each of the six columns: column c, numeral n is
	/// holes[c * 3 + n - 1]. Only the holes of the code are shown.
	/// </summary>
	[SerializeField] private GameObject[] holes;

	public string PunchcardCode { get; private set; }

	public bool IsUnrevealed {
		get { return mode == WidgetMode.Unrevealed; }
	}

	protected override void Start()
	{
		base.Start();
		ClearCode();
	}

	public override bool CanUse(UseContext context)
	{
		return false;
	}

	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		return false;
	}

	protected override void OnRevealBegin()
	{
		var code = new StringBuilder();
		for (int column = 0; column < codeLength; column++)
		{
			int numeral = Random.Range(1, 4);
			code.Append(numeral);
			if (holes != null && column * 3 + 2 < holes.Length)
				holes[column * 3 + numeral - 1].SetActive(true);
		}
		PunchcardCode = code.ToString();
	}

	protected override void OnRestartBegin()
	{
		ClearCode();
	}

	private void ClearCode()
	{
		PunchcardCode = string.Empty;
		if (holes == null)
			return;
		foreach (var hole in holes)
		{
			hole.SetActive(false);
		}
	}
}
