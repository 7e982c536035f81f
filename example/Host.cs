// The host's part, which Unity does in a game: builds in code the scene that Unity would load, takes
// its input from the command line, runs Unity's frame order and prints what the scripts did.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Host
{
	public bool twoD;
	public int frames;
	public GameObject car;
	public GameObject body;
	public GameObject com;
	public GameObject smoke;
	public GameObject ensemble;
	public GameObject[] wheels;
	public GameObject follow;
	public GameObject shake;
	public Move move;
	public Move2D move2D;
	public List<MonoBehaviour> scripts = new List<MonoBehaviour>();

	// Builds the scene, sets the input held for every frame, then calls Main, Awake and Start.
	public Host(params string[] args)
	{
		// Each argument is "name=value" split at '=', or a bare name that counts as "1", so flags
		// such as "2d" or "space" are present whenever named. A repeated name keeps its last
		// value, and text after a second '=' is dropped.
		Dictionary<string, string> input = new Dictionary<string, string>();
		foreach (string arg in args)
		{
			string[] pair = arg.Split('=');
			input[pair[0]] = pair.Length > 1 ? pair[1] : "1";
		}
		twoD = input.ContainsKey("2d");
		// The value is parsed as a float and truncated, so "frames=2.9" runs 2 frames. Without the
		// argument it runs 1 frame.
		frames = input.ContainsKey("frames") ? (int)Number(input, "frames") : 1;
		// The suffix selects the 2D scene's names, for example "Body2D" and "CoM2D" instead of
		// "Body" and "CoM".
		string suffix = twoD ? "2D" : "";

		car = new GameObject("Car");
		body = new GameObject("Body" + suffix);
		com = new GameObject("CoM" + suffix);
		com.transform.localPosition = new Vector3(0.25f, -0.5f, 0.1f);
		smoke = new GameObject("Smoke");
		smoke.AddComponent<ParticleAnimator>();
		ensemble = new GameObject("Ensemble" + suffix);
		ensemble.transform.rotation = new Quaternion(0.1830127f, 0.6830127f, 0.1830127f, 0.6830127f); // turned 90 degrees, rolled 30
		// Both wheels share one name, so GameObject.Find("Wheel") returns only the second. Wheel 0
		// gets radius 0.5 and wheel 1 gets 0.25.
		wheels = new GameObject[] { new GameObject("Wheel"), new GameObject("Wheel") };
		float[] radius = { 0.5f, 0.25f };
		for (int i = 0; i < wheels.Length; i++)
		{
			if (twoD)
			{
				wheels[i].AddComponent<Rigidbody2D>();
				wheels[i].AddComponent<CircleCollider2D>().radius = radius[i];
			}
			else
			{
				wheels[i].AddComponent<Rigidbody>();
				wheels[i].AddComponent<SphereCollider>().radius = radius[i];
			}
		}
		float velocity = Number(input, "velocity");
		if (twoD)
		{
			body.AddComponent<Rigidbody2D>().velocity = new Vector2(velocity, 0);
			move2D = car.AddComponent<Move2D>();
			move2D.Car = car;
			move2D.Wheels = wheels;
			scripts.Add(move2D);
		}
		else
		{
			// Only the 3D car gets a Rigidbody. Line reads car.rigidbody.torque only in 3D, and
			// Frame's null checks skip the 2D car.
			car.AddComponent<Rigidbody>();
			body.AddComponent<Rigidbody>().velocity = new Vector3(velocity, 0, 0);
			move = car.AddComponent<Move>();
			move.Car = car;
			move.Wheels = wheels;
			scripts.Add(move);
		}
		follow = new GameObject("Follow Camera");
		SmoothFollow2D smoothFollow = follow.AddComponent<SmoothFollow2D>();
		smoothFollow.target = body.transform;
		smoothFollow.distance = 10;
		scripts.Add(smoothFollow);
		shake = new GameObject("Shake Camera");
		camShake cameraShake = shake.AddComponent<camShake>();
		cameraShake.other = ensemble;
		cameraShake.shakeTime = 0.05f;
		cameraShake.shakeDist = 0.5f;
		scripts.Add(cameraShake);

		// Time, Application, Input and PlayerPrefs are static and shared by every Host. They are
		// reset here so each new Host starts from its own arguments rather than a previous run's.
		Time.time = 0;
		Application.requestedLevel = -1;
		Input.axes["Horizontal"] = Number(input, "Horizontal");
		Input.keys.Clear();
		foreach (string key in new string[] { "space", "r", "z" })
			if (input.ContainsKey(key))
				Input.keys.Add(key);
		foreach (string pref in new string[] { "upPressed", "downPressed", "shake" })
			PlayerPrefs.SetInt(pref, (int)Number(input, pref));

		// Each message reaches every script in the order they were added: the driving script, then
		// the follow camera, then the shake camera. All three finish before the first frame.
		Call("Main");
		Call("Awake");
		Call("Start");

		// The touch buttons, pressed after Start
		bool touch = input.ContainsKey("touch");
		bool handbrake = input.ContainsKey("handbrake");
		bool flip = input.ContainsKey("flip");
		if (twoD)
		{
			Gui2D.TouchButtonsEnabledGlobal = touch;
			// A missing axisH reads as 0, like every absent number.
			Move2D.axisH = Number(input, "axisH");
			Move2D.CarHandbrake = handbrake;
			Move2D.CarFlip = flip;
		}
		else
		{
			Gui.TouchButtonsEnabledGlobal = touch;
			Move.axisH = Number(input, "axisH");
			Move.CarHandbrake = handbrake;
			Move.CarFlip = flip;
		}
	}

	/// <summary>
	/// A missing name gives 0. The invariant culture parses "0.5" the same in any locale, and text
	/// that is not a number throws FormatException.
	/// </summary>
	static float Number(Dictionary<string, string> input, string name)
	{
		string value;
		return input.TryGetValue(name, out value) ? float.Parse(value, CultureInfo.InvariantCulture) : 0;
	}

	// Calls a message on every script, by name, as Unity does.
	public void Call(string message)
	{
		foreach (MonoBehaviour script in scripts)
		{
			// GetMethod finds public methods only, and a script without the message is skipped.
			// Invoke passes no arguments, so the method must take none.
			System.Reflection.MethodInfo method = script.GetType().GetMethod(message);
			if (method != null)
				method.Invoke(script, null);
		}
	}

	// One frame in Unity's order. The physics step takes the last step's torques away, and
	// carries the body by its velocity.
	public void Frame()
	{
		// Torques are zeroed before FixedUpdate, so any torque read after Frame is only this
		// step's. The 2D car has no body at all, hence the null checks.
		foreach (GameObject o in new GameObject[] { car, body, wheels[0], wheels[1] })
		{
			if (o.rigidbody != null)
				o.rigidbody.torque = new Vector3(0, 0, 0);
			if (o.rigidbody2D != null)
				o.rigidbody2D.torque = 0;
		}
		Call("FixedUpdate");
		// In 2D, z is 0. With velocity 5 and deltaTime 0.02, the body moves 0.1 along x each
		// frame.
		Vector3 velocity = twoD ? new Vector3(body.rigidbody2D.velocity.x, body.rigidbody2D.velocity.y, 0) : body.rigidbody.velocity;
		// The body moves after FixedUpdate and before Update, so Update and LateUpdate see its new
		// position.
		body.transform.position = body.transform.position + velocity * Time.deltaTime;
		Call("Update");
		// A coroutine started during a frame already ran to its first yield, so ResumeCoroutines
		// only moves it onward from the next frame.
		foreach (MonoBehaviour script in scripts)
			script.ResumeCoroutines();
		Call("LateUpdate");
		// Time advances last, so the first frame runs at time 0, the second at 0.02.
		Time.time += Time.deltaTime;
	}

	// A wheel's torque in this step; the 2D torque is about z.
	public Vector3 Torque(GameObject wheel)
	{
		return twoD ? new Vector3(0, 0, wheel.rigidbody2D.torque) : wheel.rigidbody.torque;
	}

	public bool Frozen(GameObject wheel)
	{
		return twoD ? wheel.rigidbody2D.fixedAngle : wheel.rigidbody.freezeRotation;
	}

	/// <summary>
	/// Wheel torques and locks come first, then the mode's speed and direction flags. Only 3D
	/// reports tilt, because only the 3D car has a Rigidbody.
	/// </summary>
	public string Line()
	{
		string line = "";
		foreach (GameObject wheel in wheels)
			line += "wheel torque " + Torque(wheel) + (Frozen(wheel) ? " frozen; " : " free; ");
		if (twoD)
			line += "km/h " + move2D.CurrentSpeedInKmph + "; left " + Move2D.CarMoveLeft + ", right " + Move2D.CarMoveRight;
		else
			line += "tilt " + car.rigidbody.torque + "; km/h " + move.CurrentSpeedInKmph + "; left " + Move.CarMoveLeft + ", right " + Move.CarMoveRight;
		float smokeY = ((ParticleAnimator)smoke.GetComponent(typeof(ParticleAnimator))).force.y;
		return line + string.Format(CultureInfo.InvariantCulture, "; smoke y {0:F2}; car y {1:F2}; ensemble {2}; level asked {3}; follow {4}; shake {5}, pref {6}",
			smokeY, car.transform.position.y, ensemble.transform.rotation, Application.requestedLevel, follow.transform.position, shake.transform.position, PlayerPrefs.GetInt("shake"));
	}

	static public void Main(string[] args)
	{
		Host host = new Host(args);
		// Frames are numbered from 0, with one line printed after each.
		for (int frame = 0; frame < host.frames; frame++)
		{
			host.Frame();
			Console.WriteLine("frame " + frame + ": " + host.Line());
		}
	}
}
