/*
 * Holds car and camera references and a stress flag; Start and Check do nothing.
 */
using UnityEngine;
using System.Collections;

public class LightCuller : MonoBehaviour {
	
	private bool stress;
	public Transform car, cam;
	
	void Start () {

	}
	
	IEnumerator Check () {
		yield break;
	}
}
