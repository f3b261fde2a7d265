using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ExtrasScratch : GameTest {
	readonly ITestOutputHelper o;
	public ExtrasScratch(ITestOutputHelper o) { this.o = o; }
	void St(Level level, string tag) {
		var gm = level.game; var f = gm.getPassengerFerriedStatus();
		System.IO.File.AppendAllText("/tmp/extras/log", tag + " t=" + Time.time + " cell=" + level.Cell + " riders=" + level.player.passenger.Count + " ferried=" + string.Join(",", f) + " init=" + gm.passengersInitialized.Count + " over=" + gm.isGameOver + " stamina=" + level.player.stamina + " vip=" + gm.getVipCreated() + " paused=" + level.player.pauseMovement + " ts=" + Time.timeScale + "\n");
	}
	static void RunUntil(float t) { for (int i = 0; i < 2000 && Time.time < t - 1e-4f; i++) Engine.RunFrame(); }
	void Lap(Level level) {
		level.Swipe(0, -60); RunUntil(Time.time + 0.7f);
		level.Swipe(-60, 0); RunUntil(Time.time + 1.2f);
		level.Swipe(0, 60); RunUntil(Time.time + 0.7f);
		level.Swipe(60, 0); RunUntil(Time.time + 1.2f);
	}
	[Fact]
	public void Dump() {
		var sw = System.Diagnostics.Stopwatch.StartNew();
		Level level = new Level();
		level.Load();
		level.EndIntro();
		St(level, "intro");
		level.Swipe(60, 0);
		RunUntil(Time.time + 1.5f);
		St(level, "right");
		for (int trip = 0; trip < 8 && !level.game.isGameOver && !level.game.getVipCreated(); trip++) {
			Lap(level);
			St(level, "lap");
		}
		for (int i = 0; i < 600; i++) { St(level, "f"); Engine.RunFrame(); }
		o.WriteLine("ms=" + sw.ElapsedMilliseconds);
		sw.Restart();
		RunUntil(Time.time + 5f);
		o.WriteLine("5s ms=" + sw.ElapsedMilliseconds);
		sw.Restart();
		for (int i = 0; i < 50; i++) Engine.RunFrame(0.1f);
		o.WriteLine("5s by 0.1 ms=" + sw.ElapsedMilliseconds);
		St(level, "end");
		var rp = level.game.gameOverObj.GetComponent<ResultsPanel>();
		o.WriteLine("title=" + rp.titleLabel[0].text + " fail=" + rp.failReasonLabel.text + " obj=" + rp.objectivesLabel[0].text + "|" + rp.objectivesLabel[1].text + "|" + rp.objectivesLabel[2].text);
		var pdm = PlayerDataManager.Instance;
		o.WriteLine("coins=" + (int)pdm.securePlayerData.coins + " score0=" + (int)pdm.securePlayerData.stageScore[0] + " unlocked1=" + (bool)pdm.securePlayerData.stageUnlocked[1]);
		foreach (var l in Engine.LogLines) o.WriteLine(l);
		foreach (var e in Engine.Exceptions) o.WriteLine(e.ToString());
	}
}
