/// <summary>
/// Passive skill that, in rounds where _matchToElement gems were erased, multiplies the aim power
/// of player monsters of that element by _mixPercent and sets GemAttack. While GemAttack is set,
/// damage of that element against an enemy whose element is
/// Element.GetWorseElement(_matchToElement) is rescaled after defence. The flag is cleared at each
/// whole round end, so the rescale only applies in a round where the boost fired.
/// </summary>
public class BetterElementAttackUPPS : PassiveSkill2
{
	OBDEZA.MIntParam _e_matchToElement = new OBDEZA.MIntParam();
	OBDEZA.MFloatParam _e_mixPercent = new OBDEZA.MFloatParam();
	
	int _matchToElement
	{ 
		get{ return _e_matchToElement.Value; }
		set{ _e_matchToElement.Value = value; } 
	}
	float _mixPercent
	{ 
		get{ return _e_mixPercent.Value; }
		set{ _e_mixPercent.Value = value; } 
	}
	
	PlayerMonsterInstance _caster;
	
	/// <summary>
	/// Set by PerformPlayerAttackFunc only when at least one monster was boosted, and cleared by
	/// reset.
	/// </summary>
	bool GemAttack;
	
	
	public BetterElementAttackUPPS(int matchToElement, float mixPercent, float maxPercent)
	{
		_matchToElement = matchToElement;
		_mixPercent = mixPercent;
	}

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += CheckElement;
        SkillInstance.endWholeRoundEvent += reset;
        _caster = caster;
    }
	
    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= CheckElement;
        SkillInstance.endWholeRoundEvent -= reset;
    }
    private void PerformPlayerAttackFunc()
    {
        if (Puzzle.haveErasedEachRound[_matchToElement])
        {
            bool hadPlayerAttacked = false;
            for (int z = 0; z < Labyrinth.LevelPlayerMonster.Count; ++z)
            {
                if (Labyrinth.LevelPlayerMonster[z].mData.mElement == _matchToElement)
                {
                    // Example: aim power 2 with _mixPercent 1.5 becomes 3.
                    Labyrinth.LevelPlayerMonster[z].mData.mAimPower = Labyrinth.LevelPlayerMonster[z].mData.mAimPower * _mixPercent;
                    Labyrinth.LevelPlayerMonster[z].JumpDigital();
                    hadPlayerAttacked = true;
                }
            }
            if (hadPlayerAttacked == true)
            {
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true);

                Labyrinth.delayPlayerAttack = true;
                _caster.UsePassiveSkill();
                GemAttack = true;
            }
        }
    }
    private void CheckElement(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element,
        EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        if (element == _matchToElement && enemyInstance.mData.mElement == Element.GetWorseElement(_matchToElement) && GemAttack)
        {
            // Dividing by 1.5 and multiplying by 2 is a net factor of 4/3, so damage 300 becomes
            // 400.
            damage = damage / 1.5f * 2f;
        }
    }

	private void reset()
	{
		GemAttack = false;
	}
}
