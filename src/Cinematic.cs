/*
 * Plays a list of named animation clips on this object one after another. Releasing B or joystick
 * button 1 attaches this object to the car and switches to the race and UI cameras.
 */
using UnityEngine;

public class Cinematic : MonoBehaviour {

	[SerializeField] private string[] anims;
	[SerializeField] private int animIndex;
	private bool waiting;
	[SerializeField] private Transform car;
	[SerializeField] private Camera uiCam;
	[SerializeField] private Camera raceCam;
	[SerializeField] private GameObject labels;
	

	void NextAnim () {
		animIndex++;
		// After the last clip it sets waiting and plays nothing more.
		if(animIndex == anims.Length){waiting = true; return;}
		animation.Play(anims[animIndex]);
	}

	void Update () {
        if(Input.GetKeyUp(KeyCode.Joystick1Button1) || Input.GetKeyUp(KeyCode.B)){
	        transform.parent = car;
	        transform.localPosition = new Vector3(0, 0, 0);
	        camera.enabled = false;
	        uiCam.enabled = raceCam.enabled = true;
	        labels.SetActive(false);
        }

	}
}
