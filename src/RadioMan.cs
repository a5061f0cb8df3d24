/*
 * Plays the songs array in a loop through this object's AudioSource, showing title, artist and
 * album art, spinning a disk graphic while a song loads, and scaling bar transforms to the live
 * spectrum. Next starts a 1.5 second loading phase (mode 0), after which NextCo plays the clip
 * (mode 1). ToggleSwitch switches to silence (mode 2) and back. Update_ reads playbackFlags, a
 * start time and a duration, to move on to the next song when one ends.
 */
using UnityEngine;
using System.Collections;

public class RadioMan : MonoBehaviour {

	[SerializeField] private AudioClip[] songs;
	[SerializeField] private Transform[] spectrumLines;
	[SerializeField] private string[] titles;
	[SerializeField] private string[] artists;
	[SerializeField] private TextMesh[] songDetailsTXM;
	[SerializeField] private Texture2D[] albumArtImgs;
	[SerializeField] private Renderer albumArtRenderer;
	[SerializeField] private Renderer diskRenderer;
	[SerializeField] private float[] playbackFlags;
	private int playbackMode;
	private int songIndex;

	void Start () {
		// Start time and duration; an infinite duration keeps Update_ from advancing on its own.
		playbackFlags = new float[] {0, Mathf.Infinity};
		StartCoroutine(Update_());
		// Starting at 1 means the first Next plays index 2, or index 0 when there are exactly two
		// songs.
		songIndex = 1;
		Next();
	}

	void Next () {
		playbackMode = 0;
		playbackFlags[0] = Time.time;
		playbackFlags[1] = Mathf.Infinity;
		StartCoroutine(DiskStream());
		StartCoroutine(NextCo());
	}

	IEnumerator DiskStream () {
		diskRenderer.enabled = true;
		Transform diskTransform = diskRenderer.gameObject.GetComponent<Transform>();
		while (playbackMode == 0) {
			yield return new WaitForSeconds(0.25f);
			diskTransform.localEulerAngles = new Vector3(diskTransform.localEulerAngles.x, Random.value * 180, diskTransform.localEulerAngles.z);
		}
	}
	
	IEnumerator NextCo () {
		audio.Stop();
		playbackMode = 0;
		songDetailsTXM[0].text = songDetailsTXM[1].text = "LOADING...";
		albumArtRenderer.enabled = false;
		yield return new WaitForSeconds(1.5f);
		playbackFlags[0] = Time.time;
		songIndex ++;
		if(songIndex == songs.Length){songIndex = 0;}
		audio.clip = songs[songIndex];
		audio.Play();
		playbackMode = 1;
		// From here Update_ calls Next once Time.time passes the start time plus the clip length.
		playbackFlags[1] = songs[songIndex].length;
		songDetailsTXM[0].text = titles[songIndex];
		songDetailsTXM[1].text = artists[songIndex];
		albumArtRenderer.enabled = true;
		albumArtRenderer.material.mainTexture = albumArtImgs[songIndex];
		diskRenderer.enabled = false;
	}

	void ToggleSwitch () {
		if(playbackMode != 2){
			playbackMode = 2;
			playbackFlags[0] = Time.time;
			playbackFlags[1] = Mathf.Infinity;
			audio.Stop();
		}
		else{
			Next();
		}
	}

	IEnumerator AutoChange (float songDuration) {
		yield return new WaitForSeconds(songDuration);
		Next();
	}
	
	void Update () {
		if(Input.GetKeyUp(KeyCode.T) || Input.GetKeyUp(KeyCode.Joystick1Button4)){
			Next();
		}
		if(Input.GetKeyUp(KeyCode.Joystick1Button3)){
			ToggleSwitch();
		}
	}

	IEnumerator Update_ () {
		while (true) {
			if (Time.time > playbackFlags[0] + playbackFlags[1]) {
				this.Next();
			}
			float[] spectrum = audio.GetSpectrumData(1024, 0, FFTWindow.BlackmanHarris);
			for (int i = 10; i < 23; i ++) {
				if(playbackMode == 1){
					// Bars use every second bin from 0 to 24; a bin value of 0.01 gives (ln 0.01 +
					// 10) * 0.4, about 2.16, which is then clamped to 0 through 4.
					spectrumLines[i -10].localScale = new Vector3(spectrumLines[i -10].localScale.x, Mathf.Clamp((Mathf.Log(spectrum[(i-10) * 2]) + 10) * 0.4f, 0, 4), spectrumLines[i -10].localScale.z);
				}
				else{
					spectrumLines[i -10].localScale = new Vector3(spectrumLines[i -10].localScale.x, 0, spectrumLines[i -10].localScale.z);
				}
			}
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}
}
