// Stand-in for the DOTween tween library (DG.Tweening), which is not here: the static entry points,
// the hidden driver behaviour that advances every tween each frame, the enums and the ease formulas.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
	public struct FloatOptions { }
	public struct ColorOptions { }
	public struct VectorOptions { }
	public struct QuaternionOptions { }
	public struct Vector3ArrayOptions { }
	public struct StringOptions { }
}

namespace DG.Tweening
{
	using DG.Tweening.Core;
	using DG.Tweening.Plugins.Options;

	public delegate void TweenCallback();

	/// <summary>
	/// Only part of DOTween's Ease set is here; the library also has curves such as InQuart,
	/// InBounce and InOutBounce, which this stub cannot take.
	/// </summary>
	public enum Ease
	{
		Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InExpo, OutExpo, InCirc, OutCirc, InElastic, OutElastic, InBack, OutBack, InOutBack, OutBounce
	}

	/// <summary>
	/// DOTween also has LoopType.Incremental, which this stub lacks.
	/// </summary>
	public enum LoopType { Restart, Yoyo }

	/// <summary>
	/// DOTween also offers FastBeyond360 and WorldAxisAdd; this stub knows only these two modes.
	/// </summary>
	public enum RotateMode { Fast, LocalAxisAdd }

	/// <summary>
	/// DOTween also has Uppercase, Lowercase and Numerals scramble modes, which this stub lacks.
	/// </summary>
	public enum ScrambleMode { None, All, Custom }

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenDriver driver;

		// An engine reset wipes the scene (and the driver with it): forget every tween.
		static DOTween() { EngineLoop.Resetting += () => { tweens.Clear(); driver = null; }; }

		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Add(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p));
		}

		public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return Add(new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p));
		}

		// "Virtual" tween: no property behind it, the setter just receives the values from startValue to endValue.
		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return To(() => startValue, setter, endValue, duration);
		}

		public static Sequence Sequence() { return Add(new Sequence()); }

		public static int KillAll(bool complete = false)
		{
			int n = 0;
			foreach (var t in tweens.ToArray())
				if (t.active) { t.DoKill(complete); n++; }
			return n;
		}

		internal static T Add<T>(T t) where T : Tween
		{
			if (driver == null) {
				var go = new GameObject("[DOTween]");
				driver = go.AddComponent<DOTweenDriver>();
				UnityEngine.Object.DontDestroyOnLoad(go);
			}
			tweens.Add(t);
			return t;
		}

		// Applies an action to every live top-level tween whose target is the given object; returns how many.
		internal static int ForTarget(object target, Action<Tween> action)
		{
			int n = 0;
			foreach (var t in tweens.ToArray())
				if (t.active && t.target != null && ReferenceEquals(t.target, target)) { action(t); n++; }
			return n;
		}

		internal static void Tick()
		{
			foreach (var t in tweens.ToArray()) {
				if (!t.active || !t.playing) continue;
				if (t.TargetGone) { t.active = false; continue; } // safe mode: target destroyed, kill silently
				bool done;
				try { done = t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
				catch (Exception e) {
					Debug.LogWarning("DOTween safe mode: a tween was killed after an error in its getter/setter: " + e.Message);
					t.active = false;
					continue;
				}
				if (done) t.Finish();
			}
			tweens.RemoveAll(t => !t.active);
		}

		internal static void Call(TweenCallback callback)
		{
			if (callback == null) return;
			try { callback(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// Standard easing curves; p runs from 0 to 1 (Back and Elastic overshoot).
		internal static float Evaluate(Ease ease, float p)
		{
			const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f, c4 = (float)(2 * Math.PI / 3);
			double x = p;
			switch (ease) {
				case Ease.Linear: return p;
				case Ease.InSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
				case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
				case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * x) - 1) / 2);
				case Ease.InQuad: return p * p;
				case Ease.OutQuad: return 1 - (1 - p) * (1 - p);
				case Ease.InOutQuad: return p < 0.5f ? 2 * p * p : 1 - (float)Math.Pow(-2 * x + 2, 2) / 2;
				case Ease.InCubic: return p * p * p;
				case Ease.OutCubic: return 1 - (float)Math.Pow(1 - x, 3);
				case Ease.InOutCubic: return p < 0.5f ? 4 * p * p * p : 1 - (float)Math.Pow(-2 * x + 2, 3) / 2;
				case Ease.InExpo: return p <= 0 ? 0 : (float)Math.Pow(2, 10 * x - 10);
				case Ease.OutExpo: return p >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * x);
				case Ease.InCirc: return 1 - (float)Math.Sqrt(Math.Max(0, 1 - x * x));
				case Ease.OutCirc: return (float)Math.Sqrt(Math.Max(0, 1 - (x - 1) * (x - 1)));
				case Ease.InElastic:
					return p <= 0 ? 0 : p >= 1 ? 1 : (float)(-Math.Pow(2, 10 * x - 10) * Math.Sin((10 * x - 10.75) * c4));
				case Ease.OutElastic:
					return p <= 0 ? 0 : p >= 1 ? 1 : (float)(Math.Pow(2, -10 * x) * Math.Sin((10 * x - 0.75) * c4) + 1);
				case Ease.InBack: return c3 * p * p * p - c1 * p * p;
				case Ease.OutBack: return 1 + c3 * (p - 1) * (p - 1) * (p - 1) + c1 * (p - 1) * (p - 1);
				case Ease.InOutBack:
					return p < 0.5f
						? (float)(Math.Pow(2 * x, 2) * ((c2 + 1) * 2 * x - c2) / 2)
						: (float)((Math.Pow(2 * x - 2, 2) * ((c2 + 1) * (2 * x - 2) + c2) + 2) / 2);
				case Ease.OutBounce:
					const float n1 = 7.5625f, d1 = 2.75f;
					if (p < 1 / d1) return n1 * p * p;
					if (p < 2 / d1) { p -= 1.5f / d1; return n1 * p * p + 0.75f; }
					if (p < 2.5f / d1) { p -= 2.25f / d1; return n1 * p * p + 0.9375f; }
					p -= 2.625f / d1; return n1 * p * p + 0.984375f;
				default: throw new ArgumentOutOfRangeException("ease");
			}
		}
	}

	// The hidden behaviour the library creates on first use; it advances all tweens once per frame.
	internal sealed class DOTweenDriver : MonoBehaviour
	{
		void Update() { DOTween.Tick(); }
	}
}
