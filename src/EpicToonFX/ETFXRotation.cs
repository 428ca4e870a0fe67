/*
 * Spins its transform every frame by rotateVector degrees per second, around local or world axes
 * as rotateSpace chooses.
 */
using UnityEngine;

namespace EpicToonFX {

public class ETFXRotation : MonoBehaviour 
{
	public enum spaceEnum
	{
		Local,
		World
	}
    [Header("Rotate axises by degrees per second")]
    public Vector3 rotateVector = Vector3.zero;
	public spaceEnum rotateSpace;
	
	void Start () {
	
	}

	void Update ()
	{
		// Scaling by deltaTime keeps the speed frame-rate independent; e.g. (0, 90, 0) makes a
		// quarter turn each second.
		if (rotateSpace == spaceEnum.Local)
			transform.Rotate(rotateVector * Time.deltaTime);
		if (rotateSpace == spaceEnum.World)
			transform.Rotate(rotateVector * Time.deltaTime, Space.World);
	}
}

}
