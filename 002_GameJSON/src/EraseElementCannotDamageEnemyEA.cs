/*
 * While a defence circle is showing, each hit on this enemy is capped at 1 damage. The circle is
 * raised when a combo of one of the listed elements is eaten in a phase that counts. EatComboFunc
 * decides whether a combo counts. A combo is in the first-detect phase until FirstGemMoveDownFunc
 * runs, which happens just before new gems fall; after that it is a drop combo. EndWholeRoundFunc
 * lowers the circle and starts the first-detect phase again when haveMoved is set. With an empty
 * element list, nothing is subscribed and no effect is created.
 */
using UnityEngine;

public class EraseElementCannotDamageEnemyEA : NewEnemyAttribute
{
    private readonly OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam[] _element;
    private readonly OBDEZA.MIntParam _e_effectLv = new OBDEZA.MIntParam();
    private bool _isCountFirstDetect;
    private bool _isCountDropCombo;

    /// <summary>
    /// Starts true so that combos on the opening board are treated as first-detect combos.
    /// </summary>
    private bool _isDuringFirstDetect = true;
    private bool _isDisplayingDefenceMC;
    private GameObject defenceEffect;
    private DefenceMagicCycle defenceMC;

    /// <summary>
    /// isCountFirstDetect lets combos made before the first new gems fall raise the circle, and
    /// isCountDropCombo lets later cascade combos raise it.
    /// </summary>
    public EraseElementCannotDamageEnemyEA(int id, int[] element, int effectLv = 1,bool isCountFirstDetect = true,bool isCountDropCombo=false)
    {
        _id = id;
        if (element == null)
        {
            _element = new OBDEZA.MIntParam[0];
        }
        else
        {
            _element = new OBDEZA.MIntParam[element.Length];
            for (var i = 0; i < _element.Length; i++)
            {
                _element[i] = new OBDEZA.MIntParam();
                _element[i].Value = element[i];
            }
        }
        _effectLv = effectLv;
        _isCountFirstDetect = isCountFirstDetect;
        _isCountDropCombo = isCountDropCombo;
    }

    private int _id
    {
        get { return _e_id.Value; }
        set { _e_id.Value = value; }
    }
    private int _effectLv
    {
        get { return _e_effectLv.Value; }
        set { _e_effectLv.Value = value; }
    }

    protected override void _Activate()
    {
        if (_element == null || _element.Length == 0)
        {
            return;
        }
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;

        // The circle is created at the enemy's effectPos and takes the rotation of monsterFaceT.
        defenceEffect = Object.Instantiate(Resources.Load("DefenceMagicCycle/DefenceMagicCycle1"), _enemyInstance.effectPos, _enemyInstance.monsterFaceT.rotation) as GameObject;
        defenceMC = defenceEffect.GetComponent<DefenceMagicCycle>();
        // Translate uses the object's own space by default, so the circle moves 0.2 along its
        // local z.
        defenceMC.transform.Translate(0f, 0f, -0.2f);
        // The scale is a quarter of heightPortion on every axis, so a heightPortion of 2 gives
        // 0.5.
        defenceMC.transform.localScale = new Vector3(_enemyInstance.mData.heightPortion / 4f, _enemyInstance.mData.heightPortion / 4f, _enemyInstance.mData.heightPortion / 4f);
    }
    protected override void _DeActivate()
    {
        if (_element == null || _element.Length == 0)
        {
            return;
        }
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;

        // The circle object is destroyed after a one-second delay.
        Object.Destroy(defenceEffect, 1f);
    }
    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // Once the circle is up, further combos are ignored until the round resets.
        if (_isDisplayingDefenceMC)
        {
            return;
        }
        var comboCounts = false;
        // For example, with the defaults (first detect counted, drops not), a matching combo from
        // the board as the player left it raises the circle, but a matching cascade after gems
        // fall does not.
        if (_isDuringFirstDetect)
        {
            if (_isCountFirstDetect)
            {
                comboCounts = true;
            }
        }
        else if (_isCountDropCombo)
        {
            comboCounts = true;
        }
        if (comboCounts)
        {
            for (var i = 0; i < _element.Length; i++)
            {
                // Only the first matching element initialises the circle; the loop stops there.
                if (element == _element[i].Value)
                {
                    defenceMC.Init(_effectLv,element);
                    defenceMC.Display(-1);
                    _isDisplayingDefenceMC = true;
                    break;
                }
            }
        }
    }
    private void FirstGemMoveDownFunc()
    {
        _isDuringFirstDetect = false;
    }
    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            _isDuringFirstDetect = true;
            defenceMC.Remove(0);
            _isDisplayingDefenceMC = false;
        }
    }

    private void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting, int attackType)
    {
        // A hit of 500 becomes 1, and hits of 1 or less are unchanged. Test passes are not
        // excluded, so they also see the cap.
        if ((enemyInstance == _enemyInstance) && _isDisplayingDefenceMC && damage > 1f)
        {
            damage = 1f;
        }
    }
}
