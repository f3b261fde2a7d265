/*
 * Builds the upgrade menu's four stat rows and coin purse by hand, clicks their level-up buttons,
 * and checks coins, saved levels, cost labels and the sounds heard. The costs asserted follow 3 +
 * 2 × level: level 0 costs 3, level 1 costs 5, level 2 costs 7, level 3 costs 9, level 4 costs 11,
 * and level 5 shows MAX. Restart reloads the save to show that each purchase, or refusal, was
 * stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Upgrading the rickshaw's stats with coins in the upgrade menu.
public class UpgradeTests : GameTest {
	/// <summary>
	/// Rows keyed by stat, filled by Open; the SERVICE row reads and writes the save's decoration
	/// level.
	/// </summary>
	readonly Dictionary<UpgradeStat, UpgradePanel> rows = new Dictionary<UpgradeStat, UpgradePanel>();
	TitleStarPurseLabel purse;
	/// <summary>
	/// The UI camera's AudioSource, whose played list shows which sounds a click produced.
	/// </summary>
	AudioSource heard;

	// The upgrade menu as its scene holds it: the coin purse and one row a stat (a 0-5 slider,
	// the cost label with its star, the level-up button), and the UI camera that hears the sounds.
	void Open() {
		heard = new GameObject("UI Camera").AddComponent<AudioListener>().gameObject.AddComponent<AudioSource>();
		GameObject menu = new GameObject("UpgradeMenu");
		purse = menu.AddComponent<TitleStarPurseLabel>();
		foreach (UpgradeStat stat in new[] { UpgradeStat.COMFORT, UpgradeStat.CAPACITY, UpgradeStat.STAMINA, UpgradeStat.SERVICE }) {
			GameObject row = new GameObject(stat + "Row");
			row.transform.SetParent(menu.transform, false);
			UpgradePanel panel = row.AddComponent<UpgradePanel>();
			panel.stat = stat;
			// The sliders span 0 to 5 in whole steps, the levels a stat can reach.
			panel.levelSlider.maxValue = 5;
			panel.levelSlider.wholeNumbers = true;
			panel.coinPurseLabel = purse;
			panel.levelUpButton.gameObject.AddComponent<Image>();
			panel.levelUpButton.onClick.AddPersistentListener(panel, "OnLevelUpClicked");
			rows[stat] = panel;
		}
		// One frame lets each row read its level and cost from the save.
		Engine.RunFrame();
	}

	static SecurePlayerData Save { get { return PlayerDataManager.Instance.securePlayerData; } }

	static void Click(UpgradePanel row) { row.levelUpButton.onClick.Invoke(); }

	[Fact]
	public void CapacityBoughtWithCoinsSeatsMoreRidersInTheNextStage() {
		Save.coins = 20;
		Open();
		UpgradePanel capacity = rows[UpgradeStat.CAPACITY];
		// A new save starts capacity at level 3: cost 3 + 2 x 3.
		Assert.Equal(3f, capacity.levelSlider.value);
		Assert.Equal("9", capacity.costLabel.text);

		Click(capacity);
		// 20 − 9 leaves 11 coins, and level 4's next cost is 3 + 2 × 4 = 11.
		Assert.Equal(11, (int) Save.coins);
		Assert.Equal(4, (int) Save.levelCapacity);
		Assert.Equal(4f, capacity.levelSlider.value);
		Assert.Equal("11", capacity.costLabel.text);
		// The purse shows the coins owned against 150.
		Assert.Equal("11/150", purse.purseLabel.text);
		Assert.Contains(AudioManager.Instance.getAudioBank().sfxPowerupPickup, heard.played);
		// Restart reloads the save, so the new level and coins must have been stored.
		Restart();
		Assert.Equal(4, (int) Save.levelCapacity);
		Assert.Equal(11, (int) Save.coins);

		Level level = new Level();
		level.Load();
		// Capacity level 4 gives five passenger seats in a stage.
		Assert.Equal(5, level.player.totalPassengerCapacity);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void EachRowShowsItsOwnLevelAndServiceIsTheDecorationLevel() {
		Save.levelComfort = 1;
		Save.levelStamina = 2;
		Save.levelDecoration = 0;
		Save.coins = 3;
		Open();
		// Each row costs by its own level: comfort 1 gives 5, capacity 3 gives 9, stamina 2 gives
		// 7, and service at decoration 0 gives 3.
		Assert.Equal(new[] { "5", "9", "7", "3" }, new[] { rows[UpgradeStat.COMFORT].costLabel.text, rows[UpgradeStat.CAPACITY].costLabel.text,
			rows[UpgradeStat.STAMINA].costLabel.text, rows[UpgradeStat.SERVICE].costLabel.text });
		Assert.Equal(2f, rows[UpgradeStat.STAMINA].levelSlider.value);

		Click(rows[UpgradeStat.SERVICE]);
		Assert.Equal(1, (int) Save.levelDecoration);
		// The 3 coins buy exactly the service level, leaving 0, and no other stat moves.
		Assert.Equal(0, (int) Save.coins);
		Assert.Equal(1, (int) Save.levelComfort);
		Assert.Equal(2, (int) Save.levelStamina);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TooFewCoinsBuyNothing() {
		Save.coins = 8;
		Open();
		Click(rows[UpgradeStat.CAPACITY]);
		// 8 coins are short of 9, so coins, level, label and sound all stay unchanged.
		Assert.Equal(8, (int) Save.coins);
		Assert.Equal(3, (int) Save.levelCapacity);
		Assert.Equal("9", rows[UpgradeStat.CAPACITY].costLabel.text);
		Assert.DoesNotContain(AudioManager.Instance.getAudioBank().sfxPowerupPickup, heard.played);
		// Saved all the same.
		Restart();
		Assert.Equal(8, (int) Save.coins);
		Assert.Equal(3, (int) Save.levelCapacity);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LevelFiveIsMaxAndCannotBeBought() {
		Save.levelStamina = 4;
		Save.levelComfort = 5;
		Save.coins = 30;
		Open();
		UpgradePanel comfort = rows[UpgradeStat.COMFORT], stamina = rows[UpgradeStat.STAMINA];
		Assert.Equal("MAX", comfort.costLabel.text);
		Assert.False(comfort.starImage.gameObject.activeSelf);
		// At MAX the button takes its disabled colour.
		Assert.Equal(comfort.levelUpButton.colors.disabledColor, comfort.levelUpButton.image.color);
		Assert.Equal("11", stamina.costLabel.text);
		Assert.True(stamina.starImage.gameObject.activeSelf);

		// The last level: cost 11, then MAX with the label moved left over the hidden star.
		Click(stamina);
		// 30 − 11 leaves 19 coins.
		Assert.Equal(19, (int) Save.coins);
		Assert.Equal("MAX", stamina.costLabel.text);
		Assert.Equal(-53f, stamina.costLabel.transform.localPosition.x);
		Assert.False(stamina.starImage.gameObject.activeSelf);

		// At MAX a click only plays the "full" sound.
		Click(stamina);
		Click(comfort);
		Assert.Equal(19, (int) Save.coins);
		Assert.Equal(5, (int) Save.levelStamina);
		Assert.Equal(5, (int) Save.levelComfort);
		Assert.Contains(AudioManager.Instance.getAudioBank().sfxCapacityFull, heard.played);
		Assert.Empty(Engine.Exceptions);
	}
}
