using UnityEngine;

public class Rotation : MonoBehaviour 
{
	public float speed = 4;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Turns speed degrees per frame, not per second, so the rate depends on frame rate.
		this.transform.Rotate(0, 0, speed);
	}
}
