// Stand-in for PolyNav 1.x's PolyNavAgent: there is no navigation map here, so the agent moves
// straight to its destination at maxSpeed and, within stoppingDistance, stops and calls back with
// true. Stop() cancels without calling back. mass, slowingDistance, decelerationRate and
// closerPointOnInvalid are kept as set; straight movement does not use them.
using System;
using UnityEngine;

public class PolyNavAgent : MonoBehaviour {
	public float maxSpeed = 3.5f;
	public float mass = 20f;
	public float stoppingDistance = 0.1f;
	public float slowingDistance = 1f;
	public float decelerationRate = 2f;
	public bool closerPointOnInvalid;
	Vector2 destination;
	bool hasPath;
	Action<bool> callback;

	public Vector2 nextPoint { get { return hasPath ? destination : (Vector2)transform.position; } }

	public void SetDestination(Vector2 goal, Action<bool> callback) {
		destination = goal;
		this.callback = callback;
		hasPath = true;
	}

	public void Stop() {
		hasPath = false;
		callback = null;
	}

	void Update() {
		if (!hasPath) return;
		Vector3 pos = transform.position;
		Vector2 to = destination - (Vector2)pos;
		float step = maxSpeed * Time.deltaTime;
		Vector2 next = to.magnitude <= step ? destination : (Vector2)pos + to.normalized * step;
		transform.position = new Vector3(next.x, next.y, pos.z);
		if ((destination - next).magnitude > stoppingDistance) return;
		Action<bool> done = callback;
		Stop();
		if (done != null) done(true);
	}
}
