/*
 * Enemy attribute that, on entering battle, drops the player to 1 HP and plays a particle effect
 * sliding along the HP bar before control returns; while a saved game is being restored, it
 * returns control at once instead.
 */
using UnityEngine;

public class PreEmptive1HPEA : PreEmptive_EA {
	public PreEmptive1HPEA() {

	}
	
	GameObject RoundLimitDeadEffect;
	readonly GameObject RoundLimitDeadEffect_prefab = Resources.Load("RoundLimitDeadEffect") as GameObject;
	
	protected override void SecondActivate(EnemyInstance enemyInstance) {
		enemyInstance.DisplayBossIcon(IconIndex.ICON102);
	}

	protected override void EnterBattleZoneFunction() {
		if (!RestoreGameplay.isRestoring) {
			ForceGameOver();
		}
		else {
			ReturnControlToPlayer();
		}
	}
	void ForceGameOver() {
		RoundLimitDeadEffect = Object.Instantiate(RoundLimitDeadEffect_prefab, new Vector3(Labyrinth.newHPBar.loss_9SpriteR.transform.position.x + Labyrinth.newHPBar.loss_9SpriteR.bounds.size.x, Labyrinth.newHPBar.loss_9SpriteR.transform.position.y, Labyrinth.newHPBar.loss_9SpriteR.transform.position.z - 12), Quaternion.Euler(0f, 90f, 270f)) as GameObject;
		RoundLimitDeadEffect.transform.parent = Labyrinth.newHPBar.loss_9SpriteR.transform;
		UpdateControl.myEvent += RoundLimitDeadEffectUpdate;
		// Applies the negative of current HP minus one; for example, HP 250 gives -249 and leaves
		// 1.
		Labyrinth.instance.ApplyEffectToPlayer(-(PlayerData.mCurrentHP-1));
	}
	void RoundLimitDeadEffectUpdate() {
		RoundLimitDeadEffect.transform.position = Labyrinth.newHPBar.loss_9SpriteR.transform.position - new Vector3(Labyrinth.newHPBar.loss_9SpriteR.bounds.size.x + 0.13f, 0.05f, 12f);
		// The effect ends once the HP bar's edge has caught up with it; it then stops emitting,
		// unhooks from the per-frame update, and is destroyed 2 seconds later.
		if (Labyrinth.newHPBar.hp_9SprtieR.transform.position.x + 0.01f >= RoundLimitDeadEffect.transform.position.x) {
			RoundLimitDeadEffect.GetComponent<ParticleSystem>().Stop();
			UpdateControl.myEvent -= RoundLimitDeadEffectUpdate;
			Object.Destroy(RoundLimitDeadEffect, 2f);
			RoundLimitDeadEffect = null;
			ReturnControlToPlayer();
		}
	}
}
