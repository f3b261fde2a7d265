using UnityEngine;

/// <summary>
/// Forwards the menu's MenuActive and MenuHide messages to the child "Scene Root".
/// </summary>
public class GenericContentRootChecker : MonoBehaviour {

	public GameObject sceneRoot;

	// Use this for initialization
	void Start () {
		Transform sr = this.transform.Find("Scene Root");
		if(sr != null) {
			sceneRoot = sr.gameObject;
		}
	}

	void Update () {

	}

	private void MenuActive() {
		// DontRequireReceiver keeps roots without a handler from logging errors; if no "Scene
		// Root" child was found, sceneRoot is null here and nothing is forwarded.
		if(sceneRoot != null) sceneRoot.SendMessage("MenuActive", SendMessageOptions.DontRequireReceiver);
	}

	private void MenuHide() {
		if(sceneRoot != null) sceneRoot.SendMessage("MenuHide", SendMessageOptions.DontRequireReceiver);
	}
}
