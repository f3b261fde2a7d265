/*
 * Returns a particle effect to its pool once all its particle systems have finished. Awake caches
 * the child systems once. Every enable, including each reuse from the pool, restarts a coroutine
 * that waits 0.25 s and then checks every frame. A system counts as finished when it is no longer
 * alive or its object is inactive, and an inactive system is also cleared.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class MojoSelfDespawn : MonoBehaviour {

	protected ParticleSystem[] particles;
	protected bool isDone = false;

	protected string poolName = string.Empty;

	protected void Awake() {
		this.particles = this.GetComponentsInChildren<ParticleSystem>();
	}

	// Use this for initialization
	void Start () {
	}

	protected void OnEnable () {
		if (particles != null) {
			this.isDone = false;
			StartCoroutine(this.checkIfDone());
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator checkIfDone() {
		yield return new WaitForSeconds(0.25f);
		while(!isDone) {
			int instancesFinished = 0;
			for (int i=0; i<particles.Length; i++) {
				if (!particles[i].IsAlive(true)) {
					instancesFinished++;
					continue;
				}
				if (!particles[i].gameObject.activeInHierarchy) {
					particles[i].Clear(true);
					instancesFinished++;
					continue;
				}
			}
			if (instancesFinished>=particles.Length) {
				isDone = true;
			}
			yield return null;
		}
		// poolName stays empty unless a subclass sets it.
		PathologicalGames.InstanceManager.Despawn(this.poolName, this.transform);

	}
}
