/*
 * Passive skill that multiplies the attack power of team monsters whose element is in a list.
 * Three conditions must all hold: the team holds every listed element, optionally holds no other
 * element, and this round erased enough different gem colours. PerformPlayerAttackFunc checks
 * these through HaveEnoughValidElement, then applies the factor to matching monsters above 0.1
 * power. Activate stores the caster and subscribes to the attack event.
 */
using OBDEZA;

public class Skill412 : PassiveSkill2
{
    int[] _element;
    PlayerMonsterInstance _caster;
    bool _countHeartForMustEatenNum;
    bool _isOnlyHaveValidElement;

    private MFloatParam _e_damagePercent = new MFloatParam();
    private MIntParam _e_mustEatenNum = new MIntParam();

    public Skill412(int[] element, float damagePercent, int mustEatenNum, bool countHeartForMustEatenNum = true,bool isOnlyHaveValidElement = false)
    {
        _element = element;
        _damagePercent = damagePercent;
        _mustEatenNum = mustEatenNum;
        _countHeartForMustEatenNum = countHeartForMustEatenNum;
        _isOnlyHaveValidElement = isOnlyHaveValidElement;
    }

    private float _damagePercent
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

    private int _mustEatenNum
    {
        get
        {
            return _e_mustEatenNum.Value;
        }

        set
        {
            _e_mustEatenNum.Value = value;
        }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
    }

    void PerformPlayerAttackFunc()
    {
        if (!HaveEnoughValidElement()) return;

        bool shouldActive = false;

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            bool match = false;
            // Linear search of the element list; a monster matches if any entry equals its
            // element.
            for (int j = 0; j < _element.Length; j++)
            {
                if (_element[j] == Labyrinth.LevelPlayerMonster[i].mData.mElement)
                {
                    match = true;
                    break;
                }
            }
            if (match &&  Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _damagePercent;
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
    bool HaveEnoughValidElement()
    {
        // One flag per listed element, set when any team monster has that element. A duplicate
        // entry simply repeats the same check.
        bool[] haveEnoughElement = new bool[_element.Length];
        for (int i=0;i<_element.Length;i++)
        {
            for (int j=0;j< Labyrinth.LevelPlayerMonster.Count;j++)
            {
                if (_element[i] == Labyrinth.LevelPlayerMonster[j].mData.mElement)
                {
                    haveEnoughElement[i] = true;
                }
            }
        }
        for (int i=0;i< haveEnoughElement.Length;i++)
        {
            if (!haveEnoughElement[i]) return false;
        }

        // With this option, a single team monster whose element is outside the list blocks the
        // skill.
        if (_isOnlyHaveValidElement)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                if (!_element.Contains(Labyrinth.LevelPlayerMonster[i].mData.mElement))
                {
                    return false;
                }
            }
        }
        int colorNum = 0;
        if (_countHeartForMustEatenNum)
        {
            // Erased colours are counted from index 1 upward, so index 0 never contributes.
            for (int k = 1; k < Puzzle.haveActualErasedEachRound.Length; k++)
            {
                if (Puzzle.haveActualErasedEachRound[k])
                {
                    colorNum++;
                }
            }
        }
        else
        {
            for (int k = 1; k < Puzzle.haveActualErasedEachRound.Length; k++)
            {
                // Index 6 is skipped when _countHeartForMustEatenNum is false.
                if (Puzzle.haveActualErasedEachRound[k] && k != 6)
                {
                    colorNum++;
                }
            }
        }
        // Example: with 3 required, erasing indices 1, 3 and 6 counts 3 when the flag is set.
        // Without the flag it counts 2, which fails.
        if (colorNum < _mustEatenNum) return false;

        return true;
    }
}
