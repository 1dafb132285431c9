/*
 * Passive skill that multiplies the attack power of team monsters of the given races by one of two
 * factors. The factor is chosen once at activation, from how many distinct elements those race
 * members cover. Activate fixes _currentPercent and subscribes to the attack event. Each attack
 * then applies that fixed factor to matching monsters above 0.1 power, so team changes after
 * activation do not change the choice.
 */
using OBDEZA;

public class IncreaseRaceAttackBasedOnNumElement : PassiveSkill2
{
    readonly int[] _race;
    readonly float _normalPercent;
    readonly float _percentWhenNumElementMet;
    readonly int _numElement;

    float _currentPercent;

    PlayerMonsterInstance _caster;

    public IncreaseRaceAttackBasedOnNumElement(int[] race, float normalPercent, float percentWhenNumElementMet, int numElement)
    {
        _race = race;
        _normalPercent = normalPercent;
        _percentWhenNumElementMet = percentWhenNumElementMet;
        _numElement = numElement;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        bool[] haveElement = new bool[7];
        int numDifferentElement = 0;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race))
            {
                haveElement[Labyrinth.LevelPlayerMonster[i].mData.mElement] = true;
            }
        }
        // Only element indices 1 to 6 are counted, so a race member with element 0 adds nothing.
        // mElement must still be below 7 for the store above.
        for (int h = 1; h <= 6; h++)
        {
            if (haveElement[h])
                numDifferentElement++;
        }
        // Example: with _numElement 3 and race members covering elements 1, 2 and 4, the count is
        // 3 and _percentWhenNumElementMet applies. Covering only two elements falls back to
        // _normalPercent.
        if (numDifferentElement >= _numElement)
        {
            _currentPercent = _percentWhenNumElementMet;
        }
        else
        {
            _currentPercent = _normalPercent;
        }
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        _caster = caster;
    }

    void PerformPlayerAttackFunc()
    {
        bool shouldActive = false;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race) && Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _currentPercent;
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
