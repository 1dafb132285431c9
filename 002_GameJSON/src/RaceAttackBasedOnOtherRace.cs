/*
 * Passive skill that, on each player attack, boosts monsters of one race by a base factor.
 * Monsters of a second race get a factor that grows with how many first-race monsters are on the
 * team, capped at a maximum. Activate stores the caster and subscribes to the attack event.
 */
using OBDEZA;

public class RaceAttackBasedOnOtherRace : PassiveSkill2
{
    readonly int _ifHaveThisRace;
    readonly int _increaseForThisRace;
    readonly float _percentIncreaseFoEachNum;
    readonly float _baseIncreaseForAll;
    readonly float _maxPercent;
    PlayerMonsterInstance _caster;

    public RaceAttackBasedOnOtherRace(int ifHaveThisRace, int increaseForThisRace, float percentIncreaseFoEachNum, float maxPercent, float baseIncreaseForAll)
    {
        _ifHaveThisRace = ifHaveThisRace;
        _increaseForThisRace = increaseForThisRace;
        _percentIncreaseFoEachNum = percentIncreaseFoEachNum;
        _baseIncreaseForAll = baseIncreaseForAll;
        _maxPercent = maxPercent;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
    }

    private void PerformPlayerAttackFunc()
    {
        bool shouldActive = false;
        int numIf = 0;

        // The first pass counts every _ifHaveThisRace member, including ones at 0.1 power or less.
        // It multiplies only those above 0.1 by the base factor.
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_ifHaveThisRace))
            {
                numIf++;
                if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _baseIncreaseForAll;
                    Labyrinth.LevelPlayerMonster[i].JumpDigital();
                    shouldActive = true;
                }
            }
        }
        // A monster for which IsRace matches both race values is multiplied in both passes, so its
        // factors compound.
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f && Labyrinth.LevelPlayerMonster[i].mData.IsRace(_increaseForThisRace))
            {
                // Example: base 1.2, 0.1 per member, 3 members and a cap of 1.4 give 1.2 + 0.3 =
                // 1.5, clamped to 1.4.
                float percentIncrease = _baseIncreaseForAll + numIf * _percentIncreaseFoEachNum;
                if (percentIncrease > _maxPercent)
                {
                    percentIncrease = _maxPercent;
                }
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= percentIncrease;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
                shouldActive = true;
            }
        }
        if (shouldActive)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
    }
}
