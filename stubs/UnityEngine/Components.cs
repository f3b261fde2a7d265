// Stand-in for UnityEngine's built-in components that the game drives but that render or play
// nothing here: Camera, Canvas, CanvasGroup, renderers, Mesh, Light, AudioSource (records what
// plays), Animator (records the state played and the parameters set), ParticleSystem, Gizmos.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public enum LightType { Spot, Directional, Point }
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class Camera : Behaviour {
		public float orthographicSize = 5f;
		public bool orthographic = true;
		public float aspect = 9f / 16f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public float depth;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		// Orthographic view: (0,0) at the bottom left of the view, (1,1) at the top right.
		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 c = transform.position;
			float h = orthographicSize, w = orthographicSize * aspect;
			// This ignores the camera's rotation and its orthographic flag, so every camera maps
			// as an unrotated orthographic one, unlike Unity's projection.
			return new Vector3((p.x - (c.x - w)) / (2 * w), (p.y - (c.y - h)) / (2 * h), p.z - c.z);
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour {
		public Camera worldCamera;
		public RenderMode renderMode;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
	}
	public class CanvasGroup : Component {
		public float alpha = 1f;
		public bool blocksRaycasts = true;
		public bool interactable = true;
	}
	public class CanvasRenderer : Component { }

	public class Material : Object {
		public Color color = Color.white;
	}
	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}
	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class MeshRenderer : Renderer { }
	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
	}
	public class MeshFilter : Component {
		public Mesh mesh;
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}
	public class Light : Behaviour {
		public LightType type = LightType.Point;
		public float range = 10f;
		public float intensity = 1f;
	}

	public class AudioClip : Object {
		public float length = 1f;
	}
	public class AudioListener : Behaviour { }
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public AudioRolloffMode rolloffMode;
		public float time;
		/// <summary>
		/// This stays true until Stop or Pause, and time never advances. In Unity a non-looping
		/// clip stops playing once its length has passed.
		/// </summary>
		public bool isPlaying { get; private set; }
		// What was played here, oldest first (one-shots included).
		public readonly List<AudioClip> played = new List<AudioClip>();
		public void Play() { isPlaying = clip != null; time = 0; if (clip != null) played.Add(clip); }
		public void Stop() { isPlaying = false; time = 0; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		// The volume scale of the last one-shot.
		public float oneShotVolume;
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) { played.Add(c); oneShotVolume = volumeScale; } }
	}

	public class Animator : Behaviour {
		public string currentState { get; private set; }
		public readonly List<string> statesPlayed = new List<string>();
		public readonly HashSet<string> triggers = new HashSet<string>();
		public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed = 1f;
		public void Play(string state) { Play(state, -1, 0f); }
		public void Play(string state, int layer) { Play(state, layer, 0f); }
		public void Play(string state, int layer, float normalizedTime) { currentState = state; statesPlayed.Add(state); }
		/// <summary>
		/// A trigger stays set until ResetTrigger, whereas Unity clears it when a transition uses
		/// it.
		/// </summary>
		public void SetTrigger(string name) { triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }
		public void SetBool(string name, bool value) { parameters[name] = value; }
	}

	public class ParticleSystem : Component {
		public Color startColor = Color.white;
		public bool loop;
		public float duration = 1f;
		public bool isPlaying { get; private set; }
		float startedAt;
		public void Play() { Play(true); }
		public void Play(bool withChildren) { isPlaying = true; startedAt = Time.time; if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(false); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { isPlaying = false; if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Stop(false); }
		public void Pause() { isPlaying = false; }
		/// <summary>
		/// This does nothing, whereas Unity removes the live particles.
		/// </summary>
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t, bool withChildren, bool restart) { }
		// A burst lives for its duration after Play; a looping one until stopped.
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) { return isPlaying && (loop || Time.time - startedAt < duration); }
	}

	public static class Gizmos {
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
