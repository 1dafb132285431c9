/*
 * Active skill that, when its optional condition holds, runs a coroutine that plays a removal
 * effect and then resets gems on the board. Either every gem, or only those whose element is
 * listed, gets the chosen gem level, loses its statuses and has its element re-applied through
 * changeElement. GUI buttons are disabled for the duration, and the game is saved afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class RemoveGemStatus : ActiveSkill
{
	bool _isRemoveAll;
	int toGemLv;
	private List <int> _elements = new List <int>();
	SkillCondition _skillCondition;
	public RemoveGemStatus(bool isRemoveAll, bool isToGemLv2 = false, int [] elements = null, SkillCondition skillCondition = null){
		_isRemoveAll = isRemoveAll;
		// isToGemLv2 selects level 2; otherwise level 1 is used.
		toGemLv = isToGemLv2 ? 2 :1;
		// A null elements argument leaves _elements null, so only the remove-all mode affects
		// gems.
		if(elements != null)
			_elements.AddRange (elements);
		else if(elements == null)
			_elements = null;
		
		_skillCondition = skillCondition;
	}
	public override void Activate (PlayerMonsterInstance playerMonster)
	{
		if(_skillCondition != null && !_skillCondition.IsValid()){
			return;
		}
		CoroutineControl.instance.StartCoroutine(Activate2(playerMonster));
	}
	IEnumerator Activate2(PlayerMonsterInstance playerMonster){
		GUILibObject.DisableGUIButton();
		// The effect and its 0.75 second wait run only when gameState is 0; otherwise the gems
		// change at once.
		if(RestoreGameplay.gameState == 0)
		{
			GameObject effect = Resources.Load<GameObject>("RemoveStatusEffect");
			effect.transform.position = new Vector3 (2.0f, -4.334973f, -10f);
			effect.transform.rotation = Quaternion.identity;
			effect.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
			
			GameObject effect2 = (GameObject)GameObject.Instantiate(effect);
			GameObject.Destroy(effect2, 1.5f);
			
			yield return new WaitForSeconds(0.75f);
		}
	
		for(int i=0; i<Puzzle.protectedInstance.puzzleGems.Length; i++){
			if(_isRemoveAll){
				Puzzle.protectedInstance.puzzleGems[i].gemLv = toGemLv;
				Puzzle.protectedInstance.puzzleGems[i].RemoveAllStatus();
				Puzzle.protectedInstance.puzzleGems[i].changeElement (Puzzle.protectedInstance.puzzleGems[i].element, 0);
			}
			else if(_elements != null && _elements.Contains(Puzzle.protectedInstance.puzzleGems[i].element)){
				Puzzle.protectedInstance.puzzleGems[i].gemLv = toGemLv;
				Puzzle.protectedInstance.puzzleGems[i].RemoveAllStatus();
				Puzzle.protectedInstance.puzzleGems[i].changeElement (Puzzle.protectedInstance.puzzleGems[i].element, 0);
			}
		}
		
		RestoreGameplay.SaveGame (false);
		
		// The element list is emptied after one use, so later activations of this instance match
		// no elements unless remove-all is set.
		if(_elements != null)
			_elements.Clear ();
		
		GUILibObject.EnableGUIButton();
		yield break;
	}
}
