/*
 * Enemy status that collects damage dealt to one enemy and later releases it as one burst. While
 * active, every hurt event on that enemy with a non-zero element adds to a running total. When the
 * enemy attacks on the status's last turn, or on every turn if burst-every-turn is set, a
 * coroutine hurts the enemy for the total times the multiplier. A player face hint is shown on the
 * last turn and removed at DeActivate unless another living enemy still carries this status.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BubbleBurstStatus : EnemyStatus
{
    EnemyInstance _enemyInstance;
    float storeDamage;
    float damageMultiPlier;
    int attackerElement;
    SkillOutcome _skillOutcome;
    bool _burstEveryTurn;

    public BubbleBurstStatus(int numOfTurn, int id, float damageMultiPlier, int attackerElement, PlayerMonsterInstance attacker, SkillOutcome skillOutcome = null, bool burstEveryTurn = false)
    {
        _burstEveryTurn = burstEveryTurn;
        _skillOutcome = skillOutcome;
        turnLeft = numOfTurn;
        this.id = id;
        this.damageMultiPlier = damageMultiPlier;
        this.attackerElement = attackerElement;
        this._playerMonsterInstance = attacker;
    }

    /// <summary>
    /// Reads fields in Save's order after its leading 10, which this constructor does not read.
    /// </summary>
    public BubbleBurstStatus(int[] saveArray, ref int saveArrayCounter)
    {
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        _burstEveryTurn = (saveArray[saveArrayCounter++] == 1) ? true : false;
        // Stored damage is kept as truncated thousandths and the multiplier as truncated tenths,
        // so a multiplier of 1.25 comes back as 1.2.
        storeDamage = saveArray[saveArrayCounter++] / 1000f;
        damageMultiPlier = saveArray[saveArrayCounter++] / 10f;
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        // The outcome is not in the save; it is rebuilt from the skill definition for this id, and
        // its own state, which Save writes last, is read into it.
        BubbleBurst skill = SkillInstance.GetActiveSkillFromMultiActiveSkill<BubbleBurst>(ActiveSkill.SkillInit(id));
        if (skill != null)
        {
            _skillOutcome = skill._skillOutcome;
        }
        if (_skillOutcome != null)
        {
            _skillOutcome.Load(saveArray, ref saveArrayCounter);
        }
    }

    /// <summary>
    /// Subscribes damage collection, the burst check and the hint refresh. DeActivate removes all
    /// three, so the two must stay paired.
    /// </summary>
    public override void Activate(EnemyInstance enemyInstance)
    {
        _enemyInstance = enemyInstance;
        this.iconIndex = IconIndex.ICON008;
        this.grouping = new int[] { 13 };

        SkillInstance.getHurtDamageEvent += StoreDamagePhease;
        SkillInstance.performEnemyAttackEvent += BurstCheck;

        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_freeze), true);

        if (this._skillOutcome != null)
        {
            this._skillOutcome.Activate(null, null, false);
        }
        SkillInstance.endWholeRoundEvent += DisplayHint;
        DisplayHint();
    }

    public override void DeActivate()
    {
        if (this._skillOutcome != null)
        {
            this._skillOutcome.DeActivate();
        }
        SkillInstance.getHurtDamageEvent -= StoreDamagePhease;
        SkillInstance.performEnemyAttackEvent -= BurstCheck;
        SkillInstance.endWholeRoundEvent -= DisplayHint;
        for (int q2 = 0; q2 < Labyrinth.BattleZoneEnemy.Count; ++q2)
        {
            if (!( Labyrinth.BattleZoneEnemy[q2] != this._enemyInstance) || Labyrinth.BattleZoneEnemy[q2].isDead)
            {
                continue;
            }
            var m = Labyrinth.BattleZoneEnemy[q2].GetStatus(typeof(BubbleBurstStatus));
            if (m == null)
            {
                continue;
            }
            return;
        }
        SkillInstance.UnDisplayPlayerFaceHint(this._playerMonsterInstance, null);
    }

    public void StoreDamagePhease(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType)
    {
        // Damage to other enemies, and damage with element 0, is ignored; the burst itself hurts
        // with element 0, so it does not add to its own total.
        if (this._enemyInstance != enemyInstance || element == 0)
        {
            return;
        }
        this.storeDamage += damage;
    }

    public void BurstCheck()
    {
        if (this._enemyInstance.mData.mCurrentHP <= 0f)
        {
            return;
        }
        // Without burst-every-turn, only the attack on the final turn (turnLeft 1) can burst. No
        // burst happens when nothing was stored or the enemy is already at zero HP.
        if (!this._burstEveryTurn && this.turnLeft != 1)
        {
            return;
        }
        if (this.storeDamage == 0f)
        {
            return;
        }
        CoroutineControl.instance.StartCoroutine(Brust(_enemyInstance));
        // The counter is raised before the burst and lowered by a coroutine after half a second,
        // holding back the end of the round while the burst plays.
        Labyrinth.blockEndWholeRoundCounter++;
        CoroutineControl.instance.StartCoroutine(ReleaseEndWholeRoundBlock());
    }

    private IEnumerator ReleaseEndWholeRoundBlock()
    {
        yield return new WaitForSeconds(0.5f);
        Labyrinth.blockEndWholeRoundCounter--;
    }

    private IEnumerator Brust(EnemyInstance enemyInstance)
    {
        yield return CoroutineControl.wait0;
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect1), true);
        Labyrinth.DoSingleAttackPredit(enemyInstance.Hurt(this.storeDamage * this.damageMultiPlier, 0, this._playerMonsterInstance, false, Labyrinth.instance.GetEffect2(this.attackerElement)), enemyInstance);
        // In every-turn mode the total restarts after each burst. Otherwise it is kept, since only
        // one burst is expected.
        if (_burstEveryTurn)
        {
            storeDamage = 0;
        }
    }


    private void DisplayHint()
    {
        if (turnLeft == 1)
        {
            SkillInstance.DisplayPlayerFaceHint(this._playerMonsterInstance);
        }
    }

    /// <summary>
    /// The copy starts with an empty damage total because storeDamage is not passed.
    /// </summary>
    public override EnemyStatus New()
    {
        return new BubbleBurstStatus(this.turnLeft, this.id, this.damageMultiPlier, this.attackerElement, this._playerMonsterInstance, this._skillOutcome, this._burstEveryTurn);
    }

    /// <summary>
    /// Layout: 10, turns left, id, every-turn flag as 1 or 0, stored damage times 1000, multiplier
    /// times 10, attacker index, then the outcome's own data if present.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = 10;
        saveArray[saveArrayCounter++] = this.turnLeft;
        saveArray[saveArrayCounter++] = this.id;
        saveArray[saveArrayCounter++] = this._burstEveryTurn ? 1 : 0;
        saveArray[saveArrayCounter++] = (int)(storeDamage * 1000f);
        saveArray[saveArrayCounter++] = (int)(this.damageMultiPlier * 10f);
        saveArray[saveArrayCounter++] = this._playerMonsterInstance.arrayIndex;
        if (_skillOutcome != null)
        {
            this._skillOutcome.Save(saveArray, ref saveArrayCounter);
        }
    }
}
