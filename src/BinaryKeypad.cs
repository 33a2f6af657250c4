/// <summary>
/// Keys in the order 0, 1.
/// </summary>
public class BinaryKeypad : ScreenInputPanel
{
	private static readonly string[] values = { "0", "1" };

	protected override Game.ScreenInputMode InputMode { get { return Game.ScreenInputMode.Binary; } }

	protected override string[] Values { get { return values; } }
}
