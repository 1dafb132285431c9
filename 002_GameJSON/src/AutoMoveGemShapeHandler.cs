/*
 * Builds and animates move hints for an auto-moved gem path. InitArrow groups the resulting combos
 * by the board cells they came from. CreateArrow draws one translucent arrow per group. StartFlash
 * runs a coroutine that pulses each group's gems and highlights its arrow in turn. All of these
 * share the flashGroup list, so the calls must go InitArrow, CreateArrow, then StartFlash;
 * EndFlash stops the loop, restores the gems, destroys the arrows and empties the list. Flash3 and
 * UnFlash3 keep the current flashing renderers and their single animation in fields, so each new
 * group undoes the previous one.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class AutoMoveGemShapeHandler : MonoBehaviour {
	/// <summary>
	/// Sorted by startIndexRelateToPath at the end of InitArrow. InitArrow only appends, so
	/// EndFlash must clear this before another hint is built.
	/// </summary>
	private List<FlashGroup> flashGroup=new List<FlashGroup>(30);
	
	private Transform[] arrowsT;
	
	private Shader flashShader;
	private Renderer[] flashingR3;
	private Material _flashMaterial;
	private Ani _flashAni;
	/// <summary>
	/// Added to each flashing gem's local position by Flash3 and taken off again by UnFlash3.
	/// </summary>
	private Vector3 _flashPositionAdjust=new Vector3(0f,0f,-0.1f);
	/// <summary>
	/// Flash3 gets half of this as its fade time, so one fade out and back lasts 1.5 seconds, just
	/// under the 1.55 second wait per group in Flashing.
	/// </summary>
	private const float flashingSpeed=1.5f;
	
	public void InitArrow(int[][] dirMap, int[][] newComboArray, int[] path) {
		// The combo cells are rewritten in place below, so the work is done on the ArrayLib.Copy
		// result rather than on newComboArray itself.
		int[][] comboArray = ArrayLib.Copy (newComboArray);
		int[] oriMap = dirMap [0];
	
		// Sends every combo cell through the swaps replayed along path, so each entry names a cell
		// of dirMap[0].
		ChangeComboArrayToOriMapIndex (comboArray, CreateOldNewIndexConvertMap (oriMap, path));
		// oriComboMap[cell] holds the number of the combo covering that cell, or -1 when no combo
		// does. A cell listed in two combos keeps the later one.
		int[] oriComboMap = new int[oriMap.Length];
		for (int i = 0; i < oriComboMap.Length; i++) {
			oriComboMap [i] = -1;
		}
		
		for (int i = 0; i < comboArray.Length; i++) {
			for (int j = 0; j < comboArray[i].Length; j++) {
				oriComboMap [comboArray [i] [j]] = i;
			}
		}
	
		bool found = false;
		// Only the first combo, in array order, that has a cell marked Dir.TARGET gets the whole
		// path as its arrow. Nulling it keeps it out of the IsValid pass below.
		for (int i = 0; i < comboArray.Length && !found; i++) {
			// Check gem on target index
			// Form the first gem in path
			for (int j = 0; j < comboArray [i].Length; j++) {
				if (oriMap [comboArray [i] [j]] == Dir.TARGET) {
					flashGroup.Add (new FlashGroup (path, comboArray [i]));
					comboArray [i] = null;
					found = true;
					break;
				}
			}
		}
	
		for (int i = 0; i < comboArray.Length; i++) {
			if (comboArray [i] != null) {
				FlashGroup flashGroup = new FlashGroup ();
				// Combos whose cells never appear on the path after position 0 make IsValid return
				// false and are dropped.
				if (flashGroup.IsValid (dirMap, path, oriComboMap, comboArray [i], i)) {
					this.flashGroup.Add (flashGroup);
				}
			}
		}
		
		// Exchange sort into ascending startIndexRelateToPath; groups with equal keys may swap
		// order. The target group's key is path.Length-1, which is the largest key any group can
		// have.
		for (int i = 0; i < flashGroup.Count; i++) {
			for (int j=i+1; j<flashGroup.Count; j++) {
				if (flashGroup[j].startIndexRelateToPath<flashGroup[i].startIndexRelateToPath) {
					FlashGroup temp=flashGroup[i];
					flashGroup[i]=flashGroup[j];
					flashGroup[j]=temp;
				}
			}
		}
	}
	
	public void CreateArrow() {
		for (int i=0; i<flashGroup.Count; i++) {
			if (flashGroup[i].arrowPath.Length>1) {
				flashGroup[i].arrowsT=new GameObject().transform;
				Transform[] t=new Transform[flashGroup[i].arrowPath.Length];
				for (int j = 0; j < flashGroup[i].arrowPath.Length; j++) {
					t[j] = DrawArrow (flashGroup[i].arrowPath [j],0.045f);
					t[j].parent = flashGroup[i].arrowsT;
				}
				// Every DrawArrow call makes its own material. Moving all child renderers onto the
				// first child's material lets Flashing recolour the whole group through a single
				// renderer.
				Material m=t[0].GetComponentInChildren<Renderer>().sharedMaterial;
				Renderer[] r=flashGroup[i].arrowsT.GetComponentsInChildren<Renderer>();
				for (int j=0; j<r.Length; j++) {
					r[j].sharedMaterial=m;
				}
			}
			else {
				flashGroup[i].arrowsT = DrawArrow (flashGroup[i].arrowPath[0],0.045f);
			}
			
			// Group i is moved 0.15*i further toward negative z, so the third group shifts by
			// -0.3. This gives overlapping arrows distinct depths.
			flashGroup[i].arrowsT.position=new Vector3(flashGroup[i].arrowsT.position.x,flashGroup[i].arrowsT.position.y,flashGroup[i].arrowsT.position.z+i*-0.15f);
		}
		
	}
	
	
	/// <summary>
	/// Starts from the identity and, for each path cell in order, swaps that entry with its
	/// neighbour in the cell's dirMap direction: RIGHT and LEFT step by tileXLength, UP and DOWN by
	/// tileYLength. For example, if tileXLength were 6, a RIGHT at cell 3 swaps entries 3 and 9, so
	/// a combo cell 9 then maps to 3. Other direction values leave the entry alone. The neighbour
	/// index must lie inside the board.
	/// </summary>
	private int[] CreateOldNewIndexConvertMap(int[] inDirMap, int[] path) {
		int[] indexConvertMap = new int[inDirMap.Length];
		for (int i = 0; i < indexConvertMap.Length; i++) {
			indexConvertMap [i] = i;
		}
		
		for (int i = 0; i < path.Length; i++) {
			switch (inDirMap[path[i]]) {
				case Dir.RIGHT:
					UtilLib.Swap(ref indexConvertMap [path [i]], ref indexConvertMap [path [i]+Puzzle.tileXLength]);
					break;
				case Dir.LEFT:
					UtilLib.Swap(ref indexConvertMap [path [i]], ref indexConvertMap [path [i]-Puzzle.tileXLength]);
					break;
				
				case Dir.UP:
					UtilLib.Swap(ref indexConvertMap [path [i]], ref indexConvertMap [path [i]+Puzzle.tileYLength]);
					break;
				case Dir.DOWN:
					UtilLib.Swap(ref indexConvertMap [path [i]], ref indexConvertMap [path [i]-Puzzle.tileYLength]);
					break;
			}
		}
		return indexConvertMap;
	}
	
	private void ChangeComboArrayToOriMapIndex(int[][] comboArray, int[] indexConvertMap) {
		for (int i = 0; i < comboArray.Length; i++) {
			for (int j = 0; j < comboArray[i].Length; j++) {
				comboArray[i][j] = indexConvertMap[comboArray[i][j]];
			}
		}
	}

	private void CreateArrow(int[][] path) {

		
	}
	
	/// <summary>
	/// Each gem's world position, moved 10 units toward negative z.
	/// </summary>
	private Vector3[] GetGemPos(int[] gemPos) {
		Vector3[] arrowPos = new Vector3[gemPos.Length];
		for (int i = 0; i < gemPos.Length; i++) {
			arrowPos [i] = Puzzle.protectedInstance.puzzleGems [gemPos [i]].myT.position + new Vector3 (0f, 0f, -10f);
		}
		return arrowPos;
	}
	
	/// <summary>
	/// Builds one translucent white path with alpha 0.15 under a new parent: a square at every gem
	/// except the last, a bar spanning to the next gem, and a triangle head at the last gem. All
	/// pieces share one new material. The head reads the entry before it, so gemPos needs at least
	/// two cells.
	/// </summary>
	public Transform DrawArrow(int[] gemPos, float arrowHalfWidth=0.045f) {
		Material material = new Material (ShaderLib.pureCoverShader);
		material.color = new Color(1,1,1,0.15f);
		Transform t = new GameObject ().transform;
		Transform sub;
		for (int i = 0; i < gemPos.Length; i++) {
			if (i < gemPos.Length - 1) {
				GameObject go=CreateRect.Create (arrowHalfWidth, material);
				go.layer = Layer.TechFakeShape1;
				sub = go.transform;
				sub.position = Puzzle.protectedInstance.puzzleGems [gemPos [i]].myT.position;
				sub.parent = t;
				
				// Gems in the same column get a vertical bar. Its half-length is half the gap
				// minus arrowHalfWidth, so it stops at the squares' edges; a 0.5 gap with the
				// default 0.045 gives 0.205.
				if (PuzzleGem.findXPos (gemPos [i]) == PuzzleGem.findXPos (gemPos [i + 1])) {
					go=CreateRect.Create (arrowHalfWidth, Mathf.Abs (Puzzle.protectedInstance.puzzleGems [gemPos [i]].myT.position.y - Puzzle.protectedInstance.puzzleGems [gemPos [i + 1]].myT.position.y) / 2 - arrowHalfWidth, material,layer:64);
				}
				else {
					go=CreateRect.Create (Mathf.Abs (Puzzle.protectedInstance.puzzleGems [gemPos [i]].myT.position.x - Puzzle.protectedInstance.puzzleGems [gemPos [i + 1]].myT.position.x) / 2 - arrowHalfWidth, arrowHalfWidth, material,layer:64);
				}
				
				go.layer = Layer.TechFakeShape1;
				sub = go.transform;
				sub.position = (Puzzle.protectedInstance.puzzleGems [gemPos [i]].myT.position + Puzzle.protectedInstance.puzzleGems [gemPos [i + 1]].myT.position) / 2;
				sub.parent = t;
			}
			else {
				// The triangle's tip points to -y. It is rotated 90 degrees when the column index
				// grows, -90 when it shrinks, and 180 when the row index falls within the same
				// column.
				GameObject go = CreateMesh.CreatePoly (new Vector3[] {
																new Vector3 (-arrowHalfWidth*2 , arrowHalfWidth, 0), 
																new Vector3 (arrowHalfWidth*2 , arrowHalfWidth, 0), 
																new Vector3 (0, -arrowHalfWidth, 0)}, material);
				go.layer = Layer.TechFakeShape1;
				sub = go.transform;
				
				if (PuzzleGem.findXPos (gemPos [i]) != PuzzleGem.findXPos (gemPos [i - 1])) {
					if (PuzzleGem.findXPos (gemPos [i]) > PuzzleGem.findXPos (gemPos [i - 1])) {
						sub.eulerAngles=new Vector3(0f,0f,90f);
					}
					else {
						sub.eulerAngles=new Vector3(0f,0f,-90f);
					}
				}
				else {
					if (PuzzleGem.findYPos (gemPos [i]) < PuzzleGem.findYPos (gemPos [i - 1])) {
						sub.eulerAngles = new Vector3 (0f, 0f, 180f);
					}
				}
				
				sub.position = Puzzle.protectedInstance.puzzleGems [gemPos [i]].myT.position;
				sub.parent = t;
			}
		}
		
		// Moving the parent by -21 in z carries every piece with it, since each piece was first
		// placed at its own gem's position.
		t.position+=new Vector3(0f,0f,-21f);
		return t;

	}
	
	
	
	/// <summary>
	/// Puts the renderers in r onto one shared flash material, cloned once from puzzleMat and given
	/// overrideShader. It then animates the material in rgbColor with alpha 1, then flashAlpha,
	/// then 1 over 2*aniLoopTime; with aniLoopTime 0.75 the dip comes at 0.75 s and full alpha
	/// returns at 1.5 s. When unFlash is set and a set is already flashing, that set is restored
	/// first.
	/// </summary>
	protected void Flash3(Renderer[] r, bool unFlash, float aniLoopTime, Shader overrideShader, Color rgbColor, float flashAlpha) {
		if (flashingR3 != null && unFlash) {
			UnFlash3 ();
		}
		flashingR3 = new Renderer[r.Length];

		if (_flashMaterial == null) {
			_flashMaterial = new Material (MaterialLib.puzzleMat);
		}
		
		_flashMaterial.shader = overrideShader;
		
		for (int i=0; i<r.Length; ++i) {
			r[i].sharedMaterial = _flashMaterial;
			r[i].transform.localPosition+=_flashPositionAdjust;
			flashingR3[i]=r[i];
		}
		// Only one alpha animation runs at a time, because all flashing renderers share
		// _flashMaterial.
		if (_flashAni != null) {
			_flashAni.End ();
		}
		
		_flashAni = AniLib.Self_AniCurve (delegate(float value, ref bool isEnd) {
			_flashMaterial.color = new Color (rgbColor.r, rgbColor.g, rgbColor.b, value);
		}, new Keyframe[] { 
			new Keyframe (0, 1) 
                        , new Keyframe (aniLoopTime, flashAlpha)
			       , new Keyframe (aniLoopTime * 2, 1) });
	}
	
	/// <summary>
	/// Returns each stored renderer to puzzleMat and removes the _flashPositionAdjust offset. This
	/// expects that Flash3 moved each renderer exactly once.
	/// </summary>
	protected void UnFlash3() {
		if (flashingR3==null) {
			return;
		}
		
		for (int i = 0; i < flashingR3.Length; ++i) {
			flashingR3[i].sharedMaterial = MaterialLib.puzzleMat;
			flashingR3[i].transform.localPosition -= _flashPositionAdjust;
			flashingR3[i] = null;
		}
		
		if (_flashAni != null) {
			_flashAni.End ();
		}
		flashingR3 = null;
	}

	public void StartFlash() {
		flashShader = Shader.Find ("Eltator/Flash");
		// Stopping first keeps a second call from running two Flashing loops at once.
		StopAllCoroutines ();
		if (flashGroup.Count==0) {
			return;
		}
		
		StartCoroutine (Flashing ());
	}
	
	/// <summary>
	/// Cycles forever through flashGroup in sorted order, one group every 1.55 seconds. For each
	/// group it flashes that group's gems in an element colour, dims the previous group's arrow to
	/// alpha 0.1, and colours the current arrow with its ELEMENTCOLOR. It reads arrowsT, so
	/// CreateArrow must run first.
	/// </summary>
	public IEnumerator Flashing() {
		while (true) {
		
			for (int i=0; i<flashGroup.Count; i++) {
				// The first group wraps around to the last group as its previous one. With a
				// single group, both are the same arrow, which is dimmed and then recoloured in
				// the same frame.
				int lastIndex=i-1;
				if (lastIndex<0) {
					lastIndex=flashGroup.Count-1;
				}
				Renderer[] r=new Renderer[flashGroup[i].indexRepresentTheShape.Length];
				for (int j=0; j<r.Length; j++) {
					r[j]=Puzzle.instance.puzzleGems[flashGroup[i].indexRepresentTheShape[j]].myR;
				}
				
				int element=flashGroup[i].GetElement();
				// Elements not listed below flash white with a dip to alpha 0.2. Water dips only
				// to 0.5 and heart to 0.4.
				Color color=Color.white;
				float flashAlpha=0.2f;
				switch (element) {
				case Element.WATER:
					color=new Color(0f,0f,1f);
					flashAlpha=0.5f;
					break;
					
				case Element.FIRE:
					color=new Color(1f,0f,0f);
					break;
					
				case Element.TIMBER:
					color=new Color(0f,1f,0f);
					break;
					
				case Element.LIGHT:
					color=new Color(1f,0f,0f);
					break;
					
				case Element.DARK:
					color=new Color(1f,0f,0f);
					break;
					
				case Element.HEART:
					color=new Color(1f,0f,0f);
					flashAlpha=0.4f;
					break;
				}

				Flash3(r,true, flashingSpeed/2, flashShader, color, flashAlpha);
				flashGroup[lastIndex].arrowsT.GetComponentInChildren<Renderer>().sharedMaterial.color=new Color(1, 1, 1, 0.1f);
				flashGroup[i].arrowsT.GetComponentInChildren<Renderer>().sharedMaterial.color=Element.ELEMENTCOLOR[flashGroup[i].GetElement()];
				yield return new WaitForSeconds (1.55f);
			}
		}
	}
	
	public void EndFlash() {
		// The loop is stopped before the gems are restored, so it cannot flash them again. Every
		// arrow is then destroyed and the list cleared for the next InitArrow.
		StopAllCoroutines ();
		UnFlash3();
		for (int i = 0; i < flashGroup.Count; i++) {
			Destroy(flashGroup[i].arrowsT.gameObject);
		}
		flashGroup.Clear();
	}
	
	/// <summary>
	/// One hint group: the board cells of one combo, the arrow segments leading to them, the
	/// element used for colours, and startIndexRelateToPath for ordering.
	/// </summary>
	private class FlashGroup {
		public Transform arrowsT;
		private int element;
		public int	[][] arrowPath;
		public int[] indexRepresentTheShape;
		public int startIndexRelateToPath;
		
		public FlashGroup() {
		}
		
		// The generated path include all gems that are selected or in going to be selected, with the gem of index 0 the last gem to be selected. 
		// In other words, the path[path.Length-1] is the first gem to be selected.
		public FlashGroup(int[] path, int[] comboArray) {
			indexRepresentTheShape = comboArray;
			arrowPath=new int[][] {path};
			element=Puzzle.instance.puzzleGems[path[0]].element;
			startIndexRelateToPath=path.Length-1;
		}
		
		/// <summary>
		/// Collects every path position from 1 onward whose cell belongs to combo comboIndex. It
		/// splits these into runs that are both consecutive on the path and adjacent on the board,
		/// and makes one arrow segment per run. It returns false when the combo never appears on
		/// the path.
		/// </summary>
		public bool IsValid(int[][] dirMap, int[] path, int[] oriComboMap, int[] comboArray, int comboIndex) {
			indexRepresentTheShape = comboArray;
			int[] oriMap = dirMap [0];
			int[] indexOfGemFromConbo = new int[oriMap.Length];
			int numIndex = 0;
			for (int i = 1; i < path.Length; i++) {
				if (oriComboMap [path [i]] == comboIndex) {
					indexOfGemFromConbo [numIndex++] = i;
				}
			}
			if (numIndex == 0) {
				return false;
			}
			int[] numElement = new int[numIndex];
			int elementIndex = 0;
			
			
			int j = -1;
			// For example, with positions [2,3,5] where 2 and 3 are adjacent cells, the gap from 3
			// to 5 closes a run of 2 and the line after the loop adds a run of 1, giving
			// numElement [2,1]. j holds the index of the last position in the previous run.
			for (int i = 0; i < numIndex-1; i++) {
				if (!Puzzle._IsNextTo (path [indexOfGemFromConbo [i]], path [indexOfGemFromConbo [i + 1]]) || Mathf.Abs (indexOfGemFromConbo [i] - indexOfGemFromConbo [i + 1])!=1) {
					numElement [elementIndex++] = i - j;
					j = i;
				}
			}
			numElement [elementIndex++] = numIndex - j - 1;
	
			arrowPath = new int[elementIndex][];
			j = -1;
			for (int i = 0; i < elementIndex ; i++) {
				
				// Each segment starts with the cell that Dir.GetLastPos gives for the run's first
				// cell and its dirMap[0] direction, followed by the run's cells. Every segment
				// therefore has at least two entries, as DrawArrow needs.
				arrowPath [i] = new int[numElement [i] + 1];
				arrowPath [i] [0] = Dir.GetLastPos (path [indexOfGemFromConbo [j+1]], dirMap [0] [path [indexOfGemFromConbo [j+1]]]);
				for (int k = 0; k < numElement [i] ; k++) {
					arrowPath [i] [k + 1] = path [indexOfGemFromConbo [j + 1 + k]];
				}
				j+=numElement[i];
			}
			
			// The ordering key and the colour both come from the combo's earliest position on the
			// path.
			startIndexRelateToPath=indexOfGemFromConbo[0];
	
			element = Puzzle.instance.puzzleGems [path [indexOfGemFromConbo [0]]].element;
			return true;		
		}
				
		public int GetElement() {
			return element;
		}
	}
}
