/*
 * Standalone mover that drops transforms to target y positions with an accelerate-then-slow
 * pattern, then raises eventCalledWhenEnd. CreateInstance makes a new GameObject carrying it, and
 * Init hands it the transform and target arrays plus the item count. Enabling it runs the setup in
 * OnEnable, after which Update moves the items each frame. Update does not disable the component,
 * so eventCalledWhenEnd is raised on every frame where posCounter is zero, for as long as the
 * component stays enabled. MyDestroy removes it.
 */
using UnityEngine;

public class MoveToTargetPos : JO
{
	public Transform[] 	gem = new Transform[30];
	public Vector3[] 	targetPos = new Vector3[30];
	public int 			posCounter;
	private float[] 	halfDistance = new float[30];
	private float[] 	velocityLastFrame = new float[30];
	private float[] 	travelledDistance = new float[30];
	private float[] 	timePassed = new float[30];
	public float 		acceleration;
	private float 		tmpDistance;

	#region add by the others(if they want)
	public event VoidDelegate eventCalledWhenEnd;
	#endregion

	#region general function(Don't change it!)
	public static MoveToTargetPos CreateInstance() {
		return new GameObject().AddComponent<MoveToTargetPos>();
	}
	#endregion

	#region general function(Can change it)
	/// <summary>
	/// The arrays are used as given, not copied, and are reordered as items land. numOfItem must
	/// not exceed 30, the size of the internal state arrays.
	/// </summary>
	public void Init(Transform[] t, Vector3[] targetPos, int numOfItem) {
		gem = t;
		this.targetPos = targetPos;
		posCounter = numOfItem;
	}
	#endregion
	
	#region general function(Don't worry about it)
	void Awake() {
		acceleration = 5f;
		// Because the component is disabled here, the setup in OnEnable waits until the caller
		// enables it after Init.
		enabled = false;
	}

	void OnEnable() {
		for (i = 0; i < posCounter; i++) {
			halfDistance[i] = (gem[i].position.y - targetPos[i].y) / 2;
			velocityLastFrame[i] = 0;
			travelledDistance[i] = 0;
			timePassed[i] = 0;
		}
	}

	void Update() {
		for (i = 0; i < posCounter; i++) {
			if (gem[i].position.y > targetPos[i].y) {
				timePassed[i] += Time.deltaTime;
				//use linear acceleration
				if (travelledDistance[i] <= halfDistance[i]) {
					// Here speed accumulates, adding acceleration·t each frame, where t is the
					// total time so far. At acceleration 5, frames at t = 0.02 and t = 0.04 give
					// speeds of 0.1 and then 0.3.
					velocityLastFrame[i] = velocityLastFrame[i] + acceleration * timePassed[i];
					tmpDistance = velocityLastFrame[i] * Time.deltaTime;
					travelledDistance[i] += tmpDistance;
					if (travelledDistance[i] >= halfDistance[i]) {
						timePassed[i] = 0;
					}
				} else {
					// After the midpoint t restarts at 0, so the reduction grows again from small
					// values.
					velocityLastFrame[i] = velocityLastFrame[i] - acceleration * timePassed[i];
					tmpDistance = velocityLastFrame[i] * Time.deltaTime;
					if (tmpDistance <= 0.05f) {
						tmpDistance = 0.05f;
					}
				}
				gem[i].position = new Vector3(gem[i].position.x, gem[i].position.y - tmpDistance, gem[i].position.z);
				if (gem[i].position.y < targetPos[i].y) {
					gem[i].position = targetPos[i];
					// Swap-removal: the last active item moves into slot i and i is checked again.
					posCounter--;
					gem[i] = gem[posCounter];
					targetPos[i] = targetPos[posCounter];
					halfDistance[i] = halfDistance[posCounter];
					velocityLastFrame[i] = velocityLastFrame[posCounter];
					travelledDistance[i] = travelledDistance[posCounter];
					timePassed[i] = timePassed[posCounter];
					i--;
				}
			} else {
				gem[i].position = targetPos[i];
				posCounter--;
				gem[i] = gem[posCounter];
				targetPos[i] = targetPos[posCounter];
				halfDistance[i] = halfDistance[posCounter];
				velocityLastFrame[i] = velocityLastFrame[posCounter];
				travelledDistance[i] = travelledDistance[posCounter];
				timePassed[i] = timePassed[posCounter];
				i--;
			}
		}

		#region Do this when the movement is complete
		//you can change this part
		if (posCounter == 0 && eventCalledWhenEnd != null) {
			eventCalledWhenEnd();
		}
		#endregion
	}

	public void MyDestroy() {
		// Destroys the whole GameObject that CreateInstance made, not just this component.
		Destroy(gameObject);
	}
	#endregion
}
