/*
 * Inspector-editable record linking a scene name and button to three frame-hiding flags.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MenuNode {
	public string sceneName;
	public Button sceneButton;
	public bool hideFrameBackground;
	public bool hideNavFrame;
	public bool hideTitleFrame;
}
