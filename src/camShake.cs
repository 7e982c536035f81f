using UnityEngine;
using System.Collections;

/* 
Set camShake's script on the Camera. It shakes whenever the "shake" preference is set to 1.
*/ 

[System.Serializable]
public enum MovementTransferOnJump
{
	None, // The jump will not transfer any momentum from the platform
	InitTransfer, // Jump will transfer momentum only from the start of the jump
	PermaTransfer, // Jump will transfer momentum from start of jump, and limit player's movement speed
	PermaLocked // Jump will enforce jump traveling in same direction and at same speed as platform
}

[System.Serializable]
public class camShake : MonoBehaviour
{
	public bool shakeNow = false;
	public float shakeTime = 0;
	public float shakeDist = 0;
	public Vector3 neutralPos;
	
	public GameObject other;
	
    // Update is called once per frame
    public virtual void Update()
    {
    	//Cam's shake
    	if (PlayerPrefs.GetInt("shake") == 1)
    	{
    		shakeNow = true;
    		PlayerPrefs.SetInt("shake", 0); // take the request once, so shakes don't stack
    	}
    	
    	if (shakeNow) // shaking camera
    	{
    		shakeNow = false;
    		StartCoroutine(Shake(shakeTime, shakeDist));
    		
    	}
    }
    
    public virtual IEnumerator Shake (float shakeTime, float shakeDistance)
    {
    	float startTime = Time.time;
    	
    	// The resting point is taken once, at the start of each shake.
    	neutralPos = other.transform.position;

    	// shakeTime is in seconds of Time.time. A zero or negative value skips the loop.
    	while (Time.time < startTime + shakeTime)
    	{
    		// sync rotation
    		gameObject.transform.localRotation = other.transform.localRotation;
    		
    		//perform the shake
    		transform.position = neutralPos + Random.insideUnitSphere * shakeDistance;
    		
    		yield return null;
    	}
    	
    	
    	// The camera returns to its resting point and the pref is cleared.
    	transform.position = neutralPos;
    	PlayerPrefs.SetInt("shake", 0);
    	
    }
    
	public virtual void Main() {}
}
