/*
 * Stores a colour as hue in degrees plus saturation and value, with conversion from and back to
 * Unity's Color.
 */
using UnityEngine;

public struct ColorHsv
{
	public float h;
	public float s;
	public float v;

	public ColorHsv(float h, float s, float v)
	{
		this.h = h;
		this.s = s;
		this.v = v;
	}

	/// <summary>
	/// http://en.wikipedia.org/wiki/HSL_and_HSV
	/// </summary>
	public ColorHsv(Color color)
	{
		float r = color.r;
		float g = color.g;
		float b = color.b;

		float min = Mathf.Min(r, Mathf.Min(g, b));
		float max = Mathf.Max(r, Mathf.Max(g, b));
		// Pure black cannot define a hue, so h is set to -1 and the method returns early.
		v = max;

		float delta = max - min;
		if (max != 0)
		{
			s = delta/max;
		}
		else
		{
			// r = g = b = 0
			s = 0;
			h = -1;
			return;
		}

		if (r == max)
		{
			h = (g - b)/delta;
		} // between yellow & magenta
		else if (g == max)
		{
			h = 2 + (b - r)/delta;
		} // between cyan & yellow
		else
		{
			h = 4 + (r - g)/delta; // between magenta & cyan
		}

		// The sector offset (0, 2 or 4) plus fraction is scaled to degrees. Negative results, such
		// as magenta-side reds, are moved into 0 to 360.
		h *= 60; // degrees

		if (h < 0)
		{
			h += 360;
		}
	}


	/// <summary>
	/// Each component is interpolated linearly. Hue is not taken the short way round, so 350 to 10
	/// at t=0.5 gives 180.
	/// </summary>
	public static ColorHsv Lerp(ColorHsv a, ColorHsv b, float t)
	{
		return new ColorHsv(a.h + (b.h- a.h) * t, a.s + (b.s - a.s) * t, a.v + (b.v - a.v) * t);
	}

	/// <summary>
	/// http://en.wikipedia.org/wiki/HSL_and_HSV#From_HSV
	/// </summary>
	public Color ToColor(float alpha = 1f)
	{
		// These normalised values are written back into this struct's own fields before
		// converting.
		h = MathEsc.WrapAngle360(h);
		s = Mathf.Clamp01(s);
		v = Mathf.Clamp01(v);

		if (s == 0)
		{
			return new Color(v, v, v, alpha);
		}

		float hh = h/60f;
		var i = (int) Mathf.Floor(hh);
		float f = hh - i;
		float p = v*(1 - s);
		float q = v*(1 - s*f);
		float t = v*(1 - s*(1 - f));
		// i selects one of six 60-degree hue sectors. Any other index, such as 6 when h is exactly
		// 360, logs an error and uses the sector 5 formula.
		switch (i)
		{
			case 0:
				return new Color(v, t, p, alpha);

			case 1:
				return new Color(q, v, p, alpha);

			case 2:
				return new Color(p, v, t, alpha);

			case 3:
				return new Color(p, q, v, alpha);

			case 4:
				return new Color(t, p, v, alpha);

			case 5:
				return new Color(v, p, q, alpha);

			default:
				Debug.LogError($"Unhandled case 6 for HSV {hh} {s} {v}");
				return new Color(v, p, q, alpha);
		}
	}
}
