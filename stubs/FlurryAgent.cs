// Stand-in for the Flurry analytics plug-in: reports each session call through Debug.Log and sends nothing.
using UnityEngine;

public class FlurryAgent {
	public static readonly FlurryAgent Instance = new FlurryAgent();

	public void onStartSession(string apiKey) {
		Debug.Log("Flurry session started: " + apiKey);
	}

	public void onEndSession() {
		Debug.Log("Flurry session ended");
	}
}
