/*
 * Draws each character as its own quad object created by CreateRect, using the JTextParent font
 * and colour tables, so each letter has a separate renderer that can be coloured or hidden.
 * CreateText destroys the previous letters, creates one quad per matched character parented to
 * myT, and recentres the row for MiddleCenter. myT must be assigned from outside, since this class
 * never sets it. Init forwards to each JFont so the UV tables exist before the first text.
 */
using UnityEngine;

public class JTextSeparate : JTextParent {

	[HideInInspector]
	public Transform[] letter_T;

	[HideInInspector]
	public Renderer[] letter_R;
	[HideInInspector]
	public Mesh[] letter_Mesh;

	public float internalScale;


	private bool _rendererEnabled;
	public bool enableRenderer {
		set {
			_rendererEnabled = value;
			if (value == true) {
				for (int n=0; n<letter_R.Length; n++) {
					if ( letter_R [n] != null )
						letter_R [n].enabled = true;
				}
			} else {
				for (int n=0; n<letter_R.Length; n++) {
					if ( letter_R [n] != null ){
						letter_R [n].enabled = false;
					}
				}
			}
		} get {
			return _rendererEnabled;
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

	private float currentLetterWorldStartX;

	public override void CreateText () {
		for (int i = 0; i < letter_T.Length; i++) {
			if ( letter_T [i] != null )
				Destroy (letter_T [i].gameObject);
		}
		currentLetterWorldStartX = 0;

		letter_T = new Transform[_text.Length];
		letter_R = new Renderer[_text.Length];
		letter_Mesh = new Mesh[_text.Length];
		for (int n=0; n<_text.Length; n++) {
			for (int m=0; m<jFont[currentFont].templateString.Length; m++) {
				if (_text [n] == jFont[currentFont].templateString [m]) {
					// rectWidth is half the glyph's world width, and widthScale is not applied
					// here.
					float rectWidth = 
						(jFont[currentFont].jFontColor[fixedColor].letterStartX [m+1] - jFont [currentFont].jFontColor[fixedColor].letterStartX [m]) 
							* _widthToWorldWidth
							/ 2;
					// lineSpacing * n is added both before and after each letter, so the extra gap
					// grows with the index; with lineSpacing 0.1, character 2 is pushed 0.2 on
					// each side.
					currentLetterWorldStartX += rectWidth + lineSpacing * n;
					letter_T [n] = CreateRect.Create (
						rectWidth,
						letterHalfHeight,
						jFont [currentFont].text_Mat,
						jFont [currentFont].jFontColor[fixedColor].uvArray[m].x,
						64).transform;
					letter_T [n].parent = myT;
					letter_T [n].localPosition = new Vector3 (
						currentLetterWorldStartX,
						0,
						0
					);
					currentLetterWorldStartX += rectWidth + lineSpacing * n;

					// These are read from CreateRect's static fields immediately after the Create
					// call that filled them.
					letter_R [n] = CreateRect.tmpR;
					letter_Mesh [n] = CreateRect.tmpMesh;
				}
			}
		}

		// currentLetterWorldStartX now holds the total row width, so subtracting half of it
		// centres the letters on myT.
		if (textAnchor == TextAnchor.MiddleCenter) {
			for (int n=0; n<letter_T.Length; n++) {
				if ( letter_T [n] != null ){
					letter_T [n].localPosition = new Vector3 (
						letter_T [n].localPosition.x - currentLetterWorldStartX / 2,
						0,
						0
					);
				}
			}
		}
	}

	public void ChangeAlignmentBeforeCreate ( TextAnchor textAnchor ) {
	}

	public void Init () {
		for (int n=0; n<jFont.Length; n++) {
			jFont [n].Init ();
		}
	}
}
