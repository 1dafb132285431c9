/*
 * While active, this status registers a block rate against one enemy attribute type with
 * EnemyAttribute and removes the same pair when deactivated; Activate also picks the status icon
 * for that type. Save writes four ints: a type tag, the monster's array index, the turns left and
 * the skill id. The restoring constructor reads them back in that order. It then rebuilds the
 * attribute type, grouping and block rate by re-creating the active skill from the id, using it
 * directly or taking the first BlockEnemeyAttributeAS inside a MultiActiveSkill.
 */
using UnityEngine;

public class BlockEnemeyAttributePlayerStatus : PlayerStatus 
{
	EnemyAttributeType _enemyAttributeType;
	int _blockRate;

	public override void Activate ()
	{
		// Attribute types with no case here keep whatever iconIndex already held.
		switch(_enemyAttributeType)
		{
		case EnemyAttributeType.lockActiveSkill:
			iconIndex = IconIndex.ICON159;
			break;
		case EnemyAttributeType.multipleAttack:
			iconIndex = IconIndex.ICON158;
			break;
		case EnemyAttributeType.poison:
			iconIndex = IconIndex.ICON156;
			break;
		case EnemyAttributeType.retribute:
			iconIndex = IconIndex.ICON157;
			break;
		case EnemyAttributeType.selfExplosion:
			iconIndex = IconIndex.ICON160;
			break;
		case EnemyAttributeType.comboShield:
			iconIndex = IconIndex.ICON026;
			break;
		}
		EnemyAttribute.AddBlockEnemeyAttributeType(_enemyAttributeType, _blockRate);
	}

	public override void DeActivate ()
	{
		// Removes the same type and rate that Activate added, so neither field may change while
		// the status is active.
		EnemyAttribute.RemoveBlockEnemeyAttributeType(_enemyAttributeType, _blockRate);
	}


	public BlockEnemeyAttributePlayerStatus(PlayerMonsterInstance playerMonsterInstance, EnemyAttributeType enemyAttributeType, int blockRate, int[] grouping, int numOfTurn, int id)
	{
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft = numOfTurn;
		this.id = id;
		_enemyAttributeType = enemyAttributeType;
		this.grouping = grouping;
		_blockRate = blockRate;
	}

	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		// The write order must match the reads in the restoring constructor below.
		saveArray[saveArrayCounter++] = (int) RestoreGameplay.SaveType.eBlockEnemeyAttributePlayerStatus;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}

	public BlockEnemeyAttributePlayerStatus(int[] saveArray, ref int saveArrayCounter)
	{
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];

		ActiveSkill _activeSkill = ActiveSkill.SkillInit(id);
		BlockEnemeyAttributeAS realAS = null;
		// Inside a MultiActiveSkill, the first BlockEnemeyAttributeAS found in the array supplies
		// the restored values.
		if(_activeSkill is MultiActiveSkill)
		{
			MultiActiveSkill multiAS = (MultiActiveSkill) _activeSkill;
			for (int i = 0; i < multiAS._activeSkillArray.Length; i++) 
			{
				if(multiAS._activeSkillArray[i] is BlockEnemeyAttributeAS)
				{
					realAS = (BlockEnemeyAttributeAS) multiAS._activeSkillArray[i];
					break;
				}
			}
		}
		else if(_activeSkill is BlockEnemeyAttributeAS)
		{
			realAS = (BlockEnemeyAttributeAS) _activeSkill;
		}
		else
		{
			// After this early return, the attribute type, grouping and block rate keep their
			// default values.
			Debug.LogError("SkillType exception from restore - id : AS-" + id);
			return;
		}
		_enemyAttributeType = realAS._enemyAttributeType;
		grouping = (int[]) realAS._grouping;
		_blockRate = realAS._blockRate;
	}
}
