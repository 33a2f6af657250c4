// Stand-in for the DOTween tween library (DG.Tweening), which is not here: the tween objects themselves
// (Tween, Tweener, TweenerCore, Sequence) with delay, ease, loops, callbacks and kill/complete.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal object target;
		internal float delay, duration, delayed, elapsed, overflow;
		internal Ease ease = Ease.OutQuad;
		internal int loops = 1; // -1: forever
		internal LoopType loopType;
		internal bool unscaled, active = true, playing = true, started;
		internal TweenCallback onStart, onUpdate, onComplete, onKill;

		internal bool TargetGone { get { var o = target as UnityEngine.Object; return !ReferenceEquals(o, null) && o == null; } }

		// Reads the start values (called once, when the tween starts after its delay).
		internal abstract void Startup();
		// Advances by dt (after the delay); true when the tween has reached its end.
		internal abstract bool Run(float dt);
		// Jumps to the end state.
		internal abstract void ToEnd();

		// Advances the tween; true when it has completed (OnComplete already called).
		internal bool Step(float dt)
		{
			if (delayed < delay) {
				delayed += dt;
				if (delayed < delay) return false;
				dt = delayed - delay;
				delayed = delay;
			}
			if (!started) {
				started = true;
				Startup();
				DOTween.Call(onStart);
				if (!active) return false;
			}
			bool done = Run(dt);
			DOTween.Call(onUpdate);
			if (done) DOTween.Call(onComplete);
			return done;
		}

		internal void DoKill(bool complete)
		{
			if (!active) return;
			if (complete && loops >= 0 && !TargetGone) {
				try {
					if (!started) { started = true; Startup(); }
					ToEnd();
				}
				catch (Exception e) { UnityEngine.Debug.LogWarning("DOTween safe mode: error while completing a tween: " + e.Message); }
				DOTween.Call(onComplete);
			}
			Finish();
		}

		internal virtual void Finish()
		{
			if (!active) return;
			active = false;
			DOTween.Call(onKill);
		}
	}

	public abstract class Tweener : Tween
	{
		// The eased position (0..1, beyond for overshooting eases) is applied to the target.
		internal abstract void Apply(float p);

		internal override bool Run(float dt)
		{
			elapsed += dt;
			float end = duration * loops;
			bool done = duration <= 0 || (loops >= 0 && elapsed >= end);
			overflow = done && duration > 0 ? elapsed - end : 0;
			Goto(done);
			return done;
		}

		internal override void ToEnd() { Goto(true); }

		void Goto(bool atEnd)
		{
			int loop;
			float p;
			if (atEnd) { loop = Math.Max(loops, 1) - 1; p = 1; }
			else { loop = (int)(elapsed / duration); p = (elapsed - loop * duration) / duration; }
			if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
			Apply(DOTween.Evaluate(ease, p));
		}
	}

	public sealed class Sequence : Tween
	{
		internal readonly List<Tween> items = new List<Tween>();
		int index;

		internal override void Startup() { }

		// Plays the appended tweens one after the other, passing leftover time on to the next.
		internal override bool Run(float dt)
		{
			for (; index < items.Count; index++) {
				var c = items[index];
				if (!c.active) continue;
				if (c.TargetGone) { c.active = false; continue; }
				if (!c.Step(dt)) return false;
				dt = c.overflow;
				c.Finish();
			}
			overflow = dt;
			return true;
		}

		internal override void ToEnd()
		{
			for (; index < items.Count; index++) items[index].DoKill(true);
		}

		internal override void Finish()
		{
			if (!active) return;
			foreach (var c in items) c.DoKill(false);
			base.Finish();
		}
	}
}

namespace DG.Tweening.Core
{
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		readonly DOGetter<T1> getter;
		readonly DOSetter<T1> setter;
		readonly T2 endValue;
		readonly Func<T1, T2, float, T1> lerp;
		T1 startValue;

		internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp)
		{
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
			this.lerp = lerp;
		}

		internal override void Startup() { startValue = getter(); }

		internal override void Apply(float p) { setter(lerp(startValue, endValue, p)); }
	}
}
