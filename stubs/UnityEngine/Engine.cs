// Stand-in for Unity's player loop: MonoBehaviour messages in Unity's order (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Destroy at the end of
// the frame, scene loads, Time, Application and Debug. Engine is the host-facing part: the host and
// the tests call Engine.RunFrames / RunSeconds to run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, enableCalled;

		/// <summary>
		/// In Unity this logs an error and starts nothing when the GameObject is inactive. Here the
		/// coroutine starts regardless.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.StopAllCoroutines(this); }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal int yieldFrame;
		internal float resumeTime;
		internal bool done;
	}
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress here is only 0 or 1. Unity reports intermediate values while a scene loads.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		/// <summary>
		/// This follows the frame clock, so it stands still within a frame, unlike Unity's, which
		/// reads the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time - Engine.levelLoadTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public static class Debug {
		public static void Log(object message) { Engine.Write("Log", message); }
		public static void Log(object message, Object context) { Engine.Write("Log", message); }
		public static void LogWarning(object message) { Engine.Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Engine.Write("Warning", message); }
		public static void LogError(object message) { Engine.Write("Error", message); }
		public static void LogError(object message, Object context) { Engine.Write("Error", message); }
	}

	public static class Application {
		/// <summary>
		/// The value is only stored; frames run whenever RunFrame is called, whatever the target.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		public static void LoadLevel(string name) { Engine.RequestScene(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.RequestScene(name, true); }
		/// <summary>
		/// Unity would close the player here. This only sets QuitRequested, and frames keep
		/// running.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; Debug.Log("Application.Quit"); }
		public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); Debug.Log("Application.OpenURL " + url); }
	}

	public static class Engine {
		// Host-facing: what the game asked of the engine.
		public static readonly List<string> ScenesRequested = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<string> LogLines = new List<string>();
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested;
		public static bool EchoLog = true;
		// Raised when a scene load completes (name, additive): a host or test builds the scene's objects here.
		public static event Action<string, bool> SceneLoaded;
		// Raised once a frame after Update, with (deltaTime, unscaledDeltaTime): tweens advance here.
		public static event Action<float, float> Tick;
		// Raised by Reset, so plug-in stand-ins can drop their state.
		public static event Action Resetting;

		internal static float levelLoadTime;
		static float fixedAccum;
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<string, AsyncOperation>> pendingScenes = new List<KeyValuePair<string, AsyncOperation>>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		public static void RunFrame(float dt = 1f / 60f) {
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.unscaledTime += dt;
			float scaled = dt * Time.timeScale;
			Time.time += scaled;
			Time.deltaTime = scaled;
			CallStarts();
			fixedAccum += scaled;
			while (fixedAccum >= Time.fixedDeltaTime - 1e-6f) {
				fixedAccum -= Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour b in Live()) Call(b, "FixedUpdate");
				Physics2D.Step();
				Time.deltaTime = scaled;
			}
			CallStarts();
			foreach (MonoBehaviour b in Live()) Call(b, "Update");
			RunCoroutines(false);
			if (Tick != null) Guard(() => Tick(scaled, dt));
			foreach (MonoBehaviour b in Live()) Call(b, "LateUpdate");
			RunCoroutines(true);
			FlushDestroy();
			Input.EndFrame();
			LoadScenes();
		}
		public static void RunFrames(int count, float dt = 1f / 60f) { for (int i = 0; i < count; i++) RunFrame(dt); }
		// Runs frames until the given unscaled time has passed.
		public static void RunSeconds(float seconds, float dt = 1f / 60f) {
			float end = Time.unscaledTime + seconds - dt * 0.5f;
			while (Time.unscaledTime < end) RunFrame(dt);
		}

		// Host-facing: sends OnApplicationPause(paused) to every live script.
		public static void SetApplicationPaused(bool paused) { foreach (MonoBehaviour b in Live()) Message(b, "OnApplicationPause", paused); }

		// Drops every object and all state (tests start from a clean engine).
		public static void Reset() {
			foreach (GameObject r in roots.ToArray()) MarkDestroyed(r);
			roots.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroy.Clear(); pendingScenes.Clear();
			ScenesRequested.Clear(); OpenedUrls.Clear(); LogLines.Clear(); Exceptions.Clear();
			QuitRequested = false;
			SceneLoaded = null;
			Time.time = Time.unscaledTime = Time.fixedTime = 0; Time.deltaTime = Time.unscaledDeltaTime = 0; Time.frameCount = 0; Time.timeScale = 1f;
			levelLoadTime = 0; fixedAccum = 0;
			Application.loadedLevelName = "";
			Application.targetFrameRate = -1;
			Input.Reset();
			if (Resetting != null) Resetting();
		}

		internal static void Write(string kind, object message) {
			string line = (kind == "Log" ? "" : kind + ": ") + (message == null ? "Null" : message.ToString());
			LogLines.Add(line);
			if (EchoLog) Console.WriteLine(line);
		}

		// ---- objects ----
		internal static void RegisterRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
		internal static void UnregisterRoot(GameObject go) { roots.Remove(go); }
		internal static IEnumerable<GameObject> Roots() { return roots.ToArray(); }
		internal static IEnumerable<GameObject> Walk(GameObject go) {
			yield return go;
			foreach (Transform c in go.transform.children.ToArray())
				foreach (GameObject g in Walk(c.gameObject)) yield return g;
		}
		internal static List<GameObject> AllActiveObjects() {
			List<GameObject> r = new List<GameObject>();
			foreach (GameObject root in roots.ToArray())
				foreach (GameObject go in Walk(root)) if (!go.destroyed && go.activeInHierarchy) r.Add(go);
			return r;
		}
		internal static void SetAssetFlag(GameObject go, bool asset) {
			foreach (GameObject g in Walk(go)) {
				bool becomesScene = g.isAsset && !asset;
				g.isAsset = asset;
				if (becomesScene) foreach (Component c in g.components) if (c is MonoBehaviour && !behaviours.Contains((MonoBehaviour)c)) behaviours.Add((MonoBehaviour)c);
			}
		}

		static IEnumerable<MonoBehaviour> Live() {
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.started && b.enabledFlag && b.gameObjectRef.activeInHierarchy) yield return b;
		}

		static void CallStarts() {
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.started && b.awoken && !b.destroyed && b.enabledFlag && b.gameObjectRef.activeInHierarchy) {
					b.started = true;
					Call(b, "Start");
				}
		}

		internal static void AwakeAndEnable(Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			if (!behaviours.Contains(b)) behaviours.Add(b);
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b.enabledFlag && !b.destroyed && !b.enableCalled && b.gameObjectRef.activeInHierarchy) { b.enableCalled = true; Call(b, "OnEnable"); }
		}

		internal static void OnActiveChanged(GameObject go, bool active) {
			foreach (GameObject g in Walk(go).ToArray()) {
				if (!g.activeSelfFlag && g != go) continue;
				if (active && !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b.destroyed) continue;
					if (active) AwakeAndEnable(b);
					else {
						if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
						coroutines.RemoveAll(co => co.owner == b);
					}
				}
			}
		}

		internal static void OnEnabledChanged(Behaviour be, bool enabled) {
			MonoBehaviour b = be as MonoBehaviour;
			if (b == null) return;
			if (enabled) AwakeAndEnable(b);
			else if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
		}

		internal static void QueueDestroy(Object obj, float delay) {
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}
		static void FlushDestroy() {
			foreach (var p in pendingDestroy.ToArray())
				if (p.Value <= Time.time + 1e-5f) { pendingDestroy.Remove(p); DestroyNow(p.Key); }
		}

		internal static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (GameObject g in Walk(go).Reverse().ToArray()) {
					foreach (Component c in g.components.ToArray()) DestroyComponent(c);
					g.destroyed = true;
				}
				if (go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
				roots.Remove(go);
				return;
			}
			Component comp = obj as Component;
			if (comp != null) {
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				DestroyComponent(comp);
				comp.gameObjectRef.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}
		static void DestroyComponent(Component c) {
			if (c.destroyed) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) {
				if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
				if (b.awoken) Call(b, "OnDestroy");
				behaviours.Remove(b);
				coroutines.RemoveAll(co => co.owner == b);
			}
			c.destroyed = true;
		}
		static void MarkDestroyed(GameObject go) {
			foreach (GameObject g in Walk(go).ToArray()) {
				foreach (Component c in g.components) c.destroyed = true;
				g.destroyed = true;
			}
		}

		// ---- messages ----
		internal static MethodInfo FindMethod(Type t, string name) {
			string key = t.FullName + "::" + name;
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m)) return m;
			for (Type x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType) {
				m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
				if (m != null) break;
			}
			methodCache[key] = m;
			return m;
		}

		static void Call(MonoBehaviour b, string name) { Message(b, name, null); }

		// Calls a message on a script: false when it has no such method.
		internal static bool Message(Component c, string name, object arg) {
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
			object result = null;
			Guard(() => result = m.Invoke(c, args));
			if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
			return true;
		}

		static void Guard(Action a) {
			try { a(); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
			catch (Exception e) { Report(e); }
		}
		static void Report(Exception e) {
			Exceptions.Add(e);
			Write("Exception", e);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (routine == null) return null;
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co) {
			while (!co.done) {
				IEnumerator top = co.stack.Peek();
				bool more = false;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); co.done = true; break; }
				if (!more) {
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.waitFor = y;
				co.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds) co.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
			coroutines.Remove(co);
		}

		static void RunCoroutines(bool endOfFrame) {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done || !coroutines.Contains(co)) continue;
				if (co.owner.destroyed) { coroutines.Remove(co); continue; }
				object w = co.waitFor;
				bool ready;
				if (w is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= co.resumeTime - 1e-5f;
				else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
				else if (w is Coroutine) ready = ((Coroutine)w).done;
				else ready = Time.frameCount > co.yieldFrame;
				if (ready) Step(co);
			}
		}

		internal static void StopAllCoroutines(MonoBehaviour owner) { coroutines.RemoveAll(co => co.owner == owner); }

		// ---- scenes ----
		internal static AsyncOperation RequestScene(string name, bool additive) {
			AsyncOperation op = new AsyncOperation();
			ScenesRequested.Add(name);
			Write("Log", "[engine] scene requested: " + name + (additive ? " (additive)" : ""));
			pendingScenes.Add(new KeyValuePair<string, AsyncOperation>(additive ? "+" + name : name, op));
			return op;
		}
		static void LoadScenes() {
			foreach (var p in pendingScenes.ToArray()) {
				pendingScenes.Remove(p);
				bool additive = p.Key.StartsWith("+");
				string name = additive ? p.Key.Substring(1) : p.Key;
				if (!additive) {
					foreach (GameObject root in roots.ToArray()) if (!root.dontDestroyOnLoad) DestroyNow(root);
					// Timed destroys are dropped even for objects kept by dontDestroyOnLoad. In
					// Unity those would still be destroyed when their delay ends.
					pendingDestroy.Clear();
					Application.loadedLevelName = name;
					levelLoadTime = Time.time;
				}
				if (SceneLoaded != null) Guard(() => SceneLoaded(name, additive));
				p.Value.isDone = true;
			}
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
	}
}
