/*
 * Builds a row of textured quads, one per character of _text, by finding each character in
 * templateString and using letterStartX as normalized horizontal atlas boundaries. Create sizes
 * each quad from its glyph width, chains the quads left to right under myT, and recenters them for
 * MiddleCenter. ChangeText destroys the previous quads before calling Create, so setting text
 * always rebuilds the row. The rendererEnabled and color setters push their value to every stored
 * renderer. UpdateText rewrites the UVs of meshes that already exist and reads texture sizes
 * cached by Create, so Create must run first for the same text.
 */
using UnityEngine;

public class DisplayText : MonoBehaviour {

	public Transform myT;
	public GameObject myGO;

	public string _text;
	public string templateString = @"1234567890-=!@#$%^&*()_+,./;'\<>?:""|";
	public int templateStringWidth = 6;
	public int templateStringHeight = 6;	

	public Texture texture;
	/// <summary>
	/// Normalized U coordinate where each template glyph starts; entry m+1 is where glyph m ends,
	/// so this needs one more entry than templateString has characters.
	/// </summary>
	public float[] letterStartX;
	public float letterSpacing;

	public GameObject letter;
	private int eachLetterHeight;
	/// <summary>
	/// World units per texture pixel, set in Create so a glyph's pixel height spans the full quad
	/// height; for example, letterHalfHeight 0.5 and a 256-pixel-high texture give 1/256.
	/// </summary>
	private float _internalScale;

	public Material textMaterial;
	public float letterHalfHeight;

	/// <summary>
	/// These arrays are indexed by character position in _text; an entry stays null when that
	/// character has no match in templateString.
	/// </summary>
	public Transform[] letter_T;
	public Renderer[] letter_R;
	public Mesh[] letter_Mesh;
	public TextAnchor textAnchor;

	public string text {
		set {
			_text = value;
			ChangeText();
		} get {
			return _text;
		}
	}

	private bool _renderer;
	public bool rendererEnabled {
		set {
			_renderer = value;
			if (value == true) {
				for (int n=0; n<letter_R.Length; n++) {
					// Null entries belong to characters that had no template match.
					if ( letter_R [n] != null )
						letter_R [n].enabled = true;
				}
			} else {
				for (int n=0; n<letter_R.Length; n++) {
					if ( letter_R [n] != null )
						letter_R [n].enabled = false;
				}
			}
		} get {
			return _renderer;
		}
	}

	private Color _color;
	public Color color {
		set {
			for (int n=0; n<letter_R.Length; n++) {
				if ( letter_R [n] != null )
					letter_R [n].material.color = value;
			}
			_color = value;
		} get {
			return _color;
		}
	}
	public void ChangeText ( string text ) {
		this.text = text;
	}
	/// <summary>
	/// The old quads are destroyed here because Create allocates new arrays and would otherwise
	/// leave the previous letters parented under myT.
	/// </summary>
	public void ChangeText () {
		for (int i = 0; i < letter_T.Length; i++) {
			if ( letter_T [i] != null )
				Destroy (letter_T [i].gameObject);
		}
		Create ();
	}
	private float currentLetterWorldStartX;
	private float textureHeight;
	private float textureWidth;

	public void UpdateText(){
		eachLetterHeight = texture.height / templateStringHeight;
		for (int n=0; n<_text.Length; n++) {
			for (int m=0; m<templateString.Length; m++) {
				if (_text [n] == templateString [m]) {
					// The row comes from dividing by templateStringHeight; with the default 6, m =
					// 13 selects row 2.
					int currentT = m / templateStringHeight;
					currentLetterWorldStartX += ((letterStartX [m+1] - letterStartX [m]) * _internalScale * textureWidth) / 2;
					// The corners run bottom-left, top-left, top-right and bottom-right; the
					// right-hand x reduces to letterStartX[m + 1].
					letter_Mesh[n].uv = new Vector2[]{
						new Vector2((letterStartX [m]),(eachLetterHeight * currentT)/textureHeight),
						new Vector2((letterStartX [m]),(eachLetterHeight * currentT)/textureHeight + eachLetterHeight/textureHeight),
						new Vector2((letterStartX [m] + letterStartX [m+1] - letterStartX [m]),(eachLetterHeight * currentT)/textureHeight + eachLetterHeight/textureHeight),
						new Vector2((letterStartX [m] + letterStartX [m+1] - letterStartX [m]),(eachLetterHeight * currentT)/textureHeight)
					};
				}
			}
		}
	}

	void Awake () {
		// Create parents each letter to myT, which is cached here.
		myT = transform;
	}
		
	public void Create () {

		// The row's width accumulates across the loop, so it restarts at zero for each build.
		currentLetterWorldStartX = 0;
		textureHeight = texture.height;
		textureWidth = texture.width;

		letter_T = new Transform[_text.Length];
		letter_R = new Renderer[_text.Length];
		letter_Mesh = new Mesh[_text.Length];

		_internalScale = letterHalfHeight * 2 / textureHeight;

		// Integer division: a 256-pixel-high texture with 6 rows gives 42-pixel rows and leaves 4
		// pixels unused.
		eachLetterHeight = texture.height / templateStringHeight;
		for (int n=0; n<_text.Length; n++) {
			for (int m=0; m<templateString.Length; m++) {
				if (_text [n] == templateString [m]) {
					int currentT = m / templateStringHeight;
					// The glyph's world width is added in two halves, one before and one after
					// setting localPosition. Example: a glyph spanning 0.10 of U, a 512-pixel-wide
					// texture and a scale of 1/256 give a width of 0.2, added as 0.1 twice. The
					// running total ends at the summed widths.
					currentLetterWorldStartX += ((letterStartX [m+1] - letterStartX [m]) * _internalScale * textureWidth) / 2;
					letter_T [n] = CreateRect.Create (
						(letterStartX [m + 1] - letterStartX [m]) * _internalScale * textureWidth / 2,
						letterHalfHeight,
						textMaterial,
						new Float4 (letterStartX [m],
							(eachLetterHeight * currentT) / textureHeight,
							letterStartX [m + 1] - letterStartX [m],
							eachLetterHeight / textureHeight),
						64).transform;
					letter_T [n].parent = myT;
					letter_T [n].localPosition = new Vector3 (
						currentLetterWorldStartX,
						0,
						0
					);
					currentLetterWorldStartX += ((letterStartX [m + 1] - letterStartX [m]) * _internalScale * textureWidth) / 2;
					// The renderer and mesh are read from CreateRect's static fields immediately
					// after the Create call that filled them, before any later call can replace
					// them.
					letter_R [n] = CreateRect.tmpR;
					letter_Mesh [n] = CreateRect.tmpMesh;
				}
			}
		}

		// After the loop, currentLetterWorldStartX holds the total row width, so subtracting half
		// of it centres the row on myT. Other anchors leave the row starting at x = 0.
		if (textAnchor == TextAnchor.MiddleCenter) {
			for (int n=0; n<letter_T.Length; n++) {
				if ( letter_T [n] == null )
					continue;
				letter_T [n].localPosition = new Vector3 (
					letter_T [n].localPosition.x - currentLetterWorldStartX / 2,
					0,
					0
				);
			}
		}
	}

	public void ChangeAlignmentBeforeCreate ( TextAnchor textAnchor ) {
	}
}
