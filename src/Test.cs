/*
 * ResetPreset loads the scene named "main" as soon as it starts. Test initializes DOTween, loads
 * player data, then shows a two-button dialog; closing it logs the chosen button and opens a
 * second dialog.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;

public class ResetPreset : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Application.LoadLevel("main");
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

public class Test : MonoBehaviour {
	// Use this for initialization
	void Start () {
		DOTween.Init();

		PlayerDataManager pdm = PlayerDataManager.Instance;
		pdm.loadPlayerData();

		MojoHelper.Instance.Update();

		DialogManager.Instance.showMessageDualButtons(
				"Did You Know?", 
				"Did you can that or did we mowed the mat for the cat has yet to bag the leeks and I have to go water the papers now.\n\nYet another conundrum. Shall we?",
				"Yes",
				"No",
				this.onDialogClose
			);
		// Runs beside the dialog: the system modal appears after one second and is removed two
		// seconds later.
		StartCoroutine(this.co1());

	}

	public IEnumerator co1() {
		yield return new WaitForSeconds(1.0f);
		SystemModalManager.Instance.showMessage("Maximizing cuddly margins...\n\nPlease Wait...");
		yield return new WaitForSeconds(2.0f);
		SystemModalManager.Instance.deleteMessage();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	private void onDialogClose(int buttonIndex, string buttonText) {
		MojoHelper.Log(" Button Index is " + buttonIndex + " and text is '" + buttonText +"'");
		DialogManager.Instance.showMessage("Tip of the Day", "Giraffes like to surf the moon waves while wearing iron pants. Haha!");
	}

	private void onDialogClose2() {
		DialogManager.Instance.showMessageDualButtons("ASD", "asddasda", "Yes", "No", null);
	}
}
