/*
 * An enemy attribute that, while active, raises two counters by one each: a shared one on
 * EnemyStatusActiveSkill and the enemy's own blockStatusCounter. It lowers both on deactivation,
 * so every activation needs exactly one matching deactivation. When built with the roar flag it
 * also starts a one-off effect coroutine that swaps in a fading 3D copy of the monster and shakes
 * the camera and board. When the effect ends, the coroutine destroys everything it spawned.
 */
using System.Collections;
using UnityEngine;

public class BlockEnemyStatusEA : NewEnemyAttribute
{
	private bool _showRoarEffect;

	public BlockEnemyStatusEA(bool showroarEffect = false)
	{
		_showRoarEffect = showroarEffect;
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON031);
		// These are counters rather than flags, so several such attributes on one or many enemies
		// stack, and each deactivation removes only its own share.
		EnemyStatusActiveSkill.blockedEnemyStatusActiveSkill++;
		_enemyInstance.blockStatusCounter++;
		if (_showRoarEffect)
		{
			// Runs on the shared CoroutineControl instance, so _DeActivate does not stop an effect
			// already under way.
			CoroutineControl.instance.StartCoroutine(InitEffect());
		}
	}

	protected override void _DeActivate()
	{
		EnemyStatusActiveSkill.blockedEnemyStatusActiveSkill--;
		_enemyInstance.blockStatusCounter--;
	}

	public IEnumerator InitEffect()
	{
		GameObject blockGO = SkillInstance.AddBlock();
		// The enemy's own renderer stays hidden for the first 0.3 s, while the faded-in copy
		// stands in its place.
		_enemyInstance.myR.enabled = false;
		Labyrinth.useSpBossEffect = true;
		GameObject firstEffect = Object.Instantiate(Resources.Load("DeadField/DeadFieldForBegin"), _enemyInstance.effectPos, _enemyInstance.monsterFaceT.rotation) as GameObject;
		ParticleSystem[] firstEffectPSGroup = firstEffect.GetComponentsInChildren<ParticleSystem>();
		Transform finalMonster_t = Labyrinth.Draw3DEnemyWithShadow(_enemyInstance.mData.mData.monsterId, _enemyInstance.x);
		finalMonster_t.position = _enemyInstance.effectPos;
		finalMonster_t.rotation = _enemyInstance.monsterFaceT.rotation;
		finalMonster_t.gameObject.AddComponent<Animate_Color>().init(new Color[2]
		{
			new Color(0f, 0f, 0f, 0f),
			new Color(1f, 1f, 1f, 1f)
		}, 0.25f, CurveMode.Quadratic, 0.25f, AniEndAction.Destroy, null, 1);
		// Only the third particle system of the intro effect is played, so the prefab needs at
		// least three of them.
		firstEffectPSGroup[2].Play();
		yield return new WaitForSeconds(0.3f);
		_enemyInstance.myR.enabled = true;
		GameObject howlEffect = Object.Instantiate(Resources.Load("DeadField/Howl"), _enemyInstance.effectPos, _enemyInstance.monsterFaceT.rotation) as GameObject;
		if (!Native.SystemInformation.IsLowEndDevice)
		{
			LabyrinthCamera.thisCamera.GetComponent<MotionBlur>().enabled = true;
		}
		Animate_Vibrate animate_Vibrate = LabyrinthCamera.thisCamera.gameObject.AddComponent<Animate_Vibrate>();
		animate_Vibrate.init(0.001f, 35, 0.0075f, 2.9f, AniEndAction.Destroy, null);
		animate_Vibrate.timeScale = 1.2f;
		animate_Vibrate.distanceScale = 0.75f;
		animate_Vibrate.enabled = true;
		Puzzle.SetBsoardVibrate();
		yield return new WaitForSeconds(2f);
		// Reached about 2.3 s after the start; cleanup follows one more shared wait.
		Labyrinth.waitToPerformEnemyAttackTime = -1f;
		yield return CoroutineControl.wait1;
		Labyrinth.useSpBossEffect = false;
		Object.Destroy(firstEffect);
		Object.Destroy(howlEffect);
		Object.Destroy(finalMonster_t.gameObject);
		LabyrinthCamera.thisCamera.GetComponent<MotionBlur>().enabled = false;
		Object.Destroy(animate_Vibrate);
		Object.Destroy(blockGO);
	}
}
