/*
 * Keeps one persistent helper that handles the Escape key and wraps prefab creation and pooling.
 * Each Escape press follows a fixed chain. The top DialogManager dialog closes first. In the menu
 * area MenuManager.back runs, and a false result offers a quit dialog. In the game area a
 * secondary dialog closes, or else the PauseButton object receives a simulated click. The prefab
 * overloads all funnel into one Object-based overload that instantiates, parents and positions the
 * copy, and the pool methods spawn and despawn through a named PoolManager pool.
 */
using UnityEngine;
using System;

public class MojoHelper : MonoBehaviour {
	private PlayerDataManager pdm;
	private static MojoHelper instance = null;

	public static MojoHelper Instance {
		get {
			// On first access with no instance yet, a new holder object is created and kept across
			// scene loads.
			if (instance==null) {
				GameObject go = new GameObject();
				instance = go.AddComponent<MojoHelper>();
				go.name = "singleton_mojohelper";
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}

	void Awake() {
		// A duplicate destroys itself (at the end of the frame) and leaves instance on the first.
		if(instance) Destroy(gameObject);
		else instance = this;
		pdm = PlayerDataManager.Instance;
	}

	public void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			this.backButtonResolver();
		}
	}

	private void backButtonResolver() {
		DialogManager.Instance.trimNullsFromDialogStack();
		if (DialogManager.Instance.getDialogCount()>0) {
			DialogManager.Instance.closeTopMostDialog();
			return;
		}

		if (this.pdm.tempCurrentAccessedAppArea==AppAccessArea.MENU) {
			bool result = MenuManager.Instance.back();
			if (!result) {
				DialogManager.Instance.showMessageDualButtons("Exit Game", "Do you want to quit this game?", "No", "Yes", this.onExitDialogClose);
			}
		}
		else if (this.pdm.tempCurrentAccessedAppArea==AppAccessArea.GAME) {
			bool bResult = MenuManager.resolveSecondaryDialogs();
			if (!bResult) {
				GameObject pauseButton = GameObject.FindGameObjectWithTag("PauseButton");
				if (pauseButton != null) {
					UnityEngine.EventSystems.ExecuteEvents.Execute(pauseButton, new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current), UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
				}
			}
		}
	}

	private void onExitDialogClose(int buttonIndex, string buttonText) {
		// Index 1 is the second button, labelled Yes in the quit dialog above.
		if (buttonIndex==1) {
			Application.Quit();
		}
	}

	void OnApplicationPause(bool isPaused) {
	}

	public GameObject createGameObjectPrefab(string prefabPath, Transform prefabParent = null) {
		return this.createGameObjectPrefab(prefabPath, prefabParent, Vector3.zero, false);
	}

	public GameObject createGameObjectPrefab(UnityEngine.Object prefab, Transform prefabParent = null) {
		return this.createGameObjectPrefab(prefab, prefabParent, Vector3.zero, false);
	}

	public GameObject createGameObjectPrefab(string prefabPath, Transform prefabParent, Vector3 prefabPosition, bool isWorldPos=false, string prefabFallbackPath = null) {
		return this.createGameObjectPrefab(Resources.Load(prefabPath), prefabParent, prefabPosition, isWorldPos, prefabFallbackPath);
	}

	public GameObject createGameObjectPrefab(UnityEngine.Object prefab, Transform prefabParent, Vector3 prefabPosition, bool isWorldPos=false, string prefabFallbackPath = null) {
		GameObject temp = null;

		try {
			// An ArgumentException here, for example from a null prefab, is logged, and the
			// fallback path is tried when one is given.
			temp = (GameObject) Instantiate(prefab);
		}
		catch (ArgumentException e) {
			LogError("Unable to find asset corresponding to ID. (Error 2002)   - " + e.ToString());
			if (prefabFallbackPath != null) {
				temp = (GameObject) Instantiate(Resources.Load(prefabFallbackPath));
			}
		}

		if(prefabParent != null) {
			// worldPositionStays false keeps the prefab's local layout under the new parent, and
			// the position below is then local to that parent unless isWorldPos is set.
			temp.transform.SetParent(prefabParent, false);
		}
		
		if(!isWorldPos) {
			temp.transform.localPosition = prefabPosition;
		} else {
			temp.transform.position = prefabPosition;
		}
		
		return temp;
	}

	public GameObject createGameObjectPrefabFromPool(string prefabName, string poolName, Transform prefabParent = null) {
		return this.createGameObjectPrefabFromPool(prefabName, poolName, prefabParent, Vector3.zero, false);
	}

	public GameObject createGameObjectPrefabFromPool(string prefabName, string poolName, Transform prefabParent, Vector3 prefabPosition, bool isWorldPos=false) {
		GameObject temp = null;
		// Pools is indexed by name, so poolName must name an existing pool.
		Transform tr = PathologicalGames.PoolManager.Pools[poolName].Spawn(prefabName, prefabParent);
		temp = tr.gameObject;
		if (!isWorldPos) {
			temp.transform.localPosition = prefabPosition;
		} else {
			temp.transform.position = prefabPosition;
		}
		return temp;
	}

	public void removeGameObjectFromPool(GameObject pInstance, string poolName) {
		PathologicalGames.PoolManager.Pools[poolName].Despawn(pInstance.transform);
	}

	public void removeFtueNodes() {
		GameObject[] tempFtueObj = GameObject.FindGameObjectsWithTag("FTUE");
		if (tempFtueObj != null) {
			for(int i=0;i<tempFtueObj.Length;i++) {
				Destroy(tempFtueObj[i]);
			}
		}
	}

	public static void Log(string msg) {
	}

	public static void LogError(string msg) {
		Debug.LogError(msg);
	}

	public static void LogWarning(string msg) {
		Debug.LogWarning(msg);
	}
}
