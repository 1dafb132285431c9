using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss attribute: all damage is 1 unless the gems cleared in the first wave of combos reach
/// _requireNum, which then deals a hit equal to the boss's maximum HP.
/// </summary>
public class EraseNumGemToDamageEA : NewEnemyAttribute
{
    private Int32 _requireNum;
    private Int32 _erasedGemNum;
    private Boolean _duringFirstDetect;

    private tk2dTextMesh _effectTextNumber;
    private GameObject defenceEffect;
    private DefenceMagicCycle defenceMC;


    public EraseNumGemToDamageEA(Int32 requireNum)
	{
		_requireNum = requireNum;
	}

    protected override void _Activate()
    {
        _erasedGemNum = 0;
        InitEffect();
        // Only combos from the player's own move count; cascades after new gems fall are ignored.
        _duringFirstDetect = true;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += BeforeNewGemMoveDownFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += _ChangeHurtHP;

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

            if (_erasedGemNum >= _requireNum)
            {
                RemoveEffect();
                // The lethal hit waits until the player's normal damage has been dealt; the
                // handler is held once however many combos follow.
                SkillInstance.finishDamageEnemyEvent -= FinishDamageEnemyFunc;
                SkillInstance.finishDamageEnemyEvent += FinishDamageEnemyFunc;
            }
            else
            {
                InitEffect();
            }
        }
    }

    private void BeforeNewGemMoveDownFunc()
    {
        _duringFirstDetect = false;
    }
    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            InitEffect();
            _duringFirstDetect = true;
        }
    }
    private void _ChangeHurtHP(PlayerMonsterInstance attacker, ref Single damage, ref Single oldDamage, Int32 element, EnemyInstance enemyInstance, Boolean isTesting = false, Int32 attackType = -1)
    {
        damage = oldDamage = 1;
    }

    private void FinishDamageEnemyFunc(ref Single delayTime)
    {
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += _ChangeHurtHP_2;
        // _ChangeHurtHP_2 is attached only around this call, so that only this Hurt gets max-HP
        // damage.
        Labyrinth.DoSingleAttackPredit(_enemyInstance.Hurt(_enemyInstance.mData.mMaxHP, 0, null, false, Resources.Load("BloodLost") as GameObject, false, false, false, true, 8, true), _enemyInstance);
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _ChangeHurtHP_2;
        
        SkillInstance.finishDamageEnemyEvent -= FinishDamageEnemyFunc;
    }

    private void _ChangeHurtHP_2(PlayerMonsterInstance attacker, ref Single damage, ref Single oldDamage, Int32 element, EnemyInstance enemyInstance, Boolean isTesting = false, Int32 attackType = -1)
    {
        damage = oldDamage = _enemyInstance.mData.mMaxHP;
        // When the damage would exactly equal current HP, it is raised by 1 so the hit still goes
        // past zero HP.
        if (Mathf.Approximately(damage, enemyInstance.mData.mCurrentHP))
        {
            damage += 1;
        }
    }

    public override void Save(Int32[] saveArray, ref Int32 saveArrayCounter)
    {
        // The block length is 2, followed by the erased count and the required count.
        saveArray[saveArrayCounter++] = 2;
        saveArray[saveArrayCounter++] = _erasedGemNum;
        saveArray[saveArrayCounter++] = _requireNum;

        if (_requireNum > _erasedGemNum)
        {
            InitEffect();
        }
    }

    public override void Load(Int32[] saveArray)
    {
        _erasedGemNum = saveArray[0];
        _requireNum = saveArray[1];
        InitEffect();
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
			_effectTextNumber.gameObject.SetActive(true);
            // Remaining gems are shown; the text is blank once the goal is met.
            _effectTextNumber.text = _requireNum > _erasedGemNum ? string.Empty + (_requireNum - _erasedGemNum) : String.Empty;
            _effectTextNumber.Commit();
        }
		else 
		{
			// When no counter exists yet, the effects are built and the method runs again to fill
			// the text.
			SetEffect();
            defenceMC.Display(3);
			InitEffect();
		}
    }
    private void RemoveEffect()
    {
        if (_effectTextNumber != null)
        {
            defenceMC.Remove(0);

            Destroy(defenceEffect, 1);
            Destroy(_effectTextNumber);
        }
    }
}
