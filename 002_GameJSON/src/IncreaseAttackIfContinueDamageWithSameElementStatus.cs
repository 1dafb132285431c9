/*
 * Boosts one element's damage against a single enemy by (1 + currentAttackIncreasePercent), for as
 * long as that element keeps hitting it every round. Activate subscribes handlers to SkillInstance
 * events. The damage hook applies the boost and marks the round. FunctionCalledEachEndRound
 * deactivates the status after a round without such a hit. The percent grows at each player round
 * start and, depending on _chargeType, at the end of a whole round after combo checks. Save and
 * the int[] constructor store percentages as integers scaled by 1000.
 */
using UnityEngine;
using OBDEZA;
using System.Linq;

public class IncreaseAttackIfContinueDamageWithSameElementStatus : EnemyStatus
{
    /// <summary>
    /// initPercent becomes the starting current percent. It is clamped to the max only later, in
    /// Activate.
    /// </summary>
    public IncreaseAttackIfContinueDamageWithSameElementStatus(
		PlayerMonsterInstance playerMonsterInstance, int element, int id, float initPercent, float maxCurrentAttackIncreasePercent, float addPercentPerRound, int chargeType)
        : base()
    {
        _playerMonsterInstance = playerMonsterInstance;
        _element = element;
        currentAttackIncreasePercent = initPercent;
        this.maxCurrentAttackIncreasePercent = maxCurrentAttackIncreasePercent;
        this.id = id;
        _addPercentPerRound = addPercentPerRound;
        _chargeType = chargeType;
    }

    /// <summary>
    /// Reads, in order, the values Save writes after its skill id. Percentages are divided by 1000,
    /// so 450 becomes 0.45. The owner is looked up by its index in Labyrinth.LevelPlayerMonster.
    /// </summary>
    public IncreaseAttackIfContinueDamageWithSameElementStatus(int[] saveArray, ref int saveArrayCounter)
        : base()
    {
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        _element = saveArray[saveArrayCounter++];
        currentAttackIncreasePercent = saveArray[saveArrayCounter++] / 1000f;
        maxCurrentAttackIncreasePercent = saveArray[saveArrayCounter++] / 1000f;
        _addPercentPerRound = saveArray[saveArrayCounter++] / 1000f;
        _chargeType = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
    }

    /// <summary>
    /// Set by a non-test hit of this element. FunctionCalledEachEndRound reads it and then clears
    /// it.
    /// </summary>
    private bool _haveTakenThisElementThisRound = false;

    /// <summary>
    /// With chargeType 0, a 5+ combo only counts while this is true. The move-down handler clears
    /// it, and EndWholeRoundFunc sets it again.
    /// </summary>
    private bool _firstDetect;
    /// <summary>
    /// Set by EatComboFunc and consumed then reset by EndWholeRoundFunc.
    /// </summary>
    private bool _canCharge;

    private EnemyInstance _enemyInstance;

    private OBDEZA.MIntParam _e_element = new MIntParam();
    private int _element
    {
        get { return _e_element.Value; }
        set { _e_element.Value = value; }
    }
    private MFloatParam _ecurrentAttackIncreasePercent = new MFloatParam();
    public float currentAttackIncreasePercent
    {
        get { return _ecurrentAttackIncreasePercent.Value; }
        set { _ecurrentAttackIncreasePercent.Value = value; }
    }
    private MFloatParam _emaxCurrentAttackIncreasePercent = new MFloatParam();
    public float maxCurrentAttackIncreasePercent
    {
        get { return _emaxCurrentAttackIncreasePercent.Value; }
        set { _emaxCurrentAttackIncreasePercent.Value = value; }
    }
    private OBDEZA.MFloatParam _e_addPercentPerRound = new MFloatParam();
    private float _addPercentPerRound
    {
        get { return _e_addPercentPerRound.Value; }
        set { _e_addPercentPerRound.Value = value; }
    }
    private OBDEZA.MIntParam _e_chargeType = new MIntParam();
    private int _chargeType
    {
        get { return _e_chargeType.Value; }
        set { _e_chargeType.Value = value; }
    }

    public override void Activate(EnemyInstance enemyInstance)
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
        // A huge turn count keeps the turn countdown from ending the status. It ends through
        // FunctionCalledEachEndRound instead.
        turnLeft = 9999999;
        // Element values outside these five leave iconIndex as it was.
        switch (_element)
        {
            case (int)ElementType.FIRE:
                iconIndex = IconIndex.ICON072;
                break;
            case (int)ElementType.LIGHT:
                iconIndex = IconIndex.ICON071;
                break;
            case (int)ElementType.WOOD:
                iconIndex = IconIndex.ICON073;
                break;
            case (int)ElementType.DARK:
                iconIndex = IconIndex.ICON070;
                break;
            case (int)ElementType.WATER:
                iconIndex = IconIndex.ICON074;
                break;
        }
        _enemyInstance = enemyInstance;
        // Every handler added here is removed in DeActivate. Without that, an ended status would
        // keep boosting damage.
        SkillInstance.alterToEnemyDamageEvent += _FunctionCalledDuringEnemyDamage;
        SkillInstance.startProcessPlayerRoundEvent += _FunctionCalledDuringPlayerRound;
        grouping = new[] { _element + 2 };

        // The starting value is clamped, so an init of 1.5 with a max of 1.2 becomes 1.2.
        if (currentAttackIncreasePercent >= maxCurrentAttackIncreasePercent)
        {
            currentAttackIncreasePercent = maxCurrentAttackIncreasePercent;
        }

        TryDisplayHint();

        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        // Only chargeType 0 listens to combos and gem move-down. -1, -2 and any other value
        // subscribe nothing extra.
        switch (_chargeType)
        {
            case -1:
            case -2:
                break;
            case 0:
                _firstDetect = true;
                SkillInstance.eatComboEvent += EatComboFunc;
                SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
                break;
        }
    }
	public override void DeActivate()
	{
		// All five handlers are removed whatever the chargeType. Removing a handler that was never
		// added does nothing in C#.
		SkillInstance.alterToEnemyDamageEvent -= _FunctionCalledDuringEnemyDamage;
        SkillInstance.startProcessPlayerRoundEvent -= _FunctionCalledDuringPlayerRound;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
        // The face hint stays if any other living battle enemy still holds a status of this type.
        // It is hidden only when none does.
        for (int s = 0; s < Labyrinth.BattleZoneEnemy.Count; s++)
        {
            if (Labyrinth.BattleZoneEnemy[s] == _enemyInstance || Labyrinth.BattleZoneEnemy[s].isDead)
            {
                continue;
            }
            Status status = Labyrinth.BattleZoneEnemy[s].GetStatus(typeof(IncreaseAttackIfContinueDamageWithSameElementStatus));
            if (status != null)
            {
                return;
            }
        }
        SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
	}
    /// <summary>
    /// Ends the streak. With no qualifying hit this round, the status deactivates and returns true.
    /// Otherwise the flag is cleared for the next round and false is returned.
    /// </summary>
    public override bool FunctionCalledEachEndRound(EnemyInstance enemyInstance)
    {
        if (_haveTakenThisElementThisRound == false)
        {
            DeActivate();
            _haveTakenThisElementThisRound = false;
            return true;
        }
        _haveTakenThisElementThisRound = false;
        return false;
    }

    /// <summary>
    /// Applies only to this status's enemy and element. For example, damage 100 with a current
    /// percent of 0.4 becomes 140. Test passes change damage but do not count as a hit.
    /// </summary>
    private void _FunctionCalledDuringEnemyDamage(
        PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType = -1)
    {
        if (enemyInstance == _enemyInstance &&
            _element == element)
        {
            damage = damage * (1 + currentAttackIncreasePercent);
            if (!isTesting)
            {
                _haveTakenThisElementThisRound = true;
            }
        }
    }

    /// <summary>
    /// For example, 1.1 + 0.2 = 1.3, which is capped to a max of 1.2.
    /// </summary>
    private void _FunctionCalledDuringPlayerRound()
    {
        currentAttackIncreasePercent += _addPercentPerRound;
        if (currentAttackIncreasePercent >= maxCurrentAttackIncreasePercent)
        {
            currentAttackIncreasePercent = maxCurrentAttackIncreasePercent;
        }
    }

    /// <summary>
    /// The copy starts from the current percent rather than the original initial one.
    /// </summary>
    public override EnemyStatus New()
    {
        return new IncreaseAttackIfContinueDamageWithSameElementStatus(
            _playerMonsterInstance, _element, id, currentAttackIncreasePercent, maxCurrentAttackIncreasePercent, _addPercentPerRound, _chargeType);
    }

    private void FirstGemMoveDownFunc()
    {
        _firstDetect = false;
    }

    /// <summary>
    /// With chargeType 0, charging is earned either by a co-op gem-amount match of 5 for this
    /// element, or by eating 5+ gems of this element before the first new gem moves down.
    /// </summary>
    private void EatComboFunc(
        int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem,
        ref float percent, ref float additonalPercentToMagnitude)
    {
        switch (_chargeType)
        {
            case -1:
                break;
            case 0:
                if (Game.runtimeData.isCoopMode &&
                    CoopModeController.instance.TargetPlayerGemAmountMatch(_playerMonsterInstance._team, _element, 5, false))
                {
                     _canCharge = true;
                }
                if (_firstDetect &&
                    element == _element &&
                    numEaten >= 5)
                {
                    _canCharge = true;
                }
                break;
            case -2: // normal charge condition
                break;
        }
    }

    /// <summary>
    /// Runs only when the player moved or reduceEnemyRound is set. chargeType -2 always grows, and
    /// 0 grows only when _canCharge is true. No cap is applied here; GetComingGemAttackMultiplier
    /// bounds what it reports with its own Mathf.Min.
    /// </summary>
    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
        {
            switch (_chargeType)
            {
                case -1:
                    break;
                case 0:
                    // charge character skill not move down case
                    if (_canCharge)
                    {
                        currentAttackIncreasePercent += _addPercentPerRound;
                    }
                    break;
                case -2: // normal charge condition
                    currentAttackIncreasePercent += _addPercentPerRound;
                    break;
            }
            TryDisplayHint();
            // Resets the combo window and the earned charge for the next round.
            _firstDetect = true;
            _canCharge = false;
        }
    }

    //*********** function for inheritance skill **************

    public int GetElement()
    {
        return _element;
    }

    public float GetCurrentAttackIncreasePercent()
    {
        return currentAttackIncreasePercent;
    }

    public void SetCurrentAttackIncreasePercent(float value)
    {
        currentAttackIncreasePercent = value;
    }

    public float GetMaxCurrentAttackIncreasePercent()
    {
        return maxCurrentAttackIncreasePercent;
    }

    //*********************************************************

    public float GetComingGemAttackMultiplier()
    {
        // Predicts the next multiplier. With current 0.6, add 0.2 and max 1.2, it gives 1.8. With
        // current 1.1 it gives min(2.3, 2.2) = 2.2.
        float a = 1f + currentAttackIncreasePercent + _addPercentPerRound;
        return Mathf.Min(a, 1f + maxCurrentAttackIncreasePercent);
    }
    private void TryDisplayHint()
    {
        // The player face hint shows once the predicted multiplier has reached the cap.
        if (GetComingGemAttackMultiplier() >= (1f + maxCurrentAttackIncreasePercent))
        {
            SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance);
        }
        else
        {
            SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
        }
    }

    /// <summary>
    /// Writes the skill id, then the owner index, element, three percentages as Ceil(value × 1000)
    /// (0.45 becomes 450), chargeType and id. The int[] constructor reads them back in that order.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = (int)EnemyStatusSkillID.INCREASE_ATTACK_IF_CONTINUE_DAMAGE_WITH_SAME_ELEMENT;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = _element;
        saveArray[saveArrayCounter++] = (int)Mathf.Ceil(currentAttackIncreasePercent * 1000f);
        saveArray[saveArrayCounter++] = (int)Mathf.Ceil(maxCurrentAttackIncreasePercent * 1000f);
        saveArray[saveArrayCounter++] = (int)Mathf.Ceil(_addPercentPerRound * 1000f);
        saveArray[saveArrayCounter++] = _chargeType;
        saveArray[saveArrayCounter++] = id;
    }
}
