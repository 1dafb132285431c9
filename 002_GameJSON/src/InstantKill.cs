/*
 * Instantly kills enemies at low health and also defines a heal-over-time skill. InstantKill's
 * Activate walks the battle-zone enemies that are not dead, waiting to die or hidden. It hurts
 * each one whose current HP divided by max HP is at or below _belowBloodPercent. During that loop
 * _ChangeHurtHP is hooked to force the damage after defence to current HP plus 2. CheckCanUse
 * applies the same filter and threshold. HealEachTurn only stores its settings and, when
 * activated, adds a new HealEachTurnStatus built from them.
 */
using OBDEZA;
using UnityEngine;


public class InstantKill : ActiveSkill
{
    private MFloatParam _e_belowBloodPercent = new MFloatParam();
    private MIntParam _ekillCounter = new MIntParam();

    public InstantKill(float belowBloodPercent)
    {
        extraSkillIcon = 131121;
        _belowBloodPercent = belowBloodPercent;
        isAttackSkill = true;

        killCounter = 0;
	}

    float _belowBloodPercent
    {
        get => _e_belowBloodPercent.Value;
        set => _e_belowBloodPercent.Value = value;
    }

    int killCounter
    {
        get => _ekillCounter.Value;
        set => _ekillCounter.Value = value;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.instantKill), true);

        // In a puzzle round the end-of-round counter is raised. Otherwise GUI buttons are
        // disabled, and the EnableGUIButtonWithCheck coroutine at the end of Activate re-enables
        // them.
        if(Puzzle.duringPuzzleRound)
        {
            Labyrinth.blockEndWholeRoundCounter ++;
        }
        else
        {
            GUILibObject.DisableGUIButton();
        }

        // The hook is active only around the kill loop, so damage dealt elsewhere is not changed.
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += _ChangeHurtHP;

        for(int i = 0 ; i < Labyrinth.BattleZoneEnemy.Count; i++)
        {
            if(!Labyrinth.BattleZoneEnemy[i].isDead && !Labyrinth.BattleZoneEnemy[i].waitingToDie && !Labyrinth.BattleZoneEnemy[i].hided)
            {
                if(Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP / Labyrinth.BattleZoneEnemy[i].mData.mMaxHP <= _belowBloodPercent)
                {
                    Labyrinth.BattleZoneEnemy[i].isInstantKill = true;
                    // The requested amount, max HP plus 100, is already above full HP. If Hurt
                    // raises the hooked event, _ChangeHurtHP resets the damage to current HP plus
                    // 2.
                    Labyrinth.BattleZoneEnemy[i].Hurt(Labyrinth.BattleZoneEnemy[i].mData.mMaxHP + 100, 0, playerMonsterInstance, false, null, true, false, false, true, 8, true);
                    // Only enemies that Hurt left waiting to die get the Die coroutine here.
                    if (Labyrinth.BattleZoneEnemy[i].waitingToDie)
                    {
                        CoroutineControl.instance.StartCoroutine(Labyrinth.BattleZoneEnemy[i].Die(1));
                    }
                    killCounter ++;
                }
            }
        }
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _ChangeHurtHP;
        if(killCounter  > 0)
        {
            // Lottery skills show the effect with element 0 instead of reading the caster's
            // element.
            if(isLotterySkill)
            {
                SkillInstance.skillEffect.largeEffect(0, 0);
            }
            else
            {
                SkillInstance.skillEffect.largeEffect(playerMonsterInstance.mData.mElement, playerMonsterInstance.mData.mElement);
            }
        }
        CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck(1));
        RestoreGameplay.SaveGame(false);
    }

    /// <summary>
    /// Returns true at the first enemy that Activate would hurt, and false when none qualifies,
    /// including when the list is empty.
    /// </summary>
    public override bool CheckCanUse()
    {
        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
        {
            if (!Labyrinth.BattleZoneEnemy[i].isDead && !Labyrinth.BattleZoneEnemy[i].hided && !Labyrinth.BattleZoneEnemy[i].waitingToDie)
            {
                if (Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP / Labyrinth.BattleZoneEnemy[i].mData.mMaxHP <= _belowBloodPercent)
                {
                    return true;
                }
            }
        }
        return false;
    }

    void _ChangeHurtHP(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        // Sets both damage values to the same figure: an enemy with 40 current HP takes 42.
        damage = oldDamage = enemyInstance.mData.mCurrentHP + 2;
    }
}


/// <summary>
/// Each Activate plays a sound and adds a fresh HealEachTurnStatus, carrying every stored setting,
/// through SkillInstance.lab.AddStatus.
/// </summary>
public class HealEachTurn : PlayerStatusActiveSkill
{
    private float _healRate;
    private bool _isAbsoluteValue;
    public readonly SkillOutcome _skillOutcome;
    public readonly bool[] _skillOutcomeActivateAtTurn;
    private readonly bool _isHealByMaxHP;

    public HealEachTurn(int numOfTurn, float healRate, int id, bool isAbsoluteValue = false, SkillOutcome skillOutcome = null, bool[] skillOutcomeActivateAtTurn = null, bool isHealByMaxHP = false)
    {
        _numOfTurn = numOfTurn;
        _healRate = healRate;
        _id = id;
        _grouping = new int[] { 253 };
        _isAbsoluteValue = isAbsoluteValue;
        _skillOutcome = skillOutcome;
        _skillOutcomeActivateAtTurn = skillOutcomeActivateAtTurn;
        // && binds tighter than ||, so the per-turn flags are dropped when there is no outcome or
        // when their count differs from _numOfTurn. For example, 3 turns with 2 flags drops them.
        if(_skillOutcome == null || _skillOutcomeActivateAtTurn != null && _skillOutcomeActivateAtTurn.Length != _numOfTurn)
        {
            _skillOutcomeActivateAtTurn = null;
        }
        _isHealByMaxHP = isHealByMaxHP;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill), true);
        SkillInstance.lab.AddStatus(new HealEachTurnStatus(playerMonsterInstance, _numOfTurn, _healRate, _id, _isAbsoluteValue, _skillOutcome, _skillOutcomeActivateAtTurn, _isHealByMaxHP), true);
    }

}
