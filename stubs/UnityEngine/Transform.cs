// Stand-in for UnityEngine.Transform and RectTransform: the object hierarchy with local and world
// position, rotation and scale. A RectTransform's anchoredPosition is its local x/y (no layout).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform parentRef;
		internal List<Transform> children = new List<Transform>();
		Vector3 _localPosition;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;

		internal void CopyTo(Transform t) {
			t.gameObjectRef = gameObjectRef;
			t.parentRef = parentRef;
			t.children = children;
			t._localPosition = _localPosition;
			t._localRotation = _localRotation;
			t._localScale = _localScale;
			if (parentRef != null) parentRef.children[parentRef.children.IndexOf(this)] = t;
			foreach (Transform c in children) c.parentRef = t;
		}

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
		public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }

		public Quaternion rotation {
			get { return parentRef == null ? _localRotation : parentRef.rotation * _localRotation; }
			set { _localRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentRef == null ? _localScale : Vector3.Scale(parentRef.lossyScale, _localScale); } }

		public Vector3 position {
			get { return parentRef == null ? _localPosition : parentRef.TransformPoint(_localPosition); }
			set { _localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public Transform parent { get { return parentRef; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public int GetSiblingIndex() { return parentRef == null ? 0 : parentRef.children.IndexOf(this); }
		public void SetSiblingIndex(int i) { if (parentRef == null) return; parentRef.children.Remove(this); parentRef.children.Insert(Math.Min(i, parentRef.children.Count), this); }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { if (parentRef != null) SetSiblingIndex(parentRef.children.Count); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			if (ReferenceEquals(p, parentRef)) return;
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			bool wasActive = gameObjectRef.activeInHierarchy;
			if (parentRef != null) parentRef.children.Remove(this);
			else Engine.UnregisterRoot(gameObjectRef);
			parentRef = p;
			if (p != null) p.children.Add(this);
			else if (!gameObjectRef.isAsset) Engine.RegisterRoot(gameObjectRef);
			if (p != null && p.gameObjectRef.isAsset != gameObjectRef.isAsset) Engine.SetAssetFlag(gameObjectRef, p.gameObjectRef.isAsset);
			if (worldPositionStays) {
				position = wp;
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				_localScale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
			}
			bool isActive = gameObjectRef.activeInHierarchy;
			if (wasActive != isActive) Engine.OnActiveChanged(gameObjectRef, isActive);
		}

		// A path of child names separated by '/'.
		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children) if (c.gameObjectRef.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition {
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 offsetMin { get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); } set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); } }
		public Vector2 offsetMax { get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); } set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); } }
		/// <summary>
		/// The size is sizeDelta alone and the anchors are ignored, unlike Unity, where anchors set
		/// apart add part of the parent's size to it.
		/// </summary>
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
	}
}
