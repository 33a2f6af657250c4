using UnityEngine;

public static class Easing
{
	/// <summary>
	/// Maps a linear step in 0..1 to an ease-in curve of the given type: slow at 0, fast at 1.
	/// </summary>
	public static float EaseIn(float linearStep, EasingType type)
	{
		switch (type)
		{
			case EasingType.Step: return linearStep < 0.5f ? 0 : 1;
			case EasingType.Linear: return linearStep;
			case EasingType.Sine: return 1 - Mathf.Cos(linearStep * Mathf.PI / 2);
			case EasingType.Quadratic: return Mathf.Pow(linearStep, 2);
			case EasingType.Cubic: return Mathf.Pow(linearStep, 3);
			case EasingType.Quartic: return Mathf.Pow(linearStep, 4);
			case EasingType.Quintic: return Mathf.Pow(linearStep, 5);
		}
		return linearStep;
	}
}
