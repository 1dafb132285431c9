/*
 * Boss outcomes that change gem counts or the damage elements deal. SO_CanNotEraseElement adds
 * 1000 to chosen entries of Puzzle.protectedData.matchCountForEachElement on the first gem move
 * and takes it back before the whole round ends or on deactivation, optionally showing an HP-bar
 * effect. The two damage outcomes hook the after-defence damage event, skip counter attacks and
 * stand down while _skillStateSO is valid, scaling or replacing a hit by element. A near-zero
 * percent also subscribes a one-shot handler that lets the damage reach zero.
 */
using System;
using UnityEngine;
using OBDEZA;

/// <summary>
/// 这个技能类型是抹除某属性宝石攻击数
/// </summary>
public class SO_CanNotEraseElement : SkillOutcome
{
    private MIntParam[] _element;
    /// <summary>
    /// Remembers which element got the 1000 when no list was given, so removal hits the same entry
    /// even if the enemy's element changes; -1 means nothing is added.
    /// </summary>
    private MIntParam _eadded1000ToThisElement = new MIntParam();
    private int added1000ToThisElement { get { return _eadded1000ToThisElement.Value; } set { _eadded1000ToThisElement.Value = value; } }
    private bool _isEffectApplied;
    private bool _showHpBarEffect;
    public GameObject HpBarEffectPrefab;
    public GameObject HpBarEffectInstance;

    public SO_CanNotEraseElement(int[] element = null, bool showHpBarEffect = false)
    {
        added1000ToThisElement = -1;
        _showHpBarEffect = showHpBarEffect;
        if(_showHpBarEffect)
        {
            // The prefab is only loaded when the effect is wanted; _Activate and _DeActivate check
            // the same flag.
            HpBarEffectPrefab = Resources.Load("BossPoisonHPEffectBLUE") as GameObject;
        }
        if (element != null)
        {
            _element = new MIntParam[element.Length];
            for (var i = 0; i < _element.Length; i++)
            {
                _element[i] = new MIntParam();
                _element[i].Value = element[i];
            }
        }
    }

    protected override void _Activate()
    {
        if(_showHpBarEffect)
        {
            // Placed at the HP-recover effect's x and y, 0.1 below the HP bar's z, and parented to
            // the bar so it follows it.
            HpBarEffectInstance = (GameObject)GameObject.Instantiate(HpBarEffectPrefab, new Vector3(Labyrinth.instance.HPRecoverEffect.transform.position.x,
                Labyrinth.instance.HPRecoverEffect.transform.position.y, Labyrinth.newHPBarT.position.z - 0.1f), Quaternion.identity);
            HpBarEffectInstance.transform.parent = Labyrinth.newHPBarT;
        }
        SkillInstance.startMoveGemEvent += StartMoveGemFunc;
        SkillInstance.beforeEndWholeRoundEvent += DisableEffect;
    }

    protected override void _DeActivate()
    {
        if (_showHpBarEffect && HpBarEffectInstance != null)
        {
            GameObject.Destroy(HpBarEffectInstance, 2f);
        }
        SkillInstance.startMoveGemEvent -= StartMoveGemFunc;
        SkillInstance.beforeEndWholeRoundEvent -= DisableEffect;
        // Any 1000 still added is taken back, so deactivation mid-round leaves the counts as they
        // were.
        if (_isEffectApplied)
        {
            DisableEffect();
        }
    }


    /// <summary>
    /// Runs on every gem move; once the 1000 is added, later moves before DisableEffect add
    /// nothing more.
    /// </summary>
    private void StartMoveGemFunc()
    {
        if (_isEffectApplied) { return; }
        if (_element == null)
        {
            // With no element list, the element Element.GetBetterElement returns for the enemy's
            // own element gets the bonus.
            added1000ToThisElement = Element.GetBetterElement(_enemyInstance.mData.mElement);
            Puzzle.protectedData.matchCountForEachElement[added1000ToThisElement] += 1000;
        }
        else
        {
            // Each listed entry gets 1000; a duplicate gets it twice and DisableEffect removes it
            // twice, so the counts balance.
            for (var i = 0; i < _element.Length; i++)
            {
                Puzzle.protectedData.matchCountForEachElement[_element[i].Value] += 1000;
            }
        }
        _isEffectApplied = true;
    }

    private void DisableEffect()
    {
        if (_isEffectApplied)
        {
            if (_element == null)
            {
                if (added1000ToThisElement != -1)
                {
                    Puzzle.protectedData.matchCountForEachElement[added1000ToThisElement] -= 1000;
                    added1000ToThisElement = -1;
                }
            }
            else
            {
                for (var i = 0; i < _element.Length; i++)
                {
                    Puzzle.protectedData.matchCountForEachElement[_element[i].Value] -= 1000;
                }
            }
            _isEffectApplied = false;
        }
    }
}

/// <summary>
/// Scales hits on its own enemy from any element other than the one better against it; that better
/// element passes at full strength.
/// </summary>
public class SO_AlterSelfNonCounterElementDamage : SkillOutcome
{
    private float _damagePercent { get { return _e_damagePercent.Value; } set { _e_damagePercent.Value = value; } }
    private MFloatParam _e_damagePercent = new MFloatParam();
    private float _constDamage { get { return _e_constDamage.Value; } set { _e_constDamage.Value = value; } }
    private MFloatParam _e_constDamage = new MFloatParam();

    public SO_AlterSelfNonCounterElementDamage(float damagePercent, float constDamage = 0)
    {
        _damagePercent = damagePercent;
        _constDamage = constDamage;
    }

    protected override void _Activate()
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageFunc;
    }

    protected override void _DeActivate()
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageFunc;
    }

    private void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        // While the linked skill state is valid this outcome does nothing.
        if (_skillStateSO != null && _skillStateSO.IsValid()) { return; }
        if ((enemyInstance == _enemyInstance) && (attackType != PlayerMonsterAttackType.counter))
        {
            // Example: with _damagePercent 0.5 a 200 hit from another element becomes 100, and
            // oldDamage follows it.
            if (element != Element.GetBetterElement(_enemyInstance.GetElement()))
            {
                damage = damage * _damagePercent;
                oldDamage = damage;
                // A near-zero percent hooks DamageZero so the zeroed hit is allowed; each
                // qualifying hit adds one subscription.
                if (_damagePercent < 0.0001f)
                {
                    SkillInstance.alterToEnemyDamageCanZeroEvent += DamageZero;
                }
            }
            // A positive _constDamage then replaces the hit outright for every non-counter
            // element, including the better one, so a value of 1 turns any such hit into 1.
            if (_constDamage > 0)
            {
                damage = _constDamage;
            }
        }
    }

    /// <summary>
    /// Sets canZero and, since the percent test always matches when it was hooked, unsubscribes
    /// itself, so each subscription acts once.
    /// </summary>
    private void DamageZero(ref bool canZero)
    {
        canZero = true;
        if (_damagePercent < 0.0001f)
        {
            SkillInstance.alterToEnemyDamageCanZeroEvent -= DamageZero;
        }
    }
}

/// <summary>
/// Scales hits from the listed elements; without a list, only hits matching the enemy's own
/// element, and only when an enemy instance is required.
/// </summary>
public class SO_AlterElementDamage : SkillOutcome
{
    private readonly int[] _alterTheseElements;
    private readonly bool _isNeedEnemyInstance;
    private float _damagePercent { get { return _e_damagePercent.Value; } set { _e_damagePercent.Value = value; } }
    private MFloatParam _e_damagePercent = new MFloatParam();
    private float _constDamage { get { return _e_constDamage.Value; } set { _e_constDamage.Value = value; } }
    private MFloatParam _e_constDamage = new MFloatParam();

    public SO_AlterElementDamage(int[] alterTheseElements, float damagePercent, bool isNeedEnemyInstance = true, float constDamage = 0f)
    {
        _alterTheseElements = alterTheseElements;
        _damagePercent = damagePercent;
        _isNeedEnemyInstance = isNeedEnemyInstance;
        _constDamage = constDamage;
    }

    protected override void _Activate()
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageFunc;
    }

    protected override void _DeActivate()
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageFunc;
    }

    private void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        if (_skillStateSO != null && _skillStateSO.IsValid()) { return; }
        // With _isNeedEnemyInstance false the outcome applies to hits on any enemy.
        if (enemyInstance == _enemyInstance || !_isNeedEnemyInstance)
        {
            if (attackType != PlayerMonsterAttackType.counter)
            {
                if (_alterTheseElements == null || _alterTheseElements.Length == 0)
                {
                    // An empty or null list with _isNeedEnemyInstance false scales nothing; only
                    // _constDamage can still apply.
                    if (_isNeedEnemyInstance && _enemyInstance != null && element == _enemyInstance.mData.mElement)
                    {
                        damage = damage * _damagePercent;
                        oldDamage = damage;
                        if (_damagePercent < 0.0001f)
                        {
                            SkillInstance.alterToEnemyDamageCanZeroEvent += DamageZero;
                        }
                    }
                }
                else if (Array.IndexOf(_alterTheseElements, element) != -1)
                {
                    // Example: elements {1, 3} and percent 0.2 turn a 500 hit of element 3 into
                    // 100; element 2 is untouched.
                    damage = damage * _damagePercent;
                    oldDamage = damage;
                    if (_damagePercent < 0.0001f)
                    {
                        SkillInstance.alterToEnemyDamageCanZeroEvent += DamageZero;
                    }
                }
                // Runs for every non-counter hit that got this far, whatever its element.
                if (_constDamage > 0f)
                {
                    damage = _constDamage;
                }
            }
        }
    }

    private void DamageZero(ref bool canZero)
    {
        canZero = true;
        if (_damagePercent < 0.0001f)
        {
            SkillInstance.alterToEnemyDamageCanZeroEvent -= DamageZero;
        }
    }
}
