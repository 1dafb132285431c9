/*
 * Resets the skills of a set number of randomly chosen player monsters, only under the new-enemy
 * gameplay. A timed coroutine blocks player input while projectiles fly between the monsters and
 * the enemy and an effect plays on each monster.
 */
using UnityEngine;
using System.Collections;

public class SO_RemoveSkillCD : SkillOutcome 
{
	private int _monsterAmount;

	public SO_RemoveSkillCD(int monsterAmount)
	{
		_monsterAmount = monsterAmount;
	}

	protected override void _Activate()
	{
		if(RestoreGameplay.useNewEnemy)
		{
			CoroutineControl.instance.StartCoroutine(RemoveSkill());
		}
	}

	IEnumerator RemoveSkill()
	{
		GUILibObject.blockControlMaskC.enabled = true;

		PlayerMonsterInstance[] toBeRestArray = RandLib.Shuffle<PlayerMonsterInstance>(Labyrinth.LevelPlayerMonster, _monsterAmount, 1);

		yield return new WaitForSeconds(0.5f);

		// If the game state has left 0 during the half-second wait, input is unblocked and no
		// skill is reset.
		if (RestoreGameplay.gameState == 0)
		{
			for (int i = 0; i < toBeRestArray.Length; i++)
			{
				MagicBall bullet = ((GameObject)Object.Instantiate(Resources.Load("BossResources/RemoveAllPlayerSkillEABossEffect"))).AddComponent<MagicBall>();
				// Even indices get side 2 and odd ones side 1, so the projectiles alternate sides.
				if (i % 2 == 0)
					bullet.leftOrRight = 2;
				else
					bullet.leftOrRight = 1;

				bullet.bonusTime = 0.2f;
				bullet.InitAttackPlayer (toBeRestArray[i].myT.position, GUILib.cameraPosToGUICameraPos(_enemyInstance.GetFace().position), -1f, 1, _enemyInstance, true);
			}
		}
		else
		{
			GUILibObject.blockControlMaskC.enabled = false;
			yield break;
		}

		yield return new WaitForSeconds(0.55f);
		
		GameObject EffectGroup = Object.Instantiate(Resources.Load("RemoveActiveSkillCD/RemoveActiveSkillCDEffectGroup"), new Vector3(0f, 20000f, 0f), Quaternion.identity) as GameObject;

		for(int i = 0; i < toBeRestArray.Length; i++)
		{
			EffectGroup.GetComponent<RemoveActiveSkillCDGroupEffect>().Init(toBeRestArray[i].myT.position + new Vector3(0f, 0f, -1f), i);	
		}
			
		Object.Destroy(EffectGroup, 1.75f);	
		Labyrinth.playerDamageDisplayHandler.EndAllDamage();
		yield return new WaitForSeconds(0.6f);
		
		// About 1.65 seconds after the start, once the effects have played, both the display and
		// the logic of each chosen monster are reset.
		for (int i = 0; i < toBeRestArray.Length; i++)
		{
			toBeRestArray[i].ResetSkillDisplay();
			toBeRestArray[i].ResetSkillLogic();
		}

		GUILibObject.blockControlMaskC.enabled = false;
	}

	protected override void _DeActivate()
	{
	}
}
