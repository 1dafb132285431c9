/*
 * Plays the last step of a monster-merge cut-in. On Awake it copies the merge state from
 * MixMonstersAnimation.instance, and after 0.3 seconds it moves along keyed curves onto the
 * surviving monster. EndEffect sets that monster's alpha to 0 and chains two per-frame handlers on
 * UpdateControl.myEvent. UpdateIconColor1 fades the matched old icons, destroys every old icon and
 * fires the sub-skill. UpdateIconColor2 fades the surviving monster back in and ends the block.
 * The shared time field counts each phase and is reset between them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CutInChangeToIconEffect : MonoBehaviour
{
	public int amount;

	public List<PlayerMonsterInstance> oldIcons;

	public int[] _integrationIDs;

	private int index;

	private float time;

	public static CutInChangeToIconEffect instance;

	public AnimationCurve curveX;

	public AnimationCurve curveY;

	public AnimationCurve curveZ;

	private bool[] matchArray;

	private ActiveSkill activeSkill;

	private void Awake()
	{
		// MixMonstersAnimation.instance must already hold the merge data, because every field is
		// read from it here.
		instance = this;
		amount = MixMonstersAnimation.instance.monsterCount;
		oldIcons = MixMonstersAnimation.instance.oldIcons;
		index = MixMonstersAnimation.instance.finalMonsterIndex;
		_integrationIDs = MixMonstersAnimation.instance.integrationIDs;
		matchArray = MixMonstersAnimation.instance.matchArray;
		activeSkill = MixMonstersAnimation.instance.activeSkill;
		StartCoroutine(AddAnimation());
	}

	private IEnumerator AddAnimation()
	{
		yield return new WaitForSeconds(0.3f);
		// X swings through 0.8, 4 and 0, and Y dips to -6, before both land on the target monster
		// at 0.85 seconds; Z stays fixed.
		AniLib.Position_AniCurve(base.transform, new Keyframe[5]
		{
			new Keyframe(0f, base.transform.position.x),
			new Keyframe(0.2f, 0.8f),
			new Keyframe(0.5f, 4f),
			new Keyframe(0.75f, 0f),
			new Keyframe(0.85f, Labyrinth.LevelPlayerMonster[index].myT.position.x)
		}, new Keyframe[4]
		{
			new Keyframe(0f, base.transform.position.y),
			new Keyframe(0.3f, -6f),
			new Keyframe(0.6f, 0f),
			new Keyframe(0.85f, Labyrinth.LevelPlayerMonster[index].myT.position.y)
		}, new Keyframe[2]
		{
			new Keyframe(0f, base.transform.position.z),
			new Keyframe(0.85f, base.transform.position.z)
		}).CreateEnd(0.85f, AniEndAction.STOP_WITH_FINAL_VALUE, EndEffect);
	}

	private void EndEffect(Transform t)
	{
		// Only the entry at index is changed: it gets its own material copy with alpha 0, so
		// UpdateIconColor2 can fade it in.
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			if (i == index)
			{
				Labyrinth.LevelPlayerMonster[i].playerMonsterR.material = new Material(Labyrinth.LevelPlayerMonster[i].playerMonsterR.material);
				Labyrinth.LevelPlayerMonster[i].playerMonsterR.material.color = new Color(1f, 1f, 1f, 0f);
				break;
			}
		}
		for (int j = 0; j < oldIcons.Count; j++)
		{
			if (matchArray[j])
			{
				oldIcons[j].playerMonsterR.material = new Material(oldIcons[j].playerMonsterR.material);
			}
		}
		Object.Destroy(Object.Instantiate(Resources.Load("CutIn/HitIconEffect"), base.transform.position + new Vector3(0f, 0f, -1f), Quaternion.identity) as GameObject, 1.3f);
		UpdateControl.myEvent += UpdateIconColor1;
	}

	public void UpdateIconColor1()
	{
		// Scaled by 4, so this fade lasts about 0.25 seconds; at time 0.5 a matched icon's color
		// is (1, 1, 0.95, 0.5).
		time += Time.deltaTime * 4f;
		if (time < 1f)
		{
			for (int i = 0; i < oldIcons.Count; i++)
			{
				if (matchArray[i])
				{
					oldIcons[i].playerMonsterR.material.color = new Color(1f, 1f, 1f - 0.1f * time, 1f - time);
					oldIcons[i].playerMonsterR.material.shader = ShaderLib.monsterShader;
				}
			}
			return;
		}
		for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
		{
			Labyrinth.LevelPlayerMonster[j].playerMonsterR.enabled = true;
			Labyrinth.LevelPlayerMonster[j].EnableOverrideSkillEffect();
		}
		for (int k = 0; k < oldIcons.Count; k++)
		{
			oldIcons[k].Destroy();
		}
		GameObject gameObject = Object.Instantiate(Resources.Load("CutIn/IconEffect2"), base.transform.position + new Vector3(0f, 0f, -1f), Quaternion.Euler(-90f, 0f, 0f)) as GameObject;
		// X scale follows the merged count: 5 monsters give 1, 3 give 0.6.
		gameObject.transform.localScale = new Vector3((float)amount / 5f, 1f, 1f);
		gameObject.GetComponent<ParticleSystem>().Play();
		Object.Destroy(gameObject, 1.3f);
		time = 0f;
		UpdateControl.myEvent -= UpdateIconColor1;
		UpdateControl.myEvent += UpdateIconColor2;
		((MonstersIntegrationAS)activeSkill).ActivateSubSkill(index);
	}

	public void UpdateIconColor2()
	{
		// Scaled by 2, so the fade-in takes about 0.5 seconds.
		time += Time.deltaTime * 2f;
		if (time < 1f)
		{
			Labyrinth.LevelPlayerMonster[index].playerMonsterR.material.color = new Color(1f, 1f, 0.9f + 0.1f * time, time);
			return;
		}
		Labyrinth.LevelPlayerMonster[index].playerMonsterR.material.color = new Color(1f, 1f, 1f, 1f);
		ResourcesManager.CutInTextureLoader.Reset();
		UpdateControl.myEvent -= UpdateIconColor2;
		SkillInstance.MixMonsterAnimationEndEvent();
		// When a timed floor exists, the game-over block is lifted here, and a game over is forced
		// if its time ran out during the animation.
		if (null != FloorAttribute_TimedFloor.instance)
		{
			FloorAttribute.blockForceGameOver = false;
			if (FloorAttribute_TimedFloor.instance.timeLeft <= 0f)
			{
				FloorAttribute_TimedFloor.instance.ForceGameOver();
			}
		}
		SkillInstance.RemoveBlock(MonstersIntegrationAS.instance);
	}
}
