using UnityEngine;

public class SystemModalManager : MonoBehaviour
{
	private GameObject modal  = null;
	
	#region InitializeClass
	
	private static SystemModalManager instance = null; 
	
	public static SystemModalManager Instance
	{ get
		{
			// Falls back to this if the start() method hasn't been called yet
			// if instance returns null, Unity is expected to return when the OnDestroy event is called
			// https://docs.unity3d.com/ScriptReference/MonoBehaviour.OnDestroy.html
			if (instance == null) {
						GameObject go = new GameObject();
						instance = go.AddComponent<SystemModalManager>();
				        go.name = "singleton_systemmodalmanager";
				        DontDestroyOnLoad(go);
			}
			return instance;
		}
	}
	// Use this for initialization
	void Awake()
	{
       if (instance)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
	}
	#endregion
    /// <summary>
    /// Only one system modal exists; any previous one is removed and other dialogs hidden before
    /// the new one is built.
    /// </summary>
    public void showMessage(string message)
    {
        this.deleteMessage();
        DialogManager.Instance.hideAllDialogs();

        // Needs an object tagged "Dialog Root" in the current scene.
        modal = MojoHelper.Instance.createGameObjectPrefab("Prefabs/DialogModals/SystemModal", GameObject.FindGameObjectWithTag("Dialog Root").transform);
        modal.transform.localScale = Vector3.one;
		SystemModal sm = modal.GetComponentInChildren<SystemModal>();
		sm.updateInfo (message);
        DialogManager.Instance.toggleDialogDimmer(true);

        //refresh
        modal.SetActive(false);
        modal.SetActive(true);
    }

    /// <summary>
    /// Undoes showMessage: removes the dimmer and brings back the hidden dialogs, only if a modal
    /// is showing.
    /// </summary>
    public void deleteMessage()
    {
        if (modal != null)
        {
            Destroy(modal);
            DialogManager.Instance.toggleDialogDimmer(false);
            DialogManager.Instance.showRemainingDialogs();	
        }
    }

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
