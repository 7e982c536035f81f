using UnityEngine;

[System.Serializable]
public class Gui : MonoBehaviour
{
	// Set while the touch buttons drive the car; Move then reads Move.axisH in the dead zone.
	static public bool TouchButtonsEnabledGlobal = false;
}
