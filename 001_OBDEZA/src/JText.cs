/*
 * Draws a whole string as one mesh with a fixed pool of maxLength quads, so changing the text only
 * rewrites the vertex and UV arrays. CreateText truncates the text and looks up each character's
 * world width and UVs for the current font and colour. CreateRects then lays the quads out centred
 * on the origin, collapses unused quads to zero, and shifts the pivot for other anchors. Awake
 * builds the mesh before any text is set.
 */
using UnityEngine;

public class JText : JTextParent {

	private int _maxLength = 13;
	public int maxLength {
		get {
			return _maxLength;
		} set {
			_maxLength = value;
			int oriN = 0;
			// Each quad uses 4 vertices and 6 indices forming the triangles (0,1,2) and (0,2,3);
			// the default of 13 gives 52 vertices and 78 indices.
			int[] newTriangles = new int[_maxLength * 6];
			newVertices = new Vector3[_maxLength * 4];
			newUV = new Vector2[_maxLength * 4];
			int vertI = 0;
			int uvI = 0;
			for(int n=0; n<_maxLength; n++ ){
				newTriangles[oriN++] = n * 4;
				newTriangles[oriN++] = n * 4 + 1;
				newTriangles[oriN++] = n * 4 + 2;
				newTriangles[oriN++] = n * 4;
				newTriangles[oriN++] = n * 4 + 2;
				newTriangles[oriN++] = n * 4 + 3;
				for( int m=0; m<4; m++ ){
					newVertices[vertI++] = Vector3.zero;
					newUV[uvI++] = Vector2.zero;
				}
			}
			// Vertices are assigned before triangles because Unity rejects triangle indices beyond
			// the mesh's current vertex count.
			mesh.vertices = newVertices;
			mesh.uv = newUV;
			mesh.triangles = newTriangles;
		}
	}


	public Renderer myR;


	public Mesh mesh;
	private Vector3[] newVertices;
	private Vector2[] newUV;

	private void Awake () {
		mesh = new Mesh ();
		GetComponent<MeshFilter> ().mesh = mesh;

		// jFont must hold at least one font and myR must be assigned before Awake runs.
		myR.sharedMaterial = jFont [_currentFont].text_Mat;
		myT = transform;

		// Assigning the field's own value runs the setter, which builds the vertex, UV and
		// triangle buffers.
		maxLength = _maxLength;
	}

	public override void CreateText () {
		// The mesh has only _maxLength quads, so longer text is cut.
		if (_text.Length > _maxLength) {
			_text = _text.Substring (0, _maxLength);
		}

		_tmpUVArray = new V2Array[_text.Length];
		_tmpWidthArray = new float[_text.Length];
		wWidth = 0;
		for (int n=0; n<_text.Length; n++) {
			for (int m=0; m<jFont[currentFont].templateString.Length; m++) {
				if (_text [n] == jFont[currentFont].templateString [m]) {
					_tmpWidthArray[n] = _worldWidth[m];
					_tmpUVArray[n] = jFont[currentFont].jFontColor[fixedColor].uvArray[m];
					wWidth += _tmpWidthArray[n];
					break;
				} else if( m == jFont[currentFont].templateString.Length - 1 ){
					_tmpWidthArray[n] = 0;
					_tmpUVArray[n] = _defaultUVArray;
				}
			}
		}

		// Example: three glyphs 0.5 wide with lineSpacing 0.1 give wWidth = 1.5 + 0.2 = 1.7.
		wWidth += (_text.Length - 1) * lineSpacing;
		CreateRects ();
	}

	private void CreateRects () {
		int vertI = 0;
		int uvI = 0;
		_currentLetterStartWorldX = 0;

		for (int n=0; n<_text.Length; n++) {
			// uv
			for ( int m=0; m<4; m++ ){
				newUV [uvI++] = _tmpUVArray [n] [m];
			}
			// vert
			newVertices [vertI++] = new Vector3 (_currentLetterStartWorldX - wWidth/2 + lineSpacing * n, -letterHalfHeight, 0);
			newVertices [vertI++] = new Vector3 (_currentLetterStartWorldX - wWidth/2 + lineSpacing * n, letterHalfHeight, 0);
			_currentLetterStartWorldX += _tmpWidthArray[n];
			newVertices [vertI++] = new Vector3 (_currentLetterStartWorldX - wWidth/2 + lineSpacing * n, letterHalfHeight, 0);
			newVertices [vertI++] = new Vector3 (_currentLetterStartWorldX - wWidth/2 + lineSpacing * n, -letterHalfHeight, 0);
		}

		// Leftover quads collapse to a point so they draw nothing.
		for ( int n=_text.Length; n<_maxLength; n++ ){
			for ( int m=0; m<4; m++ ){
				newVertices [vertI++] = Vector3.zero;
				newUV [uvI++] = Vector2.zero;
			}
		}

		mesh.vertices = newVertices;
		mesh.uv = newUV;

		// The layout is already centred, so only other anchors need a pivot change.
		if (textAnchor != TextAnchor.MiddleCenter) {
			ModifyMesh.ChangePivotPoint (mesh, textAnchor, false);
		}
	}

	public void Init () {
		for (int n=0; n<jFont.Length; n++) {
			jFont [n].Init ();
		}
	}
}
