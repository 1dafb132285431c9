/*
 * Fakes perspective by rescaling transforms as their z changes. Init records each transform's
 * distance from the GUI camera position. StartUpdate hooks MyUpdate onto UpdateControl.myEvent;
 * each call then sets a uniform scale from original distance over current distance, blended by
 * scaleRatio.
 */
using UnityEngine;

//use to simulate 3D effect and forbid z position to be change
public class Virtual3DObj{
	Transform[] _t;
	int counter;

	float[] oriDistanceFromCamera;
	float _scaleRatio;
	public void Init(Transform[] t, float scaleRatio = 1){
		// Keeps the caller's array, so Remove reorders that same array.
		_t = t;
		counter = t.Length;

		oriDistanceFromCamera = new float[t.Length];
		_scaleRatio = scaleRatio;
		for(int i=0; i<counter; i++){
			oriDistanceFromCamera[i] = t[i].position.z - GUILibObject.cameraPos.z;
		}
	}

	public void StartUpdate(){
		UpdateControl.myEvent += MyUpdate;
	}

	public void EndUpdate(){
		UpdateControl.myEvent -= MyUpdate;
	}

	void MyUpdate(){
		float tmpFloat;
		for(int i2=0; i2<counter; i2++){
			tmpFloat = oriDistanceFromCamera[i2] / (_t[i2].position.z - GUILibObject.cameraPos.z);
			// Example: original distance 100, now 50, gives 2. With a ratio of 0.5 this becomes
			// (2-1)*0.5+1 = 1.5, and a ratio of 0 always gives 1.
			tmpFloat = (tmpFloat - 1) * _scaleRatio + 1;
			_t[i2].localScale = new Vector3(tmpFloat, tmpFloat, tmpFloat);
		}
	}

	public void Remove(Transform t){
		for(int i=0; i<counter; i++){
			if(_t[i] == t){
				// Moves the last live entry into the gap, so order is not kept and only the first
				// match is removed. Updates stop once none remain.
				_t[i] = _t[--counter];
				oriDistanceFromCamera[i] = oriDistanceFromCamera[counter];
				break;
			}
		}
		if(counter == 0) EndUpdate();
	}
}
