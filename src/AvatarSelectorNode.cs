using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Marks a scroll entry as a cosmetic item; itemId is the skin id checked for unlock and saved as
/// equipped.
/// </summary>
public class AvatarSelectorNode : MonoBehaviour {

	public int itemId;
	public Image itemImage;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
