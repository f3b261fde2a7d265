// Stand-in for Path-o-logical's PoolManager: named pools (PoolManager.Pools) that Spawn a prefab's
// instance (reusing a despawned one, else instantiating a new one) and Despawn it (deactivated and
// kept under the pool for reuse); and InstanceManager.Despawn, which falls back to Destroy when
// there is no such pool.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
	public static class PoolManager {
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
		static PoolManager() { Engine.Resetting += Pools.Clear; }
	}

	// Pools by name; an unknown name throws KeyNotFoundException.
	public class SpawnPoolsDict : Dictionary<string, SpawnPool> { }

	public class SpawnPool : MonoBehaviour {
		// Defaults to the GameObject's name.
		public string poolName = "";
		// The prefabs this pool spawns, by name (the scene sets them; hosts and tests add prefab views).
		public List<Transform> prefabs = new List<Transform>();
		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);
		readonly List<Transform> despawned = new List<Transform>();

		void Awake() {
			if (poolName == "") poolName = name;
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy() { PoolManager.Pools.Remove(poolName); }

		public Transform Spawn(string prefabName, Transform parent) {
			Transform prefab = prefabs.Find(p => p != null && p.name == prefabName);
			if (prefab == null) { Debug.LogError("SpawnPool " + poolName + " has no prefab named " + prefabName); return null; }
			if (parent == null) parent = transform;
			Transform inst = despawned.Find(t => t != null && prefabOf.GetValueOrDefault(t) == prefab);
			if (inst != null) {
				despawned.Remove(inst);
				inst.SetParent(parent, false);
			} else {
				inst = (Transform)Instantiate(prefab, parent);
				prefabOf[inst] = prefab;
			}
			inst.gameObject.SetActive(true);
			return inst;
		}

		public void Despawn(Transform instance) {
			instance.gameObject.SetActive(false);
			instance.SetParent(transform, false);
			if (!despawned.Contains(instance)) despawned.Add(instance);
		}
	}

	public static class InstanceManager {
		public static void Despawn(string poolName, Transform instance) {
			SpawnPool pool;
			if (PoolManager.Pools.TryGetValue(poolName, out pool)) pool.Despawn(instance);
			else Object.Destroy(instance.gameObject);
		}
	}
}
