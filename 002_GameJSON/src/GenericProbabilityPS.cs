/// <summary>
/// Rolls a chance and, on success, activates condition-paired outcomes for the caster, then
/// deactivates them at the end of a later moved round. Activate may add the helper's chance to its
/// own when leader and helper both carry a stackable GenericProbabilityPS with the same id. It then
/// rolls once and hooks beforeEndWholeRoundEvent so that each moved round rolls again. A successful
/// roll subscribes BeforeEndWholeRound_DeActive to beforeEndWholeRoundEvent_0, which unhooks one
/// subscription and deactivates every outcome.
/// </summary>
public class GenericProbabilityPS : PassiveSkill2
{
	/// <summary>
	/// Conditions and outcomes are paired by index and must have equal lengths, or both activation
	/// and deactivation skip them all; probability is a fraction, such as 0.3 for 30%.
	/// </summary>
	public GenericProbabilityPS(SkillCondition[] skillCondition, SkillOutcome[] skillOutcomes, float probability, bool canAdd = true, int id = 0)
	{
        // 参数
        _skillCondition = skillCondition;
        _skillOutcomes = skillOutcomes;

        _probability = probability;
        _canAdd = canAdd;
        _id = id;
	}

    //技能条件
    private SkillCondition[] _skillCondition;
    private SkillOutcome[] _skillOutcomes;
    //技能条件达成时触发几率
    private float _probability;
    private bool _canAdd;
    private int _id;
    
    //记录施法者 在触发时会用到这个
    private PlayerMonsterInstance _caster;

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;

        //判定是否叠加几率
        GenericProbabilityPS allyLeaderSkill = null;
        GenericProbabilityPS allyHelperSkill = null;
        if (Labyrinth.leaderPassiveSkill is MultiPassiveSkill)
        {
            MultiPassiveSkill multiSkill = (MultiPassiveSkill)Labyrinth.leaderPassiveSkill;
            for (int i = 0; i < multiSkill._passiveSkillArray.Length; i++)
            {
                if (multiSkill._passiveSkillArray[i] is GenericProbabilityPS)
                {
                    allyLeaderSkill = (GenericProbabilityPS)multiSkill._passiveSkillArray[i];
                    break;
                }
            }
        }
        else if (Labyrinth.leaderPassiveSkill is GenericProbabilityPS)
        {
            allyLeaderSkill = (GenericProbabilityPS)Labyrinth.leaderPassiveSkill;
        }
        if (Labyrinth.helperPassiveSkill is MultiPassiveSkill)
        {
            MultiPassiveSkill multiSkill = (MultiPassiveSkill)Labyrinth.helperPassiveSkill;
            for (int i = 0; i < multiSkill._passiveSkillArray.Length; i++)
            {
                if (multiSkill._passiveSkillArray[i] is GenericProbabilityPS)
                {
                    allyHelperSkill = (GenericProbabilityPS)multiSkill._passiveSkillArray[i];
                    break;
                }
            }
        }
        else if (Labyrinth.helperPassiveSkill is GenericProbabilityPS)
        {
            allyHelperSkill = (GenericProbabilityPS)Labyrinth.helperPassiveSkill;
        }
        // With both slots stacking the same id, the copy on team 5 returns before rolling or
        // hooking any event. The copy on team 0 adds the helper's chance, for example 0.3 + 0.3 =
        // 0.6.
        if (allyHelperSkill != null && allyLeaderSkill != null && allyHelperSkill.GetId() == allyLeaderSkill.GetId() && allyHelperSkill.CanAdd() && allyLeaderSkill.CanAdd())
        {
            if (caster._team == 5)
            {
                return;
            }
            if (caster._team == 0)
            {
                _probability += allyHelperSkill.GetProbability();
            }
        }

        ActualActive();

        SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRound_Active;
    }

    //翻面前，判定是否触发
    void BeforeEndWholeRound_Active()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            ActualActive();
        }
    }

    void BeforeEndWholeRound_DeActive()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            ActualDeactive();
        }
    }

    void ActualActive()
    {
        //没有达成 直接返回
        if (UnityEngine.Random.Range(0, 100) > (int)(_probability * 100f))
        {
            return;
        }
        //达成了 判定技能发动条件是否成立
        if (_skillCondition != null && _skillCondition.Length != _skillOutcomes.Length)
        {
            return;
        }

        //正式发动
        if (_skillOutcomes != null)
        {
            for (int i = 0; i < _skillOutcomes.Length; i++)
            {
                if (_skillCondition != null && _skillCondition[i] != null)
                {
                    _skillOutcomes[i].Activate(_skillCondition[i], _caster, false);
                }
            }
        }

        // Each success adds one subscription, and ActualDeactive removes one.
        SkillInstance.beforeEndWholeRoundEvent_0 += BeforeEndWholeRound_DeActive;
    }

    void ActualDeactive()
    {
        SkillInstance.beforeEndWholeRoundEvent_0 -= BeforeEndWholeRound_DeActive;
        if (_skillCondition != null && _skillCondition.Length != _skillOutcomes.Length)
        {
            return;
        }

        //结算
        if (_skillOutcomes != null)
        {
            for (int i = 0; i < _skillOutcomes.Length; i++)
            {
                _skillOutcomes[i].DeActivate();
            }
        }
    }

    /// <summary>
    /// Unhooks the per-round roll and deactivates every outcome, whether or not the last roll
    /// succeeded.
    /// </summary>
    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRound_Active;
        //结算效果
        if (_skillCondition != null && _skillCondition.Length != _skillOutcomes.Length)
        {
            return;
        }

        if (_skillOutcomes != null)
        {
            for (int i = 0; i < _skillOutcomes.Length; i++)
            {
                _skillOutcomes[i].DeActivate();
            }
        }
    }

    public int GetId()
    {
        return _id;
    }

    public bool CanAdd()
    {
        return _canAdd;
    }

    public float GetProbability()
    {
        return _probability;
    }
}
