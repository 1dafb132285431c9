using UnityEngine;

/// <summary>
/// Turns the object 15 degrees about y over 2 seconds, linear.
/// </summary>
public class HotWheelAttackRotate : MonoBehaviour {
	// Use this for initialization
	void Start () {

		iTween.RotateBy(gameObject,iTween.Hash("amount",new Vector3(0,15,0),"time",2.0f,"easetype",iTween.EaseType.linear));
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
