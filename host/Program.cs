// The start: does the engine's part at launch for the first scene, the splash (LogoSplash). It
// creates that scene's objects, runs frames and prints what happens. Scenes are engine content and
// are not written, so when the splash asks for "main" the host says so and ends.
using System;
using UnityEngine;

static class Program {
	static int Main() {
		GameObject canvas = new GameObject("Canvas");
		LogoSplash splash = canvas.AddComponent<LogoSplash>();
		splash.logoDrariVo = Logo("logoDrariVo", canvas);
		splash.logoMDA = Logo("logoMDA", canvas);

		float nextPrint = 0f;
		while (Engine.ScenesRequested.Count == 0 && Time.time < 30f) {
			Engine.RunFrame();
			if (Time.time >= nextPrint) {
				Console.WriteLine(string.Format("t={0:F2}s  logoMDA x={1,7:F1}  logoDrariVo x={2,7:F1}", Time.time, splash.logoMDA.anchoredPosition.x, splash.logoDrariVo.anchoredPosition.x));
				nextPrint += 0.5f;
			}
		}
		if (Engine.ScenesRequested.Count == 0) return 1;
		Console.WriteLine(string.Format("t={0:F2}s  the splash asks for scene \"{1}\"; scenes are engine content, so the start ends here.", Time.time, Engine.ScenesRequested[0]));
		return 0;
	}

	static RectTransform Logo(string name, GameObject parent) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<RectTransform>();
	}
}
