using UnityEngine;

public class DestroyThisTimed : MonoBehaviour {

	#region variables
	// Destroy this after this amount of time
	public float destroyTime = 5f;
	#endregion

	//Use for initialization
	void Start () {
		// Removes the whole GameObject, not just this component, destroyTime seconds after Start.
		Destroy (gameObject, destroyTime);
	}
}
