// Stand-in for Unity's serialization as Instantiate and the inspector use it: deep copies of an
// object tree (references inside the copy point into the copy), and blank placeholders for
// engine-typed fields that a scene or prefab would have set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine {
	internal static class Serialized {
		static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
		internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;

		internal static bool IsEngineType(Type t) { return t.Assembly == EngineAssembly; }

		// The fields Unity would serialize: all state of an engine component; public or
		// [SerializeField] fields of a script or [Serializable] class.
		internal static FieldInfo[] Fields(Type type) {
			FieldInfo[] r;
			if (cache.TryGetValue(type, out r)) return r;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (IsEngineType(t)) { list.Add(f); continue; }
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) || (f.FieldType.IsArray && f.FieldType.GetArrayRank() > 1)) continue;
					list.Add(f);
				}
			}
			r = list.ToArray();
			cache[type] = r;
			return r;
		}

		internal static bool IsSerializableClass(Type t) {
			return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray
				&& !(t.IsGenericType) && t.GetCustomAttribute<SerializableAttribute>() != null && t.GetConstructor(Type.EmptyTypes) != null;
		}
	}

	internal static class Cloner {
		internal static Object Clone(Object original, Transform parent) {
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcGo == null) {
				Object copy = (Object)CopyPlain(original);
				// Unlike Unity's Instantiate, which gives the copy its own serialized data, a
				// non-GameObject object such as a Material is copied shallowly here, so its
				// reference-typed fields (lists, arrays) stay shared with the original.
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(srcGo, null, map);
			root.name = srcGo.name + "(Clone)";
			foreach (var pair in map.ToArray()) {
				Component src = pair.Key as Component;
				if (src == null || src is Transform) continue;
				CopyFields(src, pair.Value, map);
			}
			Engine.SetAssetFlag(root, false);
			if (parent != null) root.transform.SetParent(parent, false);
			else Engine.RegisterRoot(root);
			if (root.activeInHierarchy) Engine.OnActiveChanged(root, true);
			return original is GameObject ? (Object)root : (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map) {
			GameObject dst = new GameObject(src.name, true);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.activeSelfFlag = src.activeSelfFlag;
			if (src.transform is RectTransform) {
				dst.AddComponent<RectTransform>();
				RectTransform s = (RectTransform)src.transform, d = (RectTransform)dst.transform;
				d.sizeDelta = s.sizeDelta; d.anchorMin = s.anchorMin; d.anchorMax = s.anchorMax; d.pivot = s.pivot;
			}
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			if (parent != null) { dst.transform.parentRef = parent; parent.children.Add(dst.transform); }
			map[src] = dst;
			map[src.transform] = dst.transform;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObjectRef = dst;
				dst.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children) CopyTree(child.gameObject, dst.transform, map);
			return dst;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map) {
			if (src is Behaviour) ((Behaviour)dst).enabledFlag = ((Behaviour)src).enabledFlag;
			foreach (FieldInfo f in Serialized.Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map) {
			if (v == null) return null;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (t.IsArray) {
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList && t.IsGenericType) {
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)v) n.Add(CopyValue(o, map));
				return n;
			}
			if (v is UnityEventBase) return ((UnityEventBase)v).CloneWith(o => o is Object && map.TryGetValue(o, out mapped) ? mapped : o);
			if (Serialized.IsSerializableClass(t)) {
				object n = Activator.CreateInstance(t);
				foreach (FieldInfo f in Serialized.Fields(t)) f.SetValue(n, CopyValue(f.GetValue(v), map));
				return n;
			}
			// Any other class instance keeps the same reference in the copy, including a
			// Dictionary or a class without [Serializable]. Unity does not serialize these fields,
			// so its clone keeps the field's own initial value.
			return v;
		}

		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object CopyPlain(object o) { return memberwise.Invoke(o, null); }
	}

	internal static class Placeholders {
		// Fills a script's null engine-typed fields with blank placeholders: a child object named after
		// the field carrying the type, or a blank asset. The game's own script types are never made up.
		internal static void Fill(Component c, bool now) {
			// Unity leaves an unassigned engine-object field null. This fills it with a made-up
			// child GameObject, component or blank asset.
			if (!now || !(c is MonoBehaviour) || Serialized.IsEngineType(c.GetType())) return;
			foreach (FieldInfo f in Serialized.Fields(c.GetType())) {
				if (f.GetValue(c) != null && !(f.GetValue(c) is Object && !(Object)f.GetValue(c))) continue;
				object v = Make(f.FieldType, f.Name, c.gameObject);
				if (v != null) f.SetValue(c, v);
			}
		}

		static object Make(Type t, string name, GameObject owner) {
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract) return Activator.CreateInstance(t);
			if (!typeof(Object).IsAssignableFrom(t)) return Serialized.IsSerializableClass(t) ? Activator.CreateInstance(t) : null;
			if (!Serialized.IsEngineType(t) || t.IsAbstract) return null;
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) {
				GameObject child = new GameObject(name, owner.isAsset);
				child.transform.SetParent(owner.transform, false);
				if (t == typeof(GameObject)) return child;
				if (t == typeof(Transform)) return child.transform;
				return child.AddComponent(t);
			}
			Object o = (Object)Activator.CreateInstance(t, true);
			o.name = name;
			return o;
		}
	}
}
