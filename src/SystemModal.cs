/*
 * Shows a message in a modal and resizes its background to fit: height becomes the icon's
 * preferred height plus the label's, e.g. 40 + 120 = 160, while width stays.
 */
using UnityEngine;
using UnityEngine.UI;

public class SystemModal : MonoBehaviour
{
	[TextArea( 1, 10)]
	public string body;
	public Text bodyLabel;
	public Image icon;
	public Image background;

	// Use this for initialization
	void Start ()
	{
		this.updateInfo (this.body);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void updateInfo (string bodyStr) {
		this.body = bodyStr;
		this.bodyLabel.text = bodyStr;

		float sizeY = this.icon.preferredHeight + this.bodyLabel.preferredHeight;

		this.background.rectTransform.sizeDelta = new Vector2 (this.background.rectTransform.sizeDelta.x, sizeY);
	}
}
