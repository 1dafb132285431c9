using UnityEngine;

/// <summary>
/// The bands above and below the play area on screens taller than the design (held by MenuLayer). Objects can be
/// shown in them: one in the lower band (AddLowerBorderGO, moved there and taken back by RemoveLowerBorderGO), and
/// the upper band's object is removed with RemoveUpperBorderGO; SetChildLayer puts an object on the border's layer
/// so the border camera draws it.
/// </summary>
public class AndroidBorder : MonoBehaviour {

	public static AndroidBorder instance;

	public Transform upperBorder_T;
	public Transform lowerBorder_T;

	GameObject _upperGO;
	GameObject _lowerGO;
	Transform _lowerGOFormerParent;

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

	/// <summary>Puts the object in the lower band (keeping its place in the world), in place of the one there.</summary>
	public void AddLowerBorderGO(GameObject go) {
		RemoveLowerBorderGO();
		if (go == null) {
			return;
		}
		_lowerGO = go;
		_lowerGOFormerParent = go.transform.parent;
		go.transform.parent = lowerBorder_T != null ? lowerBorder_T : transform;
		SetChildLayer(go);
	}

	/// <summary>Gives the lower band's object back to where it was.</summary>
	public void RemoveLowerBorderGO() {
		if (_lowerGO != null) {
			_lowerGO.transform.parent = _lowerGOFormerParent;
		}
		_lowerGO = null;
		_lowerGOFormerParent = null;
	}

	/// <summary>Removes the object shown in the upper band.</summary>
	public void RemoveUpperBorderGO() {
		if (_upperGO != null) {
			Destroy(_upperGO);
		}
		_upperGO = null;
	}

	/// <summary>Puts the object and all below it on the border's layer.</summary>
	public void SetChildLayer(GameObject go) {
		if (go == null) {
			return;
		}
		foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) {
			t.gameObject.layer = gameObject.layer;
		}
	}
}
