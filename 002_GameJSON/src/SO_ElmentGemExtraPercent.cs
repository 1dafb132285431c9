/*
 * Raises the percentage credited when gems of chosen elements are cleared. In preset mode,
 * _Activate registers the bonus with Puzzle for each element and _DeActivate removes the same
 * amounts. Otherwise the bonus is added inside each eatComboEvent while the validity check passes.
 * The public _percentPerElement dictionary, when filled in, replaces the single _extraPercent with
 * per-element amounts. Instances built in shared mode join the static _sharedPercent list, where
 * overlapping instances for one element do not stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SO_ElmentGemExtraPercent : SkillOutcome
{
	private OBDEZA.MFloatParam _e_extraPercent = new OBDEZA.MFloatParam();
	public OBDEZA.MIntParam[] _elements;
	
	/// <summary>
	/// Guards SetExtraPercent and RemoveExtraPercent so Puzzle receives the bonus at most once and
	/// never has it removed without it first being set.
	/// </summary>
	private bool _isExtraPercentSet = false;
	private readonly bool _isPreSetExtraPercent;
	public Dictionary<int, float> _percentPerElement;

	/// <summary>
	/// All instances created in shared mode, in construction order; the constructor adds entries
	/// and nothing here removes them.
	/// </summary>
	public static List<SO_ElmentGemExtraPercent> _sharedPercent;
	
	public SO_ElmentGemExtraPercent(int[] elements, float extraPercent, bool isPreSetExtraPercent = true, bool useSharedPerent = false, bool isNeedLv2 = false)
	{
		_useSharedPerent = useSharedPerent;
		
		_elements = ArrayLib.ToMHMIntParamArray(elements);
		_extraPercent = extraPercent;
		_isPreSetExtraPercent = isPreSetExtraPercent;
		
		if (_useSharedPerent)
			_sharedPercent.Add(this);
        
		this._isNeedLv2 = isNeedLv2;
	}
	
	public float _extraPercent { get { return _e_extraPercent.Value; } set { _e_extraPercent.Value = value; } }		
	private bool _useSharedPerent;	// if two did not overwrite each other, use the largest one
	private bool _isNeedLv2;

	protected override void _Activate ()
	{
		if (_isPreSetExtraPercent)
			SetExtraPercent();
		else
			SkillInstance.eatComboEvent += EatComboFunc;
	}

	protected override void _DeActivate ()
	{
		RemoveExtraPercent();
		// Unsubscribing is harmless in preset mode, where the handler was never added.
		SkillInstance.eatComboEvent -= EatComboFunc;
		// The dictionary is cleared, so per-element amounts must be supplied again before the next
		// activation.
		_percentPerElement = null;
	}
    
	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{	
		if (_isValidDelegate() && _percentPerElement != null)
		{
			// Dictionary path: the cleared element must be a key, because the indexer throws on a
			// missing key.
			percent += _percentPerElement[element];
		}
		else if (_isValidDelegate() && _elements != null)
		{
			if (!_useSharedPerent)
			{
				for (int i = 0; i < _elements.Length; i++)
				{
					if (element == _elements[i].Value)
					{
						if (_isNeedLv2)
						{
							// Lv2 mode adds the bonus once per level-2 gem among the first
							// numEaten eaten gems; for example, three such gems with _extraPercent
							// 5 add 15.
							for (int j = 0; j < numEaten; j++)
							{
								if (eatenGem[j].gemLv == 2)
									percent += _percentPerElement == null ? _extraPercent : _percentPerElement[element];
							}
						}
						else
							percent += _percentPerElement == null ? _extraPercent : _percentPerElement[element];
					
						break;
					}
				}
			}
			else
			{
				for (int i = 0; i < _elements.Length; i++)
				{
					if (element == _elements[i].Value)
					{
						// Shared mode: only the first instance in _sharedPercent that has the
						// highest _extraPercent for this element adds it. Instances with 10 and 25
						// for element 2 add 25 in total, not 35, and on a tie the
						// earlier-constructed instance wins.
						var skillGotTheSameElement = _sharedPercent.Where(skill => skill._elements.Any(e => e.Value == element));
						float maxPercent = skillGotTheSameElement.Max(skill => skill._extraPercent);
						if (_isNeedLv2)
						{
							for (int j = 0; j < numEaten; j++)
							{
								if (eatenGem[j].gemLv == 2 && skillGotTheSameElement.First(skill => skill._extraPercent == maxPercent) == this)
									percent += _extraPercent;
							}
						}
						else if (skillGotTheSameElement.First(skill => skill._extraPercent == maxPercent) == this)
							percent += _extraPercent;

						break;
					}
				}
			}
		}
	}

	void SetExtraPercent()
	{
		if (!_isExtraPercentSet && _percentPerElement != null)
		{
			foreach (var pair in _percentPerElement)
			{
				// Zero entries are skipped, and _isExtraPercentSet becomes true only if at least
				// one value was sent.
				if (pair.Value != 0)
				{
					Puzzle.SetElementExtraPercent(pair.Key, pair.Value);
					_isExtraPercentSet = true;
				}
			}
		}
		else if (!_isExtraPercentSet && _elements != null)
		{
			for (int i = 0; i < _elements.Length; i++)
			{
				Puzzle.SetElementExtraPercent(_elements[i].Value, _extraPercent);
				_isExtraPercentSet = true;
			}
		}
	}

	void RemoveExtraPercent()
	{
		// Removes exactly the amounts SetExtraPercent sent, with the same zero-skip, and then
		// clears the flag below.
		if (_isExtraPercentSet && _percentPerElement != null)
		{
			foreach (var pair in _percentPerElement)
			{
				if (pair.Value != 0)
					Puzzle.RemoveElementExtraPercent(pair.Key, pair.Value);
			}
		}
		else if (_isExtraPercentSet && _elements != null)
		{
			for (int i = 0; i < _elements.Length; i++)
			{
				Puzzle.RemoveElementExtraPercent(_elements[i].Value, _extraPercent);
			}
		}
		_isExtraPercentSet = false;
	}
}
