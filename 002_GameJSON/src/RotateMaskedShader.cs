using UnityEngine;

/// <summary>
/// Turns a masked material's texture round and round (the ring that shows a skill can be used).
/// </summary>
public class RotateMaskedShader : MonoBehaviour
{
	/// <summary>
	/// Degrees per second.
	/// </summary>
	public float speed = 90f;

	private Material _material;

	private float _angle;

	public void Init(Material material)
	{
		_material = material;
		_angle = 0f;
		enabled = true;
	}

	private void Update()
	{
		if (_material == null)
		{
			return;
		}
		_angle = (_angle + speed * Time.deltaTime) % 360f;
		_material.SetFloat("_Rotation", _angle * Mathf.Deg2Rad);
	}
}
