/*
 * Loads the splash level and checks, by elapsed time, that the logo gives way to darkened cameras
 * and text, that level 1 then loads without the splash but with the persistent object, and that
 * analytics ends its session only on quit.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SplashTests {
	[Fact]
	public void SplashDarkensAfterTwoSecondsAndLoadsTheRaceFiveLater() {
		Game.Load(0);
		VRSplash splash = Game.Find<VRSplash>("Splash");
		Program.Play(1.9f);
		Assert.True(splash.logo.enabled);
		Assert.False(splash.tm[0].enabled);
		Program.Play(0.2f);
		Assert.False(splash.logo.enabled);
		Assert.All(splash.cams, cam => Assert.Equal(new Color(0.1f, 0.1f, 0.1f), cam.backgroundColor));
		Assert.All(splash.tm, text => Assert.True(text.enabled));
		Program.Play(4.8f);
		// After 2.1 + 4.8 = 6.9 seconds level 0 is still loaded, and 0.2 more seconds brings the
		// switch.
		Assert.Equal(0, Application.loadedLevel);
		Program.Play(0.2f);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Null(GameObject.Find("Splash"));
	}

	[Fact]
	public void PersistentObjectSurvivesTheLevelLoad() {
		Game.Load(0);
		Program.Play(7.2f);
		Assert.NotNull(GameObject.Find("Persistent"));
	}

	[Fact]
	public void AnalyticsSessionSpansTheLevelLoadAndEndsOnDestroy() {
		Game.Load(0);
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Program.Play(7.2f);
		Assert.Contains("Flurry session started", log.ToString());
		Assert.DoesNotContain("ended", log.ToString());
		Application.Quit();
		Assert.Contains("Flurry session ended", log.ToString());
	}
}
