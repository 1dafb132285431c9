/*
 * At start, sets up the prefab holder and then GUILib on this object in that order, then removes
 * itself.
 */
using UnityEngine;

public class InitGUILib : MonoBehaviour {
	void Start () {
		GetComponent<InitGUIPrefab>().Init();
		GetComponent<GUILib>().Init();
		Destroy(this);
	}
}
