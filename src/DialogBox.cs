/*
 * Shows a title and body in two TextMeshPro labels. Start pushes the strings set in the inspector,
 * and updateInfo later replaces the fields and the labels together.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DialogBox : MonoBehaviour {

	[TextArea(1,10)]
	public string title;
	[TextArea(1,10)]
	public string body;

	public TextMeshProUGUI titleLabel;
	public TextMeshProUGUI bodyLabel;

	public Image background;

	public DialogButton[] button;

	// Use this for initialization
	void Start () {
		updateInfo(title, body);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void updateInfo(string titleStr, string bodyStr)
	{
		title = titleStr;
		body = bodyStr;

		titleLabel.text = titleStr;
		bodyLabel.text = bodyStr;
	}
}
