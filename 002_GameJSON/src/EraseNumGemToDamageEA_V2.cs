using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss attribute: damage is forced to 1 unless the gems cleared in this turn's first wave exactly
/// equal _requireNum; the counter shows the difference.
/// </summary>
public class EraseNumGemToDamageEA_V2 : NewEnemyAttribute
{
    private Int32 _requireNum;
    private Int32 _erasedGemNum;
    private Boolean _duringFirstDetect;

    private tk2dTextMesh _effectTextNumber;
    private GameObject defenceEffect;
    private DefenceMagicCycle defenceMC;


    public EraseNumGemToDamageEA_V2(Int32 requireNum)
    {
        _requireNum = requireNum;
    }

    protected override void _Activate()
    {
        _erasedGemNum = 0;
        _duringFirstDetect = true;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += BeforeNewGemMoveDownFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += _ChangeHurtHP;

		InitEffect();
    }

    protected override void _DeActivate()
    {
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown -= BeforeNewGemMoveDownFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _ChangeHurtHP;
        RemoveEffect();
    }
    private void EatComboFunc(Int32 numEaten, Int32 numEatenLv2, Int32 element, Vector3 pos, PuzzleGem[] eatenGem, ref Single percent, ref Single additonalPercentToMagnitude)
    {
        if (_duringFirstDetect)
        {
            _erasedGemNum += numEaten;
            InitEffect();
        }
    }

    private void BeforeNewGemMoveDownFunc()
    {
        _duringFirstDetect = false;
        // The defence circle is removed only on an exact match; clearing too many gems keeps it.
        if (_erasedGemNum == _requireNum)
        {
            defenceMC.Remove(0);
        }
    }
    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            _duringFirstDetect = true;
            // The count resets every round in which the player moved, so progress never carries
            // over.
            _erasedGemNum = 0;
            InitEffect();
        }
    }
    private void _ChangeHurtHP(PlayerMonsterInstance attacker, ref Single damage, ref Single oldDamage, Int32 element, EnemyInstance enemyInstance, Boolean isTesting = false, Int32 attackType = -1)
    {
        // Only an exact count opens full damage; 7 cleared against 6 required still deals 1.
        if (_erasedGemNum != _requireNum)
        {
            damage = oldDamage = 1;
        }
    }

    private void SetEffect()
    {
        _effectTextNumber = (Instantiate(Resources.Load("BossResources/BossSkillGenericText"), new Vector3(_enemyInstance.effectPos.x, _enemyInstance.effectPos.y, _enemyInstance.effectPos.z - 0.3f), Quaternion.identity) as GameObject).GetComponent<tk2dTextMesh>();
        _effectTextNumber.transform.parent = RestoreGameplay.gameObjectDestoryEachGameT;

        defenceEffect = Instantiate(Resources.Load("DefenceMagicCycle/DefenceMagicCycle1"), _enemyInstance.effectPos, _enemyInstance.monsterFaceT.rotation) as GameObject;
        defenceMC = defenceEffect.GetComponent<DefenceMagicCycle>();
        defenceMC.transform.Translate(0, 0, -0.2f);
        defenceMC.transform.localScale = new Vector3(_enemyInstance.mData.heightPortion / 4, _enemyInstance.mData.heightPortion / 4, _enemyInstance.mData.heightPortion / 4);
        defenceMC.Init(3, 6);
    }
    private void InitEffect()
    {
        if (_effectTextNumber != null)
        {
            defenceMC.Display(3);
            _effectTextNumber.gameObject.SetActive(true);
            Int32 remainingGemCount = _requireNum - _erasedGemNum;
            _effectTextNumber.text = remainingGemCount == 0 ? string.Empty : string.Empty + remainingGemCount;
            // A negative remainder means too many gems were cleared, and it is shown in red.
            if (remainingGemCount < 0)
            {
                _effectTextNumber.color = Color.red;
            }
            else
            {
                _effectTextNumber.color = Color.white;
            }
            _effectTextNumber.Commit();
        }
        else
        {
            SetEffect();
            defenceMC.Display(3);
            InitEffect();
        }
    }
    private void RemoveEffect()
    {
        if (_effectTextNumber != null)
        {
            Destroy(_effectTextNumber);

            defenceMC.Remove(0);
            Destroy(defenceEffect, 1);
        }
    }
}
