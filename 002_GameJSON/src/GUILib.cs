using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The layout library of the battle screen, on the GUI camera's object (InitGUILib calls Init once the
/// prefabs are set up). Items are placed by fractions of the current group (the whole screen, or the rectangle
/// beginGroup opened): x and y from its upper-left corner, width and height; the *RelateToWidth forms measure
/// all four in widths of the group, so a square stays square. Each item goes one depth step nearer the camera
/// than the one before, within its GUI layer (startGUILayer/endGUILayer, or currentGUILayer). The last object
/// made is left in tmpT/tmpGO/tmpR (and tmpTextMesh, tmpJText, currentTKTextMesh for texts).
/// </summary>
public class GUILib : GUILibObject {

	/// <summary>Colour rows of the JText fonts (JText.fixedColor).</summary>
	public static class FColor {
		public const int White = 0;
		public const int Yellow = 1;
		public const int Red = 2;
		public const int Green = 3;
		public const int Blue = 4;
	}

	static readonly Stack<int> layerStack = new Stack<int>();

	///////////////////////////////////////////////////////////////
	// set-up
	///////////////////////////////////////////////////////////////

	/// <summary>Reads the screen from the GUI camera (its own, else the main one) and resets the layout state.</summary>
	public void Init() {
		myT = transform;
		guiCamera = GetComponent<Camera>();
		if (guiCamera == null) {
			guiCamera = Camera.main;
		}
		if (staticGUIShader == null) {
			staticGUIShader = Shader.Find("Unlit/Transparent");
		}
		if (currentGUIShader == null) {
			currentGUIShader = staticGUIShader;
		}
		if (detectGUIButton == null) {
			detectGUIButton = GetComponent<DetectGUIButton>();
		}
		if (detectGUIButton1 == null) {
			detectGUIButton1 = GetComponent<DetectGUIButton1>();
		}
		UpdateScreen();
		currentGUILayer = 0;
		layerStack.Clear();
		tmpSubGroupCounter = 1;
	}

	/// <summary>Screen metrics in world units from the GUI camera (an orthographic one; 640 x 960 when there is none).</summary>
	public static void UpdateScreen() {
		float h = guiCamera != null ? guiCamera.orthographicSize * 2f : heightRatio / widthRatio * 2f;
		float aspect = guiCamera != null ? guiCamera.aspect : widthRatio / heightRatio;
		float w = h * aspect;
		float cx = guiCamera != null ? guiCamera.transform.position.x : w / 2f;
		float cy = guiCamera != null ? guiCamera.transform.position.y : -h / 2f;

		wholeScreenWidth = w;
		wholeScreenHeight = h;
		wholeScreenHalfWidth = w / 2f;
		wholeScreenHalfHeight = h / 2f;
		wholeScreenLeft = cx - w / 2f;
		wholeScreenRight = cx + w / 2f;
		wholeScreenTop = cy + h / 2f;
		wholeScreenBottom = cy - h / 2f;
		wholeScreenWidthInPixel = Screen.width;
		wholeScreenHeightInPixel = Screen.height;

		// The play area keeps the design's width to height; the rest of a taller screen is border.
		float playH = Mathf.Min(h, w * heightRatio / widthRatio);
		width = w;
		height = playH;
		halfWidth = w / 2f;
		halfHeight = playH / 2f;
		left = wholeScreenLeft;
		right = wholeScreenRight;
		top = cy + playH / 2f;
		bottom = cy - playH / 2f;
		widthToHeight = w / playH;
		heightToWidth = playH / w;
		doubleCameraSize = h;

		widthInPixel = wholeScreenWidthInPixel;
		heightInPixel = h > 0 ? wholeScreenHeightInPixel * playH / h : wholeScreenHeightInPixel;
		leftInPixel = 0;
		rightInPixel = widthInPixel;
		bottomInPixel = (wholeScreenHeightInPixel - heightInPixel) / 2f;
		topInPixel = bottomInPixel + heightInPixel;

		SetSubGroup(left, top, width, height);
	}

	static void SetSubGroup(float l, float t, float w, float h) {
		subGroupLeft = l;
		subGroupTop = t;
		subGroupWidth = w;
		subGroupHeight = h;
		subGroupHalfWidth = w / 2f;
		subGroupHalfHeight = h / 2f;
		subGroupRight = l + w;
		subGroupBottom = t - h;
	}

	///////////////////////////////////////////////////////////////
	// layers and groups
	///////////////////////////////////////////////////////////////

	/// <summary>The z of a GUI layer: each layer is depthPerLayer nearer the camera than the one below.</summary>
	public static int getLayerZPos(int layer) {
		return -layer * depthPerLayer;
	}

	public static int getLayerZPos(GUIDepthLayer layer) {
		return getLayerZPos((int)layer);
	}

	/// <summary>Items from here on go to the given layer until endGUILayer brings the previous one back.</summary>
	public static void startGUILayer(int layer) {
		layerStack.Push(currentGUILayer);
		currentGUILayer = layer;
	}

	public static void endGUILayer() {
		currentGUILayer = layerStack.Count > 0 ? layerStack.Pop() : 0;
	}

	/// <summary>Moves t (keeping x and y) to the z of the given layer.</summary>
	public static void changeLayer(Transform t, GUIDepthLayer layer) {
		t.position = new Vector3(t.position.x, t.position.y, getLayerZPos(layer));
	}

	/// <summary>Opens a group: the rectangle (fractions of the current group) becomes the frame of later items.</summary>
	public static void beginGroup(float x, float y, float w, float h) {
		if (tmpSubGroupCounter < maxNumOfEnabledGUIGroup) {
			tmpSubGroupLeft[tmpSubGroupCounter] = subGroupLeft;
			tmpSubGroupTop[tmpSubGroupCounter] = subGroupTop;
			tmpSubGroupWidth[tmpSubGroupCounter] = subGroupWidth;
			tmpSubGroupHeight[tmpSubGroupCounter] = subGroupHeight;
			tmpSubGroupRight[tmpSubGroupCounter] = subGroupRight;
			tmpSubGroupBottom[tmpSubGroupCounter] = subGroupBottom;
			tmpSubGroupHalfWidth[tmpSubGroupCounter] = subGroupHalfWidth;
			tmpSubGroupHalfHeight[tmpSubGroupCounter] = subGroupHalfHeight;
		}
		tmpSubGroupCounter++;
		isWithinGUIGroup = true;
		SetSubGroup(subGroupLeft + x * subGroupWidth, subGroupTop - y * subGroupHeight, w * subGroupWidth, h * subGroupHeight);
	}

	/// <summary>Closes the group beginGroup opened; the one around it is the frame again.</summary>
	public static void endGroup() {
		if (tmpSubGroupCounter <= 1) {
			isWithinGUIGroup = false;
			SetSubGroup(left, top, width, height);
			return;
		}
		tmpSubGroupCounter--;
		if (tmpSubGroupCounter < maxNumOfEnabledGUIGroup) {
			SetSubGroup(tmpSubGroupLeft[tmpSubGroupCounter], tmpSubGroupTop[tmpSubGroupCounter],
			            tmpSubGroupWidth[tmpSubGroupCounter], tmpSubGroupHeight[tmpSubGroupCounter]);
		}
		isWithinGUIGroup = tmpSubGroupCounter > 1;
	}

	///////////////////////////////////////////////////////////////
	// placing
	///////////////////////////////////////////////////////////////

	static float NextZ() {
		float z = getLayerZPos(currentGUILayer) - depth;
		depth += depthPerGUIItem;
		return z;
	}

	/// <summary>Centre and size in world units of a rectangle given in fractions of the group.</summary>
	static void Frame(float x, float y, float w, float h, bool relateToWidth, out Vector3 centre, out float worldW, out float worldH) {
		float unitY = relateToWidth ? subGroupWidth : subGroupHeight;
		worldW = w * subGroupWidth;
		worldH = h * unitY;
		centre = new Vector3(subGroupLeft + x * subGroupWidth + worldW / 2f, subGroupTop - y * unitY - worldH / 2f, NextZ());
	}

	static Transform Place(GameObject go, Vector3 centre) {
		tmpGO = go;
		tmpT = go.transform;
		if (subGroupParent != null) {
			tmpT.parent = subGroupParent;
		}
		tmpT.position = centre;
		tmpR = go.GetComponent<Renderer>();
		return tmpT;
	}

	static GameObject Quad(float worldW, float worldH, object picture, Float4 uv) {
		Material mat = picture as Material;
		if (mat != null) {
			return CreateRect.Create(worldW / 2f, worldH / 2f, mat, uv);
		}
		return CreateRect.Create(worldW / 2f, worldH / 2f, picture as Texture, uv);
	}

	static GameObject Quad(float worldW, float worldH, Material mat, Vector2[] uv) {
		if (uv == null) {
			return CreateRect.Create(worldW / 2f, worldH / 2f, mat, (Float4)null);
		}
		return CreateRect.Create(worldW / 2f, worldH / 2f, mat, uv);
	}

	/// <summary>A picture (a Material or a Texture, or a blank quad for null) over the rectangle.</summary>
	public static Transform addPic(float x, float y, float w, float h, object picture = null, Float4 uv = null) {
		Vector3 c; float ww, wh;
		Frame(x, y, w, h, false, out c, out ww, out wh);
		return Place(Quad(ww, wh, picture, uv), c);
	}

	/// <summary>A square picture, size in widths of the group; uv a Float4 rect or four corners (Vector2[]).</summary>
	public static Transform addPic(float x, float y, float size, Material mat, object uv) {
		return addPicRelateToWidth(x, y, size, size, mat, uv);
	}

	public static Transform addPicRelateToWidth(float x, float y, float size, Material mat, object uv) {
		return addPicRelateToWidth(x, y, size, size, mat, uv);
	}

	/// <summary>A picture over the rectangle, all four in widths of the group; uv a Float4 rect, four corners (Vector2[]) or null.</summary>
	public static Transform addPicRelateToWidth(float x, float y, float w, float h, Material mat, object uv) {
		Vector3 c; float ww, wh;
		Frame(x, y, w, h, true, out c, out ww, out wh);
		Vector2[] corners = uv as Vector2[];
		GameObject go = corners != null ? Quad(ww, wh, mat, corners) : Quad(ww, wh, (object)mat, uv as Float4);
		return Place(go, c);
	}

	/// <summary>Fits an existing object into the rectangle: placed at its centre, scaled to its size.</summary>
	public static Transform addGO(float x, float y, float w, float h, Transform t, ScaleMode scaleMode = ScaleMode.StretchToFill) {
		Vector3 c; float ww, wh;
		Frame(x, y, w, h, false, out c, out ww, out wh);
		Vector3 s;
		switch (scaleMode) {
			case ScaleMode.ScaleToFit: { float m = Mathf.Min(ww, wh); s = new Vector3(m, m, 1f); break; }
			case ScaleMode.ScaleAndCrop: { float m = Mathf.Max(ww, wh); s = new Vector3(m, m, 1f); break; }
			default: s = new Vector3(ww, wh, 1f); break;
		}
		t.localScale = s;
		return Place(t.gameObject, c);
	}

	/// <summary>Places an existing object at (x, y) of the group, scaled evenly to the given width.</summary>
	public static Transform addGO(float x, float y, float w, Transform t) {
		Vector3 c; float ww, wh;
		Frame(x, y, w, 0f, false, out c, out ww, out wh);
		t.localScale = new Vector3(ww, ww, ww);
		return Place(t.gameObject, c);
	}

	///////////////////////////////////////////////////////////////
	// buttons
	///////////////////////////////////////////////////////////////

	static Transform MakeButton(Vector3 c, float ww, float wh, object picture, VoidDelegateT onDown, VoidDelegateT onUp, VoidDelegateT onOver) {
		GameObject go = Quad(ww, wh, picture, null);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(ww, wh, 0.01f);
		go.layer = 8;
		GUI_Button b = go.AddComponent<GUI_Button>();
		if (onDown != null) b.buttonDownEvent += onDown;
		if (onUp != null) b.buttonUpEvent += (t, i) => onUp(t);
		if (onOver != null) b.buttonOverEvent += onOver;
		tmpMyGUIButton = b;
		return Place(go, c);
	}

	/// <summary>A touch area (with a picture, or blank) that reports down, up and finger-over to the handlers.</summary>
	public static Transform addButton(float x, float y, float w, float h, object picture = null, VoidDelegateT onDown = null, VoidDelegateT onUp = null, VoidDelegateT onOver = null) {
		Vector3 c; float ww, wh;
		Frame(x, y, w, h, false, out c, out ww, out wh);
		return MakeButton(c, ww, wh, picture, onDown, onUp, onOver);
	}

	public static Transform addButtonRelateToWidth(float x, float y, float w, float h, object picture = null, VoidDelegateT onDown = null, VoidDelegateT onUp = null, VoidDelegateT onOver = null) {
		Vector3 c; float ww, wh;
		Frame(x, y, w, h, true, out c, out ww, out wh);
		return MakeButton(c, ww, wh, picture, onDown, onUp, onOver);
	}

	public static Transform addButtonM(float x, float y, float w, float h, Material mat, VoidDelegateT onDown = null, VoidDelegateT onUp = null) {
		return addButton(x, y, w, h, mat, onDown, onUp, null);
	}

	///////////////////////////////////////////////////////////////
	// texts
	///////////////////////////////////////////////////////////////

	static Vector3 AnchorPoint(Vector3 c, float ww, float wh, TextAnchor anchor) {
		float ax = 0f, ay = 0f;
		switch (anchor) {
			case TextAnchor.UpperLeft: ax = -1; ay = 1; break;
			case TextAnchor.UpperCenter: ay = 1; break;
			case TextAnchor.UpperRight: ax = 1; ay = 1; break;
			case TextAnchor.MiddleLeft: ax = -1; break;
			case TextAnchor.MiddleRight: ax = 1; break;
			case TextAnchor.LowerLeft: ax = -1; ay = -1; break;
			case TextAnchor.LowerCenter: ay = -1; break;
			case TextAnchor.LowerRight: ax = 1; ay = -1; break;
		}
		return new Vector3(c.x + ax * ww / 2f, c.y + ay * wh / 2f, c.z);
	}

	/// <summary>
	/// A TextMesh text at the anchor point of the rectangle; fontSize is the letter height as a fraction of the
	/// group's height; font (a Font, or null for the library's) sets the face.
	/// </summary>
	public static Transform addText(float x, float y, float w, float h, string text, float fontSize, TextAnchor anchor, object font = null) {
		Vector3 c; float ww, wh;
		Frame(x, y, w, h, false, out c, out ww, out wh);
		GameObject go = textPrefab != null ? (GameObject)Object.Instantiate(textPrefab) : new GameObject("Text");
		TextMesh tm = go.GetComponent<TextMesh>();
		if (tm == null) {
			tm = go.AddComponent<TextMesh>();
		}
		if (go.GetComponent<MeshRenderer>() == null) {
			go.AddComponent<MeshRenderer>();
		}
		Font f = font as Font;
		if (f != null) {
			tm.font = f;
		}
		tm.anchor = anchor;
		tm.characterSize = Mathf.Abs(fontSize) * subGroupHeight;
		tm.text = Localization(text);
		tmpTextMesh = tm;
		Transform t = Place(go, AnchorPoint(c, ww, wh, anchor));
		textRenderer = tmpR;
		return t;
	}

	/// <summary>A tk2d text (from the library's prefab) at the anchor point; fontSize as in addText.</summary>
	public static Transform addTKText(float x, float y, float w, float fontSize, string text, int maxChars, TextAnchor anchor) {
		Vector3 c; float ww, wh;
		Frame(x, y, w, fontSize, false, out c, out ww, out wh);
		GameObject go = TKTextMesh != null ? (GameObject)Object.Instantiate(TKTextMesh.gameObject) : new GameObject("TKText");
		tk2dTextMesh tm = go.GetComponent<tk2dTextMesh>();
		if (tm == null) {
			tm = go.AddComponent<tk2dTextMesh>();
		}
		tm.text = text;
		tm.anchor = anchor;
		if (maxChars > 0) {
			tm.maxChars = maxChars;
		}
		tm.Commit();
		currentTKTextMesh = tm;
		return Place(go, AnchorPoint(c, ww, wh, anchor));
	}

	/// <summary>A JText (from the library's prefab) at the anchor point of the rectangle; the text is left in tmpJText.</summary>
	public static void addJText(float x, float y, float w, float h, string text, float fontSize, TextAnchor anchor) {
		Vector3 c; float ww, wh;
		Frame(x, y, w, h, false, out c, out ww, out wh);
		PlaceJText(c, ww, wh, text, fontSize, anchor);
	}

	/// <summary>The same with x and width in widths and y in heights of the group, the height one text line.</summary>
	public static void addJText(float x, float y, float w, string text, float fontSize, TextAnchor anchor) {
		float lineH = Mathf.Abs(fontSize) > 0f ? Mathf.Abs(fontSize) : 0.025f;
		Vector3 c; float ww, wh;
		Frame(x, y, w, lineH, false, out c, out ww, out wh);
		PlaceJText(c, ww, wh, text, fontSize, anchor);
	}

	static void PlaceJText(Vector3 c, float ww, float wh, string text, float fontSize, TextAnchor anchor) {
		JText jt;
		if (jTextPrefab != null) {
			jt = (JText)Object.Instantiate(jTextPrefab);
		} else {
			jt = new GameObject("JText").AddComponent<JText>();
		}
		jt.myGO = jt.gameObject;
		jt.myT = jt.transform;
		jt.myR = jt.GetComponent<Renderer>();
		jt.textAnchor = anchor;
		if (fontSize > 0f) {
			float s = fontSize * subGroupHeight;
			jt.myT.localScale = new Vector3(s, s, s);
		}
		tmpJText = jt;
		Place(jt.myGO, AnchorPoint(c, ww, wh, anchor));
		if (jt.jFont != null && jt.jFont.Length > 0) {
			// The letters' size: a unit letter the scale above sizes, or (no font size) the frame's height.
			jt.letterHalfHeight = fontSize > 0f ? 0.5f : wh / 2f;
			jt.text = text;
		} else {
			// No font to build letters from (no prefab): the text is kept, and drawn once a font is given.
			jt._text = text;
		}
	}

	static string Localization(string key) {
		return key;
	}

	///////////////////////////////////////////////////////////////
	// borders and masks
	///////////////////////////////////////////////////////////////

	/// <summary>
	/// A stretchable bordered box centred at (x, y) of the group, halfW and halfH its half size as fractions of the
	/// group; the corners keep cornerWidthRate/cornerHeightRate of the texture rect and are as tall as
	/// cornerHeightRate of the box.
	/// </summary>
	public static Transform AddFlexibleBorder(float x, float y, float halfW, float halfH, Material mat, Vector2[] uv, float cornerWidthRate, float cornerHeightRate) {
		float ww = halfW * 2f * subGroupWidth;
		float wh = halfH * 2f * subGroupHeight;
		float corner = Mathf.Min(wh * cornerHeightRate, ww / 2f);
		GameObject go = new GameObject("FlexibleBorder");
		FlexibleBorder fb = go.AddComponent<FlexibleBorder>();
		fb.Create(ww, wh, corner, corner, mat, uv, cornerWidthRate, cornerHeightRate);
		Vector3 c = new Vector3(subGroupLeft + x * subGroupWidth, subGroupTop - y * subGroupHeight, NextZ());
		return Place(go, c);
	}

	public static Transform AddFlexibleBorder(float x, float y, float halfW, float halfH, Texture tex) {
		Material mat = new Material(currentGUIShader);
		mat.mainTexture = tex;
		return AddFlexibleBorder(x, y, halfW, halfH, mat, null, 0.25f, 0.25f);
	}

	static Transform FinishMask(GameObject go) {
		go.AddComponent<MeshCollider>();
		go.AddComponent<GUI_Button>();
		go.layer = 8;
		tmpGO = go;
		tmpT = go.transform;
		tmpR = go.GetComponent<Renderer>();
		return tmpT;
	}

	/// <summary>
	/// Darkens (alpha) and blocks the whole screen but the rectangle (fractions of the screen), at the current
	/// GUI layer; the mask catches the touches outside the hole.
	/// </summary>
	public static Transform DrawMask(float x, float y, float w, float h, float alpha) {
		float z = NextZ();
		Float4 outer = new Float4(wholeScreenLeft, wholeScreenTop, wholeScreenRight, wholeScreenBottom);
		Float4 hole = new Float4(left + x * width, top - y * height, left + (x + w) * width, top - (y + h) * height);
		return FinishMask(CreateMesh.CreateMask(outer, hole, z, alpha));
	}

	/// <summary>The same with y measured from the top of the puzzle board (the bottom five-sixths of a width).</summary>
	public static Transform DrawPuzzleMask(float x, float y, float w, float h, float alpha) {
		float boardTop = (top - (bottom + width * 5f / 6f)) / height;
		return DrawMask(x, boardTop + y, w, h, alpha);
	}

	/// <summary>
	/// A mask over the outer block of gems (columns, rows from the top) with the inner block left open, gems a
	/// sixth of the width; the mask is left in CreateMesh.tmpGO and tmpT.
	/// </summary>
	public static void DrawPuzzleMask(int outerX, int outerY, int outerW, int outerH, int x, int y, int w, int h, float alpha) {
		float gem = width / 6f;
		Float4 outer = new Float4(left + gem * outerX, bottom + gem * (5 - outerY), left + gem * (outerX + outerW), bottom + gem * (5 - outerY - outerH));
		Float4 hole = new Float4(left + gem * x, bottom + gem * (5 - y), left + gem * (x + w), bottom + gem * (5 - y - h));
		FinishMask(CreateMesh.CreateMask(outer, hole, getLayerZPos(currentGUILayer), alpha));
	}

	///////////////////////////////////////////////////////////////
	// conversions
	///////////////////////////////////////////////////////////////

	/// <summary>A screen point (pixels) as a point of the GUI world at depth z.</summary>
	public static Vector3 screenToGUIWorldPos(float x, float y, float z) {
		Vector3 p = guiCamera != null ? guiCamera.ScreenToWorldPoint(new Vector3(x, y, 0f)) : new Vector3(x, y, 0f);
		return new Vector3(p.x, p.y, z);
	}

	public static Vector3 screenToGUIWorldPos(Vector2 screen) {
		return screenToGUIWorldPos(screen.x, screen.y, 0f);
	}

	/// <summary>A point of the GUI world in screen pixels.</summary>
	public static Vector3 worldToScreenPos(Vector3 world) {
		return guiCamera != null ? guiCamera.WorldToScreenPoint(world) : world;
	}

	/// <summary>Where a point seen by the given (3D) camera shows on the GUI camera (same z as given).</summary>
	public static Vector3 cameraPosToGUICameraPos(Camera cam, Vector3 pos) {
		if (cam == null || guiCamera == null) {
			return pos;
		}
		Vector3 vp = cam.WorldToViewportPoint(pos);
		Vector3 g = guiCamera.ViewportToWorldPoint(new Vector3(vp.x, vp.y, 0f));
		return new Vector3(g.x, g.y, pos.z);
	}

	/// <summary>The same for the battle camera (GUI3DLib's, else the main one).</summary>
	public static Vector3 cameraPosToGUICameraPos(Vector3 pos) {
		Camera cam = GUI3DLib.theCamera != null ? GUI3DLib.theCamera : Camera.main;
		return cameraPosToGUICameraPos(cam, pos);
	}
}
