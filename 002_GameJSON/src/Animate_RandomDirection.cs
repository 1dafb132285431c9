/*
 * Moves the transform in the x-y plane along a random direction for overHowMuchTime seconds, then
 * switches itself off. init draws a direction at a fixed speed of distance / overHowMuchTime;
 * changeNormalCurveTurningPoint, called after init, draws a new direction and swaps to
 * accelerate-then-brake motion. Update integrates velocity once per frame, so the distance covered
 * only approximately matches.
 */
using UnityEngine;

public class Animate_RandomDirection : AnimateEffect {



	public float overHowMuchTime;
    public float yVelocity;
	public float xVelocity;
    public float xAcceleration;
    public float yAcceleration;
    public float timeUntilTurningPoint;


    float distance;

	float velocity;
	CurveMode curveMode;
	float timePassed=0;
	Transform myT;



	void Awake () {
		myT = transform;
		enabled = false;
	}

	public Animate_RandomDirection init (float distance, float overHowMuchTime, float timeUntilDestroy = -1, AniEndAction AniEndAction = AniEndAction.setActiveFalse, VoidDelegateT functionCalledWhenFinish = null) {
        curveMode = CurveMode.normal;
		enabled = true;
		timePassed = 0;
		this.distance = distance;
		this.overHowMuchTime = overHowMuchTime;
		// Distance 4 over 2 seconds gives a speed of 2.
		velocity = distance / overHowMuchTime;


		aniEndAction = AniEndAction;
		// y is drawn uniformly from [-v, v] and x takes the remainder so the speed stays v: with v
		// 2 and Random.value 0.25, y is 1 and x is about 1.73, its sign chosen at random below.
		yVelocity = velocity - velocity * Random.value * 2;
		xVelocity = Mathf.Sqrt (velocity * velocity - yVelocity * yVelocity);
		if (Random.value < 0.5f) {
			xVelocity = - xVelocity;
		}

		if (timeUntilDestroy > 0) {
			aniEndAction = AniEndAction;
			StartCoroutine (endBehavior(timeUntilDestroy));
			this.functionCalledWhenFinish = functionCalledWhenFinish;
		}

        if (curveMode == CurveMode.double_) {
            xAcceleration = xVelocity*overHowMuchTime / ((overHowMuchTime/2)*(overHowMuchTime/2));
            yAcceleration = yVelocity*overHowMuchTime / ((overHowMuchTime/2) * (overHowMuchTime/2));
            xVelocity = 0;
            yVelocity = 0;
            timeUntilTurningPoint = overHowMuchTime / 2;
        }

		return this;
	}

    /// <summary>
    /// change the speed such that the end point of the animation is the same without turning back, but distance u ntil turning point is different.
    /// </summary>
    /// <returns>The normal curve turning point.</returns>
    /// <param name="normalisedDistanceUntilTurningPoint">Normalised distance until turning point.</param>
    /// <param name="normalisedTimeUntilCurveTurningPoint">Normalised time until curve turning point.</param>
    public Animate_RandomDirection changeNormalCurveTurningPoint (float normalisedDistanceUntilTurningPoint, float normalisedTimeUntilCurveTurningPoint) {
        yVelocity = velocity - velocity * Random.value * 2;
        xVelocity = Mathf.Sqrt(velocity * velocity - yVelocity * yVelocity);
        if (Random.value < 0.5f) {
            xVelocity = -xVelocity;
        }

        curveMode = CurveMode.double_;

        timeUntilTurningPoint = overHowMuchTime * normalisedTimeUntilCurveTurningPoint;
        // Cos and Sin of the drawn angle give a unit direction, and from s = a t^2 / 2 this
        // acceleration covers distance * normalisedDistanceUntilTurningPoint by the turning point.
        // With distance 4, both shares 0.5 and overHowMuchTime 2, the turn is at 1 s with
        // acceleration 4, covering 2 units at speed 4; braking then stops it at 2 s after 4 units.
        xAcceleration = 2 * Mathf.Cos(Mathf.Atan2(yVelocity, xVelocity)) * distance * normalisedDistanceUntilTurningPoint / (timeUntilTurningPoint * timeUntilTurningPoint);
        yAcceleration = 2 * Mathf.Sin(Mathf.Atan2(yVelocity, xVelocity)) * distance * normalisedDistanceUntilTurningPoint / (timeUntilTurningPoint * timeUntilTurningPoint);
        // Motion starts from rest; Update builds the speed up from the accelerations.
        xVelocity = 0;
        yVelocity = 0;

        return this;
    }

    void Update() {
        if (timePassed < overHowMuchTime) {
            if (curveMode == CurveMode.double_) {

                if (timePassed < timeUntilTurningPoint) {
                    xVelocity += xAcceleration * Time.deltaTime;
                    yVelocity += yAcceleration * Time.deltaTime;
                }
                else {
                    xVelocity -= xAcceleration * Time.deltaTime;
                    yVelocity -= yAcceleration * Time.deltaTime;
                }
            }
            myT.position = new Vector3(myT.position.x + xVelocity * Time.deltaTime, myT.position.y + yVelocity * Time.deltaTime, myT.position.z);
        }
        else {
            // This only stops Update; aniEndAction is left to the optional timer.
            enabled = false;
        }

        timePassed += Time.deltaTime;
    }
}
