// Stand-in for DOTween (DG.Tweening): the DOTween and DOVirtual entry points, the settings
// (SetEase, SetLoops, ..., OnComplete) and the controls (Kill, Complete, Play, Pause, Rewind, IsPlaying).
using System;
using UnityEngine;

namespace DG.Tweening {
	public static class DOTween {
		public static void Init() { TweenManager.Init(); }
		public static Sequence Sequence() { return TweenManager.Add(new Sequence()); }
		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) {
			return ShortcutExtensions.Float(null, () => getter(), x => setter(x), endValue, duration);
		}
	}

	public static class DOVirtual {
		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) {
			return ShortcutExtensions.Float(null, () => from, x => onVirtualUpdate(x), to, duration);
		}
	}

	public static class TweenSettingsExtensions {
		// Every ease runs linear in this stand-in.
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { return t.SetLoops(loops, t.loopType); }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween {
			t.loops = loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
		public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween { t.speedBased = isSpeedBased; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	// Controls act on top-level tweens only (a nested tween belongs to its sequence); a null or killed tween is left alone.
	public static class TweenExtensions {
		public static void Kill(this Tween t, bool complete = false) {
			if (t == null || t.killed || t.parent != null) return;
			if (complete) t.Complete();
			t.killed = true;
			t.playing = false;
			TweenManager.tweens.Remove(t);
		}
		// Jumps to the end (firing OnComplete); no effect on infinite loops.
		public static void Complete(this Tween t) {
			if (t == null || t.killed || t.parent != null || t.loops < 0) return;
			t.elapsedDelay = t.delay;
			t.Goto(float.PositiveInfinity);
		}
		public static T Play<T>(this T t) where T : Tween {
			if (t != null && !t.killed && !t.completed && t.parent == null) t.playing = true;
			return t;
		}
		public static T Pause<T>(this T t) where T : Tween {
			if (t != null && t.parent == null) t.playing = false;
			return t;
		}
		// Back to the start values, paused; a completed tween kept alive (SetAutoKill(false)) can then Play again.
		public static void Rewind(this Tween t, bool includeDelay = true) {
			if (t == null || t.killed || t.parent != null) return;
			t.playing = false;
			if (t.started) t.Goto(0);
			t.completed = false;
			if (includeDelay) t.elapsedDelay = 0;
		}
		public static bool IsPlaying(this Tween t) { return t != null && !t.killed && t.playing; }
	}
}
