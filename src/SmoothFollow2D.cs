/*
 * Each frame, places this object distance units behind target along its own forward axis.
 */
using UnityEngine;

[System.Serializable]
public class SmoothFollow2D : MonoBehaviour {
	public Transform target;
	public float distance;
	
	/// <summary>
	/// Runs after every Update call, so this frame's target movement is already applied.
	/// </summary>
	public virtual void  LateUpdate()
	{
		transform.position = target.position - transform.forward * distance;
	}
	
	public virtual void Main() {}
}
