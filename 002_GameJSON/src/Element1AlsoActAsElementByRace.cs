/*
 * Lets an eaten combo of one element also count for party monsters of chosen races. Each
 * Element1AlsoActAsElementByRace adds its race-by-element shares to one shared total on Activate
 * and removes them on DeActivate. The total hooks the combo event and asks Labyrinth to eat the
 * gems again for members that qualify, unless an object is blocking it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElementAlsoActAsElementByRaceTotal
{
    public static ElementAlsoActAsElementByRaceTotal instance;

    public bool hadLeader;

    /// <summary>
    /// Static so Block and UnBlock work without an instance; Init and DeActive both reset it to an
    /// empty list.
    /// </summary>
    public static List<object> bockSkillList = new List<object> ();

    /// <summary>
    /// Indexed [race, element]; each entry sums the percent of every active skill for that pair.
    /// </summary>
    public float[,] elementAlsoActAsElementByRaceList;
    public bool[] bockRace;
    public int[] _countAsActualErase;

    public void Init ()
    {
        instance = this;
        elementAlsoActAsElementByRaceList = new float[9, 7];

        SkillInstance.eatComboEvent += AddPower;

        bockRace = new bool[7];

        _countAsActualErase = new int[7];

        SkillInstance.exitGameplayEvent += DeActive;

        bockSkillList = new List<object>();
	}

	public void SetValue(int race,int actElement,float percent, int countAsActualErase = 0)
	{
		elementAlsoActAsElementByRaceList[race,actElement] += percent;
		_countAsActualErase[actElement]+=countAsActualErase;
	}

    public static void Block(object obj)
    {
        bockSkillList.Add(obj);
    }

    public static void UnBlock(object obj)
    {
        // Removes only the first match, so an object blocked twice needs two UnBlock calls.
        if (bockSkillList.IndexOf(obj) != -1)
        {
            bockSkillList.Remove(obj);
        }
    }

    void DeActive(ref bool skipEnd)
    {
        SkillInstance.eatComboEvent -= AddPower;

        hadLeader = false;
        instance = null;
        bockSkillList = new List<object>();
    }
		
	public void AddPower (int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
        // Conversion is skipped while at least one object is in this list; an empty list lets
        // conversion run.
        if (bockSkillList.Count != 0)
            return;

		List<int> convertedPushedGemListIndex = new List<int> ();

		// Example: with race 2 holding 0.5 for element 3 and members 0 and 2 of race 2, an
		// element-3 combo yields [0, 2].
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
			// The threshold treats a float remainder left by adding and subtracting the same
			// percent as zero.
			if (elementAlsoActAsElementByRaceList [Labyrinth.LevelPlayerMonster [i].mData.race, element] > 0.0001f) {
				convertedPushedGemListIndex.Add (i);
			}
		}

		if (convertedPushedGemListIndex.Count > 0) {

			Labyrinth.instance.EatGem2 (numEaten, numEatenLv2, element, pos, numEaten > 4 ? true : false, 1.0f, 0f, element, convertedPushedGemListIndex, false);
		}
	}
}

public class Element1AlsoActAsElementByRace : PassiveSkill2
{
    readonly int [] _raceArray;
    readonly int[] _elements;
    readonly float _extraElementPercent;
    readonly int _countForActualErased;

    ElementAlsoActAsElementByRaceTotal Total;

    public Element1AlsoActAsElementByRace(int[] raceArray, int[] elements, float extraElementPercent, GroupId groupID = GroupId.Default, bool countForActualErased = false) 
	{
		this._raceArray = raceArray;
        this._elements = elements;
        _extraElementPercent = extraElementPercent;
        _countForActualErased = countForActualErased ? 1 : 0;
        groupId = groupID;
	}
	
	public override void Activate(PlayerMonsterInstance caster)
	{
        // Only the first skill to activate builds and registers the total; later ones reuse the
        // static instance.
        if (ElementAlsoActAsElementByRaceTotal.instance == null)
        {
            Total = new ElementAlsoActAsElementByRaceTotal();
            Total.Init();
            Total.hadLeader = true;
            
        }

        // Every race pairs with every element, so 2 races and 3 elements make 6 SetValue calls.
        for (int i = 0; i < _raceArray.Length; i++)
        {
            for (int j = 0; j < _elements.Length; j++)
            {
                ElementAlsoActAsElementByRaceTotal.instance.SetValue(_raceArray[i], _elements[j], _extraElementPercent, _countForActualErased);

            }
        }

	}
	
	public override void DeActivate(PlayerMonsterInstance caster)
	{
        for (int i = 0; i < _raceArray.Length; i++)
        {
            for (int j = 0; j < _elements.Length; j++)
            {
                // Negated values undo exactly what Activate added.
                ElementAlsoActAsElementByRaceTotal.instance.SetValue(_raceArray[i], _elements[j], -_extraElementPercent, -_countForActualErased);

            }
        }

	}
}
