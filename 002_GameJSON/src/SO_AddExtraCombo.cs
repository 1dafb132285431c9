/*
 * While active, this outcome hooks the combo-eaten event and sometimes adds one extra combo to the
 * puzzle when the eaten element is in its element set. It stops adding once the puzzle's extra
 * combo count reaches the limit. If no element set was given and the type is 1, activation builds
 * the set from the party's monsters. Deactivation unhooks the event.
 */
using UnityEngine;
using System.Collections.Generic;
using MH = OBDEZA;

public class SO_AddExtraCombo : SkillOutcome
{
	/// <summary>
	/// Elements that can earn an extra combo. A null or empty array with type 1 is filled in at
	/// activation.
	/// </summary>
	int[] _eraseElement = null;
	MH.MIntParam _e_additionalComboLimit = new MH.MIntParam();
	MH.MIntParam _e_chance = new MH.MIntParam();
	MH.MIntParam _e_eraseElementType = new MH.MIntParam();

    public SO_AddExtraCombo(int[] eraseElement, int eraseElementType, int additionalComboLimit, int chance = 100)
    {
        _chance = chance;
        _eraseElement = eraseElement;
        _additionalComboLimit = additionalComboLimit;
        _eraseElementType = eraseElementType;
    }
	int _additionalComboLimit { get { return _e_additionalComboLimit.Value; } set { _e_additionalComboLimit.Value = value; } }
	int _chance { get { return _e_chance.Value; } set { _e_chance.Value = value; } }
	int _eraseElementType { get { return _e_eraseElementType.Value; } set { _e_eraseElementType.Value = value; } }
	protected override void _Activate()
    {
        SkillInstance.eatComboEvent += EatComboFunc;
        if (_eraseElement == null || _eraseElement.Length <= 0)
        {
            switch (_eraseElementType)
            {
                case 1:
                    HashSet<int> letLeaderAtk = new HashSet<int>();
                    for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
                    {
                        letLeaderAtk.Add(Labyrinth.LevelPlayerMonster[i].mData.mElement);
                    }
                    // The HashSet drops repeats, so party elements 1, 1, 3 become the set {1, 3}.
                    _eraseElement = System.Linq.Enumerable.ToArray(letLeaderAtk);
                    break;
                default:
                    break;
            }
        }
    }
    protected override void _DeActivate()
    {
        SkillInstance.eatComboEvent -= EatComboFunc;
    }
    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // The limit is checked before the roll. With limit 2 and extraCombo already 2, nothing
        // more is added.
        if (Puzzle.instance.extraCombo >= _additionalComboLimit) { return; }

        // The element must be in the set, and the roll from RandLib.Range(0, 100, 4) must fall
        // below _chance.
        if (System.Array.IndexOf(_eraseElement, element) != -1 && RandLib.Range(0, 100, 4) < _chance)
        {
            Puzzle.instance.extraCombo += 1;
        }
    }
}
