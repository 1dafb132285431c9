/*
 * Serializable data holders. GUIItem pairs a transform and object with a height. GUIGroup holds a
 * parent and 100 preallocated object slots.
 */
using UnityEngine;

[System.Serializable]
public class GUIItem{
	public float height;
	public Transform myT;
	public GameObject myGO;
}

[System.Serializable]
public class GUIGroup{
	public Transform parentT;
	public GameObject parentGO;
	public int gameObjectsCounter;
	public GameObject[] gameObjects = new GameObject[100];
	public int enabledArrayPos = -1;
	public bool isEnabled = true;
}
