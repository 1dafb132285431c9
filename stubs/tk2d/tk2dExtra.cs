// Stands in for 2D Toolkit (tk2d): the sprite's anchor, scale and bounds, sprite lookup by name, sliced-sprite
// borders, text-mesh text / second colour / scale / font, the UI mask (a quad of its size that only writes
// depth), the collection's materials and name, and the sprite animator's frame control. Nothing is drawn:
// a sprite definition without art is a blank placeholder one unit square, and bounds follow it and the
// sprite's scale (sliced sprites: their dimensions).
using System.Collections.Generic;
using UnityEngine;

public partial class tk2dBaseSprite
{
	// Where the sprite's origin sits on it.
	public enum Anchor
	{
		LowerLeft,
		LowerCenter,
		LowerRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		UpperLeft,
		UpperCenter,
		UpperRight,
	}

	[SerializeField] Vector3 _scale = new Vector3(1f, 1f, 1f);

	// Scale of the sprite's mesh (apart from the transform's).
	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	// A material of the sprite's own (not the collection's shared one), so changing it touches no other sprite.
	public bool isPrivateMaterial { get; set; }

	public int GetSpriteIdByName(string name)
	{
		return Collection.GetSpriteIdByName(name);
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		if (newCollection != null)
			Collection = newCollection;
		return SetSprite(spriteName);
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		if (newCollection != null)
			Collection = newCollection;
		spriteId = newSpriteId;
	}

	// The sprite's box in its own space: the definition's box times the sprite's scale.
	public virtual Bounds GetBounds()
	{
		tk2dSpriteDefinition def = CurrentSprite;
		if (def == null)
			return new Bounds(Vector3.zero, Vector3.zero);
		Bounds b = def.GetBounds();
		return new Bounds(Vector3.Scale(b.center, _scale), Abs(Vector3.Scale(b.size, _scale)));
	}

	internal static Vector3 Abs(Vector3 v)
	{
		return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
	}

	// In tk2d these rebuild the mesh (and its vertex colours) now; nothing is drawn here.
	public virtual void ForceBuild()
	{
	}

	public void ForceUpdateColor()
	{
	}
}

public partial class tk2dSpriteDefinition
{
	// Centre and size of the sprite in its own space; a blank placeholder is one unit square.
	public Vector3[] boundsData = new Vector3[] { Vector3.zero, new Vector3(1f, 1f, 0f) };
	// Size of one texel in the sprite's space (sliced sprites are sized in texels).
	public Vector2 texelSize = new Vector2(1f, 1f);

	public Bounds GetBounds()
	{
		return new Bounds(boundsData[0], boundsData[1]);
	}
}

public partial class tk2dSlicedSprite
{
	[SerializeField] Anchor _anchor = Anchor.LowerLeft;

	public Anchor anchor
	{
		get { return _anchor; }
		set { _anchor = value; }
	}

	// The unstretched border widths, as shares of the sprite (left, bottom, right, top).
	public float borderLeft = 0.2f;
	public float borderBottom = 0.2f;
	public float borderRight = 0.2f;
	public float borderTop = 0.2f;

	public void SetBorder(float left, float bottom, float right, float top)
	{
		borderLeft = left;
		borderBottom = bottom;
		borderRight = right;
		borderTop = top;
	}

	// The box of the dimensions (in texels) times the scale, placed by the anchor.
	public override Bounds GetBounds()
	{
		tk2dSpriteDefinition def = CurrentSprite;
		Vector2 texel = def != null ? def.texelSize : new Vector2(1f, 1f);
		Vector3 size = Vector3.Scale(new Vector3(dimensions.x * texel.x, dimensions.y * texel.y, 0f), scale);
		return new Bounds(AnchorOffset(_anchor, size), Abs(size));
	}

	// The centre of a box of the size, seen from its anchor point.
	internal static Vector3 AnchorOffset(Anchor anchor, Vector3 size)
	{
		int a = (int)anchor;
		float x = (a % 3) == 0 ? size.x / 2f : (a % 3) == 1 ? 0f : -size.x / 2f;
		float y = (a / 3) == 0 ? size.y / 2f : (a / 3) == 1 ? 0f : -size.y / 2f;
		return new Vector3(x, y, 0f);
	}
}

public partial class tk2dSpriteCollectionData
{
	public string spriteCollectionName;
	// The atlas materials (the art is not loaded: they keep what they are given).
	public Material[] materials = new Material[0];
}

// A sprite font's data (glyphs and material); the glyphs are not loaded.
public partial class tk2dFontData : MonoBehaviour
{
}

public partial class tk2dTextMesh
{
	string _text = "";
	Color _color2 = Color.white;
	Vector3 _scale = new Vector3(1f, 1f, 1f);
	tk2dFontData _font;

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}

	// The second colour of a gradient.
	public Color color2
	{
		get { return _color2; }
		set { _color2 = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public tk2dFontData font
	{
		get { return _font; }
		set { _font = value; }
	}

	// Where the text sits on its origin; the most characters the mesh would draw (the text itself is kept whole).
	public TextAnchor anchor = TextAnchor.UpperLeft;
	int _maxChars = 16;

	public int maxChars
	{
		get { return _maxChars; }
		set { _maxChars = value < 0 ? 0 : value; }
	}

	// In tk2d, rebuilds the mesh now; nothing is drawn here.
	public void ForceBuild()
	{
	}
}

// Stands in for tk2d's tk2dUIMask: a quad of the given size, placed by its anchor, at a depth in front of the
// object, that only writes depth (it hides what is behind it). Build makes the quad's mesh; nothing is drawn.
public partial class tk2dUIMask : MonoBehaviour
{
	public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;
	public Vector2 size = new Vector2(1f, 1f);
	public float depth = 1f;

	void Awake()
	{
		Build();
	}

	public void Build()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null)
			filter = gameObject.AddComponent<MeshFilter>();
		Mesh mesh = filter.sharedMesh;
		if (mesh == null)
		{
			mesh = new Mesh();
			filter.sharedMesh = mesh;
		}
		Vector3 c = tk2dSlicedSprite.AnchorOffset(anchor, new Vector3(size.x, size.y, 0f));
		float hx = size.x / 2f, hy = size.y / 2f;
		mesh.Clear();
		mesh.vertices = new Vector3[]
		{
			new Vector3(c.x - hx, c.y - hy, -depth),
			new Vector3(c.x + hx, c.y - hy, -depth),
			new Vector3(c.x - hx, c.y + hy, -depth),
			new Vector3(c.x + hx, c.y + hy, -depth),
		};
		mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
		mesh.RecalculateBounds();
	}
}

public partial class tk2dSpriteAnimator
{
	// Frame names of the clips (the clip library is not loaded: a clip is known by its name alone).
	public bool playAutomatically;
	string currentClip;
	int currentFrame;
	bool paused;
	bool playing;

	public tk2dBaseSprite Sprite
	{
		get { return GetComponent<tk2dBaseSprite>(); }
	}

	public void Play(string name)
	{
		currentClip = name;
		currentFrame = 0;
		paused = false;
		playing = true;
	}

	public void Pause()
	{
		paused = true;
	}

	public void Stop()
	{
		playing = false;
		paused = false;
	}

	public void SetFrame(int currFrame)
	{
		currentFrame = currFrame < 0 ? 0 : currFrame;
	}
}
