/// <summary>
/// An active skill that asks the player to pick an element present on the board, then erases gems
/// of that element with a wrapped EraseGemAndDamage. Activate marks each gem's element in a
/// seven-slot array, so element values must be 0–6, and it opens the select UI with
/// ActivateAfterSelect as callback only if some element is present. Values 1–6 set the erase type,
/// using the ErasableGems types when dropElementExceptSelectedVal is set; other values keep the
/// erase type already set. Then it runs the erase skill and each extra skill that passes
/// CheckCanUse, and saves the game. The constructor replaces null extras with an empty array.
/// </summary>
public class SelectAndErasePuzzleElementActiveSkill : SelectObjectActiveSkill
{
	#region field members
	private PlayerMonsterInstance _caster;
	private EraseGemAndDamage _eraseSkill;
	private bool dropElementExceptSelectedVal;

	#endregion


	#region constructor
	public SelectAndErasePuzzleElementActiveSkill(EraseGemAndDamage eraseSkill, ActiveSkill[] activeSkills = null, bool dropElementExceptSelectedVal = false)
	{
		if(activeSkills != null)
		{
			this._activeSkills                      = activeSkills;
		}
		else
		{
			this._activeSkills                      = new ActiveSkill[0];
		}

		this._eraseSkill                        = eraseSkill;
		this.dropElementExceptSelectedVal       = dropElementExceptSelectedVal;
	}
	#endregion


	#region member
	public override bool CheckCanUse()
	{
		return true;
	}


	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		_caster                 = playerMonster;

		OBDEZA.MIntArray allGemIndex = GetPuzzleGemIndex();

		// step1: get all elements on board
		OBDEZA.MIntParam elementVal = new OBDEZA.MIntParam(0);
		OBDEZA.MBoolArray elementsOnBoard = new OBDEZA.MBoolArray(7);

		for (int i = 0; i < allGemIndex.Length; i++)
		{
			elementVal = new OBDEZA.MIntParam(Puzzle.instance.puzzleGems[allGemIndex[i]].element);
			if (!elementsOnBoard[elementVal.Value])
			{
				elementsOnBoard[elementVal.Value] = true;
			}
		}

		foreach (bool tElementOnBoard in elementsOnBoard)
		{
			if (tElementOnBoard)
			{
				GamePlaySelectElement_UI.instance.Show(elementsOnBoard, ActivateAfterSelect);
				return;
			}
		}
	}


	public void ActivateAfterSelect(int val)
	{
		// get element type here
		if (dropElementExceptSelectedVal)
		{
			switch (val)
			{
				case 1:
					_eraseSkill._eraseType = EraseGemAndDamage.EraseType.ErasableGems_Elements45;
					break;
				case 2:
					_eraseSkill._eraseType = EraseGemAndDamage.EraseType.ErasableGems_Elements35;
					break;
				case 3:
					_eraseSkill._eraseType = EraseGemAndDamage.EraseType.ErasableGems_Elements34;
					break;
				case 4:
					_eraseSkill._eraseType = EraseGemAndDamage.EraseType.ErasableGems_Elements25;
					break;
				case 5:
					_eraseSkill._eraseType = EraseGemAndDamage.EraseType.ErasableGems_Elements24;
					break;
				case 6:
					_eraseSkill._eraseType = EraseGemAndDamage.EraseType.ErasableGems_Elements23;
					break;
				default:
					break;
			}
		}
		else
		{
			switch (val)
			{
				case 1:
					_eraseSkill._eraseType = EraseGemAndDamage.EraseType.NormalGems_FirePieces;
					break;
				case 2:
					_eraseSkill._eraseType = EraseGemAndDamage.EraseType.NormalGems_WaterPieces;
					break;
				case 3:
					_eraseSkill._eraseType = EraseGemAndDamage.EraseType.NormalGems_WindPieces;
					break;
				case 4:
					_eraseSkill._eraseType = EraseGemAndDamage.EraseType.NormalGems_EarthPieces;
					break;
				case 5:
					_eraseSkill._eraseType = EraseGemAndDamage.EraseType.NormalGems_LightPieces;
					break;
				case 6:
					_eraseSkill._eraseType = EraseGemAndDamage.EraseType.NormalGems_Darkpieces;
					break;
				default:
					break;
			}
		}

		if (_eraseSkill.CheckCanUse())
		{
			_eraseSkill.Activate(_caster);
		}

		if (_activeSkills != null)
		{
			foreach (var tActiveSkill in _activeSkills)
			{
				if (tActiveSkill.CheckCanUse())
				{
					tActiveSkill.Activate(_caster);
				}
			}
		}

		// save profile when status affected
		RestoreGameplay.SaveGame();
	}
	#endregion
}
