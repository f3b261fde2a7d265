/*
 * Plays stage 0 through the Level and Drive helpers and checks the results panel, including its
 * title, fail reason, objective labels and star alphas. It also checks the saved outcome: coins,
 * best stage score, the next stage's unlock and the character unlock. PlayUntilTheVipLeaves is
 * shared by two tests, so a first clear and a worse replay end in the same game. Restart drops the
 * in-memory state so the saved values are read back from the prefs file.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The results screen – stars, objectives, rewards, retry.
public class ResultsTests : GameTest {
	// Stage 0 (4 passengers; ferry 2, 2 happy, the secret passenger): three happy riders, then the
	// secret passenger, bound for dropoff 2 off the ring road, rides until their 15 s run out.
	static Level PlayUntilTheVipLeaves() {
		Level level = new Level();
		Drive.VipPickup(level, 0, 1, level.Dropoff(2, 1, 2).pointId);
		Drive.FerryUntilVip(level);
		Drive.Lap(level);
		// Waits up to 20 s for game over, then four more seconds so the results panel has filled
		// in.
		Drive.Until(() => level.game.isGameOver, 20f);
		Drive.For(4f);
		return level;
	}

	static SecurePlayerData Saved { get { return PlayerDataManager.Instance.securePlayerData; } }

	[Fact]
	public void ObjectivesOneAndTwoGiveTwoStarsTheNextStageAndTwoCoins() {
		PlayerDataManager.Instance.googleAnalytics = new GameObject("Analytics").AddComponent<GoogleAnalyticsV3>();
		ResultsPanel results = PlayUntilTheVipLeaves().game.gameOverObj.GetComponent<ResultsPanel>();

		Assert.Equal(new[] { "Ferry 2 passengers", "Have 2 happy customers", "Unlock secret character" }, results.objectivesLabel.Select(l => l.text));
		Assert.Equal("Stage Cleared", results.titleLabel[0].text);
		Assert.Equal("Secret passenger has left!", results.failReasonLabel.text);
		Assert.True(results.failReasonLabel.gameObject.activeSelf);
		// Two stars are earned at full alpha, and the third is dimmed to 0.27.
		Assert.Equal(new[] { 1f, 1f, 0.27f }, results.starImage.Select(s => s.color.a));
		Assert.Contains("GoogleAnalyticsV3 LogEvent: Game Over, Success, 1, 2", Engine.LogLines);
		Assert.Empty(Engine.Exceptions);

		Restart();
		// Two stars pay two coins, the best score becomes 2, and stage 1 unlocks, but the secret
		// character stays locked.
		Assert.Equal(2, (int) Saved.coins);
		Assert.Equal(2, (int) Saved.stageScore[0]);
		Assert.True((bool) Saved.stageUnlocked[1]);
		Assert.False((bool) Saved.charactersUnlocked[0]);
	}

	[Fact]
	public void AReplayWithFewerStarsPaysNothingAndKeepsTheBest() {
		// A stored best of 3 stars and 5 coins, saved first, so the 2-star replay below is worse
		// than the best.
		Saved.stageScore[0] = 3;
		Saved.coins = 5;
		Saved.save();
		PlayUntilTheVipLeaves();
		Assert.Equal(5, (int) Saved.coins);
		Assert.Equal(3, (int) Saved.stageScore[0]);
	}

	[Fact]
	public void TheSecretPassengerWithoutObjectiveOneGivesNothingAndNoStaminaFails() {
		Level level = new Level();
		// The bottom row to the right picks the secret passenger up and delivers them.
		Drive.RevealVip(level, 4, 2);
		// Objective three completes mid-stage without ending the game.
		Assert.True(level.game.isCompleteObjective3());
		Assert.False(level.game.isGameOver);

		// With objective one unmet, play continues until stamina runs out.
		Drive.Until(() => level.game.isGameOver);
		Drive.For(3f);
		ResultsPanel results = level.game.gameOverObj.GetComponent<ResultsPanel>();
		Assert.Equal("Stage Failed", results.titleLabel[0].text);
		Assert.Equal("No more stamina!", results.failReasonLabel.text);
		Assert.True(results.failButtons.activeSelf);
		Assert.Equal(0, (int) Saved.coins);
		Assert.Equal(0, (int) Saved.stageScore[0]);
		Assert.False((bool) Saved.stageUnlocked[1]);
		Assert.False((bool) Saved.charactersUnlocked[0]);
		// No unlock message is queued, because the secret passenger alone earns nothing here.
		Assert.Null(PlayerDataManager.Instance.getLatestMessageFromQueue("char_unlocked"));

		// The first fail button reloads through the GameLoader scene.
		results.failButton1.onClick.Invoke();
		Assert.Equal(new[] { "GameLoader" }, Engine.ScenesRequested);
		Assert.Empty(Engine.Exceptions);
	}
}
