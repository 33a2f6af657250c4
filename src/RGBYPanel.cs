/// <summary>
/// Keys in the order red, green, yellow, blue.
/// </summary>
public class RGBYPanel : ScreenInputPanel
{
	private static readonly string[] values = { "R", "G", "Y", "B" };

	protected override Game.ScreenInputMode InputMode { get { return Game.ScreenInputMode.Colors; } }

	protected override string[] Values { get { return values; } }
}
