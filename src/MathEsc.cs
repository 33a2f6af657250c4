/*
 * Static helpers that clamp, wrap and remap numbers into ranges, most snapping results to six
 * decimals by multiplying by RoundingPower, rounding and dividing back. The float wraps treat a
 * range as [min, max), Repeat makes max inclusive, and RemapLerp wraps an out-of-range input
 * before interpolating.
 */
using System;
using UnityEngine;

public static class MathEsc {
	public const double FloatPiLimit = 2e+9;
	public const double FloatIntLimit = 9e+15;
	public const float RoundingPower = 1e+6f;
	public const float Epsilon = 1e-6f;
	public static double Clamp(double value, double min, double max) {
		if (value < min) {
			value = min;
		} else if (value > max) {
			value = max;
		}
		return value;
	}

	public static long Clamp(long value, long min, long max) {
		if (value < min) {
			value = min;
		} else if (value > max) {
			value = max;
		}
		return value;
	}

	/// <summary>
	/// Example: value 5 in 0..10 mapped to 0..100 gives lerp 0.5 and returns 50; a zero-width
	/// source range yields newA.
	/// </summary>
	public static float RemapLerp(float value, float a, float b, float newA, float newB) {
		if (value < a || value > b) {
			value = Wrap(value, a, b);
		}
		float lerp = (a != b) ? (float)(((double)value - a) / ((double)b - a)) : 0f;

		if (lerp < 0) {
			value = newA;
		} else if (lerp > 1) {
			value = newB;
		} else {
			value = newA + (newB - newA) * lerp;
		}
		return (float)Math.Round(value * RoundingPower) / RoundingPower;
	}

	public static float Repeat(float value, float min, float max) {
		if (min >= max) {
			return Mathf.Clamp(value, min, max);
		}
		// Widening max by Epsilon keeps max itself in range: Repeat(1, 0, 1) returns 1 where
		// Wrap(1, 0, 1) returns 0.
		max += Epsilon;

		value = (value - min) % (max - min);
		value += value >= 0f ? min : max;

		return (float)Math.Round(value * RoundingPower) / RoundingPower;
	}

	public static float Round(float value) {
		return (float)Math.Round(value * RoundingPower) / RoundingPower;
	}

	public static int RoundToInt(float value) {
		return (int)Math.Round(Math.Round(value * RoundingPower) / RoundingPower);
	}

	public static float Wrap(float value, float min, float max) {
		if (min >= max) {
			return Mathf.Clamp(value, min, max);
		}

		value = (value - min) % (max - min);
		// C# % keeps the dividend's sign, so a negative remainder is shifted up from max:
		// Wrap(-0.25, 0, 1) gives 0.75.
		value += value >= 0f ? min : max;

		return (float)Math.Round(value * RoundingPower) / RoundingPower;
	}

	public static int Wrap(int value, int min, int max) {
		if (min >= max) {
			return Mathf.Clamp(value, min, max);
		}

		value = (value - min) % (max - min);

		// Result lies in [min, max): Wrap(-1, 0, 10) gives 9 and Wrap(10, 0, 10) gives 0.
		return value >= 0 ? value + min : value + max;
	}

	public static float WrapAngle180(float value) {
		value = (value + 180f) % 360f;
		// Output lies in [-180, 180): 190 becomes -170, -190 becomes 170 and 180 becomes -180.
		value += value >= 0f ? -180 : 180;
		return (float)Math.Round(value * RoundingPower) / RoundingPower;
	}

	public static float WrapAngle360(float value) {
		value %= 360f;
		if (value < 0f) {
			value += 360f;
		}
		return (float)Math.Round(value * RoundingPower) / RoundingPower;
	}

	public static Vector3 WrapAngles180(Vector3 eulerAngles) {
		return new Vector3(WrapAngle180(eulerAngles.x), WrapAngle180(eulerAngles.y), WrapAngle180(eulerAngles.z));
	}

	public class BadRangeException : Exception {
		public BadRangeException() {
		}
	}
}
