// Stands in for 2D Toolkit's tk2dBaseSprite / tk2dSprite: a sprite drawn from a sprite collection. Nothing is
// drawn; the sprite keeps its collection, sprite id (and so its name) and colour.
using UnityEngine;

public partial class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] tk2dSpriteCollectionData collection;
	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;

	public tk2dSpriteCollectionData Collection
	{
		get
		{
			// an inspector reference that no scene fills: a blank collection of its own
			if (collection == null)
				collection = new GameObject("tk2dSpriteCollection").AddComponent<tk2dSpriteCollectionData>();
			return collection;
		}
		set { collection = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return Collection.IsValidSpriteId(_spriteId) ? Collection.spriteDefinitions[_spriteId] : null; }
	}

	public bool SetSprite(string spriteName)
	{
		int id = Collection.GetSpriteIdByName(spriteName);
		if (id != -1)
			_spriteId = id;
		return id != -1;
	}
}

public partial class tk2dSprite : tk2dBaseSprite
{
}
