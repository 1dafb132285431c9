#undef CHECK

using UnityEngine;

public class FakePuzzleGem : JO
{
	public Transform		myT;

	public Renderer			myR;
	
	public Mesh				mesh;

	public RotateAround 	rotateAround;

	/// <summary>
	/// When null, slot coordinates are read from the shared PuzzleGem.positions table instead.
	/// </summary>
	private Vector3[] 		_positions;

	private float 			xDifference;
	private float 			yDifference;

	public void init(Vector3[] positions = null) {
		_positions = positions;

		myT = transform;

		myR = renderer;

		mesh = GetComponent<MeshFilter>().mesh;
		
		myR.enabled = false;

		Destroy(GetComponent<Gem>());
		
		rotateAround = gameObject.AddComponent<RotateAround>();
		rotateAround.init(2160f, 180f);

		#region EditorOngoing
		GUILib.changeLayer(myT, GUIDepthLayer.fakePuzzleGem);
		#endregion
	}
	
	public void moveToPos(int oriPos, int targetPos, bool isClockwise, Gem nextGem = null) {
		// If a previous rotation is still enabled, end() is called on it before the new one is set
		// up.
		if(rotateAround.enabled)
			rotateAround.end();
		
		rotateAround.enabled = true;
		myR.enabled = true;
		// Only x and y come from the slot table and z stays as it is. The pivot is the midpoint of
		// the two slots, so slots at (0,0) and (2,0) pivot at (1,0).
		if (_positions == null) {
			myT.position = new Vector3(PuzzleGem.positions[oriPos].x, PuzzleGem.positions[oriPos].y, myT.position.z);
			rotateAround.pivotPoint = (PuzzleGem.positions[oriPos] + PuzzleGem.positions[targetPos]) / 2;
			rotateAround.finishPos = new Vector3(PuzzleGem.positions[targetPos].x, PuzzleGem.positions[targetPos].y, myT.position.z);
		} else {
			myT.position = new Vector3(_positions[oriPos].x, _positions[oriPos].y, myT.position.z);
			rotateAround.pivotPoint = (_positions[oriPos] + _positions[targetPos]) / 2;
			rotateAround.finishPos = new Vector3(_positions[targetPos].x, _positions[targetPos].y, myT.position.z);
		}

		rotateAround.nextGem = nextGem;
		rotateAround.isClockwise = isClockwise;
	}

}
