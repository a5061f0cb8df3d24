/*
 * Moves this object with the Horizontal and Vertical axes. Every 0.05 seconds it builds a
 * '#'-separated text packet holding a sequence number, the position and the rotation quaternion,
 * and hands it to the Receiver, dropping some packets at random to simulate loss.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class Sender : MonoBehaviour {


	public Receiver receiver;
	private Transform _transform;
	[SerializeField] private float packetLossRate;
	private double packetNum = 1;

	void Start () {
		_transform = this.transform;
		StartCoroutine(SendPlayerData());
	}
	
	// Update is called once per frame
	void Update () {
		this._transform.Translate(Input.GetAxis("Horizontal") * 15 * Time.deltaTime, 0, Input.GetAxis("Vertical") * 15 * Time.deltaTime);
	}

	IEnumerator SendPlayerData(){
		while (true) {
			// Invariant culture keeps '.' as the decimal mark; the first packet at the origin with
			// no rotation reads 1#0#0#0#0#0#0#1#.
			string message = packetNum.ToString(CultureInfo.InvariantCulture) + "#";
			message += this._transform.position.x.ToString(CultureInfo.InvariantCulture) + "#";
			message += this._transform.position.y.ToString(CultureInfo.InvariantCulture) + "#";
			message += this._transform.position.z.ToString(CultureInfo.InvariantCulture) + "#";
			message += this._transform.rotation.x.ToString(CultureInfo.InvariantCulture) + "#";
			message += this._transform.rotation.y.ToString(CultureInfo.InvariantCulture) + "#";
			message += this._transform.rotation.z.ToString(CultureInfo.InvariantCulture) + "#";
			message += this._transform.rotation.w.ToString(CultureInfo.InvariantCulture) + "#";
			// With packetLossRate 0.2 a packet is sent when Random.value is below 0.8, so about
			// 80% get through.
			if(Random.value < (1 - packetLossRate)){
				receiver.Receive(message);	
			}
			// The number still increases for dropped packets, so losses leave gaps in the
			// numbering.
			packetNum++;
			yield return new WaitForSeconds(0.05f);
		}
	}
}
