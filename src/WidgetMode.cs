/// <summary>
/// Widget states; Tool starts Unrevealed or Revealed, then uses HeldUseOnPoint and HeldIdle.
/// </summary>
public enum WidgetMode
{
	Unrevealed,
	Revealing,
	Revealed,
	Locked,
	Hidden,
	HeldIdle,
	HeldUseOnPoint
}
