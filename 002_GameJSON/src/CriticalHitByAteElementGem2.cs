/*
 * Multiplies the aim power of team monsters at attack time when a random roll succeeds and the
 * round's erasures meet a requirement. Activate adds this instance's chance to a static total
 * shared by every instance of the class. Only the instance for which AlreadyHaveThisGroupID(true)
 * reports false subscribes its handler to the player attack event, and it is remembered in
 * _subscriber. DeActivate subtracts the chance and, once AlreadyHaveThisGroupID(false) reports
 * false, removes that stored subscriber's handler. The handler rolls against the combined chance,
 * then requires either all listed elements erased this round or a valid SkillCondition before
 * boosting qualifying monsters.
 */
using System.Collections;

public class CriticalHitByAteElementGem2 : PassiveSkill2
{
    // Int Variables
    OBDEZA.MIntParam[] _element;

    // Float Variables
    OBDEZA.MFloatParam _e_chance = new OBDEZA.MFloatParam();
    OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();

    // Other Variables
    PlayerMonsterInstance _caster;    
    /// <summary>
    /// Optional whitelist of monster elements that may receive the multiplier; null lets every
    /// element qualify.
    /// </summary>
    int[] _thisElementCanCritical;
    readonly SkillCondition _skillCondition;
	readonly bool _needLv2;

    /// <summary>
    /// Sum of the chances of all active instances, kept static so the single subscribed handler
    /// rolls against the combined value; for example, two instances at 0.25 each give 0.5, and
    /// ReInit sets it back to 0.
    /// </summary>
    private static float _totalChance
    {
        get { return _e_totalChance.Value; }
        set { _e_totalChance.Value = value; }
    }
    private static OBDEZA.MFloatParam _e_totalChance = new OBDEZA.MFloatParam();

    /// <summary>
    /// The instance whose handler is subscribed to the attack event.
    /// </summary>
    private static CriticalHitByAteElementGem2 _subscriber;

    # region Battle Variables

    private float _chance
    {
        get { return _e_chance.Value; }
        set { _e_chance.Value = value; }
    }
    
    private float _damagePercent
    {
        get { return _e_damagePercent.Value; }
        set { _e_damagePercent.Value = value; }
    }

    # endregion

    /// <summary>
    /// Single-element form: the required element becomes a one-entry array, so passing 0 means the
    /// caster's element once Activate runs.
    /// </summary>
    public CriticalHitByAteElementGem2(float chance, float damagePercent, int requiredElementEatenForCritical, int[] thisElementCanCritical = null, SkillCondition skillCondition = null, bool needLv2 = false)
    {   
        groupId = GroupId.CriticalHitByAteElementGem2;
        _chance = chance;
        _damagePercent = damagePercent;        
        ArrayLib.ToMHMIntParamArray(new int[]{requiredElementEatenForCritical}, ref _element);  
        _thisElementCanCritical = thisElementCanCritical;
        _skillCondition = skillCondition;
		_needLv2 = needLv2;
    }
    /// <summary>
    /// Multi-element form: every listed element must be erased in the same round.
    /// </summary>
    public CriticalHitByAteElementGem2(float chance, float damagePercent, int[] requiredElementEatenForCritical, int[] thisElementCanCritical = null, SkillCondition skillCondition = null, bool needLv2 = false)
    {
        groupId = GroupId.CriticalHitByAteElementGem2;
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
        // The chance is added before the subscription check, so instances that do not subscribe
        // still raise the shared roll.
        _totalChance += _chance;
        _caster = caster;
        if (!AlreadyHaveThisGroupID(true))
        {
            SkillInstance.performPlayerAttackEvent += theFunction;
            _subscriber = this;
        }

        if (_skillCondition != null)
            _skillCondition.Activate(caster);

        // A sole 0 entry acts as a placeholder; for example, {0} on a caster whose element is 3
        // becomes {3}.
        if(_element.Length == 1 && _element[0].Value == 0)
            _element[0].Value = _caster.mData.mElement;

    }
    public override void DeActivate(PlayerMonsterInstance caster)
    {
        _totalChance -= _chance;
        // The delegate removed is the stored subscriber's, because the instance being deactivated
        // may not be the one that subscribed.
        if (!AlreadyHaveThisGroupID(false) && _subscriber != null)
        {
            SkillInstance.performPlayerAttackEvent -= _subscriber.theFunction;
            _subscriber = null;
        }

        if (_skillCondition != null)
            _skillCondition.DeActivate();
    }

    /// <summary>
    /// Any element passes when no whitelist was given; otherwise only an exact match passes.
    /// </summary>
    bool ThisElementCanCritical(int element)
    {        
        if (_thisElementCanCritical == null)
            return true;
        for(int e = 0; e < _thisElementCanCritical.Length; e++)
            if (_thisElementCanCritical[e] == element)
                return true;
        return false;
    }

    void theFunction()
    {
        bool success = false;
        // The roll has to fall below the summed chance, so a roll of 0.45 succeeds against a total
        // of 0.5.
        if (RandLib.Range(0f, 1f, 2) < _totalChance)
        {
            if (_skillCondition == null)
            {
                // An empty element array leaves success false, so without a condition and without
                // required elements the skill never fires.
                if (_element.Length > 0)
                {
                    int hasEatenCount = 0;
                    for (int e = 0; e < _element.Length; e++)
                    {
						if (_needLv2)
						{
							if (Puzzle.haveActualErasedLv2EachRound[_element[e].Value])
								hasEatenCount++;
						}
						else
						{
							if (Puzzle.haveActualErasedEachRound[_element[e].Value])
								hasEatenCount++;
						}
                    }
                    // All required elements must count; with elements {1, 3} and only 1 erased,
                    // the count is 1 of 2 and the skill fails.
                    success = hasEatenCount == _element.Length;
                }
            }
            else
            {
                success = _skillCondition.IsValid();
            }
            if (success)
            {
                // Cleared here so the sound, the attack delay and UsePassiveSkill below happen
                // only if at least one monster was actually boosted.
                success = false;
                for (int p = 0; p < Labyrinth.LevelPlayerMonster.Count; p++)
                {
                    // Monsters at or below 0.1 aim power, or with an element outside the
                    // whitelist, are skipped.
                    if (Labyrinth.LevelPlayerMonster[p].mData.mAimPower > 0.1f &&
                        ThisElementCanCritical(Labyrinth.LevelPlayerMonster[p].mData.mElement))
                    {
                        Labyrinth.LevelPlayerMonster[p].mData.mAimPower *= _damagePercent;
                        Labyrinth.LevelPlayerMonster[p].JumpDigital();
                        success = true;
                    }
                }
            }
        }
        if (success)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }            
    }

    IEnumerator EnterBattleZoneFunc()
    {
        yield return CoroutineControl.wait0;
    }

    void GetAlterPlayerHPFunc(float magnitude)
    {
    }
}
