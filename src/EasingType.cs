/// <summary>
/// Curve shapes for Easing.EaseIn, which handles only Quadratic.
/// </summary>
public enum EasingType
{
	Quadratic
}
