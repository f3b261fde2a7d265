/*
 * Keeps the player's coins, upgrade levels, scores, equipped items and unlock flags in obscured
 * value types, and mirrors each value to its own key in ObscuredPrefs. The constructor calls load,
 * so a new object already holds the stored values, and save writes them back under the same keys.
 * Arrays use one key per slot, so stageScore maps to stageScore_0 through stageScore_49.
 */
using UnityEngine;
using System.IO.Compression;
using Prime31;
using CodeStage.AntiCheat.ObscuredTypes;

public class SecurePlayerData
{
  		
  	public ObscuredInt coins = 0;
	public ObscuredInt levelComfort = 0;
	public ObscuredInt levelCapacity = 0;
	public ObscuredInt levelDecoration = 0;
	public ObscuredInt levelStamina = 0;

	public ObscuredInt highscore = 0;
	public ObscuredInt highestUnsubmittedScore = 0;

	public ObscuredInt itemEquippedAvatar = 0;
	public ObscuredInt itemEquippedCarriage = 0;
	/// <summary>
	/// These sizes set how many keys save and load walk: 50 for each stage, character and trivia
	/// array and 20 for each skin array. load rebuilds the arrays at the same sizes.
	/// </summary>
	public ObscuredInt[] stageScore = new ObscuredInt[50];
	public ObscuredBool[] charactersUnlocked = new ObscuredBool[50];
	public ObscuredBool[] stageUnlocked = new ObscuredBool[50];
	public ObscuredBool[] triviaCompleted = new ObscuredBool[50];

	public ObscuredInt keysObtained = 0;
	public ObscuredBool[] itemUnlockAvatar = new ObscuredBool[20];
	public ObscuredBool[] itemUnlockCarriage = new ObscuredBool[20];


	public SecurePlayerData()
	{
		load();
	}
	public void save()
	{
		
		ObscuredPrefs.SetInt ("coins", coins);
		ObscuredPrefs.SetInt ("levelComfort", levelComfort);
		ObscuredPrefs.SetInt ("levelCapacity", levelCapacity);
		ObscuredPrefs.SetInt ("levelDecoration", levelDecoration);
		ObscuredPrefs.SetInt ("levelStamina", levelStamina);
		ObscuredPrefs.SetInt ("itemEquippedAvatar", itemEquippedAvatar);
		ObscuredPrefs.SetInt ("itemEquippedCarriage", itemEquippedCarriage);
		ObscuredPrefs.SetInt ("highscore", highscore);
		ObscuredPrefs.SetInt ("highestUnsubmittedScore", highestUnsubmittedScore);

	

		// Each slot goes to its own key with the index appended, so slot 7 of stageScore is stored
		// as stageScore_7.
		for (int i = 0; i < stageScore.Length; i++) {
			ObscuredPrefs.SetInt ("stageScore_" + i, stageScore[i]);
		}
		for (int i = 0; i < charactersUnlocked.Length; i++) {
			ObscuredPrefs.SetBool ("charactersUnlocked_" + i, charactersUnlocked[i]);
		}
		for (int i = 0; i < stageUnlocked.Length; i++) {
			ObscuredPrefs.SetBool ("stageUnlocked_" + i, stageUnlocked[i]);
		}
		for (int i = 0; i < triviaCompleted.Length; i++) {
			ObscuredPrefs.SetBool ("triviaCompleted_" + i, triviaCompleted[i]);
		}

		ObscuredPrefs.SetInt ("keysObtained", keysObtained);
		for (int i = 0; i < itemUnlockAvatar.Length; i++) {
			ObscuredPrefs.SetBool ("itemUnlockAvatar_" + i, itemUnlockAvatar[i]);
		}
		for (int i = 0; i < itemUnlockCarriage.Length; i++) {
			ObscuredPrefs.SetBool ("itemUnlockCarriage_" + i, itemUnlockCarriage[i]);
		}
			
	}
	/// <summary>
	/// Reads every value back under the keys save uses. A key never saved comes back as the
	/// getter's default, so a first run starts from empty values except where a floor or forced
	/// unlock follows.
	/// </summary>
	public void load()
	{
		coins = ObscuredPrefs.GetInt ("coins");
		levelComfort = ObscuredPrefs.GetInt ("levelComfort");
		levelCapacity = ObscuredPrefs.GetInt ("levelCapacity");
		// Capacity has a floor of 3, so a fresh save holding 0 starts at level 3.
		if (levelCapacity < 3) {
			levelCapacity = 3;
		}
		levelDecoration = ObscuredPrefs.GetInt ("levelDecoration");
		levelStamina = ObscuredPrefs.GetInt ("levelStamina");
		itemEquippedAvatar = ObscuredPrefs.GetInt ("itemEquippedAvatar");
		itemEquippedCarriage = ObscuredPrefs.GetInt ("itemEquippedCarriage");
		highscore = ObscuredPrefs.GetInt ("highscore");
		highestUnsubmittedScore = ObscuredPrefs.GetInt ("highestUnsubmittedScore");
		

		stageScore = new ObscuredInt[50];
		for (int i = 0; i < stageScore.Length; i++) {
			stageScore[i] = new ObscuredInt();
			stageScore [i] = ObscuredPrefs.GetInt ("stageScore_" + i);
		}
		charactersUnlocked = new ObscuredBool[50];
		for (int i = 0; i < charactersUnlocked.Length; i++) {
			charactersUnlocked[i] = new ObscuredBool();
			charactersUnlocked [i] = ObscuredPrefs.GetBool ("charactersUnlocked_" + i);
		}
		stageUnlocked = new ObscuredBool[50];
		for (int i = 0; i < stageUnlocked.Length; i++) {
			stageUnlocked[i] = new ObscuredBool();
			stageUnlocked [i] = ObscuredPrefs.GetBool ("stageUnlocked_" + i);
		}
		// Stage 0 is forced unlocked whatever was stored, so a new player can always begin there.
		stageUnlocked [0] = true;
		triviaCompleted = new ObscuredBool[50];
		for (int i = 0; i < triviaCompleted.Length; i++) {
			triviaCompleted[i] = new ObscuredBool();
			triviaCompleted [i] = ObscuredPrefs.GetBool ("triviaCompleted_" + i);
		}
			
		keysObtained = ObscuredPrefs.GetInt ("keysObtained");

		itemUnlockAvatar = new ObscuredBool[20];
		for (int i = 0; i < itemUnlockAvatar.Length; i++) {
			itemUnlockAvatar[i] = new ObscuredBool();
			itemUnlockAvatar [i] = ObscuredPrefs.GetBool ("itemUnlockAvatar_" + i);
		}
		// Avatar skin 0, and carriage skin 0 below, is forced unlocked, matching the default
		// equipped id of 0.
		itemUnlockAvatar [0] = true;
		itemUnlockCarriage = new ObscuredBool[20];
		for (int i = 0; i < itemUnlockCarriage.Length; i++) {
			itemUnlockCarriage[i] = new ObscuredBool();
			itemUnlockCarriage [i] = ObscuredPrefs.GetBool ("itemUnlockCarriage_" + i);
		}
		itemUnlockCarriage [0] = true;

		MojoHelper.Log (" Obscured Prefs loaded");
	}
}
