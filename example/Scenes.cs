// Builds the two levels that the Unity scenes hold, as the editor and inspector would: 0, the splash, and 1, the race.
using System;
using System.Reflection;
using UnityEngine;

public static class Scenes {
	/// <summary>
	/// This string is handed to the receiver's moveMode field when the race is built. Set parses it
	/// if that field is an enum.
	/// </summary>
	public static string moveMode = "Calculate";

	public static void Register() {
		// The array order defines the level numbers: LoadLevel(0) runs Splash and LoadLevel(1)
		// runs Race. It must be set before any LoadLevel call.
		Application.levels = new Action[] { Splash, Race };
	}

	/// <summary>
	/// Private fields are set by reflection, as the inspector would. A string value is parsed by
	/// name when the field is an enum, for example "Teleport". An unknown field name makes GetField
	/// return null, and reading FieldType then throws NullReferenceException.
	/// </summary>
	public static void Set(object target, string field, object value) {
		FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		f.SetValue(target, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, (string)value) : value);
	}

	/// <summary>
	/// The value comes back boxed, so callers must cast it to the field's exact type, such as
	/// double or float.
	/// </summary>
	public static object Get(object target, string field) {
		return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	/// <summary>
	/// The parent is set before localPosition, so y is measured from the parent. For example,
	/// CentreOfMass ends up 2 below the car.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float y = 0) {
		GameObject o = new GameObject(name);
		o.transform.parent = parent;
		o.transform.localPosition = new Vector3(0, y, 0);
		return o;
	}

	/// <summary>
	/// Each component gets its own new object, named so that GameObject.Find can reach it.
	/// </summary>
	static T Add<T>(string name, Transform parent = null) where T : Component, new() {
		return Make(name, parent).AddComponent<T>();
	}

	static void Splash() {
		VRSplash splash = Add<VRSplash>("Splash");
		splash.logo = Add<Renderer>("Logo");
		splash.cams = new[] { Add<Camera>("LeftEye"), Add<Camera>("RightEye") };
		splash.tm = new[] { Add<Renderer>("Presents"), Add<Renderer>("Title") };
		// The splash texts start disabled, so Print reports texts off until something enables
		// them.
		foreach (Renderer text in splash.tm) text.enabled = false;
		Add<VRMan>("Analytics");
		Add<PersistentObject>("Persistent");
	}

	static void Race() {
		CarEngineScript car = Add<CarEngineScript>("Car");
		car.gameObject.AddComponent<Rigidbody>();
		car.gameObject.AddComponent<AudioSource>();
		car.FrontLeftWheel = Add<WheelCollider>("FrontLeftWheel", car.transform);
		car.FrontRightWheel = Add<WheelCollider>("FrontRightWheel", car.transform);
		car.BackLeftWheel = Add<WheelCollider>("BackLeftWheel", car.transform);
		car.BackRightWheel = Add<WheelCollider>("BackRightWheel", car.transform);
		car.centreOfMass = Make("CentreOfMass", car.transform, -2).transform;
		car.sight = Make("Sight", car.transform, 1).transform;
		// Five ratios give gears 0 to 4. Gear 0 has the largest ratio, 4.
		car.GearRatio = new[] { 4f, 3f, 2f, 1.5f, 1f };
		car.lowSpeed = 50; car.lowSpeedSteer = 30;
		car.medSpeed = 100; car.medSpeedSteer = 20;
		car.highSpeedSteer = 10;
		car.drivingRPM = 600; car.boostRPM = 900; car.boostSpeed = 250; car.maxSpeed = 200;
		// Button rectangles are in screen pixels: left covers x 0 to 200, right 200 to 400, and
		// brake 824 to 1024, all with y 0 to 200. The tests touch at x 100, 300 and 900.
		car.SetLeftButton(new Rect(0, 0, 200, 200));
		car.SetRightButton(new Rect(200, 0, 200, 200));
		car.SetBrakeButton(new Rect(824, 0, 200, 200));
		// The race starts in control 1, where the tests steer with the touch buttons. They send
		// SetControl 0 before steering by tilt.
		car.SetControl(1);
		// The respawn point is 5 above the origin and turned 180 degrees about y.
		GameObject respawnPoint = Make("RespawnPoint", null, 5);
		respawnPoint.transform.rotation = Quaternion.Euler(0, 180, 0);
		car.RespawnUpdate(respawnPoint.transform, 0);
		GameObject trail = Make("SpeedTrail");
		trail.AddComponent<SpeedTrail>();
		// The template is inactive, so Engine.Frame never runs its scripts and GameObject.Find
		// skips it. The stub's Instantiate gives active clones.
		trail.SetActive(false);
		car.speedTrail = trail.transform;

		SmoothFollow follow = Add<SmoothFollow>("ChaseCam");
		follow.target = car.transform;
		Set(car, "smoothFollow_cam", follow);
		Set(car, "carCamera", follow.gameObject.AddComponent<Camera>());

		Cinematic cinematic = Add<Cinematic>("CinematicCam");
		cinematic.gameObject.AddComponent<Camera>();
		string[] anims = { "Intro", "Flyover", "Grid" };
		// The animation starts on "Intro", the first name in the list stored next.
		cinematic.gameObject.AddComponent<Animation>().Play(anims[0]);
		Set(cinematic, "anims", anims);
		Set(cinematic, "car", car.transform);
		Camera uiCam = Add<Camera>("UICam"), raceCam = Add<Camera>("RaceCam");
		// Both of these cameras start off. The cinematic test expects them on once the intro is
		// skipped.
		uiCam.enabled = raceCam.enabled = false;
		Set(cinematic, "uiCam", uiCam);
		Set(cinematic, "raceCam", raceCam);
		Set(cinematic, "labels", Make("Labels"));

		RadioMan radio = Add<RadioMan>("Radio");
		radio.gameObject.AddComponent<AudioSource>();
		AudioClip[] songs = new AudioClip[3];
		Transform[] bars = new Transform[13];
		Texture2D[] art = new Texture2D[songs.Length];
		// Each song is 3 s of mono samples at 11025 Hz, 33075 values each. The songs are sine
		// waves of amplitude 0.5 at 40, 80 and 120 Hz for i = 0, 1 and 2.
		for (int i = 0; i < songs.Length; i++) {
			float[] samples = new float[3 * 11025];
			for (int s = 0; s < samples.Length; s++) samples[s] = 0.5f * MathF.Sin(2 * MathF.PI * 40 * (i + 1) * s / 11025);
			songs[i] = new AudioClip(samples, 11025);
			art[i] = new Texture2D { name = "Cover" + i };
		}
		// The 13 bars are children of the radio object, matching Bar0 to Bar12 in Print.
		for (int i = 0; i < bars.Length; i++) bars[i] = Make("Bar" + i, radio.transform).transform;
		Set(radio, "songs", songs);
		Set(radio, "spectrumLines", bars);
		Set(radio, "titles", new[] { "Low Hum", "Middle Tone", "High Whine" });
		Set(radio, "artists", new[] { "The Generators", "Sine Wave", "Oscillator" });
		// Title first, artist second, the order Print reads them back by name.
		Set(radio, "songDetailsTXM", new[] { Add<TextMesh>("SongTitle"), Add<TextMesh>("SongArtist") });
		Set(radio, "albumArtImgs", art);
		Set(radio, "albumArtRenderer", Add<Renderer>("AlbumArt"));
		Set(radio, "diskRenderer", Add<Renderer>("Disk"));

		Sender sender = Add<Sender>("Sender");
		sender.receiver = Add<Receiver>("Receiver");
		// The loss rate starts at 0.1; the network tests override it.
		Set(sender, "packetLossRate", 0.1f);
		// The mode is stored as a string and converted by Set if the receiver's field is an enum.
		Set(sender.receiver, "moveMode", moveMode);
	}
}
