/*
 * On Awake, assigns itself to instance and starts disabled at step 0; showTutorial does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorSuggestion5 : Tutorial {

	void Awake(){
		instance = this;
		this.enabled = false;
		step = 0;
	}

	public override void showTutorial(){
		
	}
}
