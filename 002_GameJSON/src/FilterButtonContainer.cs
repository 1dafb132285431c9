/*
 * Shows its own GameObject only while at least one child is active, and returns that visibility
 * ANDed with the active flag.
 */
using UnityEngine;

public class FilterButtonContainer : iMonoBehaviour {
	public GameObject[] childs;
	public float height;
	public bool active = true;

	public bool SetVisible() {
		bool isVisible = false;
		if(childs != null && childs.Length > 0) {
			for(int i=0;i<childs.Length;i++) {
				if(childs[i].activeSelf) {
					isVisible = true;
					break;
				}
			}
			// This is skipped for a null or empty childs array, which leaves the object's active
			// state unchanged while the method returns false.
			gameObject.SetActive(isVisible);
		}
		return isVisible && active;
	}
}
