/*
 * On its first Start, reads the gameplay timer, sets the GUI layer, then removes this component.
 */
using UnityEngine;

public class TestLoadingEnd : MonoBehaviour {
	public TestLoadingEnd instance;
	void Awake(){
		instance=this;
	}
	void Start () {
		Watchdog.ReadTimer ("gameplay");
		GUILibObject.currentGUILayer=27;
		Destroy(this);
	}
		
}
