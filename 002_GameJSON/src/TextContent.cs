using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The text of a TextMesh on the same object, laid out: lines are broken to fit lineLength (at any character,
/// or only at spaces with breakByWords), and the text is scaled down to fit scaleInside. Rich-text tags take no
/// room. A shadow copy can follow the text. Setting Text lays it out at once; Commit lays it out again after
/// the settings changed.
/// </summary>
public class TextContent : iMonoBehaviour {

	public enum ShadowType {
		BOTTOM,
	}

	// Width of a full-width glyph at characterSize 1 (a TextMesh draws fontSize pixels a tenth of a unit per
	// characterSize); a half-width glyph takes half.
	public const int DEFAULT_FONT_SIZE = 32;
	public const float SHADOW_OFFSET = 2f;

	public bool autoLineBreak = true;
	public bool breakByWords = false;
	public float lineLength = 0f;
	public float scaleInside = 0f;
	public bool isAVG = false;
	public bool isShadowUseParentTexture = false;
	public ShadowType shadowType = ShadowType.BOTTOM;

	private string _text = string.Empty;
	private int _lineNum = 0;
	private TextMesh _textmesh;
	private Renderer _textmeshRenderer;
	private TextContent _shadowText;
	private bool _hasShadow;
	private float _fitFactor = 1f;
	private Material _originalSharedMaterial;
	private bool _sharedMaterialSet;

	public TextMesh textmesh {
		get {
			if (_textmesh == null) {
				_textmesh = GetComponent<TextMesh>();
			}
			return _textmesh;
		}
	}

	public Renderer textmesh_Renderer {
		get {
			if (_textmeshRenderer == null && textmesh != null) {
				_textmeshRenderer = textmesh.GetComponent<Renderer>();
			}
			return _textmeshRenderer;
		}
	}

	public TextContent shadowText {
		get { return _shadowText; }
	}

	public string Text {
		get { return _text; }
		set {
			_text = value ?? string.Empty;
			Commit();
		}
	}

	/// <summary>
	/// The text as it is, without line breaks or fitting.
	/// </summary>
	public string TextSimple {
		set {
			_text = value ?? string.Empty;
			_Show(_text);
		}
	}

	/// <summary>
	/// The width of the box the text is laid in: the line length.
	/// </summary>
	public int width {
		set {
			lineLength = value;
			Commit();
		}
	}

	public Color color {
		get { return textmesh.color; }
		set { textmesh.color = value; }
	}

	public int lineNum {
		get { return _lineNum; }
	}

	public bool hasShadow {
		get { return _hasShadow; }
		set {
			_hasShadow = value;
			if (_hasShadow && _shadowText == null) {
				_CreateShadow();
			} else if (!_hasShadow && _shadowText != null) {
				Destroy(_shadowText.gameObject);
				_shadowText = null;
			}
			if (_shadowText != null) {
				_shadowText._Show(textmesh.text);
			}
		}
	}

	/// <summary>
	/// Lays the text out again with the current settings and shows it.
	/// </summary>
	public void Commit() {
		if (textmesh == null) {
			return;
		}
		string shown = (autoLineBreak && lineLength > 0f) ? _BreakLines(_text, lineLength) : _text;
		_Show(shown);
		_FitInside();
	}

	public void SetColorText(string text) {
		Text = text;
	}

	public void SetColorText(Color textColor) {
		color = textColor;
	}

	public void SetColorText(string text, Color textColor) {
		color = textColor;
		Text = text;
	}

	/// <summary>
	/// Channels from 0 to 255.
	/// </summary>
	public void SetColorText(string text, int r, int g, int b, int a) {
		SetColorText(text, new Color(r / 255f, g / 255f, b / 255f, a / 255f));
	}

	/// <summary>
	/// Width of the widest line shown, in the parent's units (the object's scale applied).
	/// </summary>
	public float GetTextWidth() {
		return _WidestLine() * transform.localScale.x;
	}

	float _WidestLine() {
		float widest = 0f;
		foreach (string line in textmesh.text.Split('\n')) {
			widest = Mathf.Max(widest, _Measure(line));
		}
		return widest;
	}

	/// <summary>
	/// Height of the lines shown, in the parent's units.
	/// </summary>
	public float GetTextHeight() {
		return _lineNum * _LineHeight() * transform.localScale.y;
	}

	/// <summary>
	/// The text cut to at most maxLength characters.
	/// </summary>
	public string GetStringWithinLength(string str, int maxLength) {
		if (str == null || str.Length <= maxLength) {
			return str;
		}
		return str.Substring(0, maxLength);
	}

	/// <summary>
	/// Draws the text with another material (kept until removeSharedMaterial).
	/// </summary>
	public void SetSharedMaterial(Material material) {
		if (!_sharedMaterialSet) {
			_originalSharedMaterial = textmesh_Renderer.sharedMaterial;
			_sharedMaterialSet = true;
		}
		textmesh_Renderer.sharedMaterial = material;
	}

	public void removeSharedMaterial() {
		if (_sharedMaterialSet) {
			textmesh_Renderer.sharedMaterial = _originalSharedMaterial;
			_sharedMaterialSet = false;
		}
	}

	void _Show(string shown) {
		textmesh.text = shown;
		_lineNum = string.IsNullOrEmpty(shown) ? 0 : shown.Split('\n').Length;
		if (_shadowText != null) {
			_shadowText._Show(shown);
		}
	}

	/// <summary>
	/// Shrinks the text evenly so its widest line fits scaleInside; text that fits keeps its own scale.
	/// </summary>
	void _FitInside() {
		Vector3 scale = transform.localScale;
		Vector3 own = new Vector3(scale.x / _fitFactor, scale.y / _fitFactor, scale.z);
		float factor = 1f;
		if (scaleInside > 0f) {
			float textWidth = _WidestLine() * own.x;
			if (textWidth > scaleInside) {
				factor = scaleInside / textWidth;
			}
		}
		if (factor != _fitFactor) {
			transform.localScale = new Vector3(own.x * factor, own.y * factor, own.z);
			_fitFactor = factor;
		}
	}

	string _BreakLines(string text, float maxWidth) {
		StringBuilder result = new StringBuilder();
		string[] paragraphs = text.Split('\n');
		for (int p = 0; p < paragraphs.Length; p++) {
			if (p > 0) {
				result.Append('\n');
			}
			List<string> lines = breakByWords ? _BreakByWords(paragraphs[p], maxWidth) : _BreakByCharacters(paragraphs[p], maxWidth);
			result.Append(string.Join("\n", lines.ToArray()));
		}
		return result.ToString();
	}

	List<string> _BreakByCharacters(string paragraph, float maxWidth) {
		List<string> lines = new List<string>();
		StringBuilder line = new StringBuilder();
		float lineWidth = 0f;
		int i = 0;
		while (i < paragraph.Length) {
			// A rich-text tag goes with the text and takes no room.
			if (paragraph[i] == '<') {
				int close = paragraph.IndexOf('>', i);
				if (close > i) {
					line.Append(paragraph, i, close - i + 1);
					i = close + 1;
					continue;
				}
			}
			float w = _CharWidth(paragraph[i]);
			if (lineWidth + w > maxWidth && lineWidth > 0f) {
				lines.Add(line.ToString());
				line.Length = 0;
				lineWidth = 0f;
			}
			line.Append(paragraph[i]);
			lineWidth += w;
			i++;
		}
		lines.Add(line.ToString());
		return lines;
	}

	List<string> _BreakByWords(string paragraph, float maxWidth) {
		List<string> lines = new List<string>();
		string line = string.Empty;
		foreach (string word in paragraph.Split(' ')) {
			string candidate = line.Length == 0 ? word : line + " " + word;
			if (line.Length > 0 && _Measure(candidate) > maxWidth) {
				lines.Add(line);
				line = word;
			} else {
				line = candidate;
			}
		}
		lines.Add(line);
		return lines;
	}

	/// <summary>
	/// Width of one line in the text's own units, tags left out.
	/// </summary>
	float _Measure(string line) {
		float w = 0f;
		bool inTag = false;
		foreach (char c in line) {
			if (c == '<') {
				inTag = true;
			}
			if (!inTag) {
				w += _CharWidth(c);
			}
			if (c == '>') {
				inTag = false;
			}
		}
		return w;
	}

	float _FullWidth() {
		int size = textmesh.fontSize > 0 ? textmesh.fontSize : DEFAULT_FONT_SIZE;
		return size * textmesh.characterSize * 0.1f;
	}

	float _CharWidth(char c) {
		// East Asian glyphs (and other wide ones) take a full width, Latin letters, digits and marks half.
		return c >= 0x1100 ? _FullWidth() : _FullWidth() * 0.5f;
	}

	float _LineHeight() {
		return _FullWidth() * textmesh.lineSpacing;
	}

	void _CreateShadow() {
		GameObject go = new GameObject(gameObject.name + "_shadow");
		go.transform.parent = transform;
		go.transform.localScale = Vector3.one;
		go.transform.localRotation = Quaternion.identity;
		// Below the text and just behind it.
		go.transform.localPosition = new Vector3(0f, -SHADOW_OFFSET * textmesh.characterSize * 0.1f, 0.01f);
		TextMesh tm = go.AddComponent<TextMesh>();
		tm.font = textmesh.font;
		tm.fontSize = textmesh.fontSize;
		tm.fontStyle = textmesh.fontStyle;
		tm.characterSize = textmesh.characterSize;
		tm.lineSpacing = textmesh.lineSpacing;
		tm.anchor = textmesh.anchor;
		tm.alignment = textmesh.alignment;
		tm.richText = textmesh.richText;
		tm.color = new Color(0f, 0f, 0f, textmesh.color.a);
		_shadowText = go.AddComponent<TextContent>();
		_shadowText.autoLineBreak = false;
		if (isShadowUseParentTexture && textmesh_Renderer != null && _shadowText.textmesh_Renderer != null) {
			_shadowText.textmesh_Renderer.sharedMaterial = textmesh_Renderer.sharedMaterial;
		}
	}
}
