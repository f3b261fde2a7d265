// Stand-in for DOTween (DG.Tweening): tweens, tweeners and sequences that move values over the engine
// stand-in's frames (Engine.Tick). Every Ease runs linear. A tween starts updating on the frame after
// it is made and reads its start value when it starts playing (after its delay).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
	public enum Ease { Linear, InSine, OutSine, InOutCubic, OutExpo, InOutExpo, OutCirc, InBack, OutBack, OutBounce }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { FastBeyond360, LocalAxisAdd }

	public abstract class Tween {
		internal UnityEngine.Object target;
		internal Sequence parent;
		// duration is one loop (a speed while a speed-based tween has not started); position runs over all loops.
		internal float duration, delay, elapsedDelay, position;
		internal int loops = 1;
		internal LoopType loopType;
		internal bool speedBased, autoKill = true, unscaled, playing = true, started, completed, killed;
		internal TweenCallback onComplete;
		internal readonly int createdFrame = Time.frameCount;

		internal bool TargetGone { get { return !ReferenceEquals(target, null) && target == null; } }
		internal float Total { get { return duration <= 0 ? 0 : loops < 0 ? float.PositiveInfinity : duration * loops; } }

		internal abstract void Startup();
		// Shows the given position inside one loop.
		internal abstract void Render(float local);

		internal void Update(float dt) {
			if (TargetGone) { this.Kill(); return; }
			if (elapsedDelay < delay) {
				elapsedDelay += dt;
				if (elapsedDelay < delay) return;
				dt = elapsedDelay - delay;
				elapsedDelay = delay;
			}
			if (dt > 0 || !started) Goto(position + dt);
		}

		// Moves to a position over all loops; fires OnComplete when the last loop ends.
		internal void Goto(float to) {
			if (!started) { started = true; Startup(); }
			float total = Total;
			if (to > total) to = total;
			if (to > position) RenderForward(position, to);
			else Render(LocalAt(to));
			position = to;
			if (to < total) { completed = false; return; }
			if (completed) return;
			completed = true;
			if (parent == null) playing = false;
			if (onComplete != null) onComplete();
			if (parent == null && autoKill) this.Kill();
		}

		float LocalAt(float p) {
			if (duration <= 0) return 0;
			int c = (int)Math.Floor(p / duration);
			float l = p - c * duration;
			if (loops >= 0 && c >= loops) { c = loops - 1; l = duration; }
			return loopType == LoopType.Yoyo && c % 2 == 1 ? duration - l : l;
		}

		// Goes loop by loop: a Restart loop goes back to the start before the next one, Yoyo runs odd loops backwards.
		void RenderForward(float from, float to) {
			if (duration <= 0) { Render(0); return; }
			// The loop index counts up rather than being read back from a loop's end, which float
			// rounding can place just inside the same loop.
			for (int c = (int)Math.Floor(from / duration); ; c++) {
				float end = (c + 1) * duration;
				float l = Math.Min(to, end) - c * duration;
				Render(loopType == LoopType.Yoyo && c % 2 == 1 ? duration - l : l);
				if (to <= end) return;
				if (loopType == LoopType.Restart) Render(0);
			}
		}
	}

	public sealed class Tweener : Tween {
		Action startup;
		Action<float> apply;
		Func<float> distance;

		// A tween of one value: at(start, k) gives the value at fraction k (exactly the end value at k = 1).
		internal static Tweener Make<T>(UnityEngine.Object target, Func<T> get, Action<T> set, float duration, Func<T, float, T> at, Func<T, float> dist) {
			Tweener t = new Tweener();
			T start = default(T);
			t.target = target;
			t.duration = duration;
			t.startup = () => start = get();
			t.apply = k => set(at(start, k));
			if (dist != null) t.distance = () => dist(start);
			return TweenManager.Add(t);
		}

		internal override void Startup() {
			startup();
			if (speedBased && distance != null) duration = duration > 0 ? distance() / duration : 0;
		}
		internal override void Render(float local) {
			if (!TargetGone) apply(duration <= 0 ? 1 : local / duration);
		}
	}

	public sealed class Sequence : Tween {
		class Item { public float start; public Tween tween; public TweenCallback callback; }
		readonly List<Item> items = new List<Item>();
		float local, lastStart;

		internal Sequence() { }

		public Sequence Append(Tween t) { lastStart = duration; return Add(duration, t); }
		public Sequence Join(Tween t) { return Add(lastStart, t); }
		public Sequence Insert(float atPosition, Tween t) { lastStart = atPosition; return Add(atPosition, t); }
		public Sequence AppendInterval(float interval) { duration += interval; return this; }
		public Sequence PrependInterval(float interval) {
			foreach (Item i in items) i.start += interval;
			duration += interval;
			lastStart += interval;
			return this;
		}
		public Sequence AppendCallback(TweenCallback callback) { return Place(new Item { start = duration, callback = callback }); }

		// A nested tween plays only through its sequence; its delay comes before it there; infinite loops count once.
		Sequence Add(float at, Tween t) {
			TweenManager.tweens.Remove(t);
			t.parent = this;
			if (t.loops < 0) t.loops = 1;
			Place(new Item { start = at + t.delay, tween = t });
			duration = Math.Max(duration, at + t.delay + t.Total);
			return this;
		}
		Sequence Place(Item item) {
			int n = items.Count;
			while (n > 0 && items[n - 1].start > item.start) n--;
			items.Insert(n, item);
			return this;
		}

		internal override void Startup() { }

		// Forward: the nested tweens whose span meets (from, to], in time order, and the callbacks passed.
		// Backward: the started ones in reverse order, so each shows its start again.
		internal override void Render(float to) {
			float from = local;
			local = to;
			if (to >= from) {
				foreach (Item i in items.ToArray()) {
					if (i.tween == null) {
						if (i.start <= to && (i.start > from || i.start == 0 && from == 0 && to > 0)) i.callback();
					} else if (i.start <= to && i.start + i.tween.Total >= from) i.tween.Goto(to - i.start);
				}
			} else {
				for (int n = items.Count - 1; n >= 0; n--) {
					Item i = items[n];
					if (i.tween != null && i.tween.started && i.start <= from && i.start + i.tween.Total >= to) i.tween.Goto(Math.Max(0, to - i.start));
				}
			}
		}
	}

	// The running top-level tweens, advanced on each engine frame; dropped when the engine resets.
	static class TweenManager {
		internal static readonly List<Tween> tweens = new List<Tween>();

		static TweenManager() {
			Engine.Tick += Update;
			Engine.Resetting += tweens.Clear;
		}
		internal static void Init() { }
		internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }

		static void Update(float deltaTime, float unscaledDeltaTime) {
			foreach (Tween t in tweens.ToArray()) {
				if (!t.playing || t.killed || t.createdFrame == Time.frameCount) continue;
				try { t.Update(t.unscaled ? unscaledDeltaTime : deltaTime); }
				catch (Exception e) { Engine.Exceptions.Add(e); Engine.Write("Exception", e); }
			}
		}
	}
}
