// Stand-in for the DOTween tween library (DG.Tweening), which is not here: the chained settings
// (SetEase, OnComplete, ...), Kill/Play, and the shortcut tweens on Transform, Material, SpriteRenderer
// and UI Text. Each shortcut targets the object it animates, so DOKill/DOPause/DOPlay on it reach the tween.
using System;
using System.Text;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
			t.loopType = loopType;
			return t;
		}
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
		public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

		// The appended tween now belongs to the sequence: it plays after the previous ones, not on its own.
		public static Sequence Append(this Sequence s, Tween t)
		{
			DOTween.tweens.Remove(t);
			s.items.Add(t);
			return s;
		}
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false) { t.DoKill(complete); }
		public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
	}

	public static class ShortcutExtensions
	{
		internal static T Target<T>(T t, object target) where T : Tween { t.target = target; return t; }

		internal static Tweener Vector(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration,
			Func<Vector3, Vector3, float, Vector3> lerp = null)
		{
			return Target(DOTween.Add(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration,
				lerp ?? ((a, b, p) => a + (b - a) * p))), target);
		}

		internal static Tweener Colour(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return Target(DOTween.To(getter, setter, endValue, duration), target);
		}

		public static int DOKill(this Component target, bool complete = false) { return DOTween.ForTarget(target, t => t.DoKill(complete)); }
		public static int DOPause(this Component target) { return DOTween.ForTarget(target, t => t.playing = false); }
		public static int DOPlay(this Component target) { return DOTween.ForTarget(target, t => t.playing = true); }

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return Target(DOTween.To(() => target.position.y, y => { var v = target.position; v.y = y; target.position = v; }, endValue, duration), target);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return Target(DOTween.To(() => target.localPosition.y, y => { var v = target.localPosition; v.y = y; target.localPosition = v; }, endValue, duration), target);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		// Fast: the local euler angles go the shortest way on each axis to endValue.
		// LocalAxisAdd: endValue (euler degrees) is added gradually about the local axes, from the start rotation.
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			if (mode == RotateMode.LocalAxisAdd)
				return Target(DOTween.Add(new TweenerCore<Quaternion, Vector3, QuaternionOptions>(() => target.localRotation,
					q => target.localRotation = q, endValue, duration, (q, e, p) => q * Quaternion.Euler(e * p))), target);
			return Vector(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration,
				(s, e, p) => s + new Vector3(Shortest(e.x - s.x), Shortest(e.y - s.y), Shortest(e.z - s.z)) * p);
		}

		static float Shortest(float d)
		{
			d %= 360f;
			return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
		}

		// Random offsets around the start (local) position, vibrato per second, each roughly opposite the
		// previous one (turned by up to `randomness` degrees); fading out if asked; back at the start at the end.
		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10,
			float randomness = 90, bool snapping = false, bool fadeOut = true)
		{
			int n = Math.Max(2, (int)Math.Round(vibrato * duration));
			var points = new Vector3[n + 1];
			Vector3 dir = Quaternion.Euler(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f), 0f) * Vector3.forward;
			for (int i = 1; i < n; i++) {
				var turn = Quaternion.Euler(UnityEngine.Random.Range(-randomness, randomness), UnityEngine.Random.Range(-randomness, randomness),
					UnityEngine.Random.Range(-randomness, randomness));
				dir = turn * (dir * -1f);
				points[i] = dir * (fadeOut ? strength * (n - i) / n : strength);
			}
			var t = DOTween.Add(new TweenerCore<Vector3, Vector3[], Vector3ArrayOptions>(() => target.localPosition, v => target.localPosition = v,
				points, duration, (s, w, p) => {
					float f = Math.Max(0f, Math.Min(1f, p)) * n;
					int i = Math.Min((int)f, n - 1);
					var v = s + w[i] + (w[i + 1] - w[i]) * (f - i);
					return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
				}));
			t.ease = Ease.Linear; // the shake points are evenly spaced in time
			return Target(t, target);
		}

		public static Tweener DOColor(this Material target, Color endValue, float duration)
		{
			return Colour(target, () => target.color, c => target.color = c, endValue, duration);
		}

		/// <summary>
		/// When the material lacks the property, DOTween logs a warning and returns no tween, but
		/// this stub does not check and tweens whatever GetFloat gives.
		/// </summary>
		public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
		{
			return Target(DOTween.To(() => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration), target);
		}
	}

	public static class ShortcutExtensions43
	{
		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return ShortcutExtensions.Colour(target, () => target.color, c => target.color = c, endValue, duration);
		}
	}

	public static class ShortcutExtensions46
	{
		const string Alphanumerics = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

		public static Tweener DOColor(this Text target, Color endValue, float duration)
		{
			return ShortcutExtensions.Colour(target, () => target.color, c => target.color = c, endValue, duration);
		}

		// Types endValue in progressively; the not yet typed part shows the rest of the start text
		// (or random characters when scrambling). With rich text, tags count as no characters and are kept whole.
		public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true,
			ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
		{
			return ShortcutExtensions.Target(DOTween.Add(new TweenerCore<string, string, StringOptions>(() => target.text ?? "",
				s => target.text = s, endValue ?? "", duration,
				(start, end, p) => Typed(start, end, p, richTextEnabled, scrambleMode, scrambleChars))), target);
		}

		static string Typed(string start, string end, float p, bool rich, ScrambleMode mode, string chars)
		{
			int total = 0;
			for (int i = 0; i < end.Length; i++, total++)
				if (rich && end[i] == '<' && end.IndexOf('>', i) > i) { i = end.IndexOf('>', i); total--; }
			int n = (int)Math.Round(total * Math.Max(0f, Math.Min(1f, p))), shown = 0;
			var sb = new StringBuilder();
			for (int i = 0; i < end.Length; i++) {
				int close = rich && end[i] == '<' ? end.IndexOf('>', i) : -1;
				if (close > i) { sb.Append(end, i, close - i + 1); i = close; }
				else if (shown++ < n) sb.Append(end[i]);
			}
			if (mode != ScrambleMode.None) {
				string pool = mode == ScrambleMode.Custom && !string.IsNullOrEmpty(chars) ? chars : Alphanumerics;
				for (int k = n; k < total; k++) sb.Append(pool[UnityEngine.Random.Range(0, pool.Length)]);
			}
			else if (start.Length > n) sb.Append(start, n, start.Length - n);
			return sb.ToString();
		}
	}
}
