/*
 * While active, turns every heart entry of a drop-chance array into a chosen element. Activate
 * registers ActivateDelegate and DeactivateDelegate with Puzzle under a fixed priority and keeps
 * the returned object, which DeActivate hands back to unregister. Save and the array constructor
 * share one five-value layout.
 */
using UnityEngine;


public class DropHeartToDropOtherASStatus : PlayerStatus
{
	private int _element;
	private ChangeDropChanceObject changeDropChanceObject;
	
	private int[] canOnlyDropThisElement;

	public DropHeartToDropOtherASStatus(PlayerMonsterInstance playerMonsterInstance, int element, int numOfTurn, int id)
	{
		_playerMonsterInstance = playerMonsterInstance;
		_element = element;
		turnLeft = numOfTurn;
		this.id = id;
	}
	
	public DropHeartToDropOtherASStatus(int[] saveArray, ref int saveArrayCounter)
	{
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		_element = saveArray[saveArrayCounter++];
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}
	
	public override void Activate ()
	{
		iconIndex = IconIndex.ICON021;
		grouping = new int[]{12};
		changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(ActivateDelegate, DeactivateDelegate, ChangeDropChancePriority.DROP_HEART_TO_DROP_OTHER_AS);
	}

	

	public override void DeActivate()
	{
		Puzzle.DeActivateChangeDropChanceSkill(changeDropChanceObject);
	}
	
	void DeactivateDelegate(ref int[] chanceArray, int col)
	{
		// Restores the copy taken by ActivateDelegate, so ActivateDelegate must have run first;
		// col is not used.
		chanceArray = (int[]) canOnlyDropThisElement.Clone();
	}
	
	void ActivateDelegate(ref int[] chanceArray, int col)
	{
		// The single snapshot field is overwritten on every call, whatever col is. Example: {FIRE,
		// HEART, WATER} with _element LIGHT becomes {FIRE, LIGHT, WATER}.
		canOnlyDropThisElement = (int[]) chanceArray.Clone();
		for (int i = 0; i < chanceArray.Length; i++) {
			if(chanceArray[i] == ElementEnum.HEART){
				chanceArray[i] = _element;
			}
		}
	}
	

	
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = (int)StatusEnum.STATUS_DROP_HEART_TO_DROP_OTHER_AS;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = _element;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
