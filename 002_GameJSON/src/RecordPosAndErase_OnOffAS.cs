/*
 * A toggle that records the board positions of gems of the listed elements when turned on. When
 * turned off, it erases and damages at those positions through an EraseGemAndDamage_V3 built from
 * them. Rounds in which the player moved are counted at round end. A red face hint appears one
 * round before the limit, and at the limit the skill removes its group entry and forces itself
 * off. With _willNotEraseWhenTimeEnds set, reaching the limit cancels the erase. The recorded
 * positions and the round count are saved and loaded.
 */
using UnityEngine;
using System.Linq;
using OBDEZA;
using System.Collections.Generic;

public class RecordPosAndErase_OnOffAS : OnOffActiveSkill
{
    MIntArray _recordElement;
    MIntParam _turnToClear;
    MBoolParam _canOffAnyTime;
    MBoolParam _willNotEraseWhenTimeEnds;
    MIntParam _turnPassed;
    List<int> _recordedPos;
    MFloatParam _lv1Damage;
    MFloatParam _lv2Damage;
    public RecordPosAndErase_OnOffAS( int[] recordElement,  int turnToClear, bool canOffAnyTime, bool willNotEraseWhenTimeEnds,
        float lv1Damage = 1, float lv2Damage = 1.5f) 
        : base(PlayerMonsterGetType.WHOLE_TEAM,null)
    {
		activeSkillType = 1;
        _recordElement = new MIntArray(recordElement);
        _turnToClear = new MIntParam(turnToClear);
        this.canOffAnyTime = canOffAnyTime;
        _willNotEraseWhenTimeEnds = new MBoolParam(willNotEraseWhenTimeEnds);
        _recordedPos = new List<int>();
        _turnPassed = new MIntParam(0);
        onOffASGroup = OnOffASGroup.RecordPosAndErase;
        onIconIndex = IconIndex.ICON390;
        _lv1Damage = new MFloatParam(lv1Damage);
        _lv2Damage = new MFloatParam(lv2Damage);
    }



    public override bool CheckCanUse()
    {
        // Use is refused when no gem of a listed element is on the board; otherwise the base rules
        // decide.
        _recordedPos = SkillInstance.GetPuzzleGemIndexByType(PuzzleGemIndexGetType.BASE_ON_ELEMENT, _recordElement.ToIntArray()).ToList();
        if (_recordedPos.Count <= 0)
        {
            return false;
        }
        return base.CheckCanUse();
    }

    protected override void ActivateToOn(PlayerMonsterInstance playerMonster)
    {
        // Positions are taken again at the moment of turning on, so later board changes do not
        // move the cells the erase hits.
        _recordedPos = SkillInstance.GetPuzzleGemIndexByType(PuzzleGemIndexGetType.BASE_ON_ELEMENT, _recordElement.ToIntArray()).ToList();

        SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
        _turnPassed.Value = 0;
    }

    protected override void ActivateToOff()
    {
        
        
        SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;

        SkillInstance.UnDisplayPlayerFaceHint(_defaultPlayerMonsterInstance);
        // Expiry with the flag set skips the erase. The list is left as it is, but ActivateToOn
        // overwrites it next time.
        if (_willNotEraseWhenTimeEnds.Value && _turnPassed.Value >= _turnToClear.Value)
            return;
        EraseGemAndDamage_V3 eraseGemAndDamage_V3 = new EraseGemAndDamage_V3(_recordedPos.ToArray(),new int[]{1,2,3,4,5,6}, 99999, null, null, null, false,true,0,false, _lv1Damage.Value, _lv2Damage.Value,null, null, null);

        // The erase runs only if the built skill's own CheckCanUse passes.
        if (eraseGemAndDamage_V3.CheckCanUse())
        {
            eraseGemAndDamage_V3.Activate(_defaultPlayerMonsterInstance);
        }
        _recordedPos.Clear();
        _turnPassed.Value = 0;
    }



    void BeforeEndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {

            _turnPassed.Value++;
            // With a limit of 3, the hint turns red after the second moved round.
            if (_willNotEraseWhenTimeEnds.Value && _turnPassed.Value +1 >= _turnToClear.Value)
            {
                SkillInstance.DisplayPlayerFaceHint(_defaultPlayerMonsterInstance);
                SkillInstance.SetPlayerFaceHintColor(_defaultPlayerMonsterInstance, new Color(1, 0, 0));
            }
            if (_turnPassed.Value >= _turnToClear.Value)
            {
                for (int i = 0; i < activatedGroup.Count; i++)
                {
                    if (activatedGroup[i] == onOffASGroup)
                    {
                        activatedGroup.RemoveAt(i);
                        activatedSkillPlayerIndex.RemoveAt(i);
                        break;
                    }
                }
                DisplayOffIcon();
                ForceActivateToOff();
            }

        }
    }

    public override void _Save(int[] _intArray, ref int _intArrayCounter)
    {
        // The layout is count, then positions, then rounds. Positions 3 and 7 after one round
        // write 2, 3, 7, 1.
        _intArray[_intArrayCounter++] = _recordedPos.Count;
        for (int i = 0; i < _recordedPos.Count; i++)
        {
            _intArray[_intArrayCounter++] = _recordedPos[i];
        }
        _intArray[_intArrayCounter++] = _turnPassed.Value;
    }

    public override void _Load(int[] _intArray, ref int _intArrayCounter)
    {
        // Reads the count first, then that many positions, matching _Save.
        int loopLength = _intArray[_intArrayCounter++];
        _recordedPos = new List<int>();
        for (int i = 0; i < loopLength; i++)
        {
            _recordedPos.Add( _intArray[_intArrayCounter++] );
        }
        _turnPassed = new MIntParam(_intArray[_intArrayCounter++]);
    }
}
