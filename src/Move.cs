using UnityEngine;

/// <summary>
/// Move requires a Rigidbody on its own object, because SetTilt pushes that body rather than
/// CarBody.
/// </summary>
[System.Serializable]
[ RequireComponent (typeof (Rigidbody)) ]

public class Move : MonoBehaviour
{	
	public GameObject Car;
	public GameObject CarBody;
	public GameObject CenterOfMass;
	public GameObject Smoke;
	
	public GameObject Ensemble; // parent object for the camera
	
	// Control the code you run
	public bool UserControlled = true; // allow the user to control the movement of the code
	
	// Transport performance levers
	public int MaxSpeed = 130;
	/// <summary>
	/// These statics are shared by every Move instance and outlive a scene load, so the last writer
	/// wins.
	/// </summary>
	static public int CurrentSpeed = 0;
	public int CurrentSpeedInKmph = 0;
	public float Acceleration = 15f;
	
	
	private float Velocity;
	private ParticleAnimator SmokeEmmiter; // retrieves the ParticleAnimator component of the Body

	private float CurrentVelocity;
	
	// Directional control
	static public bool CarMoveLeft = false;
	static public bool CarMoveRight = false;
	static public bool CarHandbrake = false;
	static public bool CarFlip = false;
	static public bool Reset = false;
	
	public GameObject[] Wheels;
	public float[] WheelRadius;
	public float[] WheelTorqueAmount;
	

	
	static public float axisH = 0;
	static public float axisV = 0;
	
	public float tiltPower = 1000;
	
	
    // This function is called automaticaly by unity
    // before the scene is rendered
    // it is used for initializations
    public virtual void  Awake()
    {
    	SmokeEmmiter = (ParticleAnimator)Smoke.GetComponent(typeof(ParticleAnimator));
		// This sizes WheelRadius to Wheels and replaces any values set in the Inspector. Start
		// fills it, so FixedUpdate relies on Start having run.
		WheelRadius = new float[Wheels.Length];
	}

    // just before 1st update fuction is called
    public virtual void  Start()
    {
    	// Reset Directional instances
    	CarMoveLeft = false;
    	CarMoveRight = false;
    	CarHandbrake = false;
    	CarFlip = false;
    	Reset = false;
    	
    	// Reset value
    	axisH = 0;

        // centerOfMass is read in the body's local space. CoM's localPosition only matches when
        // its parent shares CarBody's frame.
        CarBody.rigidbody.centerOfMass = CenterOfMass.transform.localPosition; // adjust the body's center of mass to this game object for control

		for (int i = 0; i <= Wheels.Length - 1; i++)
		{
			// Every wheel needs a SphereCollider, because its radius turns velocity into torque.
			WheelRadius[i] = ((SphereCollider)Wheels[i].GetComponent(typeof(SphereCollider))).radius;
		}
		
		// calculate initial wheel velocity
        CalculateVelocity();
    }
    
	public virtual void FixedUpdate()
	{
		const bool YES = true;

		// Tilt is read from PlayerPrefs on every physics step. Up wins when both flags are 1.
		if (PlayerPrefs.GetInt("upPressed") == 1)
		{
			SetTilt(1); // tilt decelerate
		}
		else if (PlayerPrefs.GetInt("downPressed") == 1)
		{
			SetTilt(-1); // tilt speed up
		}
		else 
		{
			SetTilt(0);
		}
		
		CalculateVelocity();
		GetUserInput();
		GetCurrentspeed();
		
		// Velocity of tyres is set HERE
		if (UserControlled == YES)
		{			
			
			for (int i = 0; i <= Wheels.Length - 1; i++)
			{
				// Example: Velocity 3 on a wheel of radius 0.5 gives 3 / 0.5 * 10 = 60 torque
				// about back. Smaller wheels get more torque.
				Wheels[i].rigidbody.AddTorque(Vector3.back * (Velocity / WheelRadius[i]) * 10);
			}
		}

	}
	public virtual void  SetTilt(float power)
	{
		// With tiltPower 1000, power 1 or -1 gives ±1000 torque; 0 adds nothing.
		rigidbody.AddTorque(Vector3.back * tiltPower * power);
	}
	
	// Update is called once per frame
	// update is called right before each frame is rendered
	public virtual void Update()
	{
			// The smoke's upward force follows Velocity, so Velocity 3 gives 60.
			SmokeEmmiter.force = new Vector3(SmokeEmmiter.force.x, Velocity * 20, SmokeEmmiter.force.z);
	}
	
	// Custom GetAxis
	// Controls how sensitive xbox 360 gamepad analog sticks are
	public virtual float InputGetAxis(string axis)
	{
		float taxis = Input.GetAxis(axis);
		
		// Inside this dead zone the static axisH/axisV values stand in. Other axis names return 0.
		if (Mathf.Abs(taxis) <= 0.005f)
		{
			if(axis == "Horizontal")
				return axisH;
			else
				if(axis=="Vertical")
					return axisV;
			else
				return 0;
		}
		else
		{
			return taxis;
		}
		
	}
	
	// Calculates the Velocity to be applied to the Wheelcolliders
	public virtual void  CalculateVelocity()
	{
		const bool YES = true;
		
		if (Gui.TouchButtonsEnabledGlobal == YES)
		{
			// Example: 15 * 1 * 0.02 s * 10 = 3. The clamp of ±MaxSpeed (130) is far above normal
			// values.
			CurrentVelocity = Acceleration * InputGetAxis("Horizontal") * Time.deltaTime   * 10;
			Velocity = Mathf.Clamp(CurrentVelocity, -MaxSpeed,  MaxSpeed);
			
		}
		
		if (Gui.TouchButtonsEnabledGlobal == !YES)
		{
			
				CurrentVelocity = Acceleration * Input.GetAxis("Horizontal") * Time.deltaTime   * 10;
				Velocity = Mathf.Clamp(CurrentVelocity, -MaxSpeed,  MaxSpeed);
				
				// Only the keyboard branch updates CarMoveLeft/CarMoveRight.
				if(Input.GetAxis("Horizontal") < 0)
				{
					CarMoveLeft = true;
    				CarMoveRight = false;

				}
				else
					if (Input.GetAxis("Horizontal") > 0)
					{
						CarMoveLeft = false;
    					CarMoveRight = true;

					}
				else
				{
    				// Not moving 
    				CarMoveLeft = false;
    				CarMoveRight = false;
				}
		}
	}
	
	public virtual void GetUserInput()
	{
		const bool YES = true;

		// Emergency brake selection
		if (Input.GetKey("space") || CarHandbrake == YES)
		{
			for (int i = 0; i <= Wheels.Length - 1; i++)
			{
				Wheels[i].rigidbody.freezeRotation = YES;
			
			}
		
		}
		else
		{
			CarHandbrake = false;
			for (int x = 0; x <= Wheels.Length - 1; x++)
			{
				Wheels[x].rigidbody.freezeRotation = false; // release the brakes.
			}
		}
	
		// Reset to current level when user presses "R" key
		 if (Input.GetKey(KeyCode.R))
		{
			Application.LoadLevel(Application.loadedLevel);
		}

		// Car Flip selection
		if (Input.GetKey(KeyCode.Z) || CarFlip == YES)
		{
			// This runs every physics step while Z or CarFlip holds, lifting the car 0.2 units
			// each time. CarFlip is not cleared here.
			FlipCar();
		}
	}
	
	public virtual void  FlipCar()
	{
		// LookRotation keeps the forward direction and resets up to world up, removing any roll.
		Ensemble.transform.rotation = Quaternion.LookRotation(Ensemble.transform.forward);
		Car.transform.position = new Vector3(Car.transform.position.x, Car.transform.position.y + 0.2f, Car.transform.position.z);
	}
	


	// Get speed of the car
	public virtual void GetCurrentspeed()
	{
		// Multiplying by 3.6 turns m/s into km/h, truncated. For example, 10 m/s gives 36.
		CurrentSpeed = (int)(CarBody.rigidbody.velocity.magnitude * 3.6f);
		CurrentSpeedInKmph = CurrentSpeed;
	}
	
	public virtual void Main()
	{
		// These lookups go by object name and take effect only when Main is called.
		CarBody = GameObject.Find("Body");
		CenterOfMass = GameObject.Find("CoM");
		Smoke = GameObject.Find("Smoke");
		Ensemble = GameObject.Find("Ensemble");
	}
}
