/*
 * Survives scene loads and opens a FlurryAgent session on start, ending it when destroyed.
 */
using UnityEngine;

public class VRMan : MonoBehaviour {
	
	private void Start () {
		DontDestroyOnLoad(gameObject);
		FlurryAgent.Instance.onStartSession( "YOUR_FLURRY_API_KEY" );
	}
	
	private void OnDestroy() {
		FlurryAgent.Instance.onEndSession();	
	}
}
