/*
 * Destroys its own game object destroyInSecond seconds after Start runs.
 */
using UnityEngine;

public class DestoryIn : MonoBehaviour {
	public float destroyInSecond;
	void Start () {
		Destroy(gameObject,destroyInSecond);
	}
}
