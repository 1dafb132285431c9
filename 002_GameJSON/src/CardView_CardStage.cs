/*
 * Empty component whose Start and Update do nothing and hold no state.
 */
using UnityEngine;

public class CardView_CardStage : MonoBehaviour {
	

	///////////////////////////////////////////////////////////////////////////////////////
	// Interface

	void Start () {
	
	}
	
	void Update () {
	
	}
}
