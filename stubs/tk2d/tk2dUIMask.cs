// Stands in for 2D Toolkit's tk2dUIMask: an invisible box that hides what lies behind it in depth. Nothing is
// drawn; size, depth and anchor are kept, and Build (which remakes the mask mesh in tk2d) draws nothing.
using UnityEngine;

public partial class tk2dUIMask : MonoBehaviour
{
	public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;
	public Vector2 size = new Vector2(1, 1);
	public float depth = 1.0f;

	public void Build()
	{
	}
}
