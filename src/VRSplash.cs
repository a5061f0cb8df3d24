/*
 * Shows the logo for two seconds, then hides it, darkens the first two cameras' backgrounds and
 * enables the tm renderers. After five more seconds it loads scene index 1.
 */
using UnityEngine;
using System.Collections;

public class VRSplash : MonoBehaviour {
	
	public Renderer logo;
	public Camera[] cams;
	public Renderer[] tm;

	IEnumerator Start () {
		yield return new WaitForSeconds(2);
		logo.enabled = false;
		Color c = new Color(0.1f, 0.1f, 0.1f);
		cams[1].backgroundColor = cams[0].backgroundColor = c;
		for (int i = 0; i < tm.Length; i++) {
			tm[i].enabled = true;
		}
		yield return new WaitForSeconds(5);
		Application.LoadLevel(1);
	}
}
