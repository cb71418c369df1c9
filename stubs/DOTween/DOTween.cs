// Stand-in for DOTween (Demigiant's tween engine, DG.Tweening; Unity is not on this machine): a small working tween engine, advanced once a frame by the core.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
	// Virus_jewelHP.cs imports this namespace (DOTween's tween options) and uses nothing in it: a type only makes the namespace exist.
	internal struct FloatOptions { }
}

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);

	/// <summary>
	/// DOTween's own Ease also has InOutExpo, InCirc, OutCirc, InOutCirc, InElastic, InOutElastic,
	/// InBounce, InOutBounce and the Flash eases; this enum lacks all of them.
	/// </summary>
	public enum Ease
	{
		Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InBack, OutBack, InOutBack,
		OutElastic, OutBounce
	}

	/// <summary>
	/// DOTween's LoopType also has Incremental, which this enum lacks.
	/// </summary>
	public enum LoopType { Restart, Yoyo }

	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

	// A tween: timing, ease, loops, id, target and callback. The base class alone is a delayed call (nothing to change).
	public class Tween
	{
		internal object id, target;
		internal float delay, duration;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad; // DOTween's default ease
		internal AnimationCurve curve;
		internal TweenCallback onComplete;
		internal double elapsed;
		internal bool started, killed;

		internal Tween() { TweenRunner.Add(this); }

		internal virtual void Begin() { }
		internal virtual void Apply(float e) { }
		internal virtual void SwapFrom() { }

		internal float Eased(float p)
		{
			return curve != null ? curve.Evaluate(p) : Eases.Evaluate(ease, p);
		}
	}

	public class Tweener : Tween
	{
		internal Tweener() { }
	}

	// A tween of one value of type T through a getter/setter; lerp gives the value at eased time e (may be outside 0..1).
	internal sealed class Tw<T> : Tweener
	{
		readonly DOGetter<T> get;
		readonly DOSetter<T> set;
		readonly Func<T, T, float, T> lerp;
		internal Func<T, T, T> fixEnd; // from (start, end) to the end actually reached (shortest rotation)
		T start, end;

		internal Tw(DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp, object target)
		{
			this.get = get; this.set = set; this.end = end; this.duration = duration; this.lerp = lerp; this.target = target;
		}

		internal override void Begin()
		{
			start = get();
			if (fixEnd != null) end = fixEnd(start, end);
		}

		internal override void Apply(float e) { set(lerp(start, end, e)); }

		internal override void SwapFrom()
		{
			T current = get();
			set(end);
			end = current;
		}
	}

	internal static class Eases
	{
		const float PI = (float)Math.PI;
		const float S = 1.70158f;

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.InSine: return 1 - (float)Math.Cos(t * PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * PI / 2);
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(PI * t) - 1);
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return -t * (t - 2);
				case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -0.5f * ((2 * t - 1) * (2 * t - 3) - 1);
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: t -= 1; return t * t * t + 1;
				case Ease.InOutCubic: if (t < 0.5f) return 4 * t * t * t; t = 2 * t - 2; return t * t * t / 2 + 1;
				case Ease.InQuart: return t * t * t * t;
				case Ease.OutQuart: t -= 1; return 1 - t * t * t * t;
				case Ease.InOutQuart: if (t < 0.5f) return 8 * t * t * t * t; t -= 1; return 1 - 8 * t * t * t * t;
				case Ease.InQuint: return t * t * t * t * t;
				case Ease.OutQuint: t -= 1; return t * t * t * t * t + 1;
				case Ease.InOutQuint: if (t < 0.5f) return 16 * t * t * t * t * t; t -= 1; return 16 * t * t * t * t * t + 1;
				case Ease.InExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
				case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
				case Ease.InBack: return t * t * ((S + 1) * t - S);
				case Ease.OutBack: t -= 1; return t * t * ((S + 1) * t + S) + 1;
				case Ease.InOutBack:
				{
					const float s = S * 1.525f;
					t *= 2;
					if (t < 1) return 0.5f * (t * t * ((s + 1) * t - s));
					t -= 2;
					return 0.5f * (t * t * ((s + 1) * t + s) + 2);
				}
				case Ease.OutElastic:
				{
					if (t <= 0) return 0;
					if (t >= 1) return 1;
					const float p = 0.3f;
					return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - p / 4) * (2 * PI) / p)) + 1;
				}
				case Ease.OutBounce:
					if (t < 1 / 2.75f) return 7.5625f * t * t;
					if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
					if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
					t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
				default: return t;
			}
		}
	}

	// Advances every tween; the core calls Update(dt) once a frame (after scripts' Update and coroutines) and Clear() on reset.
	internal static class TweenRunner
	{
		const double Epsilon = 1e-5;
		static readonly List<Tween> tweens = new List<Tween>();

		internal static void Add(Tween t) { tweens.Add(t); }

		internal static void Clear()
		{
			foreach (Tween t in tweens) t.killed = true;
			tweens.Clear();
		}

		internal static void Update(float dt)
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (t.killed) continue;
				UnityEngine.Object o = t.target as UnityEngine.Object;
				if (t.target != null && o == null) { Remove(t); continue; }
				t.elapsed += dt;
				if (!t.started)
				{
					if (t.elapsed + Epsilon < t.delay) continue;
					t.started = true;
					t.Begin();
				}
				double time = t.elapsed - t.delay;
				if (t.duration <= 0 || (t.loops >= 0 && time + Epsilon >= (double)t.duration * t.loops)) { Finish(t); continue; }
				int loop = (int)Math.Floor(time / t.duration);
				float p = (float)(time / t.duration - loop);
				t.Apply(t.Eased(t.loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - p : p));
			}
		}

		internal static int Kill(object targetOrId, bool complete)
		{
			List<Tween> hit = tweens.FindAll(t => !t.killed && (Equals(t.id, targetOrId) || (t.target != null && ReferenceEquals(t.target, targetOrId))));
			foreach (Tween t in hit)
			{
				if (t.killed) continue;
				if (complete) Finish(t);
				else Remove(t);
			}
			return hit.Count;
		}

		static void Remove(Tween t)
		{
			t.killed = true;
			tweens.Remove(t);
		}

		// Jumps to the end of the last loop (back at the start after an even count of Yoyo loops) and fires OnComplete.
		static void Finish(Tween t)
		{
			Remove(t);
			if (!t.started) { t.started = true; t.Begin(); }
			t.Apply(t.Eased(t.loopType == LoopType.Yoyo && t.loops > 0 && t.loops % 2 == 0 ? 0 : 1));
			if (t.onComplete != null) t.onComplete();
		}
	}

	public static class DOTween
	{
		public static int Kill(object targetOrId, bool complete = false)
		{
			return TweenRunner.Kill(targetOrId, complete);
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new Tw<float>(getter, setter, endValue, duration, Lerp.Float, null);
		}

		public static Tweener Punch(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 direction, float duration, int vibrato = 10, float elasticity = 1)
		{
			return Lerp.Punch(getter, setter, direction, duration, vibrato, elasticity, null);
		}
	}

	public static class DOVirtual
	{
		/// <summary>
		/// ignoreTimeScale is ignored here. In DOTween, true (the default) makes the delay run on
		/// unscaled time, unaffected by Time.timeScale, whereas here the delay counts whatever dt
		/// TweenRunner.Update is given.
		/// </summary>
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			Tween t = new Tween();
			t.delay = delay;
			t.onComplete = callback;
			return t;
		}

		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
		{
			float value = from;
			return new Tw<float>(() => value, x => { value = x; onVirtualUpdate(x); }, to, duration, Lerp.Float, null);
		}
	}

	// Interpolations and the helpers the shortcuts share.
	internal static class Lerp
	{
		internal static float Float(float a, float b, float e) { return a + (b - a) * e; }

		internal static Vector3 V3(Vector3 a, Vector3 b, float e) { return new Vector3(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.z + (b.z - a.z) * e); }

		internal static Color Col(Color a, Color b, float e) { return new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e); }

		internal static Quaternion Rot(Quaternion a, Quaternion b, float e) { return Quaternion.SlerpUnclamped(a, b, e); }

		internal static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

		internal static Vector3 With(Vector3 v, int axis, float x)
		{
			if (axis == 0) v.x = x; else if (axis == 1) v.y = x; else v.z = x;
			return v;
		}

		// Shortest way per axis from the start euler angles.
		internal static Vector3 Shortest(Vector3 start, Vector3 end)
		{
			for (int i = 0; i < 3; i++)
			{
				float d = (Get(end, i) - Get(start, i)) % 360;
				if (d > 180) d -= 360; else if (d < -180) d += 360;
				end = With(end, i, Get(start, i) + d);
			}
			return end;
		}

		internal static Tweener Axis(DOGetter<Vector3> get, DOSetter<Vector3> set, int axis, float end, float duration, object target)
		{
			return new Tw<float>(() => Get(get(), axis), x => set(With(get(), axis, x)), end, duration, Float, target);
		}

		internal static Tweener Alpha(DOGetter<Color> get, DOSetter<Color> set, float end, float duration, object target)
		{
			return new Tw<float>(() => get().a, a => { Color c = get(); c.a = a; set(c); }, end, duration, Float, target);
		}

		// Damped oscillation around the start (negative half-waves scaled by elasticity), back to the start at the end.
		internal static Tweener Punch(DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 punch, float duration, int vibrato, float elasticity, object target)
		{
			return new Tw<Vector3>(get, set, Vector3.zero, duration, (s, _, e) =>
			{
				if (e >= 1) return s;
				float k = (float)Math.Sin(e * Math.PI * Math.Max(1, vibrato));
				if (k < 0) k *= elasticity;
				return s + punch * (k * (1 - e));
			}, target);
		}

		internal static Tweener Euler(Transform t, bool local, Vector3 end, float duration, RotateMode mode)
		{
			if (mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd)
			{
				// Adds the euler angles over time about the object's own axes, or about the world axes (the parent's for DOLocalRotate).
				bool world = mode == RotateMode.WorldAxisAdd;
				return new Tw<Quaternion>(() => local ? t.localRotation : t.rotation, q => { if (local) t.localRotation = q; else t.rotation = q; }, Quaternion.identity, duration,
					(s, _, e) => world ? Quaternion.Euler(end * e) * s : s * Quaternion.Euler(end * e), t);
			}
			Tw<Vector3> tw = local
				? new Tw<Vector3>(() => t.localEulerAngles, v => t.localRotation = Quaternion.Euler(v), end, duration, V3, t)
				: new Tw<Vector3>(() => t.eulerAngles, v => t.rotation = Quaternion.Euler(v), end, duration, V3, t);
			if (mode == RotateMode.Fast) tw.fixEnd = Shortest;
			return tw;
		}
	}

	public static class ShortcutExtensions
	{
		// Transform: move (snapping is accepted; the scripts always pass false).
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return new Tw<Vector3>(() => target.position, v => target.position = v, endValue, duration, Lerp.V3, target);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Lerp.Axis(() => target.position, v => target.position = v, 0, endValue, duration, target); }
		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Lerp.Axis(() => target.position, v => target.position = v, 1, endValue, duration, target); }
		public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false) { return Lerp.Axis(() => target.position, v => target.position = v, 2, endValue, duration, target); }

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return new Tw<Vector3>(() => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp.V3, target);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Lerp.Axis(() => target.localPosition, v => target.localPosition = v, 0, endValue, duration, target); }
		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Lerp.Axis(() => target.localPosition, v => target.localPosition = v, 1, endValue, duration, target); }
		public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) { return Lerp.Axis(() => target.localPosition, v => target.localPosition = v, 2, endValue, duration, target); }

		// Transform: rotate.
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return Lerp.Euler(target, false, endValue, duration, mode); }
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return Lerp.Euler(target, true, endValue, duration, mode); }

		public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
		{
			return new Tw<Quaternion>(() => target.rotation, q => target.rotation = q, endValue, duration, Lerp.Rot, target);
		}

		public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
		{
			return new Tw<Quaternion>(() => target.localRotation, q => target.localRotation = q, endValue, duration, Lerp.Rot, target);
		}

		// Transform: scale.
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return new Tw<Vector3>(() => target.localScale, v => target.localScale = v, endValue, duration, Lerp.V3, target);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration) { return target.DOScale(new Vector3(endValue, endValue, endValue), duration); }
		public static Tweener DOScaleX(this Transform target, float endValue, float duration) { return Lerp.Axis(() => target.localScale, v => target.localScale = v, 0, endValue, duration, target); }
		public static Tweener DOScaleY(this Transform target, float endValue, float duration) { return Lerp.Axis(() => target.localScale, v => target.localScale = v, 1, endValue, duration, target); }
		public static Tweener DOScaleZ(this Transform target, float endValue, float duration) { return Lerp.Axis(() => target.localScale, v => target.localScale = v, 2, endValue, duration, target); }

		// Transform: punch and shake (local values; they end where they started).
		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
		{
			return Lerp.Punch(() => target.localPosition, v => target.localPosition = v, punch, duration, vibrato, elasticity, target);
		}

		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			return Lerp.Punch(() => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), punch, duration, vibrato, elasticity, target);
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			return Lerp.Punch(() => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity, target);
		}

		public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
		{
			// Offsets alternate in sign around the start, jittered by randomness, fading out if asked; the last one is zero.
			int n = Math.Max(2, (int)(vibrato * duration));
			Vector3[] points = new Vector3[n + 1];
			float r = randomness / 180f;
			for (int i = 1; i < n; i++)
			{
				float k = (i % 2 == 1 ? 1 : -1) * (fadeOut ? 1 - (float)i / n : 1);
				points[i] = new Vector3(strength.x * (k + UnityEngine.Random.Range(-r, r)), strength.y * (k + UnityEngine.Random.Range(-r, r)), strength.z * (k + UnityEngine.Random.Range(-r, r)));
			}
			return new Tw<Vector3>(() => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), Vector3.zero, duration, (s, _, e) =>
			{
				float f = Math.Max(0, Math.Min(1, e)) * n;
				int i = Math.Min(n - 1, (int)f);
				return s + Lerp.V3(points[i], points[i + 1], f - i);
			}, target);
		}

		// Materials ("_Color" for color and DOFade).
		public static Tweener DOColor(this Material target, Color endValue, float duration)
		{
			return new Tw<Color>(() => target.color, c => target.color = c, endValue, duration, Lerp.Col, target);
		}

		public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
		{
			return new Tw<Color>(() => target.GetColor(property), c => target.SetColor(property, c), endValue, duration, Lerp.Col, target);
		}

		public static Tweener DOFade(this Material target, float endValue, float duration) { return Lerp.Alpha(() => target.color, c => target.color = c, endValue, duration, target); }

		public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
		{
			return new Tw<float>(() => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration, Lerp.Float, target);
		}

		// Other components.
		public static Tweener DOFade(this AudioSource target, float endValue, float duration)
		{
			return new Tw<float>(() => target.volume, x => target.volume = x, endValue, duration, Lerp.Float, target);
		}

		public static Tweener DOColor(this Camera target, Color endValue, float duration)
		{
			return new Tw<Color>(() => target.backgroundColor, c => target.backgroundColor = c, endValue, duration, Lerp.Col, target);
		}

		public static Tweener DOTime(this TrailRenderer target, float endValue, float duration)
		{
			return new Tw<float>(() => target.time, x => target.time = x, endValue, duration, Lerp.Float, target);
		}

		public static Tweener DOFade(this UnityEngine.UI.Image target, float endValue, float duration) { return Lerp.Alpha(() => target.color, c => target.color = c, endValue, duration, target); }

		public static Tweener DOColor(this UnityEngine.UI.Image target, Color endValue, float duration)
		{
			return new Tw<Color>(() => target.color, c => target.color = c, endValue, duration, Lerp.Col, target);
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) { return Lerp.Alpha(() => target.color, c => target.color = c, endValue, duration, target); }
	}

	public static class TweenSettingsExtensions
	{
		// The target is set to the given end value at once, and the tween goes back to the value it had.
		public static T From<T>(this T t) where T : Tween { t.SwapFrom(); return t; }

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
		public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.curve = animCurve; return t; }
		public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }

		// loops: -1 for ever; Yoyo plays every other loop backwards.
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}
	}
}
