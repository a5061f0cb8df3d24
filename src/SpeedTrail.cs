/*
 * Slides along its local negative x at 350 units per second and destroys itself three seconds
 * after Start.
 */
using UnityEngine;

public class SpeedTrail : MonoBehaviour {

	private float birthTime;
	void Start () {
		birthTime = Time.time;
	}
	
	void Update () {
		transform.Translate(-35*10 * Time.deltaTime, 0, 0);
	
		if(Time.time - birthTime > 3){
			Destroy(gameObject);
		}
	}
}
