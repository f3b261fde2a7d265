using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a clean engine with its own empty prefs file.
public abstract class GameTest : IDisposable {
	protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

	protected GameTest() {
		Engine.Reset();
		Engine.EchoLog = false;
		PlayerPrefs.FilePath = prefsFile;
	}

	public void Dispose() {
		Engine.Reset();
		if (File.Exists(prefsFile)) File.Delete(prefsFile);
	}

	// A restart: the engine drops everything and the prefs are read again from the same file.
	protected void Restart() {
		Engine.Reset();
		PlayerPrefs.FilePath = prefsFile;
	}

	// Runs frames until the given game time (scaled) is reached.
	protected static void RunUntil(float time) {
		while (Time.time < time - 1e-4f) Engine.RunFrame();
	}
}
