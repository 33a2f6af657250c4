/// <summary>
/// Keys in the order I, II, III.
/// </summary>
public class RomanNumeralsPanel : ScreenInputPanel
{
	private static readonly string[] values = { "1", "2", "3" };

	protected override Game.ScreenInputMode InputMode { get { return Game.ScreenInputMode.RomanNumeral; } }

	protected override string[] Values { get { return values; } }
}
