/*
 * Springs a value toward targetValue and applies it as a scale or a y offset. Each call first
 * writes the current value to the Transform, then updates velocity, then moves currentValue by
 * velocity * Time.deltaTime. As a result the Transform always shows the value from the previous
 * call.
 */
using UnityEngine;

public class AniOnce_Spring : AniOne
{
	public float springiness;
	public float decay;
	public float velocity = 10;
	public float targetValue;
	public float currentValue;
	public float originValue = 1;
	public float numOfTimePassOrigin;
	public int numOfTimePassOriginBeforeEnd;
	public bool isLargerThanOrigin = true;


	public AniOnce_Spring()
	{
	}

	public void UpdateScale()
	{
		myT.localScale = new Vector3(originValue + currentValue, originValue + currentValue, originValue + currentValue);
		// The pull (targetValue - currentValue) * springiness is not scaled by Time.deltaTime, so
		// it acts once per call, while the damping velocity * decay is scaled. With target 0,
		// current 0.5, springiness 2, velocity 0 and a tick of 0.1, velocity becomes -1 and
		// currentValue becomes 0.4.
		velocity += (targetValue - currentValue) * springiness - velocity * decay * Time.deltaTime;
		currentValue += velocity * Time.deltaTime;
		
	}

	public void UpdateScaleWithCheck()
	{
		myT.localScale = new Vector3(originValue + currentValue, originValue + currentValue, originValue + currentValue);
		velocity += (targetValue - currentValue) * springiness - velocity * decay * Time.deltaTime;
		currentValue += velocity * Time.deltaTime;
		// Counts crossings of originValue by flipping isLargerThanOrigin each time scale x lands
		// on the other side, and ends after numOfTimePassOriginBeforeEnd crossings. The test reads
		// the scale written at the start of this call.
		if ((isLargerThanOrigin && myT.localScale.x < originValue) || (!isLargerThanOrigin && myT.localScale.x > originValue)){
			isLargerThanOrigin = !isLargerThanOrigin;
			if (++numOfTimePassOrigin >= numOfTimePassOriginBeforeEnd){
				End();
			}
		}
	}

	public void UpdatePositionY()
	{
		// Adds currentValue to the existing y instead of setting it, so the offsets build up over
		// calls.
		myT.position = new Vector3(myT.position.x, myT.position.y + currentValue, myT.position.z);
		velocity += (targetValue - currentValue) * springiness - velocity * decay * Time.deltaTime;
		currentValue += velocity * Time.deltaTime;
	}

	public void UpdatePositionYWithCheck()
	{
		myT.position = new Vector3(myT.position.x, myT.position.y + currentValue, myT.position.z);
		velocity += (targetValue - currentValue) * springiness - velocity * decay * Time.deltaTime;
		currentValue += velocity * Time.deltaTime;
		if ((isLargerThanOrigin && myT.position.y < originValue) || (!isLargerThanOrigin && myT.position.y > originValue)){
			isLargerThanOrigin = !isLargerThanOrigin;
			if (++numOfTimePassOrigin >= numOfTimePassOriginBeforeEnd){
					
			}
		}
	}
}

public class AnimateOnceV3_Spring : AniOne
{
	public float springiness;
	public float decay;
	public Vector3 velocity;
	public Vector3 targetValue;
	public Vector3 currentValue;
	public float numOfTimePassOrigin;
	public int numOfTimePassOriginBeforeEnd;
	public bool isLargerThanOrigin = true;

	public AnimateOnceV3_Spring()
	{
	}

	public void UpdatePosition()
	{
		// Adds currentValue on every call, so the Transform moves by the sum of all values so far.
		myT.position += currentValue;
		velocity += (targetValue - currentValue) * springiness - velocity * decay * Time.deltaTime;
		currentValue += velocity * Time.deltaTime;
	}
	
	public void UpdateLocalPosition()
	{
		myT.localPosition += currentValue;
		velocity += (targetValue - currentValue) * springiness - velocity * decay * Time.deltaTime;
		currentValue += velocity * Time.deltaTime;
	}
}
