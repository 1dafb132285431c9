/*
 * Draws a progress bar from an inner-bar sprite and an optional border. The public Init turns
 * pixel measurements into lengths, and the private Init parents both pieces, copies the material
 * and records the x that means empty. Change and ChangeToInstantly slide the inner bar between
 * that x and its start, and Update keeps the shader window on the border.
 */
using UnityEngine;

public class XBar : MonoBehaviour {
	bool _autoUpate;

	/// <summary>
	/// Setting this also sets enabled, so Unity runs Update only while it is true.
	/// </summary>
	public bool auotoUpdatePosition { get { return _autoUpate; } set { enabled = _autoUpate = value; } }

	public Transform myT { get; private set; }
	public GameObject myGO { get; private set; }

	/// <summary>
	/// Starts disabled because Update needs the material that Init creates.
	/// </summary>
	public void Awake() { myT=transform; myGO=gameObject; enabled=false; }

	float innerBarLength;
	float extarBarStartY;

	Transform _borderT;
	Transform _innerBarT;

	Ani changeHPAni;

	float emptyX;

	float _innerBarWidth;
	Material normalMat;

	/// Pixels: 一个制作的texture通常顶边是有像素的, 而另两边则是透明的
	/// barBorderTexId 是一张带边框的, 而中间不包含进度条的底截.
	public void Init(int innerBarTexID, int pixelBorderTop, int pixelInnerBarTop, int pixelInnerBarBottom, int pixelBorderBottom, float wholeBarLength, float wholeBarHeight = -1f, int barBorderTexID = -1, float cornerWidthRate = .25f) {
		int wholeBarHeight1 = pixelBorderTop-pixelBorderBottom;
		int barHeight = pixelInnerBarTop-pixelInnerBarBottom;
		// For example, border pixels 40 to 0 and a length of 200 give 5 per pixel. Inner pixels 30
		// to 10 then give innerBarLength 100 and extarBarStartY (10 - 10) * 5 = 0.
		float wool = wholeBarLength/wholeBarHeight1;
		Transform innerBar; Transform border=null;
		bool useFlexibleBorder=false;
		if(barBorderTexID>0) {
			// A stretchable border is built only when a positive height is requested that differs
			// from the texture's own; the inner bar then follows it.
			if(wholeBarHeight>0 && !Mathf.Approximately(TexManager.GetHeight(barBorderTexID, wholeBarLength), wholeBarHeight)) {
				border = GUILib.AddFlexibleBorder(0, 0, wholeBarLength/GUILibObject.width/2, wholeBarHeight/GUILibObject.height/2, new Material(TexManager.GetMaterial(barBorderTexID, this)), TexManager.GetUV(barBorderTexID), .4f, .5f);
				useFlexibleBorder=true;
			} else border = TexManager.Draw(barBorderTexID, this, wholeBarLength, wholeBarHeight).transform;
		}

		if(useFlexibleBorder) innerBar = GUILib.AddFlexibleBorder(0, 0, wholeBarLength/GUILibObject.width/2, wholeBarHeight/GUILibObject.height/2, new Material(TexManager.GetMaterial(innerBarTexID, this)), TexManager.GetUV(innerBarTexID), .4f, .5f);
		else	innerBar = TexManager.Draw(innerBarTexID, this, wholeBarLength, wholeBarHeight).transform;

		innerBarLength = barHeight*wool;
		extarBarStartY = (pixelInnerBarBottom-pixelBorderBottom-(wholeBarHeight1-barHeight)/2f)*wool;

		if(useFlexibleBorder) { var flexBorder=innerBar.GetComponent<FlexibleBorder>(); }
		Init(border, innerBar);
	}

	void Init(Transform border, Transform innerBar) {
		_innerBarT=innerBar;
		var rend = _innerBarT.GetComponent<Renderer>();

		_innerBarT.parent=myT; _innerBarT.position=myT.position+new Vector3(0, 0, -.1f);
		if(border != null) { _borderT=border; _borderT.parent=myT; _borderT.position=myT.position; }
		else _borderT=myT;

		// Each bar gets its own copy so its shader values don't change other bars.
		normalMat = new Material(rend.sharedMaterial);
		normalMat.shader = Shader.Find("Eltator/rollingObjX_AlphaMap");
		// Reads _borderT, which is the bar's own transform when it is built without a border texture.
		normalMat.SetFloat("_ObjectXValue", _borderT.position.x-innerBarLength/2+extarBarStartY);
		normalMat.SetFloat("_AllowedXValue", innerBarLength);

		rend.sharedMaterial = normalMat;

		// Full is the inner bar's starting local x; empty is one bar length to its left.
		emptyX = _innerBarT.localPosition.x-innerBarLength;
		_innerBarWidth=innerBarLength;
	}

	public void ChangeToInstantly(float val) {
		if(val>1) val=1;
		else if(val<0) val=0;

		if(changeHPAni !=null) changeHPAni.End();
		Vector3 p = _innerBarT.localPosition;
		// For example, a length of 100, a start of 0 and val 0.5 give -100 + 50 = -50.
		p.x = emptyX+val*_innerBarWidth;
		_innerBarT.localPosition = p;
	}

	/// val:[0, 1]
	public void Change(float val, float overTime=.3f) {
		if(val>1) val=1;
		else if(val<0) val=0;

		// Ending the running animation first keeps it from overwriting x after the new curve
		// starts.
		if(changeHPAni !=null) changeHPAni.End();
		changeHPAni = AniLib.Self_AniCurve(
			delegate(float v, ref bool isEnd) { Vector3 p = _innerBarT.localPosition; p.x=v; _innerBarT.localPosition=p; }
			, new Keyframe(0, _innerBarT.localPosition.x), new Keyframe(overTime, emptyX+val*_innerBarWidth));
	}

	public void Destroy() { Destroy(myT.gameObject); }

	void Update() {
		normalMat.SetFloat("_ObjectXValue", _borderT.position.x-innerBarLength/2+extarBarStartY);
	}
}
