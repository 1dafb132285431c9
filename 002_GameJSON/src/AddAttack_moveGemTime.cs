/*
 * Raises attack before each player attack and extends the gem-moving countdown through a
 * puzzle-time hook. Activate subscribes PerformPlayerAttackFunc to the player attack event and
 * registers EndWholeRoundFunc with Puzzle, passing int.MaxValue as the second argument; DeActivate
 * undoes both. In each attack, every monster whose mAimPower is above 0.1 has it multiplied by the
 * damage rate. If any monster changed, the skill plays its sound, sets Labyrinth.delayPlayerAttack
 * and reports use through the caster.
 */
using UnityEngine;

/// <summary>
/// 提升攻擊力、寶石時間，並且每一輪開始會增加更多時間
/// </summary>
public class AddAttack_moveGemTime : PassiveSkill2
{
    PlayerMonsterInstance _caster;

    OBDEZA.MFloatParam _e_addedTime = new OBDEZA.MFloatParam();
    float _addedTime
    {
        get { return _e_addedTime.Value; }
        set { _e_addedTime.Value = value; }
    }

    OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();
    float _damagePercent
    {
        get { return _e_damagePercent.Value; }
        set { _e_damagePercent.Value = value; }
    }

    public AddAttack_moveGemTime(float damageRate, float addedTime)
    {
        _addedTime = addedTime;
        activatePSPriority = 1;
        _damagePercent = damageRate;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        _caster = caster;
        Puzzle.AddChangePuzzleTimeFunc(EndWholeRoundFunc, int.MaxValue);
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        Puzzle.RemoveChangePuzzleTimeFunc(EndWholeRoundFunc);
    }

    void EndWholeRoundFunc()
    {
        // Each call adds the full _addedTime, so a value of 2 raises a countdown of 5 to 7.
        Puzzle.protectedData.timeBarCountDownTime += _addedTime;
    }

    void PerformPlayerAttackFunc()
    {
        bool hasActiveSkill = false;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                // A rate of 1.5 turns 100 into 150; monsters at or below 0.1 count as not
                // attacking and are left out.
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _damagePercent;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
                hasActiveSkill = true;
            }
        }
        if (hasActiveSkill)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), needBasicSettingTemp:true);
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
    }
}
