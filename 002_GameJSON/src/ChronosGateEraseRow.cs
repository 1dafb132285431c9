/*
 * Turns the skill into a row swipe on the puzzle board. Activate lays an invisible button over
 * each row, gathers fixed-position effects from battle-zone enemies, darkens the board and hooks
 * MyUpdate into the per-frame event. Pressing a row lets the player drag it sideways. Releasing
 * past the threshold slides it four units off, and when the last-column gem arrives the row is
 * destroyed and refilled; a shorter release snaps it back. Gems are counted six per row, so a
 * gem's row is its index / 6, e.g. gem 14 is in row 2. After each refill the swipe count is
 * checked against the limit, which either stops the skill or waits for another swipe.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChronosGateEraseRow : EraseGemBase {
	/// <summary>
	/// Both settings are held as ints in MIntParam holders, and the properties below read and write
	/// through them, with the bool stored as 1 or 0.
	/// </summary>
	private OBDEZA.MIntParam _e_numOfEraseRow = new OBDEZA.MIntParam();
	private OBDEZA.MIntParam _e_removeEffect = new OBDEZA.MIntParam();
	private int _numOfEraseRow { get { return _e_numOfEraseRow.Value; } set { _e_numOfEraseRow.Value = value; } }
	private bool _removeEffect { get { return _e_removeEffect.Value != 0; } set { _e_removeEffect.Value = value ? 1 : 0; } }

	public List<Transform> gemButton = new List<Transform>();
	public List<PuzzleGem> gemList = new List<PuzzleGem>();
	public Vector3[] gemPos;
	/// <summary>
	/// rowIndex is -1 while no row is being dragged; erasedRow counts the swipes finished in this
	/// activation.
	/// </summary>
	public int rowIndex = -1, erasedRow;
	public Vector3 mouseDownPos, mouseUpPos;
	private readonly float detectMoveDistance = 0.5f;
	private readonly float moveGemTime = 0.5f;

	/// <summary>
	/// Flat snapshots of effect positions taken at mouse-down, in attribute order and then index
	/// order; the offset walks in the drag, reset and slide code rely on that same order.
	/// </summary>
	public List<Vector3> effectGOOriPos = new List<Vector3>();
	public List<Vector3> effectGOExtra3LineOriPos = new List<Vector3>();
	private List<FixedPosEffect_EA_1April2016> tempEnemyAttributeList = new List<FixedPosEffect_EA_1April2016>();

	PlayerMonsterInstance _caster;
	public ChronosGateEraseRow(int numOfEraseRow, bool removeEffect = false) {
		_numOfEraseRow = numOfEraseRow;
		_removeEffect = removeEffect;
    }

	public override void Activate (PlayerMonsterInstance playerMonster) {
		// Kept so that StartMoveGemDown can pass the caster to the end-of-skill event.
		_caster = playerMonster;

		gemButton.Clear();

		for (int i=0; i<Puzzle.vertLineCount; i++) {
			// The second argument moves up by 1/6 per row and down by 1/6 for each row beyond
			// five, e.g. with 6 rows row 0 gets 3/6 and row 5 gets 8/6.
			Transform button = GUILib.addButtonRelateToWidth(0, -(Puzzle.vertLineCount-5)/6f + (4+i)/6f, 1, 1/6f, null, null, null, null);
			button.parent = Puzzle.instance.puzzleGems[0].myT.parent;
			button.localPosition = new Vector3(button.localPosition.x, button.localPosition.y, Puzzle.instance.puzzleGems[0].myT.localPosition.z-2);
			// The hidden renderer leaves only an invisible hit target, and its index in gemButton
			// is the row number.
			button.GetComponent<Renderer>().enabled = false;
			button.gameObject.name = "row "+i;
			gemButton.Add(button);
		}

		// Effects nested in a MultiEnemyAttributeEA are unpacked, so both kinds end up in one flat
		// list.
		tempEnemyAttributeList.Clear();
		for (int i=0; i<Labyrinth.BattleZoneEnemy.Count; i++) {
			EnemyAttribute enemyAttr = Labyrinth.BattleZoneEnemy[i].mData.enemyAttribute;
			if (enemyAttr is MultiEnemyAttributeEA) {
				MultiEnemyAttributeEA multiAttr = (MultiEnemyAttributeEA)enemyAttr;
				for (int j=0; j<multiAttr._enemyAttributes.Length; j++) {
					if (multiAttr._enemyAttributes[j] is FixedPosEffect_EA_1April2016) {
						tempEnemyAttributeList.Add((FixedPosEffect_EA_1April2016)multiAttr._enemyAttributes[j]);
					}
				}
			} else if (enemyAttr is FixedPosEffect_EA_1April2016) {
				tempEnemyAttributeList.Add((FixedPosEffect_EA_1April2016)enemyAttr);
			}
		}

		// From here MyUpdate runs every frame until StartMoveGem or StopErase unhooks it.
		UpdateControl.myEvent += MyUpdate;

		InactivatePuzzle.StartDarkenWithCount();
	}

	public void StopErase() {
		for (int i=0; i<gemButton.Count; i++) {
			GameObject.Destroy(gemButton[i].gameObject); 
		}
		UpdateControl.myEvent -= MyUpdate;

		// Reset so a later activation counts its rows from zero.
		erasedRow = 0;
		gemButton.Clear();

		InactivatePuzzle.StartLighten();
	}

	public int GetRowIndex(Transform t) {
		for (int i=0; i<gemButton.Count; i++) {
			if (gemButton[i] == t) {
				return i;
			}
		}
		// -1 means the hit was not one of this skill's row buttons, and MyUpdate then ignores drag
		// and release.
		return -1;
	}

	public void ResetGemPos() {
		// Effects are put back only in the pressed row. The index j counts within one attribute,
		// so an offset maps it into the saved position lists, which are flat across all attributes.
		if (_removeEffect) {
			int offset = 0, offset3 = 0;
			for (int i=0; i<tempEnemyAttributeList.Count; i++) {
				for (int j=0; j<tempEnemyAttributeList[i].effectGO.Count; j++) {
					if (tempEnemyAttributeList[i].effectGOPos[j]/6 == rowIndex)
						tempEnemyAttributeList[i].effectGO[j].transform.position = effectGOOriPos[offset+j];
				}
				for (int j=0; j<tempEnemyAttributeList[i].effectGOExtra3Line.Count; j++) {
					if (tempEnemyAttributeList[i].effectGOExtra3LinePos[j]/6 == rowIndex) {
						tempEnemyAttributeList[i].effectGOExtra3Line[j].transform.position = effectGOExtra3LineOriPos[offset3+j];
					}
				}
				offset += tempEnemyAttributeList[i].effectGO.Count;
				offset3 += tempEnemyAttributeList[i].effectGOExtra3Line.Count;
			}
		}
		// Only gems in the pressed row go back to the positions captured at mouse-down.
		for (int i=0; i<Puzzle.instance.puzzleGems.Length; i++) {
			if (i/6 == rowIndex) {
				Puzzle.instance.puzzleGems[i].myT.position = gemPos[i];
			}
		}
	}

	public void MyUpdate() {
		if (InputHandler.GetMouseButtonDown()) {
			// Cleared first so that a press missing every row leaves drag and release inactive.
			rowIndex = -1;
			RaycastHit hit; 
			Ray ray = DetectGUIButton.instance.camera.ScreenPointToRay(InputHandler.mousePosition);
			if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 768)) {
				mouseDownPos = DetectGUIButton.instance.camera.ScreenToWorldPoint(InputHandler.mousePosition);
				rowIndex = GetRowIndex(hit.transform);

				// Every gem's position is captured, though only the pressed row's entries are used
				// afterwards.
				gemPos = new Vector3[Puzzle.instance.puzzleGems.Length];
				for (int i=0; i<Puzzle.instance.puzzleGems.Length; i++) {
					gemPos[i] = Puzzle.instance.puzzleGems[i].myT.position;
				}

				if (_removeEffect) {
					effectGOOriPos.Clear();
					effectGOExtra3LineOriPos.Clear();
					for (int i=0; i<tempEnemyAttributeList.Count; i++) {
						for (int j=0; j<tempEnemyAttributeList[i].effectGO.Count; j++) {
							effectGOOriPos.Add(tempEnemyAttributeList[i].effectGO[j].transform.position);
						}
						for (int j=0; j<tempEnemyAttributeList[i].effectGOExtra3Line.Count; j++) {
							effectGOExtra3LineOriPos.Add(tempEnemyAttributeList[i].effectGOExtra3Line[j].transform.position);
						}
					}
				}
			}
		} else if (InputHandler.GetMouseButtonUp()) {
			if (rowIndex != -1) {
				mouseUpPos = DetectGUIButton.instance.camera.ScreenToWorldPoint(InputHandler.mousePosition);
				// The drag must pass 0.5 world units either way: dx 0.7 gives direction 0 (slide
				// right), dx -0.8 gives 1 (slide left), and dx -0.3 snaps back.
				if (mouseUpPos.x - mouseDownPos.x > detectMoveDistance || mouseUpPos.x - mouseDownPos.x < -detectMoveDistance) {
					StartMoveGem(mouseUpPos.x - mouseDownPos.x > detectMoveDistance ? 0 : 1);
				} else {
					ResetGemPos();
				}
			}
		} else if (InputHandler.GetMouseButton() && rowIndex != -1) {
			// The offset is measured from the press point each frame and added to the snapshot, so
			// a press at x 0.9 with the pointer now at 1.2 puts each row gem 0.3 right of its
			// start.
			float move = DetectGUIButton.instance.camera.ScreenToWorldPoint(InputHandler.mousePosition).x - mouseDownPos.x;
			for (int i=0; i<Puzzle.instance.puzzleGems.Length; i++) {
				if (i/6 == rowIndex) {
					Puzzle.instance.puzzleGems[i].myT.position = gemPos[i] + new Vector3(move,0,0);	
				}
			}
			if (_removeEffect) {
				int offset = 0, offset3 = 0;
				for (int i=0; i<tempEnemyAttributeList.Count; i++) {
					for (int j=0; j<tempEnemyAttributeList[i].effectGO.Count; j++) {
						if (tempEnemyAttributeList[i].effectGOPos[j]/6 == rowIndex)
							tempEnemyAttributeList[i].effectGO[j].transform.position = effectGOOriPos[offset+j] + new Vector3(move,0,0);
					}
					for (int j=0; j<tempEnemyAttributeList[i].effectGOExtra3Line.Count; j++) {
						if (tempEnemyAttributeList[i].effectGOExtra3LinePos[j]/6 == rowIndex) {
							tempEnemyAttributeList[i].effectGOExtra3Line[j].transform.position = effectGOExtra3LineOriPos[offset3+j] + new Vector3(move,0,0);
						}
					}
					offset += tempEnemyAttributeList[i].effectGO.Count;
					offset3 += tempEnemyAttributeList[i].effectGOExtra3Line.Count;
				}
			}
		}
	}

	protected void DestoryPuzzle2(int i)
	{
		// The gem is hidden and flagged instead of destroyed, and StartMoveGemDown later reuses
		// the same objects through gemList.
		Puzzle.protectedInstance.puzzleGems[i].myR.enabled = false;
		Puzzle.protectedInstance.puzzleGems[i].markedForRemoval = true;
		foreach (Transform trans in Puzzle.protectedInstance.puzzleGems[i].myGO.transform) {
			if(trans != null)
				trans.gameObject.SetActive(false);
		}
		if (Puzzle.protectedInstance.puzzleGems[i].HaveAppendIcon() || Puzzle.protectedInstance.puzzleGems[i].gemStatus.Count > 0) {
			Puzzle.protectedInstance.puzzleGems[i].DestroyAllAppendIcon();
			Puzzle.protectedInstance.puzzleGems[i].RemoveAllStatus();
		} 
	}

	public void DestroyGem() {
		for (int i=0; i<Puzzle.instance.puzzleGems.Length; i++) {
			if (i/6 == rowIndex) {
				DestoryPuzzle2(i);

				if (_removeEffect) {
					for (int j=0; j<tempEnemyAttributeList.Count; j++) {
						// Each removed gem index is passed to every collected attribute.
						tempEnemyAttributeList[j].RemoveEffect(new int[] {i}, null);
					}
				}
			}
		}

		// The refill runs as a coroutine hosted by ActiveSkillControl.instance.
		ActiveSkillControl.instance.StartCoroutine(StartMoveGemDown());
	}

	public void StartMoveGem(int dir) {
		// Input stays unhooked during the slide, and StartMoveGemDown hooks it again if more rows
		// remain.
		UpdateControl.myEvent -= MyUpdate;
		Vector3 move;
		switch (dir) {
		default:
		case 0:
			move = new Vector3(4,0,0);
			break;
		case 1:
			move = new Vector3(-4,0,0);
			break;
		}

		// The time scales with the distance still left, so speed matches a full 4-unit slide in
		// 0.5 s, e.g. a row already dragged 1 unit right takes (4 - 1) / 4 * 0.5 = 0.375 s.
		float moveTime;
		if (_removeEffect) {
			int offset = 0, offset3 = 0;
			for (int i=0; i<tempEnemyAttributeList.Count; i++) {
				for (int j=0; j<tempEnemyAttributeList[i].effectGO.Count; j++) {
					if (tempEnemyAttributeList[i].effectGOPos[j]/6 == rowIndex) {
						moveTime = ((effectGOOriPos[offset+j]+move).x - tempEnemyAttributeList[i].effectGO[j].transform.position.x) / move.x * moveGemTime;
						iTween.MoveTo(tempEnemyAttributeList[i].effectGO[j], iTween.Hash("position", effectGOOriPos[offset+j]+move, "time", moveTime, "easetype", "linear", "onupdate", new System.Action<object>((object newVal)=>{
					    }), "oncomplete", new System.Action<object>((object newVal)=>{
					    })));
					}
				}
				for (int j=0; j<tempEnemyAttributeList[i].effectGOExtra3Line.Count; j++) {
					if (tempEnemyAttributeList[i].effectGOExtra3LinePos[j]/6 == rowIndex) {
						moveTime = ((effectGOExtra3LineOriPos[offset3+j]+move).x - tempEnemyAttributeList[i].effectGOExtra3Line[j].transform.position.x) / move.x * moveGemTime;
						iTween.MoveTo(tempEnemyAttributeList[i].effectGOExtra3Line[j], iTween.Hash("position", effectGOExtra3LineOriPos[offset3+j]+move, "time", moveTime, "easetype", "linear", "onupdate", new System.Action<object>((object newVal)=>{
					    }), "oncomplete", new System.Action<object>((object newVal)=>{
					    })));
					}
				}
				offset += tempEnemyAttributeList[i].effectGO.Count;
				offset3 += tempEnemyAttributeList[i].effectGOExtra3Line.Count;
			}
		}
		for (int i=0; i<Puzzle.instance.puzzleGems.Length; i++) {
			if (i/6 == rowIndex) {
				moveTime = ((gemPos[i]+move).x - Puzzle.instance.puzzleGems[i].myT.position.x) / move.x * moveGemTime;
				// All row gems share one drag offset, so their tweens get the same time, and only
				// the column-5 gem's completion calls DestroyGem, once per swipe.
				if (i%6 == 5) {
					gemList.Add(Puzzle.instance.puzzleGems[i]);
					iTween.MoveTo(Puzzle.instance.puzzleGems[i].myGO, iTween.Hash("position", gemPos[i]+move, "time", moveTime, "easetype", "linear", "onupdate", new System.Action<object>((object newVal)=>{
				    }), "oncomplete", new System.Action<object>((object newVal)=>{
				    	DestroyGem();
				    })));
				} else {
					gemList.Add(Puzzle.instance.puzzleGems[i]);
					iTween.MoveTo(Puzzle.instance.puzzleGems[i].myGO, iTween.Hash("position", gemPos[i]+move, "time", moveTime, "easetype", "linear", "onupdate", new System.Action<object>((object newVal)=>{
				    }), "oncomplete", new System.Action<object>((object newVal)=>{
				    })));
				}
			}
		}
	}

	public override IEnumerator StartMoveGemDown()
	{
		//clear the input of misaction in previous
		yield return new WaitForSeconds(0);

		for(int i = 0; i < gemList.Count; i++)
		{
			// Random.Range with ints excludes the upper bound, so the new element is 1 to 6.
			gemList[i].element = Random.Range(1, 7);
			gemList[i].gemLv = 1;
			gemList[i].UpdateAppearance(8);
			gemList[i].myR.enabled = true;
			
			SetPuzzleGemChildrenActive(gemList[i]);
			Labyrinth.AmendDropGem(gemList[i]);
		}
		erasedRow++;
		// Emptied so that the next swipe collects only its own row.
		gemList.Clear();
		RestoreGameplay.SaveGame(false);

		MovePuzzleGem.checkDetectWhenFinish = false;
		Puzzle.MoveGemDown();

		SkillInstance.EndUseChangeElementSkillEvent(this, _caster);

		// With a limit of 2, for example, the first swipe re-hooks MyUpdate and the second ends
		// the skill through StopErase.
		if (erasedRow >= _numOfEraseRow) {
			StopErase();
		} else {
			UpdateControl.myEvent += MyUpdate;
		}
	}
}
