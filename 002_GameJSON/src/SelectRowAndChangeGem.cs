/*
 * Implements an active skill that lets the player pick one gem row and converts that row's gems to
 * a target element, optionally upgrading them to level 2. Activate passes row flags to
 * GamePlaySelectRow_UI with ActivateAfterSelect as the callback. The conversion, the chained
 * skills and the save all happen when that callback fires.
 */
using OBDEZA;

public class SelectRowAndChangeGem : SelectObjectActiveSkill
{
	private int[] _fromElement;
	private MIntArray _specifiedRows;
	// The specified row index. Size of array specifies how many columns to be selected
	private PlayerMonsterInstance _caster;

	//Optional parameters
	private OBDEZA.MIntParam _e_toElement = new OBDEZA.MIntParam(0);
	private OBDEZA.MBoolParam _e_changeToLv2 = new MBoolParam (false);

	public SelectRowAndChangeGem(int[] fromElement, int toElement, bool changeToLv2 = false, ActiveSkill[] activeSkills = null, int[] specifiedRows = null)
	{
		_fromElement = fromElement;
		_toElement = toElement;
		_changeToLv2 = changeToLv2;
		_activeSkills = activeSkills;

		if (specifiedRows != null)
		{
			_specifiedRows = new OBDEZA.MIntArray(specifiedRows);
		}
		else
			_specifiedRows = null;
	}

	int _toElement
	{
		get
		{
			return _e_toElement.Value;
		}
		set
		{
			_e_toElement.Value = value;
		}
	}
	bool _changeToLv2
	{
		get
		{
			return _e_changeToLv2.Value;
		}
		set
		{
			_e_changeToLv2.Value = value;
		}
	}

	public override bool CheckCanUse()
	{
		if (_activeSkills != null)
		{
			foreach (ActiveSkill i in _activeSkills)
			{
				if (i.CheckCanUse())
					return true;
			}
		}

		// The gem test fails only when upgrading is on and the gem already has the target element
		// at a level other than 1. For example, with target 3 and upgrading on, element 3 at level
		// 2 fails.
		return _CheckCanUse
		(
			(gem) =>
			{
				if ((_toElement != gem.element) || !_changeToLv2 || (_changeToLv2 && gem.gemLv == 1))
					return true;
				else
					return false;
			}
		);
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		_caster = playerMonster;

		MIntArray _posArr = GetPuzzleGemIndex();

        bool[] _rows = new bool[Puzzle.vertLineCount + 1];

		// Only listed indexes are flagged, so specified rows {0, 2} flag just 0 and 2.
		if (_specifiedRows != null && _specifiedRows.Length > 0)
		{
			for (int i = 1; i <= _rows.Length; i++)
			{
				if (_specifiedRows.IndexOf(i - 1) != -1)
				{
					_rows[i-1] = true;
				}
				else
				{
					_rows[i-1] = false;
				}
			}
		}
		else
		{
			for (int i = 1; i <= _rows.Length; i++)
			{
				_rows[i-1] = true;
			}
		}

		//For normal usage
		foreach(bool boolRow in _rows)
		{
			if (boolRow)
			{
				GamePlaySelectRow_UI.instance.ShowRows(_rows, ActivateAfterSelect);
				return;
			}
		}
		//For slotMachineDisplay

		if (_activeSkills != null)
		{
			foreach (ActiveSkill i in _activeSkills)
			{
				if (i.CheckCanUse())
				{
					i.Activate(_caster);
				}
			}
		}
	}

	public void ActivateAfterSelect(int val)
	{
		GamePlaySelectRow_UI.instance.Disable();
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true, false);

		MIntArray _posArr = GetPuzzleGemIndex();

		MIntArray _selectedPos = new MIntArray(_posArr.Length);
		int _indexCount = 0;
		for (int i = 0; i < _posArr.Length; i++)
		{
			// val is one-based and positions run six per row, so val 2 keeps positions 6 to 11;
			// _indexCount marks how many entries are valid.
			if (_posArr[i] / 6 == val - 1)
				_selectedPos[_indexCount++] = _posArr[i];
			else
				continue;
		}


		Puzzle.SkillChangeElement(_selectedPos, _e_toElement, _e_changeToLv2, _indexCount);

		if (_activeSkills != null)
		{
			foreach (ActiveSkill i in _activeSkills)
			{
				if (i.CheckCanUse())
				{
					i.Activate(_caster);
				}
			}
		}
		RestoreGameplay.SaveGame(false);
	}

}
