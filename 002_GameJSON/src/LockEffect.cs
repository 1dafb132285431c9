/*
 * Starts an endless linear spin when the object starts: rotateObject turns -360 degrees about
 * local Z every 10 seconds through iTween in loop mode, or this object does when rotateObject is
 * not set.
 */
using UnityEngine;

public class LockEffect : MonoBehaviour {
	public GameObject rotateObject;
	void Start()
	{
        if (rotateObject != null)
        {
            iTween.RotateAdd(rotateObject, iTween.Hash("z", -360f, "time", 10f,
                                                  "islocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop,
                                                  "oncomplete", (System.Action<object>)((object newVal) =>
                      {

                      })
                ));
        }
        else
        {
            // The same looping tween as above, applied to this object itself.
            iTween.RotateAdd(this.gameObject, iTween.Hash("z", -360f, "time", 10f,
                                                  "islocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop,
                                                  "oncomplete", (System.Action<object>)((object newVal) =>
                      { 

                      })));
        }
	}

}
