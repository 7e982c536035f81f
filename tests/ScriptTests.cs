// One test for each thing the scripts do, through the example's scene and frame order. Input,
// PlayerPrefs, Time and the scripts' statics are shared, so the tests run one at a time.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests
{
	/// <summary>
	/// The test passes only when both wheels are locked.
	/// </summary>
	static bool Frozen(Host host)
	{
		return host.Frozen(host.wheels[0]) && host.Frozen(host.wheels[1]);
	}

	/// <summary>
	/// Assert.Equal rounds the distance to 3 decimals, so small float error from rotations still
	/// passes.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.Equal(0, (actual - expected).magnitude, 3);
	}

	[Fact]
	public void Drive()
	{
		Host host = new Host("Horizontal=1");
		host.Frame();
		Assert.Equal(host.com.transform.localPosition, host.body.rigidbody.centerOfMass);
		// The test expects the 0.5-radius wheel to get -60 and the 0.25-radius wheel -120.
		// Magnitude 120 with z -120 means there is no x or y part.
		Assert.Equal(-60, host.wheels[0].rigidbody.torque.z, 3);
		Assert.Equal(120, host.wheels[1].rigidbody.torque.magnitude, 3);
		Assert.Equal(-120, host.wheels[1].rigidbody.torque.z, 3);
		Assert.True(Move.CarMoveRight && !Move.CarMoveLeft);
		// Input.axes is read live, and torque is cleared each frame, so 60 is this frame's torque
		// alone.
		Input.axes["Horizontal"] = -1;
		host.Frame();
		Assert.Equal(60, host.wheels[0].rigidbody.torque.z, 3);
		Assert.True(Move.CarMoveLeft && !Move.CarMoveRight);
		Input.axes["Horizontal"] = 0;
		host.Frame();
		Assert.True(!Move.CarMoveLeft && !Move.CarMoveRight);
	}

	[Fact]
	public void Drive2D()
	{
		Host host = new Host("2d", "Horizontal=1");
		host.Frame();
		// The 2D center of mass keeps only x and y of CoM2D's (0.25, -0.5, 0.1).
		Assert.Equal(new Vector2(0.25f, -0.5f), host.body.rigidbody2D.centerOfMass);
		Assert.Equal(-12, host.wheels[0].rigidbody2D.torque, 3);
		Assert.Equal(-24, host.wheels[1].rigidbody2D.torque, 3);
		Assert.True(Move2D.CarMoveRight && !Move2D.CarMoveLeft);
		Input.axes["Horizontal"] = -1;
		host.Frame();
		Assert.Equal(12, host.wheels[0].rigidbody2D.torque, 3);
		Assert.True(Move2D.CarMoveLeft && !Move2D.CarMoveRight);
		Input.axes["Horizontal"] = 0;
		host.Frame();
		Assert.True(!Move2D.CarMoveLeft && !Move2D.CarMoveRight);
	}

	// Inside the dead zone axisH stands in; outside it the axis drives.
	[Theory]
	[InlineData("3d", 0.004f, -30)]
	[InlineData("3d", 1, -60)]
	[InlineData("2d", 0.004f, -6)]
	[InlineData("2d", 1, -12)]
	public void TouchDrive(string mode, float axis, float torque)
	{
		// Horizontal 0.004 lies in the dead zone, so axisH 0.5 drives at half: -30 against -60 in
		// 3D, -6 against -12 in 2D. Horizontal 1 drives in full.
		Host host = new Host(mode, "touch", "axisH=0.5", "Horizontal=" + axis);
		host.Frame();
		Assert.Equal(torque, host.Torque(host.wheels[0]).z, 3);
	}

	[Theory]
	[InlineData(1, 0, -1000)]
	[InlineData(0, 1, 1000)]
	[InlineData(1, 1, -1000)]
	[InlineData(0, 0, 0)]
	public void Tilt(int up, int down, float torque)
	{
		// Up and down together give -1000, the same as up alone.
		Host host = new Host("upPressed=" + up, "downPressed=" + down);
		host.Frame();
		Assert.Equal(new Vector3(0, 0, torque), host.car.rigidbody.torque);
	}

	// By key or by touch; without either the wheels are released and CarHandbrake is cleared.
	[Theory]
	[InlineData("3d")]
	[InlineData("2d")]
	public void Handbrake(string mode)
	{
		Host host = new Host(mode, "handbrake");
		host.Frame();
		Assert.True(Frozen(host));
		// A new Host clears the keys and holds only "space", with no touch handbrake.
		host = new Host(mode, "space");
		host.Frame();
		Assert.True(Frozen(host));
		// With no keys held and no "handbrake" argument, this frame releases the wheels.
		Input.keys.Clear();
		host.Frame();
		Assert.False(host.Frozen(host.wheels[0]) || host.Frozen(host.wheels[1]) || (host.twoD ? Move2D.CarHandbrake : Move.CarHandbrake));
	}

	// The Ensemble keeps its forward and loses its roll; the Car rises 0.2 a step, by key or by touch.
	[Theory]
	[InlineData("3d", "z")]
	[InlineData("3d", "flip")]
	[InlineData("2d", "z")]
	[InlineData("2d", "flip")]
	public void Flip(string mode, string input)
	{
		Host host = new Host(mode, input);
		// Forward is taken before any frame, with the Ensemble's starting rotation.
		Vector3 forward = host.ensemble.transform.forward;
		host.Frame();
		host.Frame();
		Assert.Equal(0.4f, host.car.transform.position.y, 3);
		Near(forward, host.ensemble.transform.forward);
		// The local up vector mapping to world up means no roll remains.
		Near(new Vector3(0, 1, 0), host.ensemble.transform.rotation * new Vector3(0, 1, 0));
	}

	[Theory]
	[InlineData("3d")]
	[InlineData("2d")]
	public void Reset(string mode)
	{
		Host host = new Host(mode);
		host.Frame();
		// -1 means no level has been asked for. After "r" the loaded level, 0, is asked for.
		Assert.Equal(-1, Application.requestedLevel);
		Input.keys.Add("r");
		host.Frame();
		Assert.Equal(Application.loadedLevel, Application.requestedLevel);
	}

	[Theory]
	[InlineData("3d")]
	[InlineData("2d")]
	public void Speedometer(string mode)
	{
		// A velocity of 10 gives 10 × 3.6 = 36.
		Host host = new Host(mode, "velocity=10");
		host.Frame();
		Assert.Equal(36, host.twoD ? host.move2D.CurrentSpeedInKmph : host.move.CurrentSpeedInKmph);
		Assert.Equal(36, host.twoD ? Move2D.CurrentSpeed : Move.CurrentSpeed);
	}

	[Theory]
	[InlineData("3d")]
	[InlineData("2d")]
	public void Smoke(string mode)
	{
		Host host = new Host(mode, "Horizontal=1");
		host.Frame();
		Assert.Equal(60, ((ParticleAnimator)host.smoke.GetComponent(typeof(ParticleAnimator))).force.y, 3);
	}

	[Theory]
	[InlineData("3d")]
	[InlineData("2d")]
	public void FindParts(string mode)
	{
		Host host = new Host(mode);
		GameObject[] found = host.twoD
			? new GameObject[] { host.move2D.CarBody, host.move2D.CenterOfMass, host.move2D.Smoke, host.move2D.Ensemble }
			: new GameObject[] { host.move.CarBody, host.move.CenterOfMass, host.move.Smoke, host.move.Ensemble };
		// Earlier tests' objects stay alive with the same names. Find returns the newest one, so
		// this host's objects are the ones found.
		Assert.Equal(new GameObject[] { host.body, host.com, host.smoke, host.ensemble }, found);
	}

	[Fact]
	public void Follow()
	{
		Host host = new Host("velocity=5");
		// The camera faces +x, and the body moves 5 × 0.02 = 0.1 in one frame. The expected x is
		// 0.1 − 10 = −9.9.
		host.follow.transform.rotation = Quaternion.LookRotation(new Vector3(1, 0, 0));
		host.Frame();
		Near(new Vector3(-9.9f, 0, 0), host.follow.transform.position);
	}

	[Theory]
	[InlineData(0.05f, 3)]
	[InlineData(0, 0)]
	public void Shake(float shakeTime, int shakingFrames)
	{
		Host host = new Host("shake=1");
		((camShake)host.shake.GetComponent(typeof(camShake))).shakeTime = shakeTime;
		Vector3 neutral = new Vector3(1, 2, 3);
		host.ensemble.transform.position = neutral;
		// Time.time is 0, 0.02 and 0.04 during the first three frames, all below shakeTime 0.05. A
		// shakeTime of 0 expects no shaking frame.
		for (int frame = 0; frame < shakingFrames; frame++)
		{
			host.Frame();
			Assert.Equal(host.ensemble.transform.rotation, host.shake.transform.rotation);
			// Each offset stays within shakeDist, 0.5.
			Assert.True((host.shake.transform.position - neutral).magnitude <= 0.5f);
		}
		host.Frame();
		// After shaking, the camera returns to the Ensemble's position and the "shake" pref reads
		// 0.
		Assert.Equal(neutral, host.shake.transform.position);
		Assert.Equal(0, PlayerPrefs.GetInt("shake"));
	}
}
