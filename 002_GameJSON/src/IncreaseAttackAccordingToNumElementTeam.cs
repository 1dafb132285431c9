/*
 * Passive skill that, on each player attack, multiplies the attack power of every team monster
 * above 0.1 by one plus the number of distinct team elements times a configured percent. Activate
 * subscribes to the attack event and stores the caster. Whenever any monster was boosted, the
 * caster's UsePassiveSkill runs, a sound plays and the labyrinth's delayPlayerAttack flag is set.
 */
using OBDEZA;

public class IncreaseAttackAccordingToNumElementTeam : PassiveSkill2
{
    PlayerMonsterInstance _caster;

    private MFloatParam _e_percentforEachElement = new MFloatParam();

    public IncreaseAttackAccordingToNumElementTeam(float percentforEachElement)
    {
        _percentforEachElement = percentforEachElement;
    }

    private float _percentforEachElement
    {
        get
        {
            return _e_percentforEachElement.Value;
        }

        set
        {
            _e_percentforEachElement.Value = value;
        }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        _caster = caster;
    }

    void PerformPlayerAttackFunc()
    {
        // Example: three distinct elements at 0.1 per element give 1 + 3 * 0.1 = 1.3.
        float atkIncrease = 1 + CheckNumElement() * _percentforEachElement;

        bool shouldActive = false;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= atkIncrease;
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

    int CheckNumElement()
    {
        // There are seven buckets, so each mElement must lie in 0 to 6. Bucket 0 counts as a
        // distinct element here like any other.
        int[] numElement = new int[7];
        int haveNumElement = 0;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            numElement[Labyrinth.LevelPlayerMonster[i].mData.mElement]++;
        }
        for (int i = 0; i < numElement.Length; i++)
        {
            if (numElement[i] > 0)
            {
                haveNumElement++;
            }
        }
        return haveNumElement;
    }
}
