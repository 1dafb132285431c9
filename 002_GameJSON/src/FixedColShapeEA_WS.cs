/*
 * Penalizes the player while active: healing is cancelled through StopRecover, the supplied skill
 * outcomes are kept on, and a column marker effect is shown. A single combo that erases enough
 * gems in the columns listed in _cols, with a combo element found in _elementGetType, lifts both
 * for the rest of that round. EndWholeRoundFunc reinstates them after a round in which the player
 * moved, so each lift lasts one round. Display and hide events for extra gems rebuild the marker
 * effect.
 */
using System.Collections.Generic;
using UnityEngine;
using System;



/// <summary>
/// 특정 열에 퍼즐이 고정되는 몬스터
/// 
/// 해당 열을 계속 쪼개서, 열 개수만큼 먹으면 패널티 해제되는 특성 반영
/// </summary>
public class FixedColShapeEA_WS : NewEnemyAttribute
{
    /// <summary>
    /// Column indexes matched against each eaten gem's colIndex.
    /// </summary>
    int[] _cols;
    bool _onlyCountLv2;
    bool _canDamageWithOver;
    ElementGetType _elementGetType;
    SkillOutcome[] _skillOutcomes;
    /// <summary>
    /// Set once the erase target is reached in a round; cleared at the end of each round in which
    /// the player moved.
    /// </summary>
    bool targetGemErased = false;
    List<GameObject> _gameObjects = new List<GameObject>();

    public FixedColShapeEA_WS(int[] cols, ElementGetType elementGetType, SkillOutcome[] skillOutcomes, bool onlyCountLv2 = false, bool canDamageWithOver = true)
    {
        _cols = cols;
        _onlyCountLv2 = onlyCountLv2;
        _canDamageWithOver = canDamageWithOver;
        _elementGetType = elementGetType;

        // A missing element filter is replaced with the NONE type.
        if (elementGetType == null)
        {
            _elementGetType = new ElementGetType(ElementGetType.Type.NONE);
        }

        _skillOutcomes = skillOutcomes;
    }

    protected override void _Activate()
    {
        SkillInstance.displayExtraGemEvent += DisplayExtraGemFunc;
        SkillInstance.hideExtraGemEvent += HideExtraGemFunc;
        SkillInstance.eatComboEvent += EatComboFunc;

        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

        SkillInstance.alterPlayerHPEvent += StopRecover;
        targetGemErased = false;

        if (_skillOutcomes != null)
        {
            for (int i = 0; i < _skillOutcomes.Length; i++)
            {
                _skillOutcomes[i].Activate();
            }
        }

        InitEffect();
    }

    protected override void _DeActivate()
    {
        SkillInstance.displayExtraGemEvent -= DisplayExtraGemFunc;
        SkillInstance.hideExtraGemEvent -= HideExtraGemFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;

        SkillInstance.alterPlayerHPEvent -= StopRecover;

        if (_skillOutcomes != null)
        {
            for (int i = 0; i < _skillOutcomes.Length; i++)
            {
                _skillOutcomes[i].ForceDeActivate();
            }
        }

        RemoveEffect();
    }

    void EndWholeRoundFunc()
    {
        // Rounds in which the player did not move leave the flag and the penalty as they are.
        if (Puzzle.protectedData.haveMoved == false)
        {
            return;
        }

        // A penalty lifted this round is put back here, so it stays off only until the round ends.
        if (targetGemErased)
        {
            SkillInstance.alterPlayerHPEvent += StopRecover;

            if (_skillOutcomes != null)
            {
                for (int i = 0; i < _skillOutcomes.Length; i++)
                {
                    _skillOutcomes[i].Activate();
                }
            }
        }

        targetGemErased = false;
    }

    void DisplayExtraGemFunc()
    {
        RemoveEffect();
        InitEffect();
    }

    void HideExtraGemFunc()
    {
        RemoveEffect();
        InitEffect(5, 3);
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // 세로 3열을 지우면 패널티 해제
        int cols = _cols.Length * (Puzzle.vertLineCount > 5 ? 8 : 5);
        for (int i = 0; i < numEaten; i++)
        {
            // 슬라임에 걸린 젬을 지운 경우...
            if (eatenGem[i] != null && Array.IndexOf(_cols, eatenGem[i].colIndex) != -1)
            {
                // The element test uses the combo's element, which is the same for every gem in
                // this call.
                if (Array.IndexOf(_elementGetType.Value, element) != -1)
                {
                    cols--;
                }
            }
        }
        if (cols <= 0)
        {
            // Outcomes are switched off only on the first success in a round; later successes only
            // set the flag and unsubscribe again.
            if (!targetGemErased && _skillOutcomes != null)
            {
                for (int i = 0; i < _skillOutcomes.Length; i++)
                {
                    _skillOutcomes[i].ForceDeActivate();
                }
            }
            SkillInstance.alterPlayerHPEvent -= StopRecover;
            targetGemErased = true;
        }
    }




    void InitEffect(int _overrideVertLineCount = -1, int offset = 0)
    {
        GameObject go = Resources.Load("BossSkillEffect/Curse_Col_Effect") as GameObject;

        // Placed at the x position of the gem indexed by _cols[0], at the first player monster's
        // height and z -10, then parented to that monster's renderer and tracked in _gameObjects
        // for RemoveEffect.
        GameObject slimeGO = Instantiate(go,
                                        new Vector3(Puzzle.instance.puzzleGems[_cols[0]].positionX, Labyrinth.LevelPlayerMonster[0].playerMonsterR.transform.position.y, -10),
                                        Quaternion.identity) as GameObject;
        slimeGO.transform.parent = Labyrinth.LevelPlayerMonster[0].playerMonsterR.transform;

        _gameObjects.Add(slimeGO);
    }

    void RemoveEffect()
    {
        foreach (var go in _gameObjects)
        {
            GameObject.Destroy(go);
        }
        _gameObjects = new List<GameObject>();
    }


    /// <summary>
    /// forceHeal passes through; any other positive change is set to zero, and the healing display
    /// and recovery effect are stopped.
    /// </summary>
    void StopRecover(ref float magnitude, bool forceHeal)
    {
        if (forceHeal)
        {
            return;
        }

        if (magnitude > 0)
        {
            magnitude = 0;
            Labyrinth.playerHealingDisplayHandler.aimDisplay = 0;
            Labyrinth.playerHealingDisplayHandler.offDisplay = 0;
            Labyrinth.playerHealingDisplayHandler.EndDisplay();
            Labyrinth.instance.HpERcoverEffectStop();
        }
    }
}
