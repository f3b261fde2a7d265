using UnityEngine;

public class ButtonFtueNodeClose : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Closes every tutorial pointer node at once, not only the one holding this button.
	/// </summary>
	public void onClick() {
		MojoHelper.Instance.removeFtueNodes();
	}
}
