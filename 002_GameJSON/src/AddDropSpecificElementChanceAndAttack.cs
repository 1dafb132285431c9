/*
 * Multiplies the caster's element damage before each player attack and reshapes the gem drop list
 * so the skill element appears more often. Activate stores the caster, subscribes the attack hook
 * and starts Activate2, which waits one CoroutineControl.wait0 before writing the list. DeActivate
 * restores the plain list and unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AddDropSpecificElementChanceAndAttack : PassiveSkill2
{
    public readonly int element;

    readonly float damagePercent;

    PlayerMonsterInstance caster;

    public readonly int groupID;

    public AddDropSpecificElementChanceAndAttack(int element, float damagePercent, int groupID)
    {
        this.element = element;
        this.damagePercent = damagePercent;
        this.groupID = groupID;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        this.caster = caster;
        CoroutineControl.instance.StartCoroutine(Activate2());
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
    }

    IEnumerator Activate2()
    {
        //Activate會在Start之前執行，要等Lables的Start執行完才能拿到Labels的五五開信息等數據
        yield return CoroutineControl.wait0;
        // The combined list is used only when the caster is the last monster in LevelPlayerMonster
        // and the leader and helper passives share a groupId; the cast below then needs the leader
        // passive to be this same type.
        if (caster == Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count - 1]
            && Labyrinth.leaderPassiveSkill.groupId == Labyrinth.helperPassiveSkill.groupId)
        {
            int helperElement = ((AddDropSpecificElementChanceAndAttack)Labyrinth.leaderPassiveSkill).element;
            if (helperElement == element)
            {
                // Both elements match: 24 base entries plus six copies, so an element in 1 to 6
                // fills 10 of the 30 slots.
                Puzzle.protectedData.canOnlyHaveThisElement.Set(new int[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6,
                                                                            element, element, element, element, element, element});
            }
            else
            {
                // Elements differ: each gets three extra copies, 7 of 30 slots apiece for elements
                // in 1 to 6.
                Puzzle.protectedData.canOnlyHaveThisElement.Set(new int[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6,
                                                                            element, element, element, helperElement, helperElement, helperElement});
            }
        }
        else
        {
            // Single skill: 18 base entries plus two copies, giving the element 5 of 20 slots.
            Puzzle.protectedData.canOnlyHaveThisElement.Set(new int[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6,
                                                                        element, element});
        }
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        // Back to the plain drop list: elements 1 to 6 once each.
        Puzzle.protectedData.canOnlyHaveThisElement.Set(new int[] { 1, 2, 3, 4, 5, 6 });
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
    }

    void PerformPlayerAttackFunc()
    {
        SkillInstance.MultiplyPlayerElementDamageBeforeAttack(damagePercent, caster, element, -1);
    }
}
