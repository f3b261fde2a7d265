/*
 * Provides debug actions that rewrite the player's saved progress through PlayerDataManager. Each
 * action edits securePlayerData and saves, and the reset actions then load the "datareset" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class DebugCoins : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void addCoins(int coins) {
		SecurePlayerData data = PlayerDataManager.Instance.securePlayerData;
		// The change is saved at once.
		data.coins += coins;
		PlayerDataManager.Instance.savePlayerData();
	}

	public void resetUpgrades() {
		PlayerDataManager data = PlayerDataManager.Instance;
		data.securePlayerData.levelComfort = 0;
		data.securePlayerData.levelStamina = 0;
		data.securePlayerData.levelDecoration = 0;
		data.securePlayerData.levelCapacity = 0;
		data.savePlayerData();
	}

	public void resetStageData() {
		PlayerDataManager data = PlayerDataManager.Instance;
		// Fresh arrays of 50 clear all stage scores and character unlocks, then every stage is
		// marked unlocked.
		data.securePlayerData.stageUnlocked = new ObscuredBool[50];
		data.securePlayerData.stageScore = new ObscuredInt[50];
		data.securePlayerData.charactersUnlocked = new ObscuredBool[50];
		for (int i = 0; i < data.securePlayerData.stageUnlocked.Length; i++) {
			data.securePlayerData.stageUnlocked[i] = true;
		}
		data.savePlayerData();
		Application.LoadLevel("datareset");
	}

	public void resetPreset() {
		PlayerDataManager data = PlayerDataManager.Instance;
		// The first eight stages become unlocked with score 1 and the rest locked with score 0;
		// the lines below then override single scores.
		for (int i = 0; i < 8; i++) {
			data.securePlayerData.stageUnlocked[i] = true; 
		}
		for (int i = 8; i < data.securePlayerData.stageUnlocked.Length; i++) {
			data.securePlayerData.stageUnlocked[i] = false; 
		}
		for (int i = 0; i < 8; i++) {
			data.securePlayerData.stageScore[i] = 1; 
		}
		for (int i = 8; i < data.securePlayerData.stageScore.Length; i++) {
			data.securePlayerData.stageScore[i] = 0; 
		}
		data.securePlayerData.stageScore [0] = 3;//1-1
		data.securePlayerData.charactersUnlocked [0] = true;

		data.securePlayerData.stageScore [1] = 2;//1-2
		data.securePlayerData.charactersUnlocked [1] = false;

		data.securePlayerData.stageScore [2] = 1;//1-3

		data.securePlayerData.stageScore [3] = 2;//1-4

		data.securePlayerData.stageScore [4] = 3;//1-5

		data.securePlayerData.stageScore [6] = 2;//2-1

		data.securePlayerData.stageScore [7] = 0;//2-2
		data.securePlayerData.charactersUnlocked [4] = true;

		data.securePlayerData.keysObtained = 0;

		// Coins equal the sum of all stage scores. With the preset values 3+2+1+2+3+1+2+0 this
		// gives 14, since stage index 5 keeps the score 1 set above.
		int tmp = 0;
		for (int i = 0; i < data.securePlayerData.stageScore.Length; i++) {
			tmp += data.securePlayerData.stageScore[i];
		}
		data.securePlayerData.coins = tmp;

		for(int i=0; i<data.securePlayerData.itemUnlockAvatar.Length; i++) {
			data.securePlayerData.itemUnlockAvatar[i] = false;
		}
		// Only avatar skins 0 and 1 and carriage skin 0 stay unlocked, and both equipped items go
		// back to index 0.
		data.securePlayerData.itemUnlockAvatar[0] = true;
		data.securePlayerData.itemUnlockAvatar[1] = true;
		for(int i=0; i<data.securePlayerData.itemUnlockCarriage.Length; i++) {
			data.securePlayerData.itemUnlockCarriage[i] = false;
		}
		data.securePlayerData.itemUnlockCarriage[0] = true;
		data.securePlayerData.itemEquippedAvatar = 0;
		data.securePlayerData.itemEquippedCarriage = 0;

		data.securePlayerData.levelCapacity = 3;

		data.savePlayerData();
		Application.LoadLevel("datareset");
	}

	public void resetFactory() {
		PlayerDataManager data = PlayerDataManager.Instance;
		// Clears trivia progress, sets keys to 50 and replaces both skin arrays with 20 entries in
		// which only skin 0 is unlocked.
		data.securePlayerData.triviaCompleted = new ObscuredBool[50];
		data.securePlayerData.keysObtained = 50;
		data.securePlayerData.itemUnlockAvatar = new ObscuredBool[20];
		data.securePlayerData.itemUnlockCarriage = new ObscuredBool[20];
		data.securePlayerData.itemUnlockAvatar[0] = true;
		data.securePlayerData.itemUnlockCarriage[0] = true;
		data.savePlayerData();
		Application.LoadLevel("datareset");
	}

	public void testModal() {
		// Shows an item-unlocked dialog for carriage skin 1; onDialogClose ignores the result.
		DialogManager.Instance.showMessageItemUnlocked("Huzzah!", "This is a great news!", ChestUnlockable.ItemType.CARRIAGE_SKIN, 1, "Alright!", "Cheerios!", onDialogClose);
	}

	private void onDialogClose(int buttonIndex, string buttonText) {
	}
}
