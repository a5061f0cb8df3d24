// Plays the game as the Unity host would: loads level 0, reads commands from standard input, plays the frames and prints the screen.
using System;
using System.Linq;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		// The move mode must be set before Register and LoadLevel, because Scenes reads it only
		// while building the race level.
		if (args.Length > 0) Scenes.moveMode = args[0];
		Scenes.Register();
		Application.LoadLevel(0);
		string line;
		while ((line = Console.ReadLine()) != null) {
			// Each line is one command. An empty or all-space line splits to no words, so w[0]
			// throws IndexOutOfRangeException and is reported like the other bad commands below.
			// Bad commands are bad numbers (FormatException), unknown key names or object names
			// (ArgumentException, including the one from Find) and missing words. Any other
			// exception is not caught and ends the program.
			try {
				Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			} catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
				Console.WriteLine("? unknown or malformed command: " + line);
			}
		}
		Application.Quit();
	}

	public static void Play(float seconds) {
		// Time always advances in fixed 1/60 s frames, with the frame count rounded from the
		// seconds. For example, 0.1 s plays 6 frames, and anything under about 1/120 s plays none.
		for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Engine.Frame(1 / 60f);
	}

	public static void Touch(params float[] xy) {
		// Values are read as x, y pairs, so an odd count drops the last value. No values at all
		// leaves no touches, which is how the touch command with no numbers lifts every finger.
		Input.touches = new Touch[xy.Length / 2];
		for (int i = 0; i < Input.touches.Length; i++) Input.touches[i].position = new Vector2(xy[2 * i], xy[2 * i + 1]);
	}

	static GameObject Find(string name) {
		return GameObject.Find(name) ?? throw new ArgumentException("no " + name);
	}

	static void Run(string[] w) {
		switch (w[0]) {
			case "wait":
				Play(float.Parse(w[1]));
				Print();
				break;
			// Engine.Frame clears keysUp after each frame, so a key command counts as released for
			// the next frame only. Hold lasts until a matching release.
			case "key": Input.keysUp.Add(Enum.Parse<KeyCode>(w[1])); break;
			case "hold": Input.keysHeld.Add(Enum.Parse<KeyCode>(w[1])); break;
			case "release": Input.keysHeld.Remove(Enum.Parse<KeyCode>(w[1])); break;
			case "touch": Touch(w.Skip(1).Select(float.Parse).ToArray()); break;
			case "tilt": Input.acceleration = new Vector3(float.Parse(w[1]), 0, 0); break;
			case "axis": Input.axes[w[1]] = float.Parse(w[2]); break;
			case "wheels":
				// Both front wheels are set from the two values. Since there is no physics, they
				// keep these values until set again.
				Find("FrontLeftWheel").GetComponent<WheelCollider>().rpm = float.Parse(w[1]);
				Find("FrontRightWheel").GetComponent<WheelCollider>().rpm = float.Parse(w[2]);
				break;
			// This replaces the whole velocity with a forward speed along z only.
			case "speed": Find("Car").rigidbody.velocity = new Vector3(0, 0, float.Parse(w[1])); break;
			// Without a fourth word, null is sent. Engine.Call passes the value only to methods
			// that take one parameter.
			case "send": Find(w[1]).SendMessage(w[2], w.Length > 3 ? int.Parse(w[3]) : null); break;
			// An unknown command word is turned into the same report as a malformed one.
			default: throw new FormatException();
		}
	}

	static string OnOff(bool on) {
		return on ? "on" : "off";
	}

	/// <summary>
	/// Each section is printed only if its objects exist. Returning when there is no car means the
	/// splash level prints just the first lines. Find throws when a race object is missing, and
	/// Main reports that as a bad command.
	/// </summary>
	static void Print() {
		Console.WriteLine($"time {Time.time:0.00} level {Application.loadedLevel}");
		VRSplash splash = GameObject.Find("Splash")?.GetComponent<VRSplash>();
		// These fields are read straight from the splash script. Only the first camera and the
		// first text are reported.
		if (splash != null)
			Console.WriteLine($"splash: logo {OnOff(splash.logo.enabled)}, background {splash.cams[0].backgroundColor}, texts {OnOff(splash.tm[0].enabled)}");
		Console.WriteLine($"analytics {OnOff(GameObject.Find("Analytics") != null)}, persistent object {OnOff(GameObject.Find("Persistent") != null)}");
		CarEngineScript car = GameObject.Find("Car")?.GetComponent<CarEngineScript>();
		if (car == null) return;
		WheelCollider wheel = car.FrontLeftWheel;
		// EngineRPM is not public, so it is read by reflection. Trails are counted as the live
		// clones of the SpeedTrail template.
		Console.WriteLine($"car: gear {car.CurrentGear}, rpm {Scenes.Get(car, "EngineRPM"):0}, motor {wheel.motorTorque:0.#}, brake {wheel.brakeTorque}, steer {wheel.steerAngle:0.#}, pitch {car.audio.pitch:0.##}, drag {car.rigidbody.drag:0.###}, centre of mass {car.rigidbody.centerOfMass}, speed {car.speed:0.#}, trails {Engine.objects.Count(o => o.name == "SpeedTrail(Clone)")}, wheel mass {wheel.mass}");
		SmoothFollow follow = Find("ChaseCam").GetComponent<SmoothFollow>();
		Console.WriteLine($"chase camera: distance {follow.distance:0.##}, field of view {follow.camera.fieldOfView:0.#}, position {follow.transform.position}");
		Cinematic cinematic = Find("CinematicCam").GetComponent<Cinematic>();
		// The clip shown is the first name in the cinematic's own list that the Animation reports
		// as playing. It is null, and prints empty, when none is playing.
		string clip = ((string[])Scenes.Get(cinematic, "anims")).FirstOrDefault(cinematic.animation.IsPlaying);
		Console.WriteLine($"cinematic: clip {clip}, cameras cinematic {OnOff(cinematic.camera.enabled)} ui {OnOff(Find("UICam").GetComponent<Camera>().enabled)} race {OnOff(Find("RaceCam").GetComponent<Camera>().enabled)}, labels {OnOff(GameObject.Find("Labels") != null)}, position {cinematic.transform.position}");
		Renderer art = Find("AlbumArt").GetComponent<Renderer>();
		// Bars Bar0 to Bar12 are printed by their y scale with one decimal.
		string bars = string.Join(" ", Enumerable.Range(0, 13).Select(i => Find("Bar" + i).transform.localScale.y.ToString("0.0")));
		// Album art shows the texture name of the renderer's material while the renderer is
		// enabled, and "off" otherwise.
		Console.WriteLine($"radio: {Find("SongTitle").GetComponent<TextMesh>().text} / {Find("SongArtist").GetComponent<TextMesh>().text}, art {(art.enabled ? art.material.mainTexture.name : "off")}, disk {OnOff(Find("Disk").GetComponent<Renderer>().enabled)}, bars {bars}");
		Console.WriteLine($"network: sender {Find("Sender").transform.position}, receiver {Find("Receiver").transform.position}");
	}
}
