// Stands in for 2D Toolkit's tk2dBaseSprite / tk2dSprite: a sprite drawn from a sprite collection. Nothing is
// drawn; the sprite keeps its collection, sprite id (and so its name), colour and scale.
using UnityEngine;

public partial class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] tk2dSpriteCollectionData collection;
	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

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

	public int spriteId
	{
		get { return _spriteId; }
		set
		{
			if (value != _spriteId)
			{
				_spriteId = value;
				Build();
			}
		}
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set
		{
			if (value != _scale)
			{
				_scale = value;
				Build();
			}
		}
	}

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return Collection.IsValidSpriteId(_spriteId) ? Collection.spriteDefinitions[_spriteId] : null; }
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}

	public bool SetSprite(string spriteName)
	{
		int id = Collection.GetSpriteIdByName(spriteName);
		if (id != -1)
			SetSprite(id);
		return id != -1;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		Collection = newCollection;
		_spriteId = -1;
		SetSprite(newSpriteId);
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		Collection = newCollection;
		return SetSprite(spriteName);
	}

	// Rebuilds the mesh in tk2d; the material of the current sprite is put on the renderer, nothing drawn.
	public virtual void Build()
	{
		tk2dSpriteDefinition def = CurrentSprite;
		Renderer r = GetComponent<Renderer>();
		if (def != null && def.material != null && r != null)
			r.sharedMaterial = def.material;
	}

	public void ForceBuild()
	{
		Build();
	}
}

public partial class tk2dSprite : tk2dBaseSprite
{
}
