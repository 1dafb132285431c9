/*
 * Scrolls an object along local x and wraps it. Mystart records the start x and sets the speed,
 * limit, direction sign and scale factor. Each frame, distance grows by speed × deltaTime ×
 * fixdistance. The object is placed at start x + distance × left while the next step stays below
 * maxDistance, and snaps back to start with distance reset to zero once distance passes
 * maxDistance.
 */
using UnityEngine;

public class moveBackground : MonoBehaviour
{
	public float oPosX;
	public float speed;
	public float distance;
	public float maxDistance;
	public float fixdistance;
	public float left = 1;

	public void Mystart(float speed, float maxDistance, float left, float fixdistance)
	{
		// The component is disabled while the fields change and enabled at the end, so Update
		// starts only after setup. Distance is not reset here.
		enabled = false;
		this.speed = speed;
		oPosX = this.transform.localPosition.x;
		this.maxDistance = maxDistance;
		this.left = left;
		this.fixdistance = fixdistance;
		enabled = true;
	}

	private void Update()
	{
		this.distance += this.speed * Time.deltaTime * this.fixdistance;
		if(this.distance + this.speed * Time.deltaTime * this.fixdistance < this.maxDistance)
		{
			this.transform.localPosition = new Vector3(this.distance * this.left + this.oPosX, this.transform.localPosition.y, this.transform.localPosition.z);
		}
		if(this.distance > this.maxDistance)
		{
			this.transform.localPosition = new Vector3(this.oPosX, this.transform.localPosition.y, this.transform.localPosition.z);
			this.distance = 0f;
		}
	}
}
