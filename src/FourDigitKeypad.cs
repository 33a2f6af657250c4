/// <summary>
/// Keys in the order 1 to 4.
/// </summary>
public class FourDigitKeypad : ScreenInputPanel
{
	private static readonly string[] values = { "1", "2", "3", "4" };

	protected override Game.ScreenInputMode InputMode { get { return Game.ScreenInputMode.Panel1234; } }

	protected override string[] Values { get { return values; } }
}
