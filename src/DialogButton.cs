using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DialogButton : MonoBehaviour {

	public int buttonIndex;
	public DialogBox parent;
	public string buttonText;
	public onDialogButtonClick callback;

	public TextMeshProUGUI buttonLabel;

	// Use this for initialization
	void Start () {
		// The label is set only once here. Later changes to buttonText reach the callback but not
		// the label.
		buttonLabel.text = buttonText;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClick()
	{
		if (callback != null)
		{
			callback(buttonIndex, buttonText);
		}
	}
}
