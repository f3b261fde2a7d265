// Stand-in for DOTween's shortcut extensions (DG.Tweening): DOMove, DOScale, DOFade, DOColor,
// DOAnchorPos, DOPunchScale, ... on Transform, RectTransform, AudioSource, SpriteRenderer, Image,
// Graphic (so also TextMeshProUGUI) and CanvasGroup.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
	public static class ShortcutExtensions {
		internal static Tweener Float(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration) {
			return Tweener.Make(target, get, set, duration, (s, k) => k >= 1 ? end : s + (end - s) * k, s => Math.Abs(end - s));
		}
		static Tweener Vector(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) {
			return Tweener.Make(target, get, set, duration, (s, k) => k >= 1 ? end : s + (end - s) * k, s => (end - s).magnitude);
		}
		static Tweener ColorTo(UnityEngine.Object target, Func<Color> get, Action<Color> set, Color end, float duration) {
			return Tweener.Make(target, get, set, duration, (s, k) => k >= 1 ? end : Color.Lerp(s, end, k), null);
		}
		static Color Alpha(Color c, float a) { c.a = a; return c; }
		static Vector3 Snap(Vector3 v, bool snapping) { return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v; }

		/// <summary>
		/// Unlike DOTween's DOMove, which takes an optional snapping argument, this one has none,
		/// and neither do DOLocalMoveX and DOLocalMoveY below.
		/// </summary>
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) {
			return Vector(t, () => t.position, v => t.position = v, endValue, duration);
		}
		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) {
			return Vector(t, () => t.localPosition, v => t.localPosition = Snap(v, snapping), endValue, duration);
		}
		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) {
			return Float(t, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), endValue, duration);
		}
		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) {
			return Float(t, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), endValue, duration);
		}
		public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) {
			return Vector(t, () => t.anchoredPosition, v => t.anchoredPosition = Snap(v, snapping), endValue, duration);
		}
		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) {
			return Vector(t, () => t.localScale, v => t.localScale = v, endValue, duration);
		}
		public static Tweener DOScale(this Transform t, float endValue, float duration) {
			return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}
		/// <summary>
		/// In DOTween the mode defaults to RotateMode.Fast, but here it must be passed, and this
		/// stub's RotateMode offers only FastBeyond360 and LocalAxisAdd.
		/// </summary>
		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode) {
			return Rotate(t, () => t.rotation, q => t.rotation = q, endValue, duration, mode);
		}
		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode) {
			return Rotate(t, () => t.localRotation, q => t.localRotation = q, endValue, duration, mode);
		}
		// FastBeyond360 runs the euler angles straight to the end ones (whole turns included);
		// LocalAxisAdd turns by endValue about the object's own axes from where it was.
		static Tweener Rotate(Transform t, Func<Quaternion> get, Action<Quaternion> set, Vector3 endValue, float duration, RotateMode mode) {
			if (mode == RotateMode.LocalAxisAdd) return Tweener.Make(t, get, set, duration, (s, k) => s * Quaternion.Euler(endValue * k), null);
			return Vector(t, () => get().eulerAngles, v => set(Quaternion.Euler(v)), endValue, duration);
		}
		// The scale swings about its start by punch, vibrato half-swings that die away (the backswings
		// scaled by elasticity), and ends on the start.
		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) {
			return Tweener.Make(t, () => t.localScale, v => t.localScale = v, duration, (s, k) => {
				if (k >= 1) return s;
				float w = Mathf.Sin(k * vibrato * Mathf.PI) * (1 - k);
				return s + punch * (w < 0 ? w * elasticity : w);
			}, null);
		}

		public static Tweener DOFade(this AudioSource a, float endValue, float duration) {
			return Float(a, () => a.volume, v => a.volume = v, endValue, duration);
		}
		public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) {
			return ColorTo(r, () => r.color, c => r.color = c, endValue, duration);
		}
		public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) {
			return Float(r, () => r.color.a, a => r.color = Alpha(r.color, a), endValue, duration);
		}
		public static Tweener DOColor(this Image i, Color endValue, float duration) {
			return ColorTo(i, () => i.color, c => i.color = c, endValue, duration);
		}
		public static Tweener DOFade(this Image i, float endValue, float duration) {
			return ((Graphic)i).DOFade(endValue, duration);
		}
		public static Tweener DOFade(this Graphic g, float endValue, float duration) {
			return Float(g, () => g.color.a, a => g.color = Alpha(g.color, a), endValue, duration);
		}
		public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) {
			return Float(g, () => g.alpha, a => g.alpha = a, endValue, duration);
		}
	}
}
