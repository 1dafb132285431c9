/*
 * Draws a string as quads, one pooled child GameObject per character. Setting text truncates it to
 * the pool size. Each character is then looked up in the MFont key table and its quad is sized and
 * built through TexManager. Finally the characters are laid out centred, line by line on '\n'.
 * SetText indexes the pool arrays and reads _mFont, both of which ReInit fills, so ReInit has to
 * run first.
 */
using UnityEngine;

public class MText : MonoBehaviour {
	private MFont _mFont;	
	
	[SerializeField]
	private float _fontSize;
	[SerializeField]
	private int _poolSize;
	[SerializeField]
	private float _lineSpacingX;
	[SerializeField]
	private float _lineSpacingY;
	[SerializeField]
	private string _text;
	[SerializeField]
	private TextAnchor _textAnchor=TextAnchor.MiddleCenter;
	

	public Transform myT {get; private set;}
	public GameObject myGO {get; private set;}
	private Transform[] charT=new Transform[0];
	private Mesh[] charMesh=new Mesh[0];
	private float[] charWidth=new float[0];
	public Material mat {get; private set;}
	public string text{
		get{
			return _text;
		}
		set{
			_text=value;
			SetText(_text);
		}
	}
	public TextAnchor textAnchor{
		get{
			return _textAnchor;
		}
		set{
			_textAnchor=value;
		}
	}
	public float fontSize{
		get{
			return _fontSize;
		}
		set{
			_fontSize=value;
		}
	}
	public float lineSpacingX{
		get{
			return _lineSpacingX;
		}
		set{
			_lineSpacingX=value;
		}
	}
	public float lineSpacingY{
		get{
			return _lineSpacingY;
		}
		set{
			_lineSpacingY=value;
		}
	}
	
	private Vector3[] emptyVertices=new Vector3[]{Vector3.zero,Vector3.zero,Vector3.zero,Vector3.zero};
	void Awake(){
		myT=transform;
		myGO=gameObject;
	}
	/// <summary>
	/// The pool grows or shrinks by the difference between the requested size and the current one.
	/// mat is assigned before ResizePool, so only newly created children pick it up.
	/// </summary>
	public void ReInit(float fontSize, int poolSize, MFont mFont, Material mat=null){
		_mFont=mFont;
		if(mat==null){
			this.mat=mFont.GetMat();
		}else{
			this.mat=mat;
		}
		_fontSize=fontSize;
		_poolSize=poolSize;
		ResizePool(_poolSize-charT.Length);
	}
	
	
	private int lastTextLength;
	private void SetText(string text){
		if(text.Length>_poolSize) text=text.Substring(0,_poolSize);
		
		// One entry per line. Each '\n' appends a zero entry, but numChar is incremented first, so
		// the newline counts toward the line before it. Example: "ab\nc" gives numChar=[3,1].
		float[] totalTextWidth=new float[1];
		int[] numChar=new int[1];
		{
			int texID;
			bool keyExist;
			for(int ci=0; ci<text.Length; ci++){
				numChar[numChar.Length-1]++;
				if(text[ci]=='\n'){
					totalTextWidth=ArrayLib.Add(totalTextWidth,0);
					numChar=ArrayLib.Add(numChar,0);						
					charWidth[ci]=0;
					charMesh[ci].vertices=emptyVertices;
				}else{
					// A character missing from the font gets zero width and an empty quad, but it
					// still counts toward numChar and so still takes a lineSpacingX gap.
					keyExist=_mFont.keys.TryGetValue(text[ci],out texID);
					if(keyExist){
						charWidth[ci]=TexManager.GetWidth(_mFont.keys[text[ci]],_fontSize);
						totalTextWidth[totalTextWidth.Length-1]+=charWidth[ci];
						TexManager.SetMesh(texID,charMesh[ci],charWidth[ci],_fontSize);
					}else{
						charWidth[ci]=0;
						charMesh[ci].vertices=emptyVertices;
					}
				}
			}
		}
		// Blanks quads left over from a longer previous string, so shrinking the text leaves no
		// stale glyphs.
		for(int extraCIndex=text.Length; extraCIndex<lastTextLength && extraCIndex<charMesh.Length; extraCIndex++){
			charMesh[extraCIndex].vertices=emptyVertices;
		}
		lastTextLength=text.Length;
		ArrangeTextPos(totalTextWidth,numChar);
	}

	private void ArrangeTextPos(float[] totalTextWidth, int[] numChar){
		float x=0;
		// y starts at half the block's height. Example: two lines, fontSize 1 and lineSpacingY 0.5
		// give a start of 1.25, so the line centres fall at 0.75 and -0.75.
		float y=((numChar.Length*_fontSize)+(_lineSpacingY*(numChar.Length-1)))/2;
		int cInd=0;
		for(int ln=0; ln<numChar.Length; ln++){
			// Each line starts at minus half its glyph widths plus gaps, and each glyph is placed
			// at its own centre.
			x=-(totalTextWidth[ln]+((numChar[ln]-1)*_lineSpacingX))/2;
			y-=_fontSize/2;
			for(int c=0; c<numChar[ln]; c++){
				x+=charWidth[cInd]/2;
				charT[cInd].localPosition=new Vector3(x,y,0);
				x+=charWidth[cInd]/2;
				x+=_lineSpacingX;
				cInd++;
			}
			y-=_fontSize/2;
			y-=_lineSpacingY;
		}
	}
	
	/// <summary>
	/// Single-line layout. Only MiddleCenter shifts the start; any other anchor begins at x=0.
	/// </summary>
	private void ArrangeTextPos(float totalTextWidth){
		float x=0;
		switch(_textAnchor){
			case TextAnchor.MiddleCenter:
				x-=totalTextWidth/2;
			break;
		}
		for(int cInd=0; cInd<lastTextLength; cInd++){
			x+=charWidth[cInd]/2;
			charT[cInd].localPosition=new Vector3(x,0,0);
			x+=charWidth[cInd]/2;			
		}
	}
	
	/// <summary>
	/// A negative extraSize first destroys children from the end, then passes the arrays to
	/// ArrayLib.AddCapacity with that negative value.
	/// </summary>
	private void ResizePool(int extraSize){
		int oldSize=charT.Length;
		int newSize=oldSize+extraSize;
		if(newSize>oldSize){
			charT=ArrayLib.AddCapacity(charT,extraSize);
			charMesh=ArrayLib.AddCapacity(charMesh,extraSize);
			charWidth=ArrayLib.AddCapacity(charWidth,extraSize);
			for(int ci=oldSize; ci<newSize; ci++){
				charT[ci]=new GameObject().transform;
				charT[ci].parent=myT;
				charMesh[ci]=charT[ci].gameObject.AddComponent<MeshFilter>().mesh;
				var r=charT[ci].gameObject.AddComponent<MeshRenderer>();
				r.sharedMaterial=mat;
				charMesh[ci].vertices=emptyVertices;
				// New quads start with four zero vertices, so they stay invisible until
				// TexManager.SetMesh fills them.
				charMesh[ci].uv=new Vector2[]{Vector2.zero,Vector2.zero,Vector2.zero,Vector2.zero};
				charMesh[ci].triangles=new int[]{0,1,2,0,2,3};
			}
		}else{
			for(int ci=oldSize-1; ci>=newSize; ci--){
				GameObject.Destroy(charT[ci].gameObject);
			}
			charT=ArrayLib.AddCapacity(charT,extraSize);
			charMesh=ArrayLib.AddCapacity(charMesh,extraSize);
			charWidth=ArrayLib.AddCapacity(charWidth,extraSize);
		}
	}
}
