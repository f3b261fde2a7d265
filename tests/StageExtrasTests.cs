/*
 * Tests stage features beyond plain ferrying by driving a scripted Level with the Drive helpers.
 * It covers the secret (VIP) passenger's reveal, ride, timer and expiry, rascal passengers,
 * stamina, toll and happiness power-ups, paired warps, pooled self-despawning effects and night
 * lighting. Across samples a value on the frame just before and just after a counter changes,
 * which separates one pickup's effect from the steady change around it. PowerupLevel and Warp
 * place points on the level before Load, and EndIntro then lets driving begin.
 */
using System;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

// The stage's other parts – the secret (VIP) passenger, rascals, power-ups, warps, night.
public class StageExtrasTests : GameTest {
	// Runs frames until the counter changes; gives the value just before and just after.
	static (float, float) Across(Func<int> counter, Func<float> value) {
		int start = counter();
		float before = value();
		// Gives up after 600 frames, so a counter that never changes returns the last samples and
		// the asserts fail instead of the test hanging.
		for (int i = 0; i < 600 && counter() == start; i++) {
			// Refreshed every frame, so it holds the value from the last frame before the counter
			// moved.
			before = value();
			Engine.RunFrame();
		}
		return (before, value());
	}

	/// <summary>
	/// Skips null entries and returns null when no passenger is the VIP.
	/// </summary>
	static Passenger Vip(Level level) { return level.game.passengersInitialized.FirstOrDefault(p => p != null && p.isVip); }

	[Fact]
	public void TheVipRevealedAndDeliveredCompletesObjectiveThree() {
		Level level = new Level();
		Drive.VipPickup(level, 0, 1, 1);
		level.game.objective3 = "12";
		Drive.FerryUntilVip(level);
		Passenger vip = Vip(level);
		Assert.Equal(PathManager.Instance.getGridVector(0, 1), vip.transform.position);
		Assert.NotNull(vip.transform.Find("Efx_VipPassengerAura(Clone)"));

		// Down, left, then up picks the VIP up at (0, 1); the final right leg delivers them.
		Drive.Leg(level, 0, -60, 0.7f);
		Drive.Leg(level, -60, 0, 1.2f);
		Drive.Leg(level, 0, 60, 0.7f);
		Assert.Equal(new[] { vip }, level.player.passenger);
		Assert.NotNull(vip.GetComponentInChildren<VipTimer>());
		Assert.False(level.game.isCompleteObjective3());

		Drive.Leg(level, 60, 0, 1.2f);
		Assert.True(level.game.isCompleteObjective3());
		Assert.True(level.game.isGameOver);
		// Delivering the VIP here gives three stars and unlocks character 0.
		Assert.Equal(3, (int) PlayerDataManager.Instance.securePlayerData.stageScore[0]);
		Assert.True((bool) PlayerDataManager.Instance.securePlayerData.charactersUnlocked[0]);
		Assert.Equal("0|12", PlayerDataManager.Instance.getLatestMessageFromQueue("char_unlocked"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheVipLeavesWhenTheTimerRunsOut() {
		// The secret passenger is bound for dropoff 3, which the rickshaw never reaches.
		Level level = new Level();
		Drive.RevealVip(level, 2, 1);
		Passenger vip = Vip(level);
		VipTimer timer = vip.GetComponentInChildren<VipTimer>();
		Assert.Equal(new[] { vip }, level.player.passenger);

		Drive.Until(() => vip.getVipStayTimer() < 3f);
		// Below 3 s the label shows the remaining stay time to one decimal.
		Assert.Equal(vip.getVipStayTimer().ToString("F1"), timer.timeLabel.text);
		Drive.For(0.5f);
		// Half a second later the timer background has turned red.
		Assert.Equal(Color.red, timer.background.color);

		// The comparison with null turns true once the VIP object is destroyed, within 4 s.
		Drive.Until(() => vip == null, 4f);
		Assert.Empty(level.player.passenger);
		// Only the first ferried-status entry is 1; the VIP does not count.
		Assert.Equal(new[] { 1, 0, 0, 0 }, level.game.getPassengerFerriedStatus());
		Assert.False(level.game.isCompleteObjective3());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PickedUpRascalsCountAndHogASeatFor20Seconds() {
		// Stage 5: objective 2 allows one rascal; two clusters of one point each on the bottom row.
		Level level = new Level(5);
		level.Point("Rascal", 1, 2).AddComponent<RascalPoint>().clusterId = 1;
		level.Point("Rascal", 3, 2).AddComponent<RascalPoint>().clusterId = 2;
		// Facing down so the first leg right runs along the bottom row through both rascal points.
		level.spawn.transform.localRotation = Quaternion.Euler((float) PlayerDirection.DOWN, 0, 0);
		level.Load();
		level.EndIntro();
		// With no rascal aboard, the one-rascal limit of objective two is met.
		Assert.True(level.game.isCompleteObjective2());

		Drive.For(0.7f);
		Drive.Leg(level, 60, 0, 1.2f);
		Passenger[] rascals = level.player.passenger.ToArray();
		Assert.Equal(2, rascals.Length);
		Assert.All(rascals, r => Assert.Equal(PassengerType.RASCAL, r.passengerType));
		// Two rascals aboard exceed the limit of one.
		Assert.False(level.game.isCompleteObjective2());
		Assert.Equal(level.slots[0].moodRascal, level.slots[0].moodIcon.sprite);

		// After 20 s the rascals leave their seats and are deactivated, and within 25 s more both
		// are active again.
		Drive.For(20f);
		Assert.Empty(level.player.passenger);
		Assert.All(rascals, r => Assert.False(r.gameObject.activeSelf));
		Drive.For(25f);
		Assert.All(rascals, r => Assert.True(r.gameObject.activeSelf));
		Assert.Empty(Engine.Exceptions);
	}

	static Level PowerupLevel(string stat, int value, int x, int y) {
		Level level = new Level();
		Powerup pup = level.Point("Powerup", x, y).AddComponent<Powerup>();
		pup.statType = stat;
		pup.value = value;
		pup.cooldown = 5f;
		level.Load();
		level.EndIntro();
		return level;
	}

	// Waits, then drives right (ferrying the passenger at (2, 0)), down, and left over the power-up
	// at (0, 2).
	static (float, float) DriveOverThePowerup(Level level, Func<int> counter) {
		// Waits eight seconds before driving.
		Drive.For(8f);
		Drive.Leg(level, 60, 0, 1.2f);
		Drive.Leg(level, 0, -60, 0.7f);
		level.Swipe(-60, 0);
		return Across(counter, () => level.player.stamina);
	}

	[Fact]
	public void AStaminaPowerupAddsStaminaThenRecharges() {
		Level level = PowerupLevel("Stamina", 5, 0, 2);
		PowerupStamina pup = level.tilemap.GetComponentInChildren<PowerupStamina>();
		(float before, float after) = DriveOverThePowerup(level, () => level.game.powerupStaminaGet);
		// The gain is 5 less at most one frame's stamina drain, hence 4.9 to 5.
		Assert.InRange(after - before, 4.9f, 5f);
		Assert.Equal(1, level.game.powerupStaminaGet);
		Drive.For(0.5f);
		// A collected power-up fades to 0.3 alpha, then returns to full after its cooldown.
		Assert.Equal(0.3f, pup.spriteRenderer.color.a, 2);
		Drive.For(6f);
		Assert.Equal(1f, pup.spriteRenderer.color.a, 2);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ATollGantryTakesStaminaAndCountsAsErpUse() {
		// A negative stamina value makes a toll gantry: it is invisible at alpha 0 and counts as
		// ERP use, not as a stamina pickup.
		Level level = PowerupLevel("stamina", -5, 0, 2);
		PowerupStamina gantry = level.tilemap.GetComponentInChildren<PowerupStamina>();
		Assert.Equal(0f, gantry.spriteRenderer.color.a);
		(float before, float after) = DriveOverThePowerup(level, () => level.game.erpUsage);
		// The loss is 5 plus at most one frame's drain, hence -5 to -5.1.
		Assert.InRange(after - before, -5.1f, -5f);
		Assert.Equal(1, level.game.erpUsage);
		Assert.Equal(0, level.game.powerupStaminaGet);
		Assert.True(gantry.particleEffectNegative.isPlaying);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AHappinessPowerupRaisesTheRidersMood() {
		// A wall on the dropoff's cell stops the rickshaw at (3, 0) with its rider, whose mood falls;
		// then down over the power-up at (3, 2).
		Level level = PowerupLevel("happiness", 5, 3, 2);
		// The wall at (4, 0) stops the rickshaw at (3, 0), so it then swipes down onto the
		// power-up at (3, 2).
		level.Wall(4, 0);
		Drive.Leg(level, 60, 0, 3f);
		Passenger rider = level.player.passenger.Single();
		level.Swipe(0, -60);
		(float before, float after) = Across(() => level.game.powerupHappinessGet, rider.getHappiness);
		Assert.InRange(after - before, 4.9f, 5f);
		// Staying under 100 shows the raise was not cut off by a cap.
		Assert.True(after < 100f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DrivingOntoAWarpComesOutOfItsPairFacingItsExit() {
		Level level = new Level();
		// Warp 1 at (0, 1) leads to warp 2 at (3, 1), which exits facing right.
		LevelWarp a = Warp(level, 0, 1, 1, 2, PlayerDirection.DOWN);
		LevelWarp b = Warp(level, 3, 1, 2, 1, PlayerDirection.RIGHT);
		level.spawn.transform.localRotation = Quaternion.Euler((float) PlayerDirection.DOWN, 0, 0);
		// The player's standing figure, which stays shown whatever the heading, fades out for the warp.
		SpriteRenderer idle = new GameObject("Idle").AddComponent<SpriteRenderer>();
		idle.transform.SetParent(level.player.transform);
		level.player.objectIdle = idle.gameObject;
		level.Load();
		// Paired warps share one particle colour.
		Assert.Equal(a.particle.particle.startColor, b.particle.particle.startColor);
		level.EndIntro();
		Drive.Until(() => level.game.warpUsage > 0, 2f);
		Drive.Until(() => level.player.isInWarp, 1f);
		// The idle figure is fully faded while inside the warp.
		Assert.Equal(0f, idle.color.a);
		Drive.Until(() => level.Cell != (0, 1), 1f);
		Assert.Equal((3, 1), level.Cell);
		Assert.Equal(1f, idle.color.a);
		Assert.Equal(PlayerDirection.RIGHT, level.player.getCurrDirection());
		Drive.For(1f);
		// One second after leaving the warp the player has moved one cell in the exit direction,
		// to (4, 1).
		Assert.Equal((4, 1), level.Cell);
		Assert.Equal(1, level.game.warpUsage);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASelfDespawningEffectSpawnedAgainPlaysItsParticlesOut() {
		// An effect prefab with a one-second burst, in the unnamed pool the effect despawns to.
		GameObject efx = new GameObject("Efx");
		efx.SetActive(false);
		efx.AddComponent<MojoSelfDespawn>();
		new GameObject("Burst").AddComponent<ParticleSystem>().transform.SetParent(efx.transform);
		// A pool with an empty name, holding the effect prefab, is where
		// createGameObjectPrefabFromPool takes it from.
		new GameObject("").AddComponent<SpawnPool>().prefabs.Add(efx.transform);
		// The second pass spawns the effect again after it despawned, and it must still play for
		// the full second.
		for (int i = 0; i < 2; i++) {
			GameObject go = MojoHelper.Instance.createGameObjectPrefabFromPool("Efx", "");
			go.GetComponentInChildren<ParticleSystem>().Play();
			// Still active at 0.9 s and gone by 1.1 s, bracketing the one-second burst.
			Drive.For(0.9f);
			Assert.True(go.activeSelf);
			Drive.For(0.2f);
			Assert.False(go.activeSelf);
		}
		Assert.Empty(Engine.Exceptions);
	}

	static LevelWarp Warp(Level level, int x, int y, int id, int destId, PlayerDirection exit) {
		GameObject point = level.Point("LevelWarp", x, y);
		point.AddComponent<BoxCollider2D>().isTrigger = true;
		LevelWarp warp = point.AddComponent<LevelWarp>();
		warp.warpId = id;
		warp.destinationId = destId;
		warp.exitDirection = exit;
		return warp;
	}

	[Fact]
	public void ANightStageDarkensTheMapAndLightsThePlayer() {
		// Stage 4 is a night stage; its scene marks the game manager so and carries StageLighting.
		Level level = new Level(4);
		// Set by hand, as the stage's scene would set it.
		level.game.isNightStage = true;
		GameObject tileObj = new GameObject("Tile");
		tileObj.transform.SetParent(level.tilemap.transform);
		MeshRenderer tile = tileObj.AddComponent<MeshRenderer>();
		GameObject lighting = new GameObject("StageLighting");
		lighting.transform.SetParent(level.root.transform);
		lighting.AddComponent<StageLighting>();
		level.Load();
		Assert.NotNull(level.player.transform.Find("NightMask(Clone)"));
		Assert.Equal(LightType.Spot, level.player.playerLight.type);
		// Night tints each tile's material to 0.35 grey.
		Assert.Equal(new Color(0.35f, 0.35f, 0.35f, 1f), tile.material.color);
		// At night the passenger gets no pick-up orientation icon.
		Assert.Null(level.game.passengersInitialized.Single().pickUpOrientationIcon);
		Assert.Empty(Engine.Exceptions);
	}
}
