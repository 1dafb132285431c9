// Stands in for 2D Toolkit (tk2dBaseSprite): the sprite id read and set by number, as Button swaps its normal and
// hover sprites.
public partial class tk2dBaseSprite
{
	public int spriteId
	{
		get { return _spriteId; }
		set { _spriteId = value; }
	}
}
