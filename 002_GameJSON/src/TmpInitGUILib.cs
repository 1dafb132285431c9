/*
 * As soon as it wakes, destroys the component held by the inherited camera member, then this
 * component.
 */
using UnityEngine;

public class TmpInitGUILib : iMonoBehaviour {
	

	void Awake () {
		Destroy (camera);
		Destroy (this);
	}
}
