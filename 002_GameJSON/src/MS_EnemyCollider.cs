/*
 * Sizes the collider to half the enemy's dimensions on layer 28, then attaches physics.
 */
using UnityEngine;

public class MS_EnemyCollider : MS_Collider {

	public void Init(MS_MiniGame.Enemy enemy){
		this.enemy = enemy;

		width = enemy.width / 2f;
		height = enemy.height / 2f;
		this.gameObject.layer = 28;

		_Init();
	}
}
