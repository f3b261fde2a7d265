using UnityEngine;

public class ButtonSaveData : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Saving is left entirely to PlayerDataManager.savePlayerData.
	/// </summary>
	public void OnClick()
	{
		PlayerDataManager.Instance.savePlayerData();
	}
}
