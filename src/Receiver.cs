/*
 * Moves this object to match a remote pose sent as '#'-separated text. Receive parses the packet
 * number, position and quaternion components into fields. Teleport mode applies them at once; the
 * other modes call CalculateSpeeds to get per-component speeds toward the new target. Update then
 * uses those speeds: Extend keeps moving at them for 0.05 s after each packet, and Calculate steps
 * each component toward the target without passing it.
 */
using UnityEngine;
using System.Globalization;

public class Receiver : MonoBehaviour {
	
	private float px_;
	private float py_;
	private float pz_;
	private float rx_;
	private float ry_;
	private float rz_;
	
	private float px;
	private float py;
	private float pz;
	private float rx;
	private float ry;
	private float rz;
	private float rw;
	
	/// <summary>
	/// Starts at 1, so the first packet's number difference is measured against 1.
	/// </summary>
	private float currPacketNum = 1;
	
	private float lastPacketNum;
	
	/// <summary>
	/// Time.time when the last packet-number field arrived; Extend mode moves only within 0.05 s of
	/// it.
	/// </summary>
	private float currPacketTS;
	
	/// <summary>
	/// Units per second toward the latest target, set by CalculateSpeeds and used by Update.
	/// </summary>
	private float spx;
	private float spy;
	private float spz;
	
	private float srx;
	private float sry;
	private float srz;
	private float srw;
	
	private bool syncStarted;
	
	[SerializeField] private MoveMode moveMode;
	
	enum MoveMode {
		Teleport,
		Extend,
		Calculate
	}
	
	/// <summary>
	/// Fields end with '#' in this order: packet number, px, py, pz, rx, ry, rz, rw. A last field
	/// with no '#' is dropped, and extra fields are ignored. Numbers use '.' whatever the culture;
	/// float.Parse throws on bad text.
	/// </summary>
	public void Receive(string message) {
		string buff = string.Empty;
		int dataType = 0;
		
		// dataType counts the '#' characters seen so far and so selects the field: "7#1.5#" stores
		// 7 as the packet number and 1.5 as px.
		for(int i = 0; i < message.Length; i++) {
			if(message[i] != '#') {
				buff += message[i];
			} else {
				switch(dataType) {
					case 0:
						// lastPacketNum keeps the previous number so CalculateSpeeds can scale by
						// the gap between packets.
						lastPacketNum = currPacketNum;
						currPacketNum = float.Parse(buff, CultureInfo.InvariantCulture);
						currPacketTS = Time.time;
						break;
					case 1:
						px_ = px;
						px = float.Parse(buff, CultureInfo.InvariantCulture);
						break;
					case 2:
						py_ = py;
						py = float.Parse(buff, CultureInfo.InvariantCulture);
						break;
					case 3:
						pz_ = pz;
						pz = float.Parse(buff, CultureInfo.InvariantCulture);
						break;
					case 4:
						rx_ = rx;
						rx = float.Parse(buff, CultureInfo.InvariantCulture);
						break;
					case 5:
						ry_ = ry;
						ry = float.Parse(buff, CultureInfo.InvariantCulture);
						break;
					case 6:
						rz_ = rz;
						rz = float.Parse(buff, CultureInfo.InvariantCulture);
						break;
					case 7:
						rw = float.Parse(buff, CultureInfo.InvariantCulture);
						break;
				}
				
				buff = string.Empty;
				dataType++;
			}
		}
		
		// Teleport skips CalculateSpeeds, so the stored speeds stay from any earlier mode.
		if(moveMode == MoveMode.Teleport) {
			transform.position = new Vector3(px, py, pz);
			transform.rotation = new Quaternion(rx, ry, rz, rw);
		} else {
			CalculateSpeeds();
		}
	}
	
	private void CalculateSpeeds() {
		// Assumes 0.05 s per packet. A target 1 unit away, 2 packets later, gives 10 units/s. A
		// repeated packet number counts as one packet.
		float packetNumDiff = (currPacketNum - lastPacketNum);
		if(packetNumDiff == 0) packetNumDiff = 1;
		float timeStep = 0.05f;
		float coef = (timeStep * packetNumDiff);
		spx = (px - transform.position.x) / (coef);
		spy = (py - transform.position.y) / (coef);
		spz = (pz - transform.position.z) / (coef);
		
		// Rotation speeds work on each quaternion component separately, with the same time scale
		// as position.
		srx = (rx - transform.rotation.x) / (coef);
		sry = (ry - transform.rotation.y) / (coef);
		srz = (rz - transform.rotation.z) / (coef);
		srw = (rw - transform.rotation.w) / (coef);
	}
	
	private void Update() {
		if(moveMode == MoveMode.Extend) {
			// Extend moves only during the 0.05 s after the last packet.
			if(Time.time < currPacketTS + 0.05f) {
				// Moves in world space so the speeds match world-position differences.
				transform.Translate(spx * Time.deltaTime, spy * Time.deltaTime, spz * Time.deltaTime, Space.World);
				transform.rotation = new Quaternion(transform.rotation.x + srx * Time.deltaTime, transform.rotation.y + sry * Time.deltaTime,
													transform.rotation.z + srz * Time.deltaTime, transform.rotation.w + srw * Time.deltaTime);
			}
		} else if(moveMode == MoveMode.Calculate) {
			// The absolute speed caps the step, so MoveTowards stops at the target instead of
			// overshooting: with spx 10 and a 0.02 s frame, x moves 0.2 per frame.
			transform.position = new Vector3(Mathf.MoveTowards(transform.position.x, px, Mathf.Abs(spx) * Time.deltaTime),
											 Mathf.MoveTowards(transform.position.y, py, Mathf.Abs(spy) * Time.deltaTime),
											 Mathf.MoveTowards(transform.position.z, pz, Mathf.Abs(spz) * Time.deltaTime));
											 
			transform.rotation = new Quaternion(Mathf.MoveTowards(transform.rotation.x, rx, Mathf.Abs(srx) * Time.deltaTime), 
												Mathf.MoveTowards(transform.rotation.y, ry, Mathf.Abs(sry) * Time.deltaTime), 
												Mathf.MoveTowards(transform.rotation.z, rz, Mathf.Abs(srz) * Time.deltaTime),
												Mathf.MoveTowards(transform.rotation.w, rw, Mathf.Abs(srw) * Time.deltaTime));
		}
	}
}
