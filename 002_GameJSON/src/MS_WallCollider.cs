using UnityEngine;

/// <summary>
/// A wall around the field of the ver-10 mini-game: a fixed box on layer 27 (the layer the aim
/// ray and the movement casts test against) that balls bounce off.
/// </summary>
public class MS_WallCollider : MS_Collider
{
	public const int WallLayer = 27;

	public void Init(float width, float height)
	{
		this.width = width;
		this.height = height;
		gameObject.layer = WallLayer;
		_Init();
	}
}
