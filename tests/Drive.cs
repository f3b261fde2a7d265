// Driving the small level (tests/Level.cs) the way a player would, for the stage's later parts.
// The ring road: from the top-right corner (4, 0) a lap goes down, left, up and right again, passing
// every edge cell once. For/Until run frames for a time, or until a condition holds.
using System;
using UnityEngine;

public static class Drive {
	public static void For(float seconds) { Until(() => false, seconds); }

	public static void Until(Func<bool> done, float maxSeconds = 60f) {
		float end = Time.time + maxSeconds;
		// Bounded in frames too, so a stopped clock fails instead of hanging.
		for (int frames = 0; !done() && Time.time < end; frames++) {
			if (frames >= 36000) throw new TimeoutException("game time stands still");
			Engine.RunFrame();
		}
	}

	public static void Leg(Level level, float dx, float dy, float seconds) {
		level.Swipe(dx, dy);
		For(seconds);
	}

	public static void Lap(Level level) {
		Leg(level, 0, -60, 0.7f);
		Leg(level, -60, 0, 1.2f);
		Leg(level, 0, 60, 0.7f);
		Leg(level, 60, 0, 1.2f);
	}

	// The secret passenger's pickup point (not one for the random passengers).
	public static PickupPoint VipPickup(Level level, int x, int y, int destId) {
		PickupPoint p = level.Pickup(x, y, destId);
		p.isVip = true;
		p.showCondition = PickupPoint.ShowCondition.NONE;
		return p;
	}

	// The rickshaw sets off down to dropoff 2 at (0, 2), whose visit reveals the secret passenger at
	// (2, 2), bound for dropoff 3 at (x, y); then it turns right along the bottom row.
	public static void RevealVip(Level level, int x, int y) {
		PickupPoint vip = VipPickup(level, 2, 2, level.Dropoff(x, y, 3).pointId);
		level.Dropoff(0, 2, 2).pickupPointsToUnlock = new[] { vip.pickupId };
		level.spawn.transform.localRotation = Quaternion.Euler((float) PlayerDirection.DOWN, 0, 0);
		level.Load();
		level.EndIntro();
		For(3.5f);
		Leg(level, 60, 0, 1.2f);
	}

	// Stage 0, with fixed random draws: from the start drives right and laps, ferrying each passenger
	// from (2, 0) to (4, 0), until the secret passenger is revealed after the third; then lets their
	// appearance finish.
	public static void FerryUntilVip(Level level) {
		UnityEngine.Random.InitState(1);
		level.Load();
		level.EndIntro();
		Leg(level, 60, 0, 1.5f);
		for (int i = 0; i < 10 && !level.game.getVipCreated(); i++) Lap(level);
		For(3f);
	}
}
