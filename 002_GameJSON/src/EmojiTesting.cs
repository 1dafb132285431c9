/*
 * On start, creates the emoji controller through its lazy instance and shows it.
 */
using UnityEngine;

public class EmojiTesting : iMonoBehaviour {

	void Start () {
        EmojiController.instance.Activate();
	}
	
	void Update () {
	}
}
