/*
 * Starts an endless linear ping-pong scale toward scaleX and scaleY over time seconds.
 */
using UnityEngine;

public class ScaleLoop : MonoBehaviour {
	public float scaleX;
	public float scaleY;
	public float time;
	
	public void Start(){
		iTween.ScaleTo(this.gameObject, iTween.Hash("x" ,scaleX, "y", scaleY, "time", time, "easetype", "linear", "looptype", "pingPong"));
	}
}
