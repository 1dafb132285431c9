/*
 * A component whose Start and Update are both empty, so it does nothing.
 */
using UnityEngine;

public class WorldMap_SlotMachine_LightController : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
