/*
 * These tests drive the race level through the stub engine and check the car's steering, torque,
 * gears, drag, chase camera, speed trails, respawn and wheel holding against the values Scenes
 * puts in the scene. Each test reloads level 1 with Game.Load. It then sets the rigidbody velocity
 * and front-wheel rpm by hand, because no physics produces them, and advances time with
 * Program.Play. Touches and held keys stay in force across Play calls until changed or until the
 * next Game.Load resets input.
 */
using System;
using UnityEngine;
using Xunit;

public class CarTests {
	static CarEngineScript Race(float speed = 0, float leftRpm = 0, float rightRpm = 0) {
		Game.Load(1);
		CarEngineScript car = Game.Find<CarEngineScript>("Car");
		Drive(car, speed, leftRpm, rightRpm);
		return car;
	}

	/// <summary>
	/// Only the forward (z) speed and the two front wheels are set. The back wheels keep their
	/// values.
	/// </summary>
	static void Drive(CarEngineScript car, float speed, float leftRpm, float rightRpm) {
		car.rigidbody.velocity = new Vector3(0, 0, speed);
		car.FrontLeftWheel.rpm = leftRpm;
		car.FrontRightWheel.rpm = rightRpm;
	}

	[Fact]
	public void TouchButtonsSteerAndBrakeAndSteeringReturnsWithoutTouch() {
		CarEngineScript car = Race();
		// The point (100, 100) lies in the left button, (300, 100) in the right one and (900, 100)
		// in the brake button.
		Program.Touch(100, 100);
		Program.Play(0.5f);
		// At speed 0 the expected angle is 1.1 times the low-speed limit of 30, that is 33, with
		// the sign giving the side.
		Assert.Equal(-33, car.FrontLeftWheel.steerAngle, 3);
		Assert.Equal(150, car.FrontLeftWheel.motorTorque);
		Program.Touch(300, 100);
		Program.Play(1);
		Assert.Equal(33, car.FrontRightWheel.steerAngle, 3);
		Program.Touch(900, 100);
		Program.Play(0.1f);
		// Braking shows as negative motor torque of the same size.
		Assert.Equal(-150, car.FrontLeftWheel.motorTorque);
		Program.Touch();
		Program.Play(0.5f);
		Assert.Equal(0, car.FrontLeftWheel.steerAngle, 3);
		Assert.Equal(150, car.FrontRightWheel.motorTorque);
	}

	[Theory]
	[InlineData(new[] { 0f, 100f })]
	[InlineData(new[] { 100f, 100f, 600f, 600f })]
	public void TouchOnAButtonEdgeOrASecondFingerBrakes(float[] touches) {
		CarEngineScript car = Race();
		Program.Touch(touches);
		Program.Play(0.1f);
		Assert.Equal(-150, car.FrontLeftWheel.motorTorque);
	}

	[Fact]
	public void TiltSteersAndAnyTouchBrakes() {
		CarEngineScript car = Race();
		car.gameObject.SendMessage("SetControl", 0);
		Input.acceleration = new Vector3(0.2f, 0, 0);
		Program.Play(0.1f);
		Assert.Equal(30 * MathF.Sin(0.7f), car.FrontLeftWheel.steerAngle, 3);
		Assert.Equal(150, car.FrontLeftWheel.motorTorque);
		Program.Touch(100, 100);
		Program.Play(0.1f);
		Assert.Equal(-150, car.FrontLeftWheel.motorTorque);
	}

	[Fact]
	public void EngineRpmPitchGearTorqueDragAndBrakesFollowTheWheelsAndSpeed() {
		CarEngineScript car = Race(0, 300, 320);
		Program.Play(0.1f);
		// The expected value matches the average wheel rpm (300 + 320) / 2 = 310 times gear 0's
		// ratio of 4, giving 1240. The pitch is then 1 + 1240 / 3000, about 1.413.
		Assert.Equal(1240, (double)Scenes.Get(car, "EngineRPM"), 3);
		Assert.Equal(1 + 1240 / 3000f, car.audio.pitch, 4);
		Drive(car, 250, 800, 800);
		Input.keysHeld.Add(KeyCode.RightShift);
		Program.Play(0.1f);
		Assert.Equal(1, car.CurrentGear);
		Assert.Equal(300, car.FrontLeftWheel.motorTorque);
		Assert.Equal(0.75f, car.rigidbody.drag, 4);
		Drive(car, 150, -100, -100);
		Program.Play(0.1f);
		Assert.Equal(300, car.FrontRightWheel.brakeTorque);
	}

	[Fact]
	public void GearsShiftDownAndStayWhenNoRatioFits() {
		CarEngineScript car = Race(0, 300, 300);
		// At 300 wheel rpm, gear 3 (ratio 1.5) would give 450. The test expects a drop to gear 0,
		// which gives 1200. At 200 and at 4000 the gear must stay at 3.
		car.CurrentGear = 3;
		Program.Play(0.1f);
		Assert.Equal(0, car.CurrentGear);
		car.CurrentGear = 3;
		Drive(car, 0, 200, 200);
		Program.Play(0.1f);
		Assert.Equal(3, car.CurrentGear);
		Drive(car, 0, 4000, 4000);
		Program.Play(0.1f);
		Assert.Equal(3, car.CurrentGear);
	}

	[Theory]
	[InlineData(40, 30)]
	[InlineData(80, 20)]
	[InlineData(225, 10)]
	public void SteeringNarrowsAndCentreOfMassLowersWithSpeed(float speed, float steer) {
		CarEngineScript car = Race(speed);
		Program.Touch(300, 100);
		Program.Play(0.5f);
		Assert.Equal(steer * 1.1f, car.FrontLeftWheel.steerAngle, 3);
		// The expected centre of mass sinks from -2 by 0.375 at speed 225, pro rata below that.
		Assert.Equal(-2 - 0.375f * speed / 225, car.rigidbody.centerOfMass.y, 4);
	}

	[Fact]
	public void ChaseCameraStartsCloseThenPullsBackBehindTheCar() {
		CarEngineScript car = Race();
		SmoothFollow follow = Game.Find<SmoothFollow>("ChaseCam");
		Program.Play(0.5f);
		Assert.Equal(11.25f, follow.distance, 2);
		Assert.Equal(72.5f, follow.camera.fieldOfView, 2);
		car.transform.rotation = Quaternion.Euler(0, 90, 0);
		Program.Play(2);
		Assert.Equal(18.5f, follow.distance);
		Assert.Equal(100, follow.camera.fieldOfView);
		// With the car at the origin turned 90 degrees about y, the stub SmoothFollow subtracts
		// the rotated (0, 0, 18.5), which is (18.5, 0, 0), giving (-18.5, 0, 0).
		Assert.Equal(new Vector3(-18.5f, 0, 0), follow.transform.position);
	}

	[Fact]
	public void SpeedTrailsSpawnBesideTheCarAboveOneFortyFlyBackAndGoAfterThreeSeconds() {
		// 139 is just under the 140 threshold, so no trail may appear in the first second.
		CarEngineScript car = Race(139);
		Program.Play(1);
		Assert.DoesNotContain(Engine.objects, o => o.name == "SpeedTrail(Clone)");
		Drive(car, 150, 0, 0);
		Program.Play(1.5f);
		GameObject[] trails = Engine.objects.FindAll(o => o.name == "SpeedTrail(Clone)").ToArray();
		Assert.All(trails, t => Assert.InRange(Math.Abs(t.transform.localPosition.z), 1.5f, 7));
		Assert.Contains(trails, t => t.transform.localPosition.x < -400);
		Drive(car, 0, 0, 0);
		Program.Play(3.1f);
		Assert.DoesNotContain(Engine.objects, o => o.name == "SpeedTrail(Clone)");
	}

	[Fact]
	public void RespawnStopsTheCarAtThePointOnceInThreeSeconds() {
		CarEngineScript car = Race(50);
		car.transform.position = new Vector3(9, 9, 9);
		Program.Play(0.1f);
		// Only 0.1 s into the race, this call must leave the speed of 50 untouched.
		car.RespawnNow();
		Assert.Equal(50, car.rigidbody.velocity.z);
		Program.Play(3);
		car.gameObject.SendMessage("RespawnNow");
		Vector3 position = car.transform.position;
		Assert.Equal(0, car.rigidbody.velocity.magnitude);
		// After the respawn the car is expected at rest above the point at x 0, z 0, at a
		// whole-number height from 5 to 8, facing the point's 180 degrees.
		Assert.Equal(new Vector3(0, MathF.Round(position.y), 0), position);
		Assert.InRange(position.y, 5, 8);
		Assert.Equal(Quaternion.Euler(0, 180, 0), car.transform.rotation);
		car.transform.position = new Vector3(9, 9, 9);
		// 2.9 s after the last respawn is still inside three seconds, so the car must stay at (9,
		// 9, 9).
		Program.Play(2.9f);
		car.RespawnNow();
		Assert.Equal(new Vector3(9, 9, 9), car.transform.position);
	}

	[Fact]
	public void HoldPinsTheWheelsAndLetGoFreesThem() {
		CarEngineScript car = Race();
		car.gameObject.SendMessage("HoldCar");
		// Held wheels get infinite mass. Letting go must restore every wheel to the stub's default
		// of 1.
		Assert.Equal(Mathf.Infinity, car.BackLeftWheel.mass);
		car.gameObject.SendMessage("LetGo");
		Assert.All(new[] { car.FrontLeftWheel, car.FrontRightWheel, car.BackLeftWheel, car.BackRightWheel }, wheel => Assert.Equal(1, wheel.mass));
	}
}
