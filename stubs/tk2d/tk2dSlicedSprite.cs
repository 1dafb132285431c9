// Stands in for 2D Toolkit's tk2dSlicedSprite: a nine-slice sprite sized by dimensions (in pixels). Nothing is
// drawn; the size is kept.
using UnityEngine;

public partial class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(50.0f, 50.0f);

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}
}
