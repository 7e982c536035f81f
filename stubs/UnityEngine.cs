// A plain stand-in for the Unity engine, the host that loads the scripts in src/. Unity is not
// rebuilt here: no physics, rendering, scenes or serialization. It holds only the UnityEngine
// members that the scripts call, each doing the plain thing with what it is handed, and the few
// that the host (example/) uses to build a scene, feed input and run the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		static public Vector3 back
		{
			get { return new Vector3(0, 0, -1); }
		}

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}

		static public Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		static public Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		static public Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y); }
		}

		// A Vector3 becomes a Vector2 by keeping x and y.
		static public implicit operator Vector2(Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		// Looks along forward with world up, so there is no roll: a turn about y, then a tilt about x.
		static public Quaternion LookRotation(Vector3 forward)
		{
			float yaw = (float)Math.Atan2(forward.x, forward.z);
			float pitch = (float)Math.Asin(-forward.y / forward.magnitude);
			System.Numerics.Quaternion q = System.Numerics.Quaternion.CreateFromYawPitchRoll(yaw, pitch, 0);
			return new Quaternion(q.X, q.Y, q.Z, q.W);
		}

		// The rotation applied to a vector.
		static public Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			System.Numerics.Vector3 v = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(point.x, point.y, point.z), new System.Numerics.Quaternion(rotation.x, rotation.y, rotation.z, rotation.w));
			return new Vector3(v.X, v.Y, v.Z);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2}, {3:F2})", x, y, z, w);
		}
	}

	// Objects have no parents here, so each local value is the world one.
	public class Transform
	{
		public Vector3 position;
		public Quaternion rotation = new Quaternion(0, 0, 0, 1);

		public Vector3 localPosition
		{
			get { return position; }
			set { position = value; }
		}

		public Quaternion localRotation
		{
			get { return rotation; }
			set { rotation = value; }
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0, 0, 1); }
		}
	}

	public class GameObject
	{
		static private List<GameObject> live = new List<GameObject>();
		private List<Component> components = new List<Component>();

		public string name;
		public Transform transform = new Transform();

		public GameObject(string name)
		{
			this.name = name;
			live.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public Component GetComponent(Type type)
		{
			return components.Find(type.IsInstanceOfType);
		}

		public Rigidbody rigidbody
		{
			get { return (Rigidbody)GetComponent(typeof(Rigidbody)); }
		}

		public Rigidbody2D rigidbody2D
		{
			get { return (Rigidbody2D)GetComponent(typeof(Rigidbody2D)); }
		}

		// The newest object of that name, so a scene built again is found rather than the old one.
		static public GameObject Find(string name)
		{
			return live.FindLast(o => o.name == name);
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public Rigidbody rigidbody
		{
			get { return gameObject.rigidbody; }
		}
	}

	public class MonoBehaviour : Component
	{
		private List<IEnumerator> running = new List<IEnumerator>();
		private List<IEnumerator> started = new List<IEnumerator>();

		// Runs the coroutine to its first yield; the host resumes it from the next frame on.
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
				started.Add(routine);
		}

		// The host calls this once a frame, after Update, as Unity does.
		public void ResumeCoroutines()
		{
			running.RemoveAll(routine => !routine.MoveNext());
			running.AddRange(started);
			started.Clear();
		}
	}

	// The torque added in a physics step stays in torque, where the host reads it and clears it.
	public class Rigidbody : Component
	{
		public Vector3 centerOfMass;
		public Vector3 velocity;
		public bool freezeRotation;
		public Vector3 torque;

		public void AddTorque(Vector3 torque)
		{
			this.torque = this.torque + torque;
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 centerOfMass;
		public Vector2 velocity;
		public bool fixedAngle;
		public float torque;

		public void AddTorque(float torque)
		{
			this.torque += torque;
		}
	}

	public class SphereCollider : Component
	{
		public float radius = 0.5f;
	}

	public class CircleCollider2D : Component
	{
		public float radius = 0.5f;
	}

	public class ParticleAnimator : Component
	{
		public Vector3 force;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type)
		{
		}
	}

	public enum KeyCode
	{
		R,
		Z
	}

	// The host sets the axes and the held keys (by name, as "space" or "r").
	public class Input
	{
		static public Dictionary<string, float> axes = new Dictionary<string, float>();
		static public HashSet<string> keys = new HashSet<string>();

		static public float GetAxis(string axisName)
		{
			float value;
			axes.TryGetValue(axisName, out value);
			return value;
		}

		static public bool GetKey(string name)
		{
			return keys.Contains(name);
		}

		static public bool GetKey(KeyCode key)
		{
			return GetKey(key.ToString().ToLowerInvariant());
		}
	}

	public class PlayerPrefs
	{
		static private Dictionary<string, int> ints = new Dictionary<string, int>();

		static public int GetInt(string key)
		{
			int value;
			ints.TryGetValue(key, out value);
			return value;
		}

		static public void SetInt(string key, int value)
		{
			ints[key] = value;
		}
	}

	// deltaTime is the physics step; the host advances time.
	public class Time
	{
		static public float deltaTime = 0.02f;
		static public float time = 0;
	}

	public class Mathf
	{
		static public float Abs(float f)
		{
			return Math.Abs(f);
		}

		static public float Clamp(float value, float min, float max)
		{
			return Math.Min(Math.Max(value, min), max);
		}
	}

	public class Random
	{
		static private System.Random random = new System.Random();

		// A random point inside the unit sphere.
		static public Vector3 insideUnitSphere
		{
			get
			{
				Vector3 point;
				do
				{
					point = new Vector3((float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1);
				}
				while (point.magnitude > 1);
				return point;
			}
		}
	}

	// No scenes are loaded here: LoadLevel records the level it was asked for (-1 for none).
	public class Application
	{
		static public int loadedLevel = 0;
		static public int requestedLevel = -1;

		static public void LoadLevel(int index)
		{
			requestedLevel = index;
		}
	}
}
