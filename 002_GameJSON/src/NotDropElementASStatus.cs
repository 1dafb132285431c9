/*
 * While active, removes one element from a drop-chance array so it can no longer be picked.
 * Activate sets an icon for the element and registers the two delegates with Puzzle;
 * ActivateDelegate keeps a copy of the incoming array and DeactivateDelegate puts that copy back.
 * Save and the array constructor share one five-value layout.
 */
using UnityEngine;

public class NotDropElementASStatus : PlayerStatus
{
	private int _element;
	private ChangeDropChanceObject changeDropChanceObject;
	
	private int[] canOnlyDropThisElement;
	
	
	public NotDropElementASStatus(PlayerMonsterInstance playerMonsterInstance, int element, int numOfTurn, int id)
	{
		_playerMonsterInstance = playerMonsterInstance;
		_element = element;
		turnLeft = numOfTurn;
		this.id = id;
	}
	
	public NotDropElementASStatus(int[] saveArray, ref int saveArrayCounter)
	{
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		_element = saveArray[saveArrayCounter++];
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}
	
	public override void Activate ()
	{
		// Element values outside these six cases leave iconIndex as it was.
		switch (_element) {
		case ElementEnum.FIRE:
			iconIndex = IconIndex.ICON111;
			break;
		case ElementEnum.WATER:
			iconIndex = IconIndex.ICON107;
			break;
		case ElementEnum.EARTH:
			iconIndex = IconIndex.ICON108;
			break;
		case ElementEnum.LIGHT:
			iconIndex = IconIndex.ICON109;
			break;
		case ElementEnum.DARK:
			iconIndex = IconIndex.ICON110;
			break;
		case ElementEnum.HEART:
			iconIndex = IconIndex.ICON021;
			break;
		}
		grouping = new int[]{14};
		changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(ActivateDelegate, DeactivateDelegate, ChangeDropChancePriority.NOT_DROP_ELEMENT_AS);
	}



	public override void DeActivate()
	{
		Puzzle.DeActivateChangeDropChanceSkill(changeDropChanceObject);
	}
	
	void DeactivateDelegate(ref int[] dropChance, int col)
	{
		// Depends on ActivateDelegate having stored its copy first; col is not used.
		dropChance = (int[]) canOnlyDropThisElement.Clone();
	}

	void ActivateDelegate(ref int[] dropChance, int col)
	{
		canOnlyDropThisElement = (int[]) dropChance.Clone();
		int numOfNotNeededElement = 0;
		for (int i = 0; i < dropChance.Length; i++) {
			if(dropChance[i] == _element){
				numOfNotNeededElement++;
			}
		}
		// Sized from the count, then filled in order. Example: {FIRE, WATER, FIRE, DARK} with
		// _element FIRE counts 2, gives length 2 and becomes {WATER, DARK}; if every entry
		// matches, the result is empty.
		int[] newDropChance = new int[canOnlyDropThisElement.Length - numOfNotNeededElement];
		int count = 0;
		for (int i = 0; i < dropChance.Length; i++) {
			if(dropChance[i] != _element){
				newDropChance[count++] = dropChance[i];
			}
		}
		dropChance = newDropChance;
	}

	

	
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = (int)StatusEnum.NOT_DROP_ELEMENT_AS;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = _element;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
