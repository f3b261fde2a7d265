/*
 * Shows the combined count of unlocked avatar and carriage items against a fixed total of 16. It
 * recounts on every FixedUpdate while the object is active.
 */
using UnityEngine;
using TMPro;

public class TitleCosmeticsCompletionLabel : MonoBehaviour {

	public TextMeshProUGUI purseLabel;

	private int cachedValue;
	private PlayerDataManager pdm;

	void Start () {
		pdm = PlayerDataManager.Instance;
		refresh();
	}

	void Update () {
	}

	void FixedUpdate()
	{
		if(this.gameObject.activeInHierarchy)
		{
			refresh();
		}
	}

	public void refresh()
	{
		if(pdm == null)
			return;
		
		if(pdm.securePlayerData == null)
			return;


		int avatarAccum = 0;
		for(int i = 0; i < pdm.securePlayerData.itemUnlockAvatar.Length; i++) {
			if(pdm.securePlayerData.itemUnlockAvatar[i] == true) {
				avatarAccum++;
			}
		}

		int carriageAccum = 0;
		for(int i = 0; i < pdm.securePlayerData.itemUnlockCarriage.Length; i++) {
			if(pdm.securePlayerData.itemUnlockCarriage[i] == true) {
				carriageAccum++;
			}
		}

		int maxCosmetics = 16;
		int numCosmeticsGot = avatarAccum + carriageAccum;

		// For 3 avatars and 2 carriages, the text reads "Collection: 5/16", wrapped in a
		// TextMeshPro color tag.
		purseLabel.text = "<color=#AA9E9E>Collection: " + numCosmeticsGot + "/" + maxCosmetics + "</color>";
	}
}
