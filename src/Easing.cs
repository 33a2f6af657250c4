using System;

public static class Easing
{
	/// <summary>
	/// Maps a linear step in 0..1 to an ease-in curve of the given type: slow at 0, fast at 1.
	/// </summary>
	public static float EaseIn(float linearStep, EasingType type)
	{
		switch (type)
		{
			case EasingType.Quadratic: return linearStep * linearStep;
		}
		throw new ArgumentOutOfRangeException("type");
	}
}
