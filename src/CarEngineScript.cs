/*
 * Drives a four-wheeled car each frame. Update turns touch buttons or device tilt into the static
 * steer value HORI and throttle value VERTI, then derives engine RPM from the front wheels and the
 * gear ratio. It then shifts gears and applies motor torque, brake torque, drag and speed-banded
 * steering to the front WheelColliders. A coroutine started in Start spawns speed-trail objects
 * while the static carSpeed is above 140. Touch control needs SetControl and the three button
 * setters called first, and RespawnNow needs RespawnUpdate.
 */
using UnityEngine;
using System.Collections;

public class CarEngineScript : MonoBehaviour {
	
	private Transform respawnPoint;
	/// <summary>
	/// Time of the last respawn, or of Start; RespawnNow ignores calls within 3 s of it.
	/// </summary>
	private float respawnReq;
	
	/// <summary>
	/// Set to 3 when speed exceeds maxSpeed and 1 otherwise, so the drag formula triples past the
	/// limit.
	/// </summary>
	private float dragMulti;
	/// <summary>
	/// Static, so every instance shares it; each Update overwrites it, and CarSpeed() returns the
	/// last value written.
	/// </summary>
	private static float carSpeed;
	public Transform sight;
	private WheelHit hit;

	public WheelCollider FrontLeftWheel;
	public WheelCollider FrontRightWheel;
	public WheelCollider BackLeftWheel;
	public WheelCollider BackRightWheel;

	public Transform speedTrail;
	
	[SerializeField] 
	private SmoothFollow smoothFollow_cam;
	
	[SerializeField] 
	private Camera carCamera;
	[SerializeField] 
	private GameObject[] carBodies;
	
	private int carBodyIndex;
	
	// Controls
	
	public Transform centreOfMass;

    /// <summary>
    /// Indexed by CurrentGear in the RPM and torque formulas; it must be non-empty, and a zero
    /// ratio makes the torque division infinite.
    /// </summary>
    public float[] GearRatio;
    public int CurrentGear = 0; //gear index value
    private float currentRPM = 0.0f;

    public double MaxEngineRPM = 3000.0f; //max rpm
    public double MinEngineRPM = 1000.0f; //min rpm
    private double EngineTorque; //torque
    private double EngineRPM = 0.0f;
	
	public float speed;

	/// <summary>
	/// VERTI is the throttle sign, 1 forward and -1 braking or reversing; HORI is the steer input,
	/// at most 1.1 either way from touch buttons. Both are static and shared across instances.
	/// </summary>
	private static float VERTI = 0;
	private static float HORI = 0;
	
	/// <summary>
	/// 1 selects on-screen touch buttons; any other value selects tilt steering with touch-anywhere
	/// braking.
	/// </summary>
	public int controls;

	/// <summary>
	/// Compared against Touch.position, so these are screen pixels with the origin at the bottom
	/// left.
	/// </summary>
	private Rect leftButton;
	private Rect rightButton;
	private Rect brakeButton;

	// Physics

	public float lowSpeed;
	/// <summary>
	/// Below lowSpeed the steer angle is lowSpeedSteer × HORI, below medSpeed it is medSpeedSteer ×
	/// HORI, and otherwise it is highSpeedSteer × HORI.
	/// </summary>
	public float lowSpeedSteer;
	public float medSpeed;
	public float medSpeedSteer;
	public float highSpeedSteer;
	/// <summary>
	/// boostRPM and drivingRPM are copied into EngineTorque, not used as RPM values.
	/// </summary>
	public float boostRPM;
	public float boostSpeed;
	public float drivingRPM;
	public float maxSpeed;
	
	// Audio
	public AudioClip[] crash;

	
	// Misc
	public GUIText debug;
	
	/// <summary>
	/// Setting respawnReq here means the first respawn is accepted only 3 s after start.
	/// </summary>
	public void Start () {
		dragMulti = 1f;
		respawnReq = Time.time;
		
		StartCoroutine(Update_());
	}
	
	/// <summary>
	/// Returns 1 only when r1 lies strictly inside r2. With a zero-size r1 this is a point test,
	/// and edges count as outside: point (10,10) against rect (0,0,10,10) fails because 10 &lt; 10
	/// is false.
	/// </summary>
	private int IsInsideRect(Rect r1, Rect r2) {
		if( r1.x > r2.x && r1.y > r2.y && r1.width + r1.x < r2.width + r2.x && r1.height + r1.y < r2.height + r2.y ) 
			return 1;
			
		return 0;
	}
	
	/// <summary>
	/// Runs forever. It waits 0.055 s during the first second and 0.01 s after that, but waits
	/// shorter than a frame still resume once per frame. Each trail becomes a child 20 units ahead
	/// on local x, 0–4 up, and 1.5–7 to either side on z.
	/// </summary>
	private IEnumerator Update_() {
		while(true) {
			if(carSpeed > 140) {
				Transform st = Instantiate(speedTrail, transform.position, transform.rotation) as Transform;
				st.parent = transform;
				st.localPosition = new Vector3(20f, Random.Range(0f, 4f), Random.value > .5f ? Random.Range(-7f, -1.5f) : Random.Range(1.5f, 7f));
			}
			
			if(Time.time > 1.0f)
				yield return new WaitForSeconds(0.01f);
			else
				yield return new WaitForSeconds(0.055f);
		}
	}
	
	public void Update() {
		if(Time.time > 1.0f) {
			// After the first second the camera pulls back to distance 18.5 and FOV 100; before
			// that it eases to 12 and 75.
			smoothFollow_cam.distance = Mathf.MoveTowards(smoothFollow_cam.distance, 18.5f, Time.deltaTime * 15f);
			carCamera.fieldOfView = Mathf.MoveTowards(carCamera.fieldOfView, 100f, Time.deltaTime * 25f);
		}
		else {
			smoothFollow_cam.distance = Mathf.MoveTowards(smoothFollow_cam.distance, 12f, Time.deltaTime * 2.5f);
			carCamera.fieldOfView = Mathf.MoveTowards(carCamera.fieldOfView, 75f, Time.deltaTime * 25f);
		}
		
		speed = rigidbody.velocity.magnitude; // measuring speed
		
		// Lowers the centre of mass as speed rises, from y = -2 at rest to -2.375 at 225. It reads
		// carSpeed from the previous frame, because carSpeed is updated further down.
		centreOfMass.localPosition = new Vector3(centreOfMass.localPosition.x, -2f - (0.375f*carSpeed/225f), centreOfMass.localPosition.z);
		
		if(controls == 1) {
			// Both steering buttons set lbs; rbs marks a brake request.
			int rbs = 0; int lbs = 0; // rbs = right brake side, lbs = -//-
			if (Input.touchCount > 0) {
				foreach(Touch touch in Input.touches) {
			        if (IsInsideRect(new Rect(touch.position.x, touch.position.y, 0, 0), leftButton) == 1) {
						lbs = 1;
						HORI = Mathf.MoveTowards(HORI, -1.1f, 3f * Time.deltaTime); // simulating button
			        }
					
					if (IsInsideRect(new Rect(touch.position.x, touch.position.y, 0, 0), rightButton) == 1) {
						lbs = 1;
						HORI = Mathf.MoveTowards(HORI, 1.1f, 3f * Time.deltaTime); // simulating button
					}
					
					if (IsInsideRect(new Rect(touch.position.x, touch.position.y, 0, 0), brakeButton) == 1) {
						rbs = 1; // right braking as well as the left part
					}
				}
				
				// Brakes when no steering button is touched, including a touch elsewhere, or when
				// steering with two or more fingers. One finger on the left button gives VERTI =
				// 1; one finger on empty screen gives -1.
				if(lbs == 0 || (lbs == 1 && Input.touchCount >= 2))
					rbs = 1;
				
				if(rbs == 1)
					VERTI = -1.0f;
				else
					VERTI = 1.0f;
					
			
			} else {
				// With no touch, HORI halves each frame toward 0 and the throttle is full.
				HORI = Mathf.Lerp(HORI, 0f, 0.5f);
				VERTI = 1f;
			}
		} else {
			// sin(3.5 × tilt) maps sideways acceleration into -1..1; any touch brakes.
			HORI = Mathf.Sin(Input.acceleration.x * 3.5f);
			if(Input.touchCount > 0)
				VERTI = -1.0f;
			else
				VERTI = 1.0f;
		}
		
		rigidbody.centerOfMass = centreOfMass.localPosition;
		
		carSpeed = rigidbody.velocity.magnitude;
		
		// With front wheels at 500 and 520 rpm and a ratio of 4, EngineRPM = 510 × 4 = 2040.
		EngineRPM = (FrontLeftWheel.rpm + FrontRightWheel.rpm) / 2.0f * GearRatio[CurrentGear]; //game calculates rpm for every wheel individually we need average value in order to emulate transmission
		
		ShiftGears();

		// Pitch is 1 at zero RPM and 2 at MaxEngineRPM; Abs makes reverse raise it too.
		audio.pitch = Mathf.Abs((float)(EngineRPM / MaxEngineRPM)) + 1.0f; // setting up pitch for car audio data
		
		if(Input.GetKey(KeyCode.Joystick1Button0) || Input.GetKey(KeyCode.RightShift)) // Boost check.
			EngineTorque = boostRPM;
		else
			EngineTorque = drivingRPM;
		
		if(rigidbody.velocity.magnitude > maxSpeed)
			dragMulti = 3f;
		else
			dragMulti = 1f;
		
		// A wheel turning against the requested direction gets 300 brake torque instead of drive.
		// motorTorque is not touched in this branch, so it keeps its last value.
		if ((FrontLeftWheel.rpm * VERTI) < 0) {
			FrontLeftWheel.brakeTorque = 300f; 
			FrontRightWheel.brakeTorque = 300f;

		} else {
			// Drag grows with speed: at 30 m/s it is 0.03 driving forward (0.09 above maxSpeed)
			// and 0.1 when braking.
			if(VERTI > 0)
				rigidbody.drag = rigidbody.velocity.magnitude * dragMulti / 1000f;
			else
				rigidbody.drag = rigidbody.velocity.magnitude * dragMulti / 300f;
				
			FrontLeftWheel.brakeTorque = 0;
			FrontRightWheel.brakeTorque = 0;

			if (currentRPM < MaxEngineRPM) {
				// A larger ratio gives less wheel torque: EngineTorque 600 at ratio 4 gives 150
				// per front wheel, signed by VERTI.
				FrontLeftWheel.motorTorque = (float) EngineTorque / GearRatio[CurrentGear] * VERTI;
				FrontRightWheel.motorTorque = (float) EngineTorque / GearRatio[CurrentGear] * VERTI;
			}
		}
		
		// Turning
		if(carSpeed < lowSpeed) {
			FrontRightWheel.steerAngle = FrontLeftWheel.steerAngle = lowSpeedSteer * HORI;
		} else if(carSpeed < medSpeed) {
			FrontRightWheel.steerAngle = FrontLeftWheel.steerAngle = medSpeedSteer * HORI;
		} else {
			FrontRightWheel.steerAngle = FrontLeftWheel.steerAngle = highSpeedSteer * HORI;
		}
    }
	
	/// <summary>
	/// At or above MaxEngineRPM, this picks the first index whose ratio keeps the left-front rpm
	/// under the max. At or below MinEngineRPM, it picks the last index keeping it above the min.
	/// If no gear qualifies, CurrentGear stays unchanged. Only FrontLeftWheel.rpm is tested, not
	/// the two-wheel average.
	/// </summary>
	public void ShiftGears() {
        if (EngineRPM >= MaxEngineRPM) {
            int AppropriateGear = CurrentGear;

            for (int i = 0; i < GearRatio.Length; i++ ) {
				if(FrontLeftWheel.rpm * GearRatio[i] < MaxEngineRPM) {
                    AppropriateGear = i;
                    break;
                }
            }

            CurrentGear = AppropriateGear;
        }

        if (EngineRPM <= MinEngineRPM) {
            int AppropriateGear = CurrentGear;

            for (int j = GearRatio.Length-1; j >= 0; j-- ) {
			
				if(FrontLeftWheel.rpm * GearRatio[j] > MinEngineRPM) {
                    AppropriateGear = j;
                    break;
                }
            }

            CurrentGear = AppropriateGear;
        }
    }
	
	public float MaxSpeed() {
		return maxSpeed;
	}
	
	/// <summary>
	/// Notice not the motorised speed.
	/// </summary>
	/// <returns>
	/// The speed.
	/// </returns>
	public static float CarSpeed() {
		return carSpeed;
	}
	
	public Transform GetSight() {
		return sight;
	}
	
	/// <summary>
	/// Mode read by Update each frame; see the controls field for values.
	/// </summary>
	public void SetControl(int recControls) {
		controls = recControls;
	}
	
	public void SetLeftButton(Rect left) {
		leftButton = left;
	}
	public void SetRightButton(Rect right) {
		rightButton = right;
	}
	public void SetBrakeButton(Rect brake) {
		brakeButton = brake;
	}
	
	/// <summary>
	/// Infinite wheel mass pins the car in place until LetGo sets each wheel back to 1.
	/// </summary>
	public void HoldCar() {
		BackRightWheel.mass = FrontLeftWheel.mass = BackLeftWheel.mass = FrontRightWheel.mass = Mathf.Infinity;
	}
	
	public void LetGo() {
		Debug.Log("Have let go");
		BackRightWheel.mass = FrontLeftWheel.mass = BackLeftWheel.mass = FrontRightWheel.mass = 1f;
	}
	
	public float TellMaxSpeed() {
		return maxSpeed;
	}
	
	/// <summary>
	/// Stores the point RespawnNow teleports to; RespawnNow throws if this was never called.
	/// </summary>
	public void RespawnUpdate(Transform recRespawnPoint, int recRespawnDestination) {
		respawnPoint = recRespawnPoint;
	}
	
	/// <summary>
	/// Only acts 3 s after the previous respawn or Start. It zeroes linear velocity and drops the
	/// car 0–3 whole units above the point, since Random.Range with ints excludes 4.
	/// </summary>
	public void RespawnNow() {
		if( Time.time - respawnReq > 3f ) {
			rigidbody.velocity = new Vector3(0f, 0f, 0f);
			transform.position = new Vector3(respawnPoint.position.x, respawnPoint.position.y + Random.Range(0, 4), respawnPoint.position.z);
			transform.rotation = respawnPoint.rotation;
			
			respawnReq = Time.time;
		}
	}
	
	
}
