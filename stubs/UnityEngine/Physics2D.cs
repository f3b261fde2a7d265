// Stand-in for Unity's 2D physics as the game uses it: trigger messages (OnTriggerEnter2D/Stay2D/
// Exit2D) between overlapping colliders on each fixed step, and Raycast against collider bounds with
// a layer mask. Plain geometry on axis-aligned boxes; no physics engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct LayerMask {
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		// Unknown names get the next free user layer, as if the project had defined them.
		public static int NameToLayer(string name) {
			// Unity gives -1 for a layer name it does not know.
			int i = names.IndexOf(name);
			if (i >= 0) return i;
			while (names.Count < 8) names.Add("");
			names.Add(name);
			return names.Count - 1;
		}
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;
		// World-space box around the transform; a plain Collider2D has no size.
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				Vector2 size = LocalSize;
				Vector3 c = transform.TransformPoint(offset);
				return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
			}
		}
		internal virtual Vector2 LocalSize { get { return Vector2.zero; } }
	}
	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;
		internal override Vector2 LocalSize { get { return size; } }
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public Vector2 point;
		public float distance;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
	}

	public static class Physics2D {
		static readonly HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

		static List<Collider2D> Colliders() {
			List<Collider2D> r = new List<Collider2D>();
			foreach (GameObject go in Engine.AllActiveObjects())
				foreach (Component c in go.components) if (c is Collider2D && ((Collider2D)c).enabled && !c.destroyed) r.Add((Collider2D)c);
			return r;
		}

		static bool Overlap(Bounds a, Bounds b) {
			return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
		}

		// One fixed step of trigger detection.
		internal static void Step() {
			List<Collider2D> all = Colliders();
			HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					Collider2D a = all[i], b = all[j];
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
					if (Overlap(a.bounds, b.bounds)) now.Add(Tuple.Create(a, b));
				}
			foreach (var p in now) {
				string msg = touching.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
				Send(p.Item1, p.Item2, msg);
			}
			foreach (var p in touching)
				if (!now.Contains(p) && p.Item1 && p.Item2) Send(p.Item1, p.Item2, "OnTriggerExit2D");
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Send(Collider2D a, Collider2D b, string msg) {
			foreach (Component c in a.gameObject.components.ToArray()) if (c is MonoBehaviour && !c.destroyed && b) Engine.Message(c, msg, b);
			foreach (Component c in b.gameObject.components.ToArray()) if (c is MonoBehaviour && !c.destroyed && a) Engine.Message(c, msg, a);
		}

		/// <summary>
		/// Defaults to every layer (~0); Unity's default mask, Physics2D.DefaultRaycastLayers,
		/// leaves out the Ignore Raycast layer (2).
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, Mathf.Infinity, ~0); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, ~0); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
			RaycastHit2D best = new RaycastHit2D();
			float bestDist = float.PositiveInfinity;
			Ray ray = new Ray(new Vector3(origin.x, origin.y, 0), new Vector3(direction.x, direction.y, 0));
			foreach (Collider2D c in Colliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float d;
				if (c.bounds.IntersectRay(ray, out d) && d <= distance && d < bestDist) {
					bestDist = d;
					best = new RaycastHit2D { collider = c, distance = d, point = ray.GetPoint(d) };
				}
			}
			return best;
		}
	}
}
