/*
 * Removes itself on its first Update. The flag is static, so only the first instance to update
 * ever does so.
 */
using UnityEngine;

public class StartingPuzzle : MonoBehaviour {
	private static bool firstFrame=true;
	
	void Update(){
		if(firstFrame){
			firstFrame=false;
			Destroy(this);
		}
	}
}
