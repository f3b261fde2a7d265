/*
 * Calls the debug reset and coin tools on DebugCoins, and the title cover's debug setter, then
 * uses Restart to check what each left in securePlayerData. Tools hooks Engine.SceneLoaded so that
 * loading datareset creates a ResetPreset, which is how the stage-reset test sees main requested
 * after it. Engine.ScenesRequested lists the scene loads asked for, so the tests check which scene
 * a tool goes to as well as the data it writes. Ints and Bools turn the obscured arrays into plain
 * values for the assertions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The debug tools and the data reset.
public class DebugToolsTests : GameTest {
	// The "datareset" scene holds ResetPreset, which asks for "main".
	static DebugCoins Tools() {
		// The additive flag is ignored, so any load of datareset gets a ResetPreset.
		Engine.SceneLoaded += (name, additive) => {
			if (name == "datareset") new GameObject("ResetPreset").AddComponent<ResetPreset>();
		};
		return new GameObject("DebugCoins").AddComponent<DebugCoins>();
	}

	static SecurePlayerData Secure() { return PlayerDataManager.Instance.securePlayerData; }

	static int[] Ints(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[] a) { return a.Select(v => (int)v).ToArray(); }
	static bool[] Bools(CodeStage.AntiCheat.ObscuredTypes.ObscuredBool[] a) { return a.Select(v => (bool)v).ToArray(); }

	[Fact]
	public void ResetStageDataUnlocksEveryStageClearsScoresThenReloadsMain() {
		Secure().stageScore[3] = 2;
		Secure().charactersUnlocked[5] = true;
		Tools().resetStageData();
		// Three frames are run so that the request made from datareset can follow the first one.
		Engine.RunFrames(3);
		Assert.Equal(new[] { "datareset", "main" }, Engine.ScenesRequested);
		Assert.Empty(Engine.Exceptions);

		Restart();
		// Every stage is unlocked, every score is 0 and every character is locked, including
		// character 5 set above.
		Assert.All(Bools(Secure().stageUnlocked), Assert.True);
		Assert.All(Ints(Secure().stageScore), v => Assert.Equal(0, v));
		Assert.All(Bools(Secure().charactersUnlocked), Assert.False);
	}

	[Fact]
	public void ResetPresetWritesTheFixedProgressOfTheFirstEightStages() {
		Secure().stageUnlocked[20] = true;
		Secure().stageScore[20] = 3;
		Secure().itemUnlockAvatar[5] = true;
		Secure().keysObtained = 9;
		Tools().resetPreset();
		Assert.Equal("datareset", Engine.ScenesRequested.Single());

		Restart();
		SecurePlayerData s = Secure();
		// Stages 0 to 7 get fixed scores and the rest 0. Only those eight stages are unlocked (i <
		// 8 of 50), so stage 20's earlier unlock and score are cleared.
		Assert.Equal(new[] { 3, 2, 1, 2, 3, 1, 2, 0 }, Ints(s.stageScore).Take(8));
		Assert.All(Ints(s.stageScore).Skip(8), v => Assert.Equal(0, v));
		Assert.Equal(Enumerable.Range(0, 50).Select(i => i < 8), Bools(s.stageUnlocked));
		// Avatar item 5 and the 9 keys set before are cleared as well.
		Assert.Equal(14, (int)s.coins);
		Assert.True(s.charactersUnlocked[0] && s.charactersUnlocked[4]);
		Assert.False(s.charactersUnlocked[1]);
		Assert.Equal(new[] { 0, 1 }, Enumerable.Range(0, 20).Where(i => s.itemUnlockAvatar[i]));
		Assert.Equal(new[] { 0 }, Enumerable.Range(0, 20).Where(i => s.itemUnlockCarriage[i]));
		Assert.Equal(new[] { 0, 0, 0, 3 }, new int[] { s.keysObtained, s.itemEquippedAvatar, s.itemEquippedCarriage, s.levelCapacity });
	}

	[Fact]
	public void ResetFactoryClearsTriviaAndItemsAndGivesFiftyKeys() {
		Secure().triviaCompleted[2] = true;
		Secure().itemUnlockAvatar[3] = true;
		Secure().itemUnlockCarriage[4] = true;
		Secure().coins = 40;
		Tools().resetFactory();
		Assert.Equal("datareset", Engine.ScenesRequested.Single());

		Restart();
		SecurePlayerData s = Secure();
		Assert.All(Bools(s.triviaCompleted), Assert.False);
		// Trivia and item unlocks go back to item 0 only, and keys are set to 50, while coins keep
		// their earlier 40.
		Assert.Equal(50, (int)s.keysObtained);
		Assert.Equal(new[] { 0 }, Enumerable.Range(0, 20).Where(i => s.itemUnlockAvatar[i]));
		Assert.Equal(new[] { 0 }, Enumerable.Range(0, 20).Where(i => s.itemUnlockCarriage[i]));
		Assert.Equal(40, (int)s.coins);
	}

	[Fact]
	public void CoinsAreAddedAndUpgradesResetWithCapacityLoadingBackAtThree() {
		Secure().levelComfort = 2;
		Secure().levelStamina = 4;
		Secure().levelCapacity = 5;
		DebugCoins tools = Tools();
		tools.addCoins(25);
		tools.addCoins(5);
		tools.resetUpgrades();
		// Right after resetUpgrades capacity is 0 in memory, yet after Restart it reads 3.
		Assert.Equal(0, (int)Secure().levelCapacity);

		Restart();
		SecurePlayerData s = Secure();
		// The two addCoins calls add up, 25 + 5 = 30, and none of these tools requested a scene.
		Assert.Equal(30, (int)s.coins);
		Assert.Equal(new[] { 0, 0, 0, 3 }, new int[] { s.levelComfort, s.levelStamina, s.levelDecoration, s.levelCapacity });
		Assert.Empty(Engine.ScenesRequested);
	}

	[Fact]
	public void TitleDebugSetUnlocksAllStagesAndTwelveChestItems() {
		GameObject title = new GameObject("TitleCover");
		title.AddComponent<TitleCoverManager>();
		// SendMessage calls debugSetPlayerVars by name on the title object.
		title.SendMessage("debugSetPlayerVars");
		Assert.Equal("datareset", Engine.ScenesRequested.Single());

		Restart();
		SecurePlayerData s = Secure();
		Assert.All(Bools(s.stageUnlocked), Assert.True);
		Assert.All(Ints(s.stageScore), v => Assert.Equal(3, v));
		Assert.All(Bools(s.charactersUnlocked), Assert.True);
		// Trivia 0 to 44 are completed and 45 to 49 are not. Avatars and carriages 0 to 6 are
		// unlocked, and the next chest unlockable is avatar 7, the first one still locked.
		Assert.Equal(Enumerable.Range(0, 50).Select(i => i < 45), Bools(s.triviaCompleted));
		Assert.Equal(Enumerable.Range(0, 7), Enumerable.Range(0, 20).Where(i => s.itemUnlockAvatar[i]));
		Assert.Equal(Enumerable.Range(0, 7), Enumerable.Range(0, 20).Where(i => s.itemUnlockCarriage[i]));
		Assert.True(PlayerDataManager.Instance.playerData.isFtueComplete);
		ChestUnlockable next = GameConfig.getCurrentChestUnlockable();
		Assert.Equal(ChestUnlockable.ItemType.AVATAR_SKIN, next.itemType);
		Assert.Equal(7, next.itemId);
	}
}
