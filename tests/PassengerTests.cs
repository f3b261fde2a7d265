using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Passengers – pick up, mood, drop off, score, combos, the HUD.
public class PassengerTests : GameTest {
	static AudioBank Bank { get { return AudioManager.Instance.getAudioBank(); } }
	static List<AudioClip> Played { get { return GameObject.FindGameObjectWithTag("PlayerCamera").GetComponent<AudioSource>().played; } }

	static Level Start(Level level) {
		level.Load();
		level.EndIntro();
		return level;
	}

	[Fact]
	public void ARiderPickedUpOnTheWayScoresAtTheirDropoff() {
		Level level = Start(new Level());
		Passenger rider = level.game.passengersInitialized[0];
		RunUntil(Time.time + 5f);	// waiting riders keep their mood; stamina falls to 45
		level.Swipe(40, 0);
		RunUntil(Time.time + 0.5f);
		Assert.True(rider.isOnboard);
		Assert.Same(rider, level.player.passenger[0]);
		Assert.Null(rider.pickUpOrientationIcon);
		Assert.Equal("THANKS!", level.game.GetComponentInChildren<FloatyText>().label[0].text);
		Assert.False(level.player.emptyCarriages[0].gameObject.activeSelf);
		Assert.Equal(rider.colorCode, level.slots[0].frame.color);
		HudDropOffOrientationIcon arrow = level.player.GetComponentInChildren<HudDropOffOrientationIcon>();
		Assert.Same(level.dropoff.transform, arrow.targetDropOff.parent);
		Assert.Equal(rider.colorCode, arrow.arrow.color);

		float mood = 0, stamina = 0;
		RunWhile(() => { if (rider == null) return false; mood = rider.getHappiness(); stamina = level.player.stamina; return true; });
		Assert.InRange(mood, 97f, 99.9f);
		int score = (int) (mood * 10f);
		Assert.Equal(score, level.game.score);
		Assert.Equal("$<color=#f1ff00>" + score + "</color>", level.game.scoreLabel.text);
		Assert.Equal(stamina + 3f - 1f / 60f, level.player.stamina, 3);
		Assert.Equal("1/4", level.game.gameProgressLabel.text);
		Assert.Empty(level.player.passenger);
		Assert.True(level.player.emptyCarriages[0].gameObject.activeSelf);
		Assert.False(level.slots[0].portrait.gameObject.activeSelf);
		Assert.Contains(Bank.sfxPassengerDropoff, Played);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AFullRickshawLeavesTheNextPassengerWaitingWithTheCapacityFullSound() {
		Level level = new Level(16);	// four waiting at once
		for (int x = 1; x <= 3; x++) level.Wall(x, 1);	// a ring round the walled middle row
		level.Place(level.pickup.gameObject, 1, 0);
		for (int x = 2; x <= 4; x++) level.Pickup(x, 0, 1);
		level.Place(level.dropoff.gameObject, 2, 1);	// out of reach
		Start(level);
		level.Swipe(40, 0);
		RunUntil(Time.time + 1.5f);
		Assert.Equal(4, level.player.passenger.Count);
		Assert.True(level.player.isPassengerCapacityMax());

		// A replacement comes 8 to 12 s after the first boarding, on a free point of the top row.
		Passenger next = null;
		for (int i = 0; i < 800 && next == null; i++) {
			Engine.RunFrame();
			next = level.game.passengersInitialized.Find(p => p != null && !p.isOnboard);
		}
		Assert.NotNull(next);
		level.Swipe(0, -40);
		RunUntil(Time.time + 0.7f);
		level.Swipe(-40, 0);
		RunUntil(Time.time + 1.2f);
		level.Swipe(0, 40);
		RunUntil(Time.time + 0.7f);
		level.Swipe(40, 0);
		RunUntil(Time.time + 1.2f);
		Assert.Equal((4, 0), level.Cell);
		Assert.False(next.isOnboard);
		Assert.Equal(4, level.player.passenger.Count);
		Assert.Contains(Bank.sfxCapacityFull, Played);
		// Parked below the top row, the riders cover the waiting passengers the rickshaw passed; a seat
		// that comes free there is not taken by them.
		level.Swipe(0, -40);
		RunUntil(Time.time + 0.7f);
		Assert.Equal((4, 2), level.Cell);
		List<Passenger> waiting = level.game.passengersInitialized.FindAll(p => p != null && !p.isOnboard);
		Passenger tail = level.player.passenger[3];
		tail.setHappiness(1f);	// to shorten the wait
		RunWhile(() => tail != null);
		RunUntil(Time.time + 0.5f);
		Assert.Equal(3, level.player.passenger.Count);
		Assert.All(waiting, p => Assert.False(p.isOnboard));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ARiderMoodFallsThroughTheBandsAndAtZeroTheyLeaveWithoutScoring() {
		Level level = new Level();
		level.Place(level.dropoff.gameObject, 4, 2);
		Start(level);
		Passenger rider = level.game.passengersInitialized[0];
		PassengerStatusNode slot = level.slots[0];
		level.Swipe(40, 0);
		RunUntil(Time.time + 0.5f);
		Assert.Same(slot.moodHappy, slot.moodIcon.sprite);
		Assert.Equal(new Color(0.65f, 0.89f, 0.22f), slot.moodFill.color);

		rider.setHappiness(65f);	// to shorten the wait
		RunWhile(() => rider.getHappiness() > 60f);
		Engine.RunFrames(2);	// a fixed step updates the slot
		Assert.Same(slot.moodNeutral, slot.moodIcon.sprite);
		Assert.Equal(new Color(0.89f, 0.56f, 0.22f), slot.moodFill.color);
		Assert.Equal(rider.getHappiness() / 100f, slot.moodMeter.value, 1);
		RunWhile(() => rider.getHappiness() > 20f);
		Engine.RunFrames(2);
		Assert.Same(slot.moodAngry, slot.moodIcon.sprite);
		Assert.Equal(new Color(0.89f, 0.28f, 0.22f), slot.moodFill.color);
		Assert.Contains(Bank.sfxPassengerMoodAngry, Played);

		float stamina = 0;
		RunWhile(() => { if (rider == null) return false; stamina = level.player.stamina; return true; });
		Assert.Empty(level.player.passenger);
		Assert.Equal(0, level.game.score);
		Assert.Equal(stamina - 1f / 60f, level.player.stamina, 3);
		Assert.Equal(1, level.game.getPassengerFerriedStatus()[0]);
		Assert.Equal("1/4", level.game.gameProgressLabel.text);
		Assert.False(level.game.isGameOver);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TwoRidersDroppedTogetherScoreTwiceTheirSumAsACombo() {
		Level level = new Level(1);	// two waiting at once
		level.Pickup(3, 0, 1);
		Start(level);
		List<Passenger> riders = new List<Passenger>(level.game.passengersInitialized);
		Assert.Equal(2, riders.Count);
		level.Swipe(40, 0);
		float a = 0, b = 0;
		RunWhile(() => { if (riders[0] == null) return false; a = riders[0].getHappiness(); b = riders[1].getHappiness(); return true; });
		Assert.True(riders[1] == null);
		int score = ((int) (a * 10f) + (int) (b * 10f)) * 2;
		Assert.Equal(score, level.game.score);
		Assert.Equal("$<color=#f1ff00>" + score + "</color>", level.game.scoreLabel.text);
		Assert.Same(level.game.comboHud.comboSprite2, level.game.comboHud.spriteRenderer.sprite);
		Assert.Contains(Bank.sfxPassengerDropoffCombo[0], Played);
		Assert.Equal("2/5", level.game.gameProgressLabel.text);

		// Time slows for the combo, then runs at normal speed again.
		Engine.RunFrames(10);
		Assert.True(Time.timeScale < 1f);
		Engine.RunSeconds(3f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ADropoffUnlocksItsPickupOncePerVisitWhileTheRickshawWaitsThere() {
		// Dropoff 1 at (4, 0) unlocks a pickup on its own cell, for dropoff 2 at (0, 2).
		Level level = new Level();
		PickupPoint stop = level.Pickup(4, 0, level.Dropoff(0, 2, 2).pointId);
		stop.showCondition = PickupPoint.ShowCondition.NONE;
		level.dropoff.pickupPointsToUnlock = new[] { stop.pickupId };
		Start(level);
		level.Swipe(40, 0);
		RunUntil(Time.time + 3f);	// the rider leaves; the one who appears on the rickshaw boards
		Assert.Equal((4, 0), level.Cell);
		Assert.Single(level.player.passenger);
		Assert.Equal(2, level.player.passenger[0].dropoffPoint);
		Assert.Equal(2, level.game.passengersInitialized.Count);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ARiderMovingIntoARascalsSlotShowsTheirOwnMood() {
		// Stage 5 has rascals: one waits at (1, 2) on the bottom row.
		Level level = new Level(5);
		level.Point("Rascal", 1, 2).AddComponent<RascalPoint>().clusterId = 1;
		level.spawn.transform.localRotation = Quaternion.Euler((float) PlayerDirection.DOWN, 0, 0);
		Start(level);
		Drive.For(0.7f);
		Drive.Leg(level, 60, 0, 1.2f);	// the rascal boards
		Drive.Leg(level, 0, 60, 0.7f);
		Drive.Leg(level, -60, 0, 1.2f);	// the rider at (2, 0) boards behind them
		Passenger rascal = level.player.passenger[0];
		Assert.Equal(PassengerType.RASCAL, rascal.passengerType);
		Assert.Equal(2, level.player.passenger.Count);
		PassengerStatusNode slot = level.slots[0];
		Assert.Same(slot.moodRascal, slot.moodIcon.sprite);

		// When the rascal's seat time runs out the rider moves up into the first slot.
		RunWhile(() => level.player.passenger.Contains(rascal));
		Assert.Equal(PassengerType.NORMAL, level.player.passenger[0].passengerType);
		Assert.NotSame(slot.moodRascal, slot.moodIcon.sprite);
		Assert.NotEqual(Color.red, slot.moodFill.color);
		Assert.Empty(Engine.Exceptions);
	}
}
