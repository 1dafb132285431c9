/// <summary>
/// Applies a set of SkillOutcome objects, either once per valid player monster, passing that
/// monster, or once with the optional SkillCondition. Type 1 waits for
/// activateSkillAfterEnemyAppearEvent before applying; any other type applies at once. Save and
/// Load walk the outcomes in the same order and count, so each outcome reads back the ints it
/// wrote. Skill ids 102 to 105 also hook the combo and round-end events to show and hide a face
/// hint.
/// </summary>
public class GenericPartySkill_V4 : PartySkill
{
    SkillOutcome[] _skillOutcome;
    PlayerMonsterInstance[] players;
    readonly SkillCondition _skillCondition;
    OBDEZA.MIntParam _e_type = new OBDEZA.MIntParam();
    /// <summary>
    /// Defaults to true, but the condition constructor defaults to false.
    /// </summary>
    bool _isApplyToValidMonsterOnly = true;

    /// <summary>
    /// Array form, applied per valid monster by default; the form below wraps a single outcome with
    /// a condition.
    /// </summary>
    public GenericPartySkill_V4(SkillOutcome[] skillOutcome, bool isApplyToValidMonsterOnly = true, int type = 0)
    {
        _skillOutcome = skillOutcome;
        _isApplyToValidMonsterOnly = isApplyToValidMonsterOnly;
        _type = type;
    }

    public GenericPartySkill_V4(SkillCondition skillCondition, SkillOutcome skillOutcome, bool isApplyToValidMonsterOnly = false, int type = 0)
    {
        _skillCondition = skillCondition;
        _skillOutcome = new SkillOutcome[1];
        _skillOutcome[0] = skillOutcome;
        _isApplyToValidMonsterOnly = isApplyToValidMonsterOnly;
        _type = type;
    }

    int _type
    {
        get
        {
            return _e_type;
        }

        set
        {
            _e_type.Value = value;
        }
    }

    protected override void _Activate()
    {
        switch (_type)
        {
            case 1:
                SkillInstance.activateSkillAfterEnemyAppearEvent += activateSkillAfterEnemyAppearFunc;
                break;
            default:
                ActualActivate();
                break;
        }
        // Runs for every type, so the hint handlers are hooked even while a type-1 skill is still
        // waiting for an enemy.
        _SecondActivate();
    }

    public override void DeActivate()
    {
        // Refreshes players from _cardIDs and calls DeActivate on every outcome once per monster,
        // so 3 monsters and 2 outcomes give 6 calls.
        if (_isApplyToValidMonsterOnly)
        {
            players = GetValidPlayerMonster(_cardIDs);
            for (int i = 0; i < players.Length; ++i)
            {
                for (int j = 0; j < _skillOutcome.Length; ++j)
                {
                    _skillOutcome[j].DeActivate();
                }
            }
        }
        else
        {
            for (int j = 0; j < _skillOutcome.Length; ++j)
            {
                _skillOutcome[j].DeActivate();
            }
        }
    }

    protected override int[] _Save()
    {
        int index = 0;
        // Outcomes write into a 100-int buffer through the shared index, and only the first index
        // values are returned.
        int[] saveArray = new int[100];
        if (_isApplyToValidMonsterOnly)
        {
            // Uses players from the last activation; while it is still null, the per-monster
            // branch saves nothing.
            for (int k = 0; players != null && k < players.Length; ++k)
            {
                for (int j = 0; j < _skillOutcome.Length; ++j)
                {
                    _skillOutcome[j].Save(saveArray, ref index);
                }
            }
        }
        else
        {
            for (int j = 0; j < _skillOutcome.Length; ++j)
            {
                _skillOutcome[j].Save(saveArray, ref index);
            }
        }
        return ArrayLib.Extract(saveArray, 0, index);
    }

    protected override void _Load(int[] saveArray)
    {
        // Null or empty input means nothing was saved, so the outcomes keep their current state.
        if (saveArray == null || saveArray.Length == 0)
        {
            return;
        }

        int index = 0;
        if (_isApplyToValidMonsterOnly)
        {
            // Mirrors the Save loop, so it needs players already set and holding as many monsters
            // as at save time.
            for (int k = 0; k < players.Length; ++k)
            {
                for (int j = 0; j < _skillOutcome.Length; ++j)
                {
                    _skillOutcome[j].Load(saveArray, ref index);
                }
            }
        }
        else
        {
            for (int j = 0; j < _skillOutcome.Length; ++j)
            {
                _skillOutcome[j].Load(saveArray, ref index);
            }
        }
    }

    public override void _SecondActivate()
    {
        switch (id)
        {
            case 102:
            case 103:
            case 104:
            case 105:
                SkillInstance.eatComboEvent += EatComboFunc;
                SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
                break;
            default:
                break;
        }
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, UnityEngine.Vector3 pos, PuzzleGem[] eatenGem,
                              ref float percent, ref float additonalPercentToMagnitude)
    {
        switch (id)
        {
            case 102:
            case 103:
            case 104:
                // Ids 102 to 104 show the hint only while the condition holds.
                if (_skillCondition != null && _skillCondition.IsValid())
                {
                    DisplayPlayerFaceHint();
                }
                break;
            case 105:
                // Id 105 shows the hint only when the first outcome is an SO_IncreaseAbilityV2
                // whose attack rate is above 1, for example 1.5.
                if (_skillOutcome != null
                    && _skillOutcome[0] != null && _skillOutcome[0] is SO_IncreaseAbilityV2
                    && ((SO_IncreaseAbilityV2)_skillOutcome[0]).GetAttackRate().Value > 1f)
                {
                    DisplayPlayerFaceHint();
                }
                break;
            default:
                break;
        }
    }

    void EndWholeRoundFunc()
    {
        // The hint is cleared at round end only if a move was made or
        // RestoreGameplay.reduceEnemyRound is set.
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
        {
            switch (id)
            {
                case 102:
                case 103:
                case 104:
                case 105:
                    UnDisplayPlayerFaceHint();
                    break;
                default:
                    break;
            }
        }
    }

    void activateSkillAfterEnemyAppearFunc()
    {
        // Removes itself first, so the outcomes apply only at the first enemy appearance after
        // activation.
        SkillInstance.activateSkillAfterEnemyAppearEvent -= activateSkillAfterEnemyAppearFunc;
        ActualActivate();
    }


    void ActualActivate()
    {
        if (_isApplyToValidMonsterOnly)
        {
            players = GetValidPlayerMonster(_cardIDs);

            for (int i = 0; i < players.Length; ++i)
            {
                for (int j = 0; j < _skillOutcome.Length; ++j)
                {
                    // Per-monster application passes no condition, only the monster.
                    _skillOutcome[j].Activate(null, players[i]);
                }
            }
        }
        else
        {
            for (int j = 0; j < _skillOutcome.Length; ++j)
            {
                // Shared application passes the condition and no monster.
                _skillOutcome[j].Activate(_skillCondition);
            }
        }
    }

}
