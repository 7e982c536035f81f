using UnityEngine;

[System.Serializable]
public class Gui2D : MonoBehaviour
{
	// Set while the touch buttons drive the car; Move2D then reads Move2D.axisH in the dead zone.
	static public bool TouchButtonsEnabledGlobal = false;
}
