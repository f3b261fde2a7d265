/*
 * Checks the logo splash. Both logos start far left at -1800, the second slides to 0 by 2.2 s
 * while the first stays put, and the "main" scene is requested between 6.9 and 7.1 s.
 */
using UnityEngine;
using Xunit;

public class SplashTests : GameTest {
	[Fact]
	public void LogosSlideAcrossThenMainIsAskedForAfterSevenSeconds() {
		GameObject canvas = new GameObject("Canvas");
		LogoSplash splash = canvas.AddComponent<LogoSplash>();
		splash.logoDrariVo = new GameObject("logoDrariVo").AddComponent<RectTransform>();
		splash.logoMDA = new GameObject("logoMDA").AddComponent<RectTransform>();

		Engine.RunFrame();
		Assert.Equal(-1800f, splash.logoDrariVo.anchoredPosition.x, 0);
		Assert.True(splash.logoMDA.anchoredPosition.x < -1700f);

		// RunUntil takes absolute game time, so these checkpoints count from the splash's start.
		RunUntil(2.2f);
		Assert.Equal(0f, splash.logoMDA.anchoredPosition.x, 1);
		Assert.Equal(-1800f, splash.logoDrariVo.anchoredPosition.x, 0);

		RunUntil(6.9f);
		Assert.Empty(Engine.ScenesRequested);
		RunUntil(7.1f);
		Assert.Equal(new[] { "main" }, Engine.ScenesRequested);
		Assert.Empty(Engine.Exceptions);
	}
}
