/*
 * Hits all enemies with damage that is either a fixed absolute value or the player monster's
 * attack times a percent, once or several times spaced out by a coroutine. The element is resolved
 * on each activation and shared by every hit and by the damage handler. When enemy skills are
 * ignored, each hit temporarily blocks one enemy attribute, and a handler resets post-defence
 * damage to the raw value until the last hit removes it. The overcharge fever rune variant spawns
 * an effect, blocks the floor attribute button and waits for the end of a round after the puzzle
 * has moved to undo both; Save and Load carry that blocked flag. An optional outcome runs after
 * the final hit, then the game is saved.
 */
using System.Collections;
using UnityEngine;
using OBDEZA;
public class AreaDamageSkill : ActiveSkill
{
    MFloatParam _e_damagePercent = new MFloatParam();
    float _damagePercent
    {
        get
        {
            return _e_damagePercent.Value;
        }
        set
        {
            _e_damagePercent.Value = value;
        }
    }
    MIntParam _e_overrideAttackElement = new MIntParam();
    int _overrideAttackElement
    {
        get
        {
            return _e_overrideAttackElement.Value;
        }
        set
        {
            _e_overrideAttackElement.Value = value;
        }
    }
    MIntParam _e_attackTime = new MIntParam();
    int _attackTime
    {
        get
        {
            return _e_attackTime.Value;
        }
        set
        {
            _e_attackTime.Value = value;
        }
    }
    MIntParam _e_maxAttackTime = new MIntParam();
    int _maxAttackTime
    {
        get
        {
            return _e_maxAttackTime.Value;
        }
        set
        {
            _e_maxAttackTime.Value = value;
        }
    }

    MIntParam _e_element = new MIntParam();
    int _element
    {
        get
        {
            return _e_element.Value;
        }
        set
        {
            _e_element.Value = value;
        }
    }


    /// <summary>
    /// Stored as 1 or 0; the default 0 reads as false.
    /// </summary>
    MIntParam _e_considerDefence = new MIntParam(0);
    bool _considerDefence
    {
        get
        {
            return _e_considerDefence.Value == 1;
        }
        set
        {
            _e_considerDefence.Value = value ? 1 : 0;
        }
    }

    MIntParam _e_considerElement = new MIntParam(0);
    bool _considerElement
    {
        get
        {
            return _e_considerElement.Value == 1;
        }
        set
        {
            _e_considerElement.Value = value ? 1 : 0;
        }
    }

    /// <summary>
    /// Set on each activation and read by every later hit and by the damage handler.
    /// </summary>
    PlayerMonsterInstance _playerMonsterInstance = null;
    SkillOutcome _skillOutcome;
    GameObject overChargeEffect = null;
    bool _overchargeFeverRune = false;
    /// <summary>
    /// When above 0 it replaces the percent damage entirely.
    /// </summary>
    float _absoluteValue = 0;
    bool _ignoreEnemySkills = false;

    /// <summary>
    /// Damage computed for the current hit; the handler copies it back over the defence-adjusted
    /// value.
    /// </summary>
    float _finalAttackValue = 0;
    public AreaDamageSkill(float damagePercent, bool considerDefence = true, bool considerElement = true, int attackTime = 1, int maxAttackTime = -1, int overrideAttackElement = -1, SkillOutcome skillOutcome = null, bool overchargeFeverRune = false, float absoluteValue = 0, bool ignoreEnemySkills = false)
    {
        _overchargeFeverRune = overchargeFeverRune;
        _skillOutcome = skillOutcome;
        _overrideAttackElement = overrideAttackElement;
        _damagePercent = damagePercent;
        _considerDefence = considerDefence;
        _considerElement = considerElement;
        isAttackSkill = true;
        _attackTime = attackTime;
        _maxAttackTime = maxAttackTime;
        _absoluteValue = absoluteValue;
        _ignoreEnemySkills = ignoreEnemySkills;
    }
    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        // The order below sets the element: monster 2 with element not considered gives 0, and an
        // override of 5 then gives 5.
        _finalAttackValue = 0;
        _element = playerMonster.mData.mElement;
        if (_considerElement == false)
        {
            _element = 0;
        }
        if (_overrideAttackElement != -1)
        {
            _element = _overrideAttackElement;
        }
        // The handler is removed after the last hit of each activation, so it is added again
        // on each activation.
        if(_ignoreEnemySkills)
        {
            SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterEnemyAttackAfterDefense;
        }
        _playerMonsterInstance = playerMonster;
        if (_overchargeFeverRune == true)
        {
            // The effect is spawned only if none exists, so repeat activations reuse the one
            // already shown.
            if (Labyrinth.instance.OverChargeEffect == null)
            {
                Labyrinth.instance.OverChargeEffect = overChargeEffect = (GameObject)GameObject.Instantiate(Resources.Load("OverChargeActiveSkill/OverChargeActiveSkillRuneEffect"), new Vector3(3.66f, -1.5f, -11), Quaternion.identity);
            }
            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
            MiniGame_FloorAttribute.instance.blockedByOverCharge = true;
        }
        if (_attackTime > 1)
        {
            int attackTime = _attackTime;
            // The count is rolled only when a maximum above _attackTime is set; for example, 2 and
            // 4 roll a count from 2 up to 4, else exactly 2 hits.
            if (_maxAttackTime != -1 && _maxAttackTime > _attackTime)
            {
                attackTime = RandLib.Range(_attackTime, _maxAttackTime + 1, 4);
            }
            CoroutineControl.instance.StartCoroutine(AttackMultipleTimes(attackTime, playerMonster));
        }
        else
        {
            // A single hit takes the default checkDie of true, so it also removes the handler.
            AttackAllEnemies();
            if (_skillOutcome != null)
            {
                _skillOutcome.Activate(null, playerMonster);
            }
            RestoreGameplay.SaveGame();
        }
    }
    void AttackAllEnemies(bool checkDie = true)
    {
        SkillInstance.skillEffect.largeEffect(_element, _element);
        // Example: attack 1000 and percent 1.5 give 1500; an absolute value of 800 gives 800
        // whatever the attack is.
        _finalAttackValue = _absoluteValue > 0 ? _absoluteValue : _playerMonsterInstance.mData.mAttack * _damagePercent;
        if(_ignoreEnemySkills)
        {
            // The block covers only the DamageAllEnemy call below and is lifted right after it.
            EnemyAttribute.AddBlockEnemeyAttributeType(EnemyAttributeType.suckDamageBombGem);
        }
        // The element flag passed is the inverse of _considerElement, so a skill that ignores
        // element damages with no element bonus.
        SkillInstance.lab.DamageAllEnemy(_finalAttackValue, _element, _playerMonsterInstance, _considerDefence, false, !_considerElement, checkDie);
        if (_ignoreEnemySkills)
        {
            EnemyAttribute.RemoveBlockEnemeyAttributeType(EnemyAttributeType.suckDamageBombGem);
        }
        // The handler is removed only after the last hit, the one that checks for deaths, so every
        // hit of a multi-hit attack is altered by it.
        if (checkDie)
        {
            SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterEnemyAttackAfterDefense;
        }
    }
    IEnumerator AttackMultipleTimes(int attackTime, PlayerMonsterInstance playerMonster)
    {
        // SkillInstance holds this skill as a block until every hit and pause has run.
        SkillInstance.AddBlock(this);
        for (int i = 0; i < attackTime; i++)
        {
            // Only the final hit checks for deaths; earlier hits pass false.
            AttackAllEnemies(i == (attackTime - 1) ? true : false);
            // The pause also follows the final hit, so the outcome and save come 0.75 s after it.
            yield return new WaitForSeconds(0.75f);
        }
        SkillInstance.RemoveBlock(this);
        if (_skillOutcome != null)
        {
            _skillOutcome.Activate(null, playerMonster);
        }
        RestoreGameplay.SaveGame();
    }
    public override bool CheckCanUse()
    {
        // The overcharge variant can be used only while a floor attribute instance exists and its
        // button is ReadyButCannotClick; other base rules still apply after that.
        if (_overchargeFeverRune == true)
        {
            if (MiniGame_FloorAttribute.instance == null || MiniGame_FloorAttribute.instance.currentButtonState != MiniGame_FloorAttribute.ButtonState.ReadyButCannotClick)
            {
                return false;
            }
        }
        return base.CheckCanUse();
    }
    /// <summary>
    /// The outcome's data is written first, then one int for the blocked flag; Load must read both
    /// in the same order.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        if (_skillOutcome != null)
        {
            _skillOutcome.Save(saveArray, ref saveArrayCounter);
        }
        // Written as 0 when there is no floor attribute instance.
        saveArray[saveArrayCounter++] = MiniGame_FloorAttribute.instance == null ? 0 : (MiniGame_FloorAttribute.instance.blockedByOverCharge ? 1 : 0);
    }
    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        if (_skillOutcome != null)
        {
            _skillOutcome.Load(saveArray, ref saveArrayCounter);
        }
        bool canceledByOvercharge = saveArray[saveArrayCounter++] == 1 ? true : false;
        // The effect and round handler are restored only if the flag was saved as 1, this is the
        // overcharge variant, and RestoreGameplay.reduceEnemyRound is false.
        if(canceledByOvercharge && _overchargeFeverRune == true && RestoreGameplay.reduceEnemyRound == false)
        {
            if (Labyrinth.instance.OverChargeEffect == null)
            {
                Labyrinth.instance.OverChargeEffect = overChargeEffect = (GameObject)GameObject.Instantiate(Resources.Load("OverChargeActiveSkill/OverChargeActiveSkillRuneEffect"), new Vector3(3.66f, -1.5f, -11), Quaternion.identity);
            }
            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
            MiniGame_FloorAttribute.instance.blockedByOverCharge = true;
        }
    }
    public void EndWholeRoundFunc()
    {
        // Runs at each round end but does nothing until the puzzle has moved; then it removes the
        // effect and block, unsubscribes itself and saves.
        if (Puzzle.protectedData.haveMoved == true)
        {
            if (Labyrinth.instance.OverChargeEffect != null)
            {
                UnityEngine.GameObject.Destroy(Labyrinth.instance.OverChargeEffect);
            }
            if (_overchargeFeverRune == true && MiniGame_FloorAttribute.instance != null)
            {
                MiniGame_FloorAttribute.instance.blockedByOverCharge = false;
            }
            SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
            RestoreGameplay.SaveGame();
        }
    }
    /// <summary>
    /// Applies only to this skill's own active-skill damage: same attacker, same element and an
    /// active-skill attack type.
    /// </summary>
    void AlterEnemyAttackAfterDefense(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        if(_playerMonsterInstance == attacker && _element == element && AttackType.IsActiveSkillDamage(attackType))
        {
            if (_considerDefence)
            {
                // Example: 1500 against defence 300 gives 1200; against defence 2000 it is held at
                // 1.
                damage = oldDamage = Mathf.Max(_finalAttackValue - enemyInstance.mData.mDefence, 1);
            }
            else
            {
                damage = oldDamage = _finalAttackValue;
            }
        }
    }
}
