/*
 * Passive skill that multiplies the whole team's attack power when two conditions hold: every team
 * monster's element is in the list, and every listed element was erased this round. Activate
 * stores the caster and subscribes to the attack event.
 */
using OBDEZA;

public class SpecificElementMonstersEatenSpecificGem : PassiveSkill2
{
    int[] _element;
    float _damagePercent;
    PlayerMonsterInstance _caster;

    public SpecificElementMonstersEatenSpecificGem(int[] element, float damagePercent)
    {
        _element = element;
        _damagePercent = damagePercent;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
    }

    void PerformPlayerAttackFunc()
    {
        if (!AllMonstersBelongToElementList()) return;

        for (int i = 0; i < _element.Length; i++)
        {
            // Each listed element is used directly as an index into the erased-this-round flags,
            // so it must lie within that array.
            if (!Puzzle.haveActualErasedEachRound[_element[i]])
            {
                return;
            }
        }
       
        bool shouldActive = false;

        // There is no 0.1 power check here. Every monster is multiplied, and shouldActive is true
        // whenever the team is non-empty.
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _damagePercent;
            Labyrinth.LevelPlayerMonster[i].JumpDigital();
            shouldActive = true;
        }

        if (shouldActive)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
    }
    /// <summary>
    /// Counts monsters whose element appears in the list. The break keeps a duplicated entry from
    /// counting a monster twice, so the count equals team size only when every monster matches. An
    /// empty team passes.
    /// </summary>
    bool AllMonstersBelongToElementList()
    {
        int counter = 0;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            for (int j = 0; j < _element.Length; j++)
            {
                if (_element[j] == Labyrinth.LevelPlayerMonster[i].mData.mElement)
                {
                    counter++;
                    break;
                }
            }
        }
        if (counter == Labyrinth.LevelPlayerMonster.Count) return true;

        return false;
    }
}
