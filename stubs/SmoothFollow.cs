// Stand-in for the Standard Assets chase camera script: keeps its object distance behind the target, facing the way the target faces.
using UnityEngine;

public class SmoothFollow : MonoBehaviour {
	public Transform target;
	public float distance = 10f;

	void LateUpdate () {
		if(target == null) return;
		transform.rotation = target.rotation;
		transform.position = target.position - target.rotation * new Vector3(0, 0, distance);
	}
}
