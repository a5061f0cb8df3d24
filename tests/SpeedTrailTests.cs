using UnityEngine;
using Xunit;

public class SpeedTrailTests {
	[Fact]
	public void FliesBackAndIsGoneAfterThreeSeconds() {
		Application.Quit();
		GameObject trail = new GameObject("Trail");
		trail.transform.rotation = Quaternion.Euler(0, 90, 0);
		trail.AddComponent<SpeedTrail>();
		for (int i = 0; i < 60; i++) Engine.Frame(1 / 60f);
		Assert.Equal(350f, trail.transform.position.z, 2);
		for (int i = 0; i < 120; i++) Engine.Frame(1 / 60f);
		Assert.Contains(trail, Engine.objects);
		for (int i = 0; i < 2; i++) Engine.Frame(1 / 60f);
		Assert.DoesNotContain(trail, Engine.objects);
	}
}
