using UnityEngine;

public class ButtonMainUiBarHelp : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Only logs the current menu name; no help content is shown.
    /// </summary>
    public void Click() {
        string currentMenuContentName = MenuManager.Instance.getCurrentMenuContentRootName();
        MojoHelper.Log("Current Menu: " + currentMenuContentName);
    }
}
