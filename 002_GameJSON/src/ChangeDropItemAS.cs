/*
 * Active skill that marks one battle-zone enemy to drop the given item: the first enemy already
 * holding non-NONE loot is chosen, otherwise a random enemy gets new item loot, and a transfer
 * effect plays for three seconds.
 */
using UnityEngine;
using OBDEZA;

public class ChangeDropItemAS : ActiveSkill {
	int _itenID;
	GameObject effect;
	public ChangeDropItemAS(int itenID) {
		_itenID = itenID;
		effect = Resources.Load("TransferEffect") as GameObject;
	}
	public override void Activate(PlayerMonsterInstance playerMonster) {
		EnemyInstance enemyInstance = null;
		foreach (EnemyInstance enemy in Labyrinth.BattleZoneEnemy) {
			if (enemy.mData.mData.lootItem != null && enemy.mData.mData.lootItem.type != Loot.Type.NONE) {
				enemyInstance = enemy;
				break;
			}
		}

		if (enemyInstance == null) {
			enemyInstance = Labyrinth.BattleZoneEnemy[Random.Range(0, Labyrinth.BattleZoneEnemy.Count)];
			enemyInstance.mData.mData.lootItem = new Loot(Loot.Type.ITEM, _itenID);
		}

		Object.Destroy(Object.Instantiate(effect, BriviriaParticleBank.instance.EffectPos_T.position, Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles)), 3f);

		// This runs for either choice, so an enemy that already had loot gets the new id even
		// though its loot entry stays as it was.
		enemyInstance.mData.itemId = _itenID;
	}
}
