/*
 * Holds the state shared by text components that draw from JFont atlases: the selected font, the
 * colour row, the letter half height and the per-glyph world widths. Setting text or fixedColor
 * rebuilds the text through the subclass's CreateText. Setting letterHalfHeight recomputes the
 * widths without rebuilding. Setting currentFont reapplies the stored half height so the widths
 * match the new font. Every JFont entry must have run Init first.
 */
using UnityEngine;

public abstract class JTextParent : MonoBehaviour {

	//alignment
	public TextAnchor textAnchor;
	public JFont[] jFont;
	public Transform myT;
	public GameObject myGO;

	public float lineSpacing;

	public string _text; 
	protected float _letterHalfHeight;
	protected float _widthToWorldWidth;
	public float widthScale = 1.1F;

	protected int _currentFont = 0;
	public int currentFont {
		set {
			_currentFont = value;
			// This only recomputes _widthToWorldWidth and _worldWidth for the new font; it does
			// not rebuild the text.
			letterHalfHeight = _letterHalfHeight;
		} get {
			return _currentFont;
		}
	}
	protected int _fixedColor; 
	public int fixedColor {
		set {
			_fixedColor = value;
			// The array is sized by the template length but filled for uvArray.Length entries,
			// which JFont builds from widthInPixel.
			_worldWidth = new float[jFont [currentFont].templateString.Length];
			for (int n=0; n<jFont [currentFont].jFontColor [fixedColor].uvArray.Length; n++) {
				_worldWidth [n] = 
					(jFont [currentFont].jFontColor [fixedColor].letterStartX [n + 1] - jFont [currentFont].jFontColor [fixedColor].letterStartX [n])
						* _widthToWorldWidth * widthScale;
			}
			CreateText ();
		} get {
			return _fixedColor;
		}
	}

	public float usedWidth = 0;
	public float letterHalfHeight {
		set {
			_letterHalfHeight = value;
			// Example: a half height of 0.5, stringWidth 200 and stringHeight 20 give 10. A glyph
			// spanning 0.05 in normalized units is then 0.05 × 10 × 1.1 = 0.55 wide.
			_widthToWorldWidth = letterHalfHeight * 2F * (jFont [_currentFont].stringWidth / jFont [_currentFont].stringHeight);
			_worldWidth = new float[jFont [currentFont].templateString.Length];
			for (int n=0; n<jFont [currentFont].jFontColor [fixedColor].uvArray.Length; n++) {
				_worldWidth [n] = 
					(jFont [currentFont].jFontColor [fixedColor].letterStartX [n + 1] - jFont [currentFont].jFontColor [fixedColor].letterStartX [n])
						* _widthToWorldWidth * widthScale;
			}
		} get {
			return _letterHalfHeight;
		}
	}

	/// <summary>
	/// These zero UVs are used for characters that are not in the template.
	/// </summary>
	protected static V2Array _defaultUVArray = new V2Array(new Vector2[]{
		Vector2.zero,
		Vector2.zero,
		Vector2.zero,
		Vector2.zero
	});

	protected float[] _worldWidth;
	protected V2Array[] _tmpUVArray;
	protected float[] _tmpWidthArray;
	public float wWidth;
	protected float _currentLetterStartWorldX;

	public string text{
		get {
			return _text;
		} set {
			_text = value;
			CreateText ();
		}
	}

	public abstract void CreateText ();
}
