/*
 * Replaces a puzzle column's gem drop table with one in which chosen elements get fixed
 * percentages. _Activate builds newElementChance as a flat array of element ids whose counts match
 * the percentages, and splits the remainder evenly among the other elements from 1 to 6. It then
 * registers two delegates with Puzzle. Puzzle calls ActivateDelegate to swap a column's table in
 * and DeactivateDelegate to restore the saved copy; with column checking on, only column _col is
 * changed.
 */
using UnityEngine;

public class SO_ChangePuzzleDropChanceToAbsolute : SkillOutcome
{
	private int _chance;
	private int _element;
	private int _col;
	
	private int[] newElementChance;
	private int[] oriElementChance;
    
	private int[] _chanceArray;
	private int[] _elementArray;

	private readonly bool _isCheckingCol;
	private ChangeDropChanceObject changeDropChanceObject;

	public SO_ChangePuzzleDropChanceToAbsolute(int element, int chance_withMaxAt100, int col, bool isCheckingCol = true)
	{
		_element = element;
		_chance = chance_withMaxAt100;
		_col = col;
		_isCheckingCol = isCheckingCol;
	}
	
	public SO_ChangePuzzleDropChanceToAbsolute(int[] element, int[] chance_withMaxAt100, int col, bool isCheckingCol = true)
	{
		_elementArray = element;
		_chanceArray = chance_withMaxAt100;
		_col = col;
		_isCheckingCol = isCheckingCol;
	}
	
	protected override void _Activate ()
	{
		// Two-element form: the table size comes from the first two chances, and the remainder is
		// divided by four, which assumes the two ids are distinct and within 1 to 6.
		if (_elementArray != null)
		{
			int _chance0 = _chanceArray[0];
			int _chance1 = _chanceArray[1];
			// Reduces the table to the smallest whole size, for example 20% and 20% give GCD
			// 20, 5 slots and 3 extra.
			int GCD = MathLib.GCD(MathLib.GCD(_chance0 + _chance1, 100 - (_chance0 + _chance1)), _chance0);
            
			int extraBeadsCount = (100 - (_chance0 + _chance1)) / GCD;
			int baseBeadsArray = 100 / GCD;
            
			int multiplyBy = 1;
			int[] otherElement = new int[] {1, 2, 3, 4, 5, 6};    
			otherElement = ArrayLib.RemoveAll(otherElement, _elementArray[0]);
			otherElement = ArrayLib.RemoveAll(otherElement, _elementArray[1]);
            
			// Scales the table until the extra slots divide evenly among the four other elements.
			// In the 20 and 20 example multiplyBy becomes 4, giving 20 slots: 4 of each chosen
			// element and 3 of each other element.
			for (; extraBeadsCount * multiplyBy % 4 != 0; multiplyBy++) {}
            
			baseBeadsArray *= multiplyBy;
			extraBeadsCount *= multiplyBy;
            
			newElementChance = new int[baseBeadsArray];
            
			int extraBeads = extraBeadsCount / 4;
			int newCounter = 0;
			for (int i = 0; i < _elementArray.Length; i++)
			{
				int elementBeads = _chanceArray[i] / GCD * multiplyBy;
				for (int j = 0; j < elementBeads; j ++)
					newElementChance[newCounter ++] = _elementArray[i];
			}

			for (int i = 0; i < otherElement.Length; i++)
			{
				for (int j = 0; j < extraBeads; j ++)
					newElementChance[newCounter ++] = otherElement[i];
			}
			
		}
		else
		{
			// Single-element form: a negative chance is treated as its magnitude.
			_chance = Mathf.Abs(_chance);
			int GCD = MathLib.GCD(_chance, 100 - _chance);
			int percentRed = _chance / GCD;
            
			int extraBeadsCount = (100 - _chance) / GCD;
			int baseBeadsArray = 100 / GCD;
            
			int multiplyBy = 1;
			int[] otherElement = new int[] {1, 2, 3, 4, 5, 6};            
			otherElement = ArrayLib.RemoveAll(otherElement, _element);
            
			// Same scaling, with five other elements. Example: chance 40 gives GCD 20, so 2 of 5
			// parts go to the element and 3 are extra; multiplyBy 5 yields 25 slots, 10 of the
			// element (40%) and 3 of each other element.
			for (; extraBeadsCount * multiplyBy % 5 != 0; multiplyBy++) {}
            
			baseBeadsArray *= multiplyBy;
			percentRed *= multiplyBy;
			extraBeadsCount *= multiplyBy;
            
			newElementChance = new int[baseBeadsArray];
            
			int extraBeads = extraBeadsCount / 5;
			int newCounter = 0;
			for (int i = 0; i < percentRed; i++)
				newElementChance[newCounter ++] = _element;

			for (int i = 0; i < otherElement.Length; i++)
			{
				for (int j = 0; j < extraBeads; j ++)
					newElementChance[newCounter ++] = otherElement[i];
			}
		}
        
		// The delegates and 200 minus _chance are handed to Puzzle; the returned object is the
		// handle that _DeActivate passes back.
		changeDropChanceObject = 
			Puzzle.ActivateChangeDropChanceSkill(
				ActivateDelegate, 
				DeactivateDelegate,
				200 - _chance
			);
	}

	protected override void _DeActivate ()
	{
		Puzzle.DeActivateChangeDropChanceSkill(changeDropChanceObject);
	}
	
	void ActivateDelegate(ref int[] dropChance, int col)
	{
		// Copies the incoming table on every call, before the column filter, so oriElementChance
		// holds the latest table Puzzle passed in.
		oriElementChance = (int[])dropChance.Clone();
		
		if (_isCheckingCol && _col != col)
			return;
		
		// Hands out a copy, so later edits to the column's table cannot alter newElementChance for
		// later calls.
		dropChance = (int[])newElementChance.Clone();
	}
    
	void DeactivateDelegate(ref int[] dropChance, int col)
	{
		if (_isCheckingCol && _col != col)
			return;
        
		// Restores a copy of the table saved by the most recent ActivateDelegate call.
		dropChance = (int[])oriElementChance.Clone();
	}
}
