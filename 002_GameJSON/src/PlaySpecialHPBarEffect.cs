/*
 * Spawns a particle effect at the HP loss bar and, each frame, pins it near the bar's left edge
 * until it reaches the bar's right end, then stops it and destroys it.
 */
using UnityEngine;

public class PlaySpecialHPBarEffect {
	
	private GameObject RoundLimitDeadEffect;
	public PlaySpecialHPBarEffect() {
		RoundLimitDeadEffect = Object.Instantiate(Resources.Load ("BossResources/ChangeTeamRebirthEffect"), new Vector3(Labyrinth.newHPBar.loss_9SpriteR.transform.position.x, 
		Labyrinth.newHPBar.loss_9SpriteR.transform.position.y, Labyrinth.newHPBar.loss_9SpriteR.transform.position.z - 12), Quaternion.identity) as GameObject;
		RoundLimitDeadEffect.transform.parent = Labyrinth.newHPBar.loss_9SpriteR.transform;
		UpdateControl.myEvent += RoundLimitDeadEffectUpdate;
	}
	/// <summary>
	/// The handler removes itself when done, so the null field is never read afterwards; the stop
	/// test is the bar's right edge minus 0.2.
	/// </summary>
	void RoundLimitDeadEffectUpdate(){
		RoundLimitDeadEffect.transform.position = Labyrinth.newHPBar.loss_9SpriteR.transform.position - new Vector3 (Labyrinth.newHPBar.loss_9SpriteR.bounds.size.x - 0.13f, 0.05f, 12);
		if (Labyrinth.newHPBar.loss_9SpriteR.transform.position.x + Labyrinth.newHPBar.loss_9SpriteR.bounds.size.x - 0.2f <= RoundLimitDeadEffect.transform.position.x){
			RoundLimitDeadEffect.GetComponent<ParticleSystem>().Stop();
			UpdateControl.myEvent -= RoundLimitDeadEffectUpdate;
			Object.Destroy(RoundLimitDeadEffect, 2);
			RoundLimitDeadEffect = null;
		}
	}
}
