/*
 * Lets the player pick rows and then columns of the 30-cell board, erases the gems in them and
 * refills those cells. Activate resets the remaining counts, runs any pre-selection outcomes and
 * calls ActivateSelection. That shows the row picker while rows remain, then the column picker.
 * Each picker callback adds the chosen line's gems to finalPuzzleGemsIndex, marks them with a
 * highlight and reopens a picker until both counts reach zero. ActualErase then clears the
 * highlights, plays a break effect per gem and starts StartMoveGemDown. After 0.5 seconds that
 * refills the cells, undoes the pre-selection outcomes, saves and calls Puzzle.MoveGemDown.
 */
using UnityEngine;
using System.Collections.Generic;
using OBDEZA;

public class ChooseMultipleRowAndColToEraseGem : SelectObjectActiveSkill
{
	private int _colNum;
	private int _colRemaining;
	private int _rowNum;
	private int _rowRemaining;
	private int[] _selectedCol;
	private int[] _selectedRow;
	private int[] _overrideDropElement;
	private int[] _overrideDropRace;
	private int[] _overrideDropLv;
	private bool[] rowDetect;
	private bool[] colDetect;

	private PlayerMonsterInstance _caster;
	private bool _checkGetCanOnlyHaveThisElementWithFloorChecking = false;
	
	List<int> finalPuzzleGemsIndex;
	List<int> _toEraseGem;

    protected GameObject[] puzzleEffect;
	public ActiveSkill _afterActiveSkill;

	SkillOutcome[] _skillOutcomeBeforeSelection;

	private GameObject effectPrefab;
	private List<GameObject> effectList;

	public ChooseMultipleRowAndColToEraseGem(int colNum, int rowNum, int[] overrideDropElement = null, int[] overrideDropRace = null, int[] overrideDropLv = null, ActiveSkill afterActiveSkill = null,SkillOutcome[] skillOutcomeBeforeSelection = null, bool checkGetCanOnlyHaveThisElementWithFloorChecking = false)
	{
		this._colNum = colNum;
		this._rowNum = rowNum;
		this._overrideDropElement = overrideDropElement;
		this._overrideDropRace = overrideDropRace;
		this._overrideDropLv = overrideDropLv;
		this._afterActiveSkill = afterActiveSkill;
		this._skillOutcomeBeforeSelection = skillOutcomeBeforeSelection;
		this._checkGetCanOnlyHaveThisElementWithFloorChecking = checkGetCanOnlyHaveThisElementWithFloorChecking;
	}

	public override bool CheckCanUse()
	{
		return _CheckCanUse((PuzzleGem g)=>{
			return g.cannotBeErased.isFalse;
		});
	}	

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		// Buttons stay disabled during setup; ActivateSelection turns them back on once a picker
		// is shown.
		GUILibObject.DisableGUIButton();
		
		_colRemaining = _colNum;
		_rowRemaining = _rowNum;
		_caster = playerMonster;
		MIntArray puzzleGemsIndex__;
		puzzleGemsIndex__ = GetPuzzleGemIndex();

		finalPuzzleGemsIndex = new List<int>();
		if(_skillOutcomeBeforeSelection != null)
		{
			for(int i = 0; i < _skillOutcomeBeforeSelection.Length; i++)
			{
				// Pre-selection outcomes get a null condition here and are deactivated only after
				// the refill in StartMoveGemDown.
				_skillOutcomeBeforeSelection[i].Activate(null, playerMonster, false);
			}
		}

        // All entries start true; rowDetect (7 entries) goes to the column picker and colDetect
        // (Puzzle.vertLineCount + 1 entries) goes to the row picker.
        rowDetect = new bool[7];
        for (int i = 1; i <= rowDetect.Length; i++)
        {
            rowDetect[i - 1] = true;   
        }

        colDetect = new bool[Puzzle.vertLineCount + 1];
        for (int i = 1; i <= colDetect.Length; i++)
        {
            colDetect[i - 1] = true;
        }
        
        effectPrefab = Resources.Load("GemElementTransform/SelectGemEffect") as GameObject;
        effectList = new List<GameObject>();

		ActivateSelection();
	}
	/// <summary>
	/// Rows are always asked for before columns. If both counts are zero, no picker opens and
	/// nothing is erased.
	/// </summary>
	public void ActivateSelection()
	{
		if (_rowRemaining > 0)
		{
			GamePlaySelectRow_UI.instance.ShowRows(colDetect, ActivateAfterSelectRow);
		}
		else if (_colRemaining > 0)
		{
			GamePlaySelectColumn_UI.instance.Show(rowDetect, new VoidDelegateInt(ActivateAfterSelectCol) );
		}
		GUILibObject.EnableGUIButton();
	}

	public void ActivateAfterSelectRow(int val)
	{
        _rowRemaining--;

		GamePlaySelectRow_UI.instance.Disable();
		
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement));
		
		MIntArray puzzleGemsIndex = this.GetPuzzleGemIndex();
		for (int i = 0; i < puzzleGemsIndex.Length; i++)
		{
			// val is 1-based and index / 6 gives the row, so val 2 takes cells 6 to 11. Cells
			// already chosen are not added or highlighted twice.
			if (puzzleGemsIndex[i] / 6 == val - 1 && !finalPuzzleGemsIndex.Contains(puzzleGemsIndex[i]))
			{
				finalPuzzleGemsIndex.Add(puzzleGemsIndex[i]);				
				GameObject highlightEffect = GameObject.Instantiate(effectPrefab, PuzzleGem.positions[puzzleGemsIndex[i]] + new Vector3(0, 0, -5), Quaternion.identity) as GameObject;
				effectList.Add(highlightEffect);
			}
		}
		
		MIntArray availableGems = this.GetPuzzleGemIndex();

		// Once no rows remain, the column picker opens; if no columns were requested either, the
		// erase runs at once.
		if (_rowRemaining > 0)
		{
			GamePlaySelectRow_UI.instance.ShowRows(colDetect, ActivateAfterSelectRow);
		}
		else if (_colRemaining > 0)
		{
			 GamePlaySelectColumn_UI.instance.Show(rowDetect, new VoidDelegateInt(ActivateAfterSelectCol));
		}
		else
		{
			ActualErase();
			RestoreGameplay.SaveGame();			
		}
	}
	
	public void ActivateAfterSelectCol(int val)
	{
		_colRemaining--;
		GamePlaySelectColumn_UI.instance.Disable();
		
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement));

		MIntArray puzzleGemsIndex = this.GetPuzzleGemIndex();
		for (int i = 0; i < puzzleGemsIndex.Length; i++)
		{
			// index % 6 gives the column, so val 3 takes cells 2, 8, 14, 20 and 26.
			if (puzzleGemsIndex[i] % 6 == val - 1 && !finalPuzzleGemsIndex.Contains(puzzleGemsIndex[i]))
			{
				finalPuzzleGemsIndex.Add(puzzleGemsIndex[i]);

				GameObject highlightEffect = GameObject.Instantiate(effectPrefab, PuzzleGem.positions[puzzleGemsIndex[i]] + new Vector3(0, 0, -5), Quaternion.identity) as GameObject;
				effectList.Add(highlightEffect);
			}
		}
		
		// Columns are only asked for after all rows, so only the column count needs checking here.
		if (_colRemaining > 0)
		{
			GamePlaySelectColumn_UI.instance.Show(rowDetect, new VoidDelegateInt(ActivateAfterSelectCol));
		}
		else
		{
			ActualErase();
			RestoreGameplay.SaveGame();
        }
    }

    protected void LoadEffect()
    {
        // Break effects are indexed by gem element 1 to 6; slot 0 is left empty.
        puzzleEffect = new GameObject[7];
        puzzleEffect[1] = Resources.Load("WaterBreakSkillEffect") as GameObject;
        puzzleEffect[2] = Resources.Load("FireBreakSkillEffect") as GameObject;
        puzzleEffect[3] = Resources.Load("EarthBreakSkillEffect") as GameObject;
        puzzleEffect[4] = Resources.Load("LightBreakSkillEffect") as GameObject;
        puzzleEffect[5] = Resources.Load("DarkBreakSkillEffect") as GameObject;
        puzzleEffect[6] = Resources.Load("LifeBreakSkillEffect") as GameObject;
    }
	
	public void ActualErase()
	{
		GUILibObject.DisableGUIButton();

		foreach (GameObject effect in effectList)
		{
			GameObject.Destroy(effect);
		}
		effectList.Clear();

        LoadEffect();        

        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);

		List<int> MoveData = finalPuzzleGemsIndex;
		List<int> finalPuzzleGemsIndexTemp = new List<int>();

		// Erase protection is checked again at erase time, and only gems without cannotBeErased
		// are kept. finalPuzzleGemsIndex is rebuilt from them because StartMoveGemDown later
		// refills exactly those cells.
		foreach (int i in MoveData)
		{
			if(Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.isFalse)
			{
				finalPuzzleGemsIndexTemp.Add(i);
			}
		}

		finalPuzzleGemsIndex.Clear();
		finalPuzzleGemsIndex = new List<int>();
		foreach(int i in finalPuzzleGemsIndexTemp)
		{
			finalPuzzleGemsIndex.Add(i);
		}

		for (int i = 0; i < finalPuzzleGemsIndexTemp.Count; i++)
		{
			// For each gem, DestoryPuzzle is scheduled to hide it after 0.2 seconds. A break
			// effect for its element is spawned in front of it and destroyed after 0.5 seconds.
			Puzzle.protectedInstance.puzzleGems[finalPuzzleGemsIndexTemp[i]].SetActive(false);
			CoroutineControl.instance.StartCoroutine(DestoryPuzzle(finalPuzzleGemsIndexTemp[i]));

			GameObject.Destroy(GameObject.Instantiate(puzzleEffect[Puzzle.protectedInstance.puzzleGems[finalPuzzleGemsIndexTemp[i]].element],
				    Puzzle.protectedInstance.puzzleGems[finalPuzzleGemsIndexTemp[i]].myT.position + new Vector3(0, 0, -1), Quaternion.identity),
                    0.5f);
			Puzzle.protectedInstance.puzzleGems[finalPuzzleGemsIndexTemp[i]].SetActive(true);
		}

		// With at least one gem erased, the refill coroutine runs and buttons come back through
		// EnableGUIButtonWithCheck; with none, buttons are re-enabled immediately.
		if(finalPuzzleGemsIndexTemp.Count > 0)
		{
			ActiveSkillControl.instance.StartCoroutine(StartMoveGemDown());

			CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck(1));
		}
		else
		{
			GUILibObject.EnableGUIButton();
		}

		// The follow-up skill is activated straight away, without waiting for the refill
		// coroutine.
		if(_afterActiveSkill != null)
		{
			_afterActiveSkill.Activate(_caster);
		}
    }

    protected System.Collections.IEnumerator DestoryPuzzle(int i)
    {
        // Hides the gem's renderer and children and marks it for removal. It also clears the gem's
        // append icons and statuses when it has any.
        yield return new WaitForSeconds(0.2f);
        Puzzle.protectedInstance.puzzleGems[i].myR.enabled = false;
        Puzzle.protectedInstance.puzzleGems[i].markedForRemoval = true;

		foreach (Transform childUnit in Puzzle.protectedInstance.puzzleGems[i].myGO.transform)
		{
			if (childUnit != null)
			{
				childUnit.gameObject.SetActive(false);
			}
		}
		
		if (Puzzle.protectedInstance.puzzleGems[i].HaveAppendIcon())
		{
			Puzzle.protectedInstance.puzzleGems[i].DestroyAllAppendIcon();
			Puzzle.protectedInstance.puzzleGems[i].RemoveAllStatus();
		}
	}	
	
	public System.Collections.IEnumerator StartMoveGemDown()
	{
		yield return new WaitForSeconds(0.5f);
		int droppedCount = 0;

		// These defaults apply when no override is given: elements 1 to 6, all at level 1, race 0.
		// Each override array replaces its default as a whole.
		int[] _tempOverrideDropElement = new int[]{1,2,3,4,5,6};
		int[] _tempOverrideDropLv = new int[]{1,1,1,1,1,1};
		int[] _tempOverrideDropRace = new int[6];

		if(_overrideDropElement != null)
		{
			_tempOverrideDropElement = _overrideDropElement;
		}

		if(_overrideDropLv != null)
		{
			_tempOverrideDropLv = _overrideDropLv;
		}
		
		if(_overrideDropRace != null)
		{
			_tempOverrideDropRace = _overrideDropRace;
		}

		for (int i = 0; i < 30; i++)
		{
			// Each erased cell gets a new random element from the drop tables, has its renderer
			// shown again and is passed to Labyrinth.AmendDropGem.
			if (finalPuzzleGemsIndex.Contains(i))
			{
                droppedCount++;
                Puzzle.protectedInstance.puzzleGems[i].changeRandomElement(8, -1, -1, _tempOverrideDropElement, _tempOverrideDropLv,_checkGetCanOnlyHaveThisElementWithFloorChecking, _tempOverrideDropRace);
                Puzzle.protectedInstance.puzzleGems[i].myR.enabled = true;
				Labyrinth.AmendDropGem(Puzzle.protectedInstance.puzzleGems[i]);
			}
		}

		if(_skillOutcomeBeforeSelection != null)
		{
			for(int i = 0; i < _skillOutcomeBeforeSelection.Length; i++)
			{
				_skillOutcomeBeforeSelection[i].DeActivate();
			}
		}

		// State is saved with the refilled gems, and checkDetectWhenFinish is cleared before
		// Puzzle.MoveGemDown is called.
		RestoreGameplay.SaveGame();


		MovePuzzleGem.checkDetectWhenFinish = false;

		Puzzle.MoveGemDown();
    }

    public System.Collections.IEnumerator UnBlockPuzzle()
    {
        yield return new WaitForSeconds(0.8f);
        GUILibObject.EnableGUIButton();
    }
}
