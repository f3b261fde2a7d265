using UnityEngine;

/// <summary>
/// Game camera (on the object tagged "PlayerCamera"): while follow is set it centres on the player
/// (tagged "Player") each LateUpdate, kept inside the level, which is the world extent of the
/// "Ground" mesh that PathManager builds the grid from. recalcBounds takes the view size from the
/// current zoom, so it is called again after zooming; a level smaller than the view is centred.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraFollow : MonoBehaviour {
	public bool follow = true;
	public Camera cam { get; private set; }

	private Transform target;
	private Vector2 camExtents;
	private Vector2 minBounds = new Vector2(Mathf.NegativeInfinity, Mathf.NegativeInfinity);
	private Vector2 maxBounds = new Vector2(Mathf.Infinity, Mathf.Infinity);

	void Awake() {
		cam = GetComponent<Camera>();
	}

	void LateUpdate() {
		if(!follow) {
			return;
		}
		if(target == null) {
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			if(player == null) {
				return;
			}
			target = player.transform;
		}
		float x = clampToBounds(target.position.x, minBounds.x, maxBounds.x, camExtents.x);
		float y = clampToBounds(target.position.y, minBounds.y, maxBounds.y, camExtents.y);
		transform.position = new Vector3(x, y, transform.position.z);
	}

	private float clampToBounds(float value, float min, float max, float extent) {
		if(max - min <= extent * 2f) {
			return (min + max) / 2f;
		}
		return Mathf.Clamp(value, min + extent, max - extent);
	}

	public void recalcBounds() {
		camExtents = getViewExtents();

		GameObject ground = GameObject.Find("Ground");
		if(ground == null) {
			return;
		}
		minBounds = new Vector2(Mathf.Infinity, Mathf.Infinity);
		maxBounds = new Vector2(Mathf.NegativeInfinity, Mathf.NegativeInfinity);
		MeshFilter[] meshes = ground.GetComponentsInChildren<MeshFilter>();
		for(int a = 0; a < meshes.Length; a++) {
			Vector3[] vertices = meshes[a].mesh.vertices;
			for(int b = 0; b < vertices.Length; b++) {
				Vector3 p = meshes[a].transform.TransformPoint(vertices[b]);
				minBounds = new Vector2(Mathf.Min(minBounds.x, p.x), Mathf.Min(minBounds.y, p.y));
				maxBounds = new Vector2(Mathf.Max(maxBounds.x, p.x), Mathf.Max(maxBounds.y, p.y));
			}
		}
	}

	//half the width and height of the view at the current zoom
	private Vector2 getViewExtents() {
		return new Vector2(cam.orthographicSize * cam.aspect, cam.orthographicSize);
	}

	public Vector2 getCamExtents() {
		return camExtents;
	}

	public Vector2 getMinBounds() {
		return minBounds;
	}

	public Vector2 getMaxBounds() {
		return maxBounds;
	}

	//corners of what the camera shows right now
	public Vector2 gameViewBoundsMin() {
		return (Vector2) cam.transform.position - getViewExtents();
	}

	public Vector2 gameViewBoundsMax() {
		return (Vector2) cam.transform.position + getViewExtents();
	}
}
