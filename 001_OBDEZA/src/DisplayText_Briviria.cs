/*
 * Builds one Letter object per character of text from the letter prefab and picks each glyph from
 * a uniform grid of templateStringWidth columns by templateStringHeight rows. createLetter
 * temporarily detaches this object and resets its scale so that the letters are laid out at unit
 * scale, then restores the parent and scale. Awake builds the letters first and then applies
 * scale, or (0.45, 0.5, 0.5) when scale is zero. changeText destroys every letter and rebuilds
 * them.
 */
using UnityEngine;


public class DisplayText_Briviria : PluginMonoBehaviour {

	public string text;
	public string templateString = @"1234567890-=!@#$%^&*()_+,./;'\<>?:""|";
	public int templateStringWidth = 6;
	public int templateStringHeight = 6;

	public Texture texture;
	public Material text_Mat;
	public float letterSpacing;

	public bool continuousUpdate;


	public GameObject letter;

	private int eachLetterWidth;
	private int eachLetterHeight;

	private Letter[] letters;
	private Transform myT;

	private float scaleX;
	private float scaleY;

	/// <summary>
	/// A zero vector makes Awake use the fallback scale (0.45, 0.5, 0.5).
	/// </summary>
	public Vector3 scale = Vector3.zero;

	private bool _enableRenderer = false;

	public bool enableRenderer {
		set {
			_enableRenderer = value;
			// createLetter instantiates a letter for every character, matched or not, so no null
			// check is made here.
			for (int n=0; n<letters.Length; n++) {
				letters [n].GetComponent<Renderer> ().enabled = value;
			}
		} get {
			return _enableRenderer;
		}
	}

	public void changeText ( string text ) {
		this.text = text;
		for (int n=0; n<letters.Length; n++) {
			Destroy (letters [n].gameObject);
		}
		createLetter ();
	}
	public void changeText () {
		for (int n=0; n<letters.Length; n++) {
			Destroy (letters [n].gameObject);
		}
		createLetter ();
	}

	void Awake () {
		myT = this.transform;
		createLetter ();
		if (scale != Vector3.zero) {
			transform.localScale = scale;
		} else {
			transform.localScale = new Vector3 (0.45f, 0.5f, 0.5f);
		}
	}

	private void createLetter () {

		// While detached and at unit scale, the letters keep their world offsets as unit-scale
		// local offsets once parented. Restoring the scale and parent afterwards scales and moves
		// the whole row together.
		Transform oriParent = myT.parent;
		myT.parent = null;

		Vector3 oriS = myT.localScale;
		myT.localScale = new Vector3 (1, 1, 1);

		letters = new Letter[text.Length];
		// Characters with no template match still get an instantiated letter, but init is never
		// called on it.
		for (int n=0; n<text.Length; n++) {
			GameObject kk = Instantiate (letter);
			letters [n] = kk.GetComponent<Letter> ();
		}

		eachLetterHeight = texture.height/templateStringHeight;
		// Integer division sets the cell size in pixels; any leftover pixels at the texture edge
		// are never sampled.
		eachLetterWidth = texture.width/templateStringWidth;

		for (int n=0; n<text.Length; n++) {
			for (int m=0; m<templateString.Length; m++) {
				if (text [n] == templateString [m]) {
					// Letter quads are one unit wide, so each letter starts 1 + letterSpacing
					// units after the previous one.
					Vector3 vertPos = new Vector3(
						myT.position.x +  n * (1 + letterSpacing),
						myT.position.y,
						myT.position.z
					);

					// Example: m = 13 with a width of 6 gives column 1 and row 2.
					int currentW = m % templateStringWidth;
					int currentT = m / templateStringWidth;

					Vector2[] uv = new Vector2[4];
					uv[0] = new Vector2((eachLetterWidth * currentW)/(float)texture.width,(eachLetterHeight * currentT)/ (float)texture.height);
					uv[1] = new Vector2((eachLetterWidth * currentW)/(float)texture.width,eachLetterHeight * (currentT + 1f) / texture.height);
					uv[2] = new Vector2(eachLetterWidth * (currentW + 1f) / texture.width,eachLetterHeight * (currentT + 1f) / texture.height);
					uv[3] = new Vector2(eachLetterWidth * (currentW + 1f) / texture.width,(eachLetterHeight * currentT)/(float)texture.height);

					letters[n].init(uv,vertPos,texture);
					letters[n].GetComponent<Renderer>().material = text_Mat;
					letters[n].transform.parent = this.transform;
					// this.transform.localScale is still (1, 1, 1) at this point.
					letters[n].transform.localScale = this.transform.localScale;
				}
			}
		}
		myT.localScale = oriS;
		myT.parent = oriParent;
	}
}
