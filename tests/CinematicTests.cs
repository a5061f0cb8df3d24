/*
 * This test checks the race intro. A NextAnim message must move the cinematic camera on to
 * Flyover. One frame with B released must then switch to the UI and race cameras, remove the
 * labels and seat the camera at the car's origin.
 */
using UnityEngine;
using Xunit;

public class CinematicTests {
	[Fact]
	public void AnimationEventPlaysTheNextClipAndBSkipsToTheRaceCameras() {
		Game.Load(1);
		Cinematic cinematic = Game.Find<Cinematic>("CinematicCam");
		cinematic.gameObject.SendMessage("NextAnim");
		Assert.True(cinematic.animation.IsPlaying("Flyover"));
		Input.keysUp.Add(KeyCode.B);
		Program.Play(1 / 60f);
		Assert.False(cinematic.camera.enabled);
		Assert.True(Game.Find<Camera>("UICam").enabled && Game.Find<Camera>("RaceCam").enabled);
		Assert.Null(GameObject.Find("Labels"));
		Assert.Equal(Game.Find<Transform>("Car"), cinematic.transform.parent);
		Assert.Equal(new Vector3(0, 0, 0), cinematic.transform.localPosition);
	}
}
