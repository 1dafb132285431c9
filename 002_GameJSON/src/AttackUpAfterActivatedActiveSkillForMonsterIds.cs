/*
 * Multiplies the attack power of listed monsters on the next player attack after a monster with a
 * listed id is about to use its active skill. BeforeUseActiveSkillFunc marks the activator's team
 * slot in _attackAdded and shows a face hint. PerformPlayerAttackFunc then consumes each marked
 * slot: it scales mAimPower by _attackRate only for listed ids, and clears the mark and the hint.
 * Save and Load carry the six flags across a restore, and Load shows the hints again for marked
 * listed monsters.
 */
using UnityEngine;

public class AttackUpAfterActivatedActiveSkillForMonsterIds : PassiveSkill2
{
	PlayerMonsterInstance _caster;
	int[] _monsterIds;
	float _attackRate;
	/// <summary>
	/// One flag per _team value, so _team must be 0 to 5 to fit the six slots.
	/// </summary>
	bool[] _attackAdded;

	public AttackUpAfterActivatedActiveSkillForMonsterIds(int[] monsterIds,
	                                     				  float attackRate)
	{
		_monsterIds = monsterIds;
		_attackRate = attackRate;
		_attackAdded = new bool[6];
	}

	public override void Activate (PlayerMonsterInstance caster)
	{
		_caster = caster;
		SkillInstance.beforeUseActiveSkillEvent += BeforeUseActiveSkillFunc;
		SkillInstance.afterSkillCancelEvent += AfterSkillCancelEvent;
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	void BeforeUseActiveSkillFunc (PlayerMonsterInstance activator)
	{
		if (activator != null
		    && Extensions.Contains(_monsterIds, activator.mData.id))
		{
			SkillInstance.DisplayPlayerFaceHint (activator, null);
			// The mark stays set until the next PerformPlayerAttackFunc consumes it, so the boost
			// covers one attack only.
			_attackAdded[activator._team] = true;
		}
	}

	void PerformPlayerAttackFunc ()
	{
		// The sound plays on every player attack while the skill is active, whether or not any
		// monster is boosted.
		AudioController.sfx.Play (Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
		{
			if (Labyrinth.LevelPlayerMonster[i] != null
			    && _attackAdded[Labyrinth.LevelPlayerMonster[i]._team])
			{
				if (Extensions.Contains(_monsterIds, Labyrinth.LevelPlayerMonster[i].mData.id))
				{
					// Example: mAimPower 2 with _attackRate 1.5 becomes 3.
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _attackRate;
					Labyrinth.LevelPlayerMonster[i].JumpDigital ();
				}
				// The mark is cleared once checked, even for an unlisted id, so a later monster in
				// the list with the same _team no longer passes the check.
				_attackAdded[Labyrinth.LevelPlayerMonster[i]._team] = false;
				SkillInstance.UnDisplayPlayerFaceHint (Labyrinth.LevelPlayerMonster[i]);
			}
		}
	}

    void EndWholeRoundFunc()
    {
        // The game is saved only on rounds where haveMoved is set, and the save includes this
        // skill's pending marks.
        if (Puzzle.protectedData.haveMoved)
        {
            RestoreGameplay.SaveGame();
        }
    }

	public override void DeActivate (PlayerMonsterInstance caster)
	{
		SkillInstance.beforeUseActiveSkillEvent -= BeforeUseActiveSkillFunc;
		SkillInstance.afterSkillCancelEvent -= AfterSkillCancelEvent;
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		// Dropping the array resets every pending boost, so a later Activate starts with all flags
		// false.
		_attackAdded = new bool[6];
	}

	/// <summary>
	/// Resubscribes after a cancel; any copy still attached is removed first so the handler is
	/// attached only once.
	/// </summary>
	void AfterSkillCancelEvent()
    {
        SkillInstance.beforeUseActiveSkillEvent -= BeforeUseActiveSkillFunc;
        SkillInstance.beforeUseActiveSkillEvent += BeforeUseActiveSkillFunc;
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // boolean element = 1 int
        for (int i = 0; i < _attackAdded.Length; ++i)
        {
            // Writes exactly six ints and advances the shared counter; Load reads the same count
            // in the same order.
            saveArray[saveArrayCounter++] = _attackAdded[i] ? 1 : 0;
        }
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        _attackAdded = new bool[6];
        for (int i = 0; i < _attackAdded.Length; ++i)
        {
            _attackAdded[i] = (saveArray[saveArrayCounter++] == 1) ? true : false;
        }
        // Face hint visibility is not part of the save, so it is rebuilt from the restored flags.
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
        {
            if (Labyrinth.LevelPlayerMonster[i] != null
                && _attackAdded[Labyrinth.LevelPlayerMonster[i]._team]
                && Extensions.Contains(_monsterIds, Labyrinth.LevelPlayerMonster[i].mData.id))
            {
                SkillInstance.DisplayPlayerFaceHint(Labyrinth.LevelPlayerMonster[i], null);
            }
        }
    }
}
