// Stands in for 2D Toolkit's tk2dSlicedSprite: a nine-slice sprite sized by dimensions (in pixels) with
// borders. Nothing is drawn; the size, borders and anchor are kept and give the bounds.
using UnityEngine;

public partial class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(50.0f, 50.0f);
	[SerializeField] Anchor _anchor = Anchor.LowerLeft;

	public float borderLeft = 0.2f;
	public float borderRight = 0.2f;
	public float borderTop = 0.2f;
	public float borderBottom = 0.2f;

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}

	public Anchor anchor
	{
		get { return _anchor; }
		set { _anchor = value; }
	}

	public void SetBorder(float left, float bottom, float right, float top)
	{
		borderLeft = left;
		borderBottom = bottom;
		borderRight = right;
		borderTop = top;
	}

	// The mesh spans dimensions (texels of the sprite) placed by the anchor, under the sprite's scale.
	public override Bounds GetBounds()
	{
		tk2dSpriteDefinition def = CurrentSprite;
		Vector2 texel = def != null ? def.texelSize : Vector2.one;
		float w = _dimensions.x * texel.x;
		float h = _dimensions.y * texel.y;
		Vector2 offset = tk2dAnchor.Offset(_anchor, w, h);
		Vector3 center = new Vector3(offset.x + w * 0.5f, offset.y + h * 0.5f, 0f);
		Vector3 size = new Vector3(w, h, 0f);
		return new Bounds(Vector3.Scale(center, scale), Vector3.Scale(size, scale));
	}
}

// Where an anchored rectangle of the given size starts (its lower-left corner) relative to the pivot.
static class tk2dAnchor
{
	public static Vector2 Offset(tk2dBaseSprite.Anchor anchor, float w, float h)
	{
		float x = 0f, y = 0f;
		switch (anchor)
		{
			case tk2dBaseSprite.Anchor.LowerCenter: case tk2dBaseSprite.Anchor.MiddleCenter: case tk2dBaseSprite.Anchor.UpperCenter:
				x = -w * 0.5f; break;
			case tk2dBaseSprite.Anchor.LowerRight: case tk2dBaseSprite.Anchor.MiddleRight: case tk2dBaseSprite.Anchor.UpperRight:
				x = -w; break;
		}
		switch (anchor)
		{
			case tk2dBaseSprite.Anchor.MiddleLeft: case tk2dBaseSprite.Anchor.MiddleCenter: case tk2dBaseSprite.Anchor.MiddleRight:
				y = -h * 0.5f; break;
			case tk2dBaseSprite.Anchor.UpperLeft: case tk2dBaseSprite.Anchor.UpperCenter: case tk2dBaseSprite.Anchor.UpperRight:
				y = -h; break;
		}
		return new Vector2(x, y);
	}
}
