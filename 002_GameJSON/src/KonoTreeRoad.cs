using UnityEngine;

/// <summary>
/// A road tile of the gate terrain with trees along it: the trees (children) sway gently.
/// </summary>
public class KonoTreeRoad : MonoBehaviour
{
	public float swayAngle = 2f;
	public float swaySpeed = 1f;

	Transform[] _trees;
	Quaternion[] _baseRotations;

	void Awake()
	{
		_trees = new Transform[transform.childCount];
		_baseRotations = new Quaternion[_trees.Length];
		for (int i = 0; i < _trees.Length; i++)
		{
			_trees[i] = transform.GetChild(i);
			_baseRotations[i] = _trees[i].localRotation;
		}
	}

	void Update()
	{
		if (_trees == null) return;
		for (int i = 0; i < _trees.Length; i++)
		{
			float angle = Mathf.Sin(Time.time * swaySpeed + i) * swayAngle;
			_trees[i].localRotation = _baseRotations[i] * Quaternion.Euler(0f, 0f, angle);
		}
	}
}
