/*
 * A passive skill that multiplies each player monster's pending aim power by a fixed rate on every
 * player attack, and scales the puzzle countdown time by a second rate. Activate subscribes the
 * attack handler and registers the time handler with Puzzle, and DeActivate removes both.
 */
using UnityEngine;

public class AddMoveGemTimeAndAttack : PassiveSkill2
{
    float increasedTime;
    PlayerMonsterInstance _caster;
    float _extraTimeRate;
    float _attackRate;


    public AddMoveGemTimeAndAttack(float extraTimeRate, float attackRate, GroupId groupID)
    {
        _attackRate = attackRate;
        _extraTimeRate = extraTimeRate;
        groupId = groupID;
    }
    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        _caster = caster;

        // When AlreadyHaveThisGroupID(true) reports true, the time handler is not registered, but
        // the attack handler above has already been subscribed.
        if (AlreadyHaveThisGroupID(true)) return;
        Puzzle.AddChangePuzzleTimeFunc(EndWholeRoundFunc, 5);


    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        Puzzle.RemoveChangePuzzleTimeFunc(EndWholeRoundFunc);
        AlreadyHaveThisGroupID(false);
    }

    void EndWholeRoundFunc()
    {
        // This multiplies the countdown rather than adding to it. For example, a rate of 1.5 turns
        // 10 seconds into 15.
        Puzzle.protectedData.timeBarCountDownTime*=_extraTimeRate;
    }

    void PerformPlayerAttackFunc()
    {
        bool hadModified = false;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // Only monsters whose aim power is above 0.1 are scaled. For example, 200 with a rate
            // of 1.2 becomes 240.
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _attackRate;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
                hadModified = true;
            }
        }
        // The sound, the attack delay flag and UsePassiveSkill run once per attack, however many
        // monsters were scaled.
        if (hadModified)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
    }

}
