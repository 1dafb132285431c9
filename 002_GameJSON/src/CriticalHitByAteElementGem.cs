/// <summary>
/// Passive skill that, on each player attack, rolls once against a chance pooled over all active
/// copies. If the eaten-gem requirement or the skill condition holds, it multiplies the aim power
/// of eligible player monsters by _damagePercent. A copy subscribes the roll handler only when
/// AlreadyHaveThisGroupID(true) is false, and that copy is remembered in _subscribedCopy. Otherwise
/// the copy only adds its chance and sets helperFlash. Every copy clears its face hints at the end
/// of each whole round.
/// </summary>
public class CriticalHitByAteElementGem : PassiveSkill2
{
	/// <summary>
	/// Static, so every copy reads and changes the same pooled chance.
	/// </summary>
	private static OBDEZA.MFloatParam _e_totalChance = new OBDEZA.MFloatParam();
	OBDEZA.MFloatParam _e_chance = new OBDEZA.MFloatParam();
	OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();
	OBDEZA.MIntParam[] _element;
	
	private static float _totalChance
	{ 
		get{ return _e_totalChance.Value; }
		set{ _e_totalChance.Value = value; } 
	}
	float _chance
	{ 
		get{ return _e_chance.Value; }
		set{ _e_chance.Value = value; } 
	}
	float _damagePercent
	{ 
		get{ return _e_damagePercent.Value; }
		set{ _e_damagePercent.Value = value; } 
	}
	
	PlayerMonsterInstance _caster;
	
	readonly int[] _thisElementCanCritical;
	readonly SkillCondition _skillCondition;

	readonly bool _needLv2;

	/// <summary>
	/// Static and shared. When true, a hit and the round end also show and hide the face hint on
	/// the last monster in LevelPlayerMonster.
	/// </summary>
	static bool helperFlash = false;

	/// <summary>
	/// The copy whose roll handler is currently subscribed to the attack event.
	/// </summary>
	static CriticalHitByAteElementGem _subscribedCopy;

	public CriticalHitByAteElementGem(float chance, float damagePercent, int requiredElementEatenForCritical, int[] thisElementCanCritical = null, SkillCondition skillCondition = null, bool needLv2 = false)
	{
		groupId = GroupId.CriticalHitByAteElementGem;
		_chance = chance;
		_damagePercent = damagePercent;
		ArrayLib.ToMHMIntParamArray(new int[]{requiredElementEatenForCritical}, ref _element);
		_thisElementCanCritical = thisElementCanCritical;
		_skillCondition = skillCondition;
		_needLv2 = needLv2;
	}
	
	public CriticalHitByAteElementGem(float chance, float damagePercent, int[] requiredElementEatenForCritical, int[] thisElementCanCritical = null, SkillCondition skillCondition = null, bool needLv2 = false)
	{
		groupId = GroupId.CriticalHitByAteElementGem;
		_chance = chance;
		_damagePercent = damagePercent;
		ArrayLib.ToMHMIntParamArray(requiredElementEatenForCritical, ref _element);
		_thisElementCanCritical = thisElementCanCritical;
		_skillCondition = skillCondition;
		_needLv2 = needLv2;
	}

    public override void ReInit()
    {
        _totalChance = 0;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        // Each copy adds its chance here, including copies that do not subscribe the roll handler.
        _totalChance += _chance;
        _caster = caster;

        if (!AlreadyHaveThisGroupID(true))
        {
            SkillInstance.performPlayerAttackEvent += theFunction;
            _subscribedCopy = this;

            helperFlash = false;
        }
        else
        {
            helperFlash = true;
        }

        if (_skillCondition != null)
            _skillCondition.Activate(caster);

        // A single required element of 0 is replaced with the caster's own element.
        if (_element.Length == 1 && _element[0].Value == 0)
            _element[0].Value = _caster.mData.mElement;

        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        _totalChance -= _chance;

        if (!AlreadyHaveThisGroupID(false))
        {
            // A delegate only detaches when its target instance matches the one that was added.
            // Removing through _subscribedCopy covers the case where this copy did not subscribe.
            SkillInstance.performPlayerAttackEvent -= (_subscribedCopy ?? this).theFunction;
            _subscribedCopy = null;
        }
        else
        {
            helperFlash = false;
        }

        if (_skillCondition != null)
            _skillCondition.DeActivate();

        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    /// <summary>
    /// A null list allows every element.
    /// </summary>
    private bool ThisElementCanCritical(int element)
    {
        if (_thisElementCanCritical == null)
            return true;

        for (int i = 0; i < _thisElementCanCritical.Length; ++i)
        {
            if (_thisElementCanCritical[i] == element)
                return true;
        }
        return false;
    }

    	private void theFunction()
	{

		bool matchTargetRequirement = false;
        // Example: two copies at 0.15 each give a total of 0.3. The subscribed copy's element
        // list, condition and _damagePercent then decide the result.
        if (RandLib.Range(0f, 1f) < _totalChance)
		{
			if (_skillCondition == null)
			{
				if (_element.Length > 0)
				{
					int countTargetMatch=0;

					for(int i=0; i<_element.Length; i++)
					{
						if (_needLv2)
						{
							if( Puzzle.haveActualErasedLv2EachRound[_element[i].Value])
								countTargetMatch++;
						}
						else
						{
							if(Puzzle.haveActualErasedEachRound[_element[i].Value])
							   countTargetMatch++;
						}
					}

					// Every listed element must have been erased this round, counting only level-2
					// erases when _needLv2 is set. An empty list leaves the requirement false.
					matchTargetRequirement = (countTargetMatch == _element.Length) ? true : false;
				}
			}
			else
			{
				matchTargetRequirement = _skillCondition.IsValid();
			}
			
			if (matchTargetRequirement)
			{
                SkillInstance.DisplayPlayerFaceHint(_caster);

                if (helperFlash)
                    SkillInstance.DisplayPlayerFaceHint(Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count - 1]);

				// The flag is reused to mean at least one monster was boosted. Sound and
				// UsePassiveSkill then need a monster with aim power above 0.1 and an allowed
				// element.
				matchTargetRequirement = false;
				for (int z = 0 ; z < Labyrinth.LevelPlayerMonster.Count ; ++z)
				{
					if (Labyrinth.LevelPlayerMonster[z].mData.mAimPower>0.1f &&
						ThisElementCanCritical(Labyrinth.LevelPlayerMonster[z].mData.mElement))
					{
						Labyrinth.LevelPlayerMonster[z].mData.mAimPower *= _damagePercent;
						
						Labyrinth.LevelPlayerMonster[z].JumpDigital();
						matchTargetRequirement = true;
					}
				}
			}
		}

		if (matchTargetRequirement == true)
		{
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage),true);
			
			Labyrinth.delayPlayerAttack = true;
			_caster.UsePassiveSkill();
		}
	}


	private System.Collections.IEnumerator EnterBattleZoneFunc()
	{
		yield return CoroutineControl.wait0;
	}

    private void EndWholeRoundFunc()
    {
        SkillInstance.UnDisplayPlayerFaceHint(_caster);

        if (helperFlash)
            SkillInstance.UnDisplayPlayerFaceHint(Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count - 1]);
    }

    private void GetAlterPlayerHPFunc(float magnitude)
    {

    }
}
