using UnityEngine;

[System.Serializable]

public class Move2D : MonoBehaviour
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
	/// These statics are shared by every Move2D instance and outlive a scene load.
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
	
	
	
    // This function is called automaticaly by unity
    // before the scene is rendered
    // it is used for initializations
    public virtual void  Awake()
    {
    	SmokeEmmiter = (ParticleAnimator)Smoke.GetComponent(typeof(ParticleAnimator));
		// This replaces any Inspector values. Start fills it from each wheel's CircleCollider2D.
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

        // Only x and y of the local position reach the 2D body.
        CarBody.rigidbody2D.centerOfMass = CenterOfMass.transform.localPosition; // adjust the body's center of mass to this game object for control

		for (int i = 0; i <= Wheels.Length - 1; i++)
		{
			WheelRadius[i] = ((CircleCollider2D)Wheels[i].GetComponent(typeof(CircleCollider2D))).radius;
		}
		
		// calculate initial wheel velocity
        CalculateVelocity();
    }
    
	public virtual void FixedUpdate()
	{
		const bool YES = true;

		CalculateVelocity();
		GetUserInput();
		GetCurrentspeed();
		
		// Velocity of tyres is set HERE
		if (UserControlled == YES)
		{			
			
			for (int i = 0; i <= Wheels.Length - 1; i++)
			{
				// This is 2D torque about z. Example: Velocity 3 on radius 0.5 gives -0.2 * 6 * 10
				// = -12.
				Wheels[i].rigidbody2D.AddTorque(-0.2f * (Velocity / WheelRadius[i]) * 10);
			}
		}

	}

	
	// Update is called once per frame
	// update is called right before each frame is rendered
	public virtual void Update()
	{
			SmokeEmmiter.force = new Vector3(SmokeEmmiter.force.x, Velocity * 20, SmokeEmmiter.force.z);
	}
	
	// Custom GetAxis
	// Controls how sensitive xbox 360 gamepad analog sticks are
	public virtual float InputGetAxis(string axis)
	{
		float taxis = Input.GetAxis(axis);
		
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
		
		// Touch mode reads axisH/axisV as a fallback. The keyboard mode also sets the move flags.
		if (Gui2D.TouchButtonsEnabledGlobal == YES)
		{
			CurrentVelocity = Acceleration * InputGetAxis("Horizontal") * Time.deltaTime   * 10;
			Velocity = Mathf.Clamp(CurrentVelocity, -MaxSpeed,  MaxSpeed);
			
		}
		
		if (Gui2D.TouchButtonsEnabledGlobal == !YES)
		{
			
				CurrentVelocity = Acceleration * Input.GetAxis("Horizontal") * Time.deltaTime   * 10;
				Velocity = Mathf.Clamp(CurrentVelocity, -MaxSpeed,  MaxSpeed);
				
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
				// fixedAngle stops the wheels from rotating, which acts as the handbrake.
				Wheels[i].rigidbody2D.fixedAngle = YES;
			
			}
		
		}
		else
		{
			CarHandbrake = false;
			for (int x = 0; x <= Wheels.Length - 1; x++)
			{
				Wheels[x].rigidbody2D.fixedAngle = false; // release the brakes.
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
			// The lift repeats every physics step while Z or CarFlip holds.
			FlipCar();
		}
	}
	
	public virtual void  FlipCar()
	{
		// The forward direction is kept and roll is removed against world up.
		Ensemble.transform.rotation = Quaternion.LookRotation(Ensemble.transform.forward);
		Car.transform.position = new Vector3(Car.transform.position.x, Car.transform.position.y + 0.2f, Car.transform.position.z);
	}
	


	// Get speed of the car
	public virtual void GetCurrentspeed()
	{
		// m/s * 3.6 gives km/h, truncated to an int.
		CurrentSpeed = (int)(CarBody.rigidbody2D.velocity.magnitude * 3.6f);
		CurrentSpeedInKmph = CurrentSpeed;
	}
	
	public virtual void Main()
	{
		// These use the 2D object names and apply only if Main is called.
		CarBody = GameObject.Find("Body2D");
		CenterOfMass = GameObject.Find("CoM2D");
		Smoke = GameObject.Find("Smoke");
		Ensemble = GameObject.Find("Ensemble2D");
	}
}
