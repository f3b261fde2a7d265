/*
 * Adds a Yes/No confirmation before ButtonGoToScene navigation. A click plays the clip and opens
 * the dialog. Only Yes navigates, either to goToScene or back, depending on goPreviousScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonGoToSceneDoubleConfirm : ButtonGoToScene {

	public string titleText;
	public string bodyText;

	// Use this for initialization
	new void Start () {
		// Start is hidden with new, so the explicit base call is what keeps the base setup
		// running.
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	override public void OnClick() {
		
		AudioManager.playOneShot(clip);

		// show confirmation dialog
		DialogManager.Instance.showMessageDualButtons(titleText, bodyText, "No", "Yes", onDialogClose);
	}

	private void onDialogClose(int buttonIndex, string buttonText) {
		// The buttons are passed as "No", "Yes", so index 1 is Yes; any other index closes without
		// navigating.
		if (buttonIndex == 1) {
            if (goPreviousScene == false) {
			    MenuManager.Instance.go(goToScene, button);
            }
            else {
                MenuManager.Instance.back();
            }
		}
	}
}
