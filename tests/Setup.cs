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
		// A new app starts with no secondary dialogs registered; the static list would otherwise
		// carry an earlier test's destroyed dialogs, which its interface-typed null check cannot see.
		typeof(MenuManager).GetField("secondaryDialog", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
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

	// Runs frames until the given game time (scaled) is reached; fails rather than hangs when time stands still.
	protected static void RunUntil(float time) {
		RunWhile(() => Time.time < time - 1e-4f);
	}

	// Runs frames while the condition holds, for at most ten minutes of frames.
	protected static void RunWhile(Func<bool> condition) {
		for (int frames = 0; condition(); frames++) {
			Assert.True(frames < 36000, "still waiting after 36000 frames");
			Engine.RunFrame();
		}
	}
}
