/*
 * Checks the player data and the game's tables. Fresh-install defaults are tested, and a save
 * button's edits must survive a Restart. The stage and character tables come from the CSV data
 * files, with fallbacks for bad cells and new entries for unknown characters. Chest items unlock
 * only once, and the message queue is a per-key, oldest-first queue. One test points
 * Resources.RootPath at a temporary folder and reloads GameConfig. It restores the original folder
 * and reloads again in a finally block, so later tests see the real tables.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Save data and the game's tables.
public class SaveDataTests : GameTest {
	[Fact]
	public void FreshInstallDefaultsThenSavedProgressIsThereAfterARestart() {
		PlayerDataManager pdm = PlayerDataManager.Instance;
		SecurePlayerData s = pdm.securePlayerData;
		// On a fresh install only stage 0, avatar 0 and carriage 0 start unlocked, and capacity is
		// 3.
		Assert.True(s.stageUnlocked[0] && s.itemUnlockAvatar[0] && s.itemUnlockCarriage[0]);
		Assert.False(s.stageUnlocked[1]);
		Assert.Equal(3, (int)s.levelCapacity);
		Assert.Equal(1, pdm.playerData.currentFtueStep);
		Assert.True(pdm.playerData.settingBGM && pdm.playerData.settingSFX);

		s.coins = 120;
		s.stageScore[0] = 3;
		s.stageUnlocked[1] = true;
		s.keysObtained = 4;
		s.highestUnsubmittedScore = 250;
		s.itemUnlockAvatar[2] = true;
		pdm.playerData.settingSFX = false;
		pdm.playerData.currentFtueStep = 5;
		// The save button, wired as the inspector would.
		GameObject go = new GameObject("SaveButton");
		Button button = go.AddComponent<Button>();
		// A persistent listener stands in for inspector wiring, and OnPointerClick(null) acts as
		// the tap.
		button.onClick.AddPersistentListener(go.AddComponent<ButtonSaveData>(), "OnClick");
		button.OnPointerClick(null);
		Assert.Empty(Engine.Exceptions);

		// After the restart every value below must come back from the prefs file the save button
		// wrote.
		Restart();
		pdm = PlayerDataManager.Instance;
		s = pdm.securePlayerData;
		Assert.Equal(new[] { 120, 3, 4, 250 }, new int[] { s.coins, s.stageScore[0], s.keysObtained, s.highestUnsubmittedScore });
		Assert.True(s.stageUnlocked[1] && s.itemUnlockAvatar[2]);
		Assert.False(pdm.playerData.settingSFX);
		Assert.Equal(5, pdm.playerData.currentFtueStep);
	}

	[Fact]
	public void TablesComeFromTheDataFiles() {
		PlayerDataManager pdm = PlayerDataManager.Instance;
		StageInfo first = GameConfig.getStageInfo(0);
		Assert.Equal(StageInfo.ObjectiveType.DELIVER_ANY_PASSENGERS_AMOUNT, first.objective1);
		Assert.Equal(StageInfo.ObjectiveType.DELIVER_HAPPY_PASSENGERS_AMOUNT, first.objective2);
		Assert.Equal(StageInfo.ObjectiveType.UNLOCK_VIP_PASSENGER, first.objective3);
		// Stage 0 has 4 fetchable passengers, at most 1 waiting, and objective values 2, 2 and 1.
		Assert.Equal(new[] { 4, 1, 2, 2, 1 }, new[] { first.totalFetchablePassengers, first.maxWaitingPassengers, first.objective1Value, first.objective2Value, first.objective3Value });
		Assert.True(GameConfig.getStageInfo(4).isNight);
		Assert.Equal(12f, GameConfig.getStageInfo(10).vipStayDuration);
		// Stages 0 to 30 exist, and asking for 31 gives null instead of throwing.
		Assert.NotNull(GameConfig.getStageInfo(30));
		Assert.Null(GameConfig.getStageInfo(31));

		GameCharacter lky = GameConfig.characterDictionary[49];
		Assert.Equal("Lee Kuan Yew", lky.charName);
		// The background text holds real line breaks, which the data file marks as <br>, as the
		// test below shows.
		Assert.Contains("\n", lky.backgroundInfo);
		Assert.Equal(Gender.MALE, lky.gender);
		Assert.NotNull(lky.question);
		Assert.Equal(50, GameConfig.characterDictionary.Count);

		// The chest gives the first item not yet owned, in list order.
		ChestUnlockable next = GameConfig.getCurrentChestUnlockable();
		// With avatar 1 not owned, it is the next chest item; once owned, the chest moves on to a
		// carriage skin.
		Assert.Equal(ChestUnlockable.ItemType.AVATAR_SKIN, next.itemType);
		Assert.Equal(1, next.itemId);
		pdm.securePlayerData.itemUnlockAvatar[1] = true;
		Assert.Equal(ChestUnlockable.ItemType.CARRIAGE_SKIN, GameConfig.getCurrentChestUnlockable().itemType);
	}

	[Fact]
	public void BadOrMissingCellsFallBackAndUnknownCharactersAreAdded() {
		// Kept so the finally block can restore the real data folder.
		string original = Resources.RootPath;
		string dir = Path.Combine(Path.GetTempPath(), "res-" + Path.GetRandomFileName());
		Directory.CreateDirectory(Path.Combine(dir, "Data"));
		// Every stage cell after the first three is bad: a non-boolean night flag, a non-number
		// duration, a mixed-case objective, an unknown objective and an abbreviated one.
		File.WriteAllText(Path.Combine(dir, "Data", "Stages.csv"),
			"StageId,TotalFetchablePassengers,MaxWaitingPassengers,Night,VipStayDuration,Objective1,Obj1Val,Objective2,Obj2Val,Objective3,Obj3Val\n" +
			"0,4,1,maybe,soon,Use_Warp,2,no_such_goal,2,ABANDON_AMT,1\n");
		File.WriteAllText(Path.Combine(dir, "Data", "CharacterInfo.csv"),
			"CharacterId,CharName,CharInfo\n1,Renamed,\"line one<br>line two\"\n60,Newcomer,text\n");
		StageInfo info;
		GameCharacter renamed, added;
		try {
			Resources.RootPath = dir;
			// Constructing GameConfig reloads the static tables from the current RootPath.
			new GameConfig();
			info = GameConfig.getStageInfo(0);
			renamed = GameConfig.characterDictionary[1];
			added = GameConfig.characterDictionary[60];
		} finally {
			Resources.RootPath = original;
			Directory.Delete(dir, true);
			// Reloads from the restored folder so the tables match the real data files again.
			new GameConfig();
		}
		// Bad cells fall back: night becomes false and the duration becomes 10. Objective names
		// match case-insensitively, an unknown name becomes DELIVER_ANY_PASSENGERS_AMOUNT, and
		// ABANDON_AMT maps to PASSENGERS_ABANDON_AMOUNT.
		Assert.False(info.isNight);
		Assert.Equal(10f, info.vipStayDuration);
		Assert.Equal(StageInfo.ObjectiveType.USE_WARP, info.objective1);
		Assert.Equal(StageInfo.ObjectiveType.DELIVER_ANY_PASSENGERS_AMOUNT, info.objective2);
		Assert.Equal(StageInfo.ObjectiveType.PASSENGERS_ABANDON_AMOUNT, info.objective3);

		// Character 1 takes the file's name and its <br> becomes a newline, while it keeps its
		// existing gender and question.
		Assert.Equal("Renamed", renamed.charName);
		Assert.Equal("line one\nline two", renamed.backgroundInfo);
		Assert.Equal(Gender.FEMALE, renamed.gender);
		Assert.NotNull(renamed.question);
		// Unknown id 60 is added as male with no question.
		Assert.Equal(Gender.MALE, added.gender);
		Assert.Null(added.question);
	}

	[Fact]
	public void ChestItemsUnlockOnlyOnce() {
		PlayerDataManager pdm = PlayerDataManager.Instance;
		foreach (ChestUnlockable.ItemType type in new[] { ChestUnlockable.ItemType.AVATAR_SKIN, ChestUnlockable.ItemType.CARRIAGE_SKIN, ChestUnlockable.ItemType.CHARACTER }) {
			// Item id 3 of each type: the first unlock returns true and the repeat returns false.
			ChestUnlockable item = new ChestUnlockable(type, 3, 1);
			Assert.True(pdm.unlockChestItem(item));
			Assert.False(pdm.unlockChestItem(item));
		}
		Assert.True(pdm.isAvatarUnlocked(3) && pdm.isCarriageUnlocked(3) && pdm.securePlayerData.charactersUnlocked[3]);
		// Out-of-range ids (avatar 20, character 50), the GAME_MODE type and null all return
		// false.
		Assert.False(pdm.unlockChestItem(new ChestUnlockable(ChestUnlockable.ItemType.AVATAR_SKIN, 20, 1)));
		Assert.False(pdm.unlockChestItem(new ChestUnlockable(ChestUnlockable.ItemType.CHARACTER, 50, 1)));
		Assert.False(pdm.unlockChestItem(new ChestUnlockable(ChestUnlockable.ItemType.GAME_MODE, 1, 1)));
		Assert.False(pdm.unlockChestItem(null));
	}

	[Fact]
	public void MessageQueueGivesOldestFirstAndDropsNulls() {
		PlayerDataManager pdm = PlayerDataManager.Instance;
		Assert.Null(pdm.getLatestMessageFromQueue("unlocked"));
		// Consuming from an empty queue must not throw.
		pdm.consumeLatestMessageFromQueue("unlocked");
		pdm.addMessageToQueue("unlocked", 7);
		// The null is dropped, so after 7 is consumed the next message is 9.
		pdm.addMessageToQueue("unlocked", null);
		pdm.addMessageToQueue("unlocked", 9);
		pdm.addMessageToQueue("other", "x");
		Assert.Equal(7, pdm.getLatestMessageFromQueue("unlocked"));
		// Getting twice returns the same message, because get only peeks and consume removes.
		Assert.Equal(7, pdm.getLatestMessageFromQueue("unlocked"));
		pdm.consumeLatestMessageFromQueue("unlocked");
		Assert.Equal(9, pdm.getLatestMessageFromQueue("unlocked"));
		pdm.consumeLatestMessageFromQueue("unlocked");
		Assert.Null(pdm.getLatestMessageFromQueue("unlocked"));
		// Each key has its own queue, so draining "unlocked" leaves "other" untouched.
		Assert.Equal("x", pdm.getLatestMessageFromQueue("other"));
	}
}
