/*
 * Protects an enemy with a skill condition built from a list of elements: while that condition is
 * invalid on a turn the player moved, each hit on it is capped at 1 damage. A single element
 * builds one SC_NumGemAte, and several elements build one SC_NumGemAte per element inside an
 * SC_Multi. A DefenceMagicCycle effect follows the state. In normal mode it starts shown, is
 * removed once a combo makes the condition valid, and is shown again at round end. With reverse it
 * starts removed, shows when a combo leaves the condition invalid, and is removed at round end.
 */
using UnityEngine;

public class EraseElementToAttackEA : NewEnemyAttribute
{
    /// <summary>
    /// Element codes; codes 1 to 6 each have their own icon when a single element is given.
    /// </summary>
    private OBDEZA.MIntParam[] _element;//I, Debug

    private SkillCondition _skillCondition;
    private GameObject _defenceEffect;
    private DefenceMagicCycle _defenceMagicCycle;

    /// <summary>
    /// Changes both the condition's arguments and the direction in which the effect is shown and
    /// removed.
    /// </summary>
    private bool _reverse;
    
    /// <summary>
    /// use element[] to attack
    /// </summary>
    /// <param name="element">element</param>
    public EraseElementToAttackEA(int[] element, bool reverse = false)
    {
        _reverse = reverse;
        ArrayLib.ToMHMIntParamArray(element, ref _element);//I, Debug
    }

    protected override void _Activate()
    {
        if (_enemyInstance != null)
        {
            IconIndex iconIndex = IconIndex.ICON143;
            // An empty list returns before anything is created or subscribed. Several elements
            // keep ICON143. A single element picks its own icon, and an unknown code also returns
            // early.
            switch (_element.Length)
            {
                case 0: return;
                case 1:
                    {
                        switch (_element[0].Value)
                        {
                            case 1: iconIndex = IconIndex.ICON072; break;
                            case 2: iconIndex = IconIndex.ICON071; break;
                            case 3: iconIndex = IconIndex.ICON073; break;
                            case 4: iconIndex = IconIndex.ICON070; break;
                            case 5: iconIndex = IconIndex.ICON074; break;
                            case 6: iconIndex = IconIndex.ICON116; break;
                            default: return;
                        }
                        break;
                    }
            }
            _enemyInstance.DisplayBossIcon(iconIndex);

            _defenceEffect = GameObject.Instantiate(Resources.Load("DefenceMagicCycle/DefenceMagicCycle1"), _enemyInstance.effectPos, _enemyInstance.monsterFaceT.rotation) as GameObject;
            _defenceMagicCycle = _defenceEffect.GetComponent<DefenceMagicCycle>();
            _defenceMagicCycle.transform.Translate(0, 0, -.2f);
            // Scale follows the enemy's height; for example, heightPortion 2 gives 0.5 on each
            // axis.
            _defenceMagicCycle.transform.localScale = new Vector3(_enemyInstance.mData.heightPortion / 4f, _enemyInstance.mData.heightPortion / 4f, _enemyInstance.mData.heightPortion / 4f);            

            if (_element.Length == 1)
            {
                if (_reverse)
                {
                    // Reverse and normal conditions differ only in the first argument (1 versus
                    // int.MaxValue) and in the third and ninth flags.
                    _skillCondition = new SC_NumGemAte(1, false, true, _element[0].Value, false, 0, false, false, true, false, int.MaxValue, false);
                }
                else
                {
                    _skillCondition = new SC_NumGemAte(int.MaxValue, false, false, _element[0].Value, false, 0, false, false, false, false, int.MaxValue, false);
                }
                _defenceMagicCycle.Init(3, _element[0].Value);
            }
            else
            {
                _skillCondition = new SC_Multi(null, true, false, false);
                SkillCondition[] skillConditionInUse = new SkillCondition[_element.Length];
                for (int i = 0; i < skillConditionInUse.Length; i++)
                {
                    if (_reverse)
                    {
                        skillConditionInUse[i] = new SC_NumGemAte(1, false, true, _element[i].Value, false, 0, false, false, true, false, int.MaxValue, false);
                    }
                    else
                    {
                        skillConditionInUse[i] = new SC_NumGemAte(int.MaxValue, false, false, _element[i].Value, false, 0, false, false, false, false, int.MaxValue, false);
                    }
                }
                ((SC_Multi)_skillCondition).SetSkillCondition(skillConditionInUse);
                _defenceMagicCycle.Init(3, -1);
            }

            if (!_reverse)
            {
                _defenceMagicCycle.Display(-1);
            }
            else
            {
                _defenceMagicCycle.Remove(0);
            }


            // The condition is activated before the handlers are added, because EatComboFunc and
            // AlterToEnemyDamageAfterDefenceFunc both call IsValid on it.
            _skillCondition.Activate(_enemyInstance);

            SkillInstance.eatComboEvent += EatComboFunc;
            SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        }
    }
    protected override void _DeActivate()
    {
        // These null checks cover activations that returned early and created neither condition
        // nor effect; removing handlers that were never added does nothing.
        if (_skillCondition != null)
        {
            _skillCondition.DeActivate();
        }
        if (_defenceMagicCycle != null)
        {
            _defenceMagicCycle.Remove(0);
        }

        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    /// <summary>
    /// Runs on each combo: normal mode removes the effect once the condition is valid, and reverse
    /// mode shows it while the condition is invalid.
    /// </summary>
    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatemGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        if (_skillCondition.IsValid() && !_reverse && _defenceMagicCycle != null)
        {
            _defenceMagicCycle.Remove(0);
        }
        if (!_skillCondition.IsValid() && _reverse && _defenceMagicCycle != null)
        {
            _defenceMagicCycle.Display(3);
        }
    }

    private void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool ifYesDoNotDisplayEffect, int attackType)
    {
        // Only hits on this enemy are capped, and only after the player has moved; for example,
        // 350 becomes 1 while 0.4 is left unchanged.
        if (enemyInstance == _enemyInstance && !_skillCondition.IsValid() && Puzzle.protectedData.haveMoved)
        {
            if (damage > 1)
            {
                damage = 1;
            }
        }
    }

    private void EndWholeRoundFunc()
    {
        // Runs only on rounds where the player moved or enemy rounds are being reduced.
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
        {
            if (_defenceMagicCycle != null && !_reverse)
            {
                _defenceMagicCycle.Display(3);
            }
            else if (_defenceMagicCycle != null)
            {
                _defenceMagicCycle.Remove(0);
            }
        }
    }
}
