/*
 * Advances the turn counters of the leader's and helper's passive skills. With _self true, both
 * are charged. Otherwise only the slot the activating monster occupies is charged: the leader is
 * first in LevelPlayerMonster and the helper is last. For each NUM_TURN_PASSED condition of a
 * GenericPS, the charge runs in a coroutine after 0.7 s and an effect is shown at the owner. A
 * save follows 1.2 s after activation, after the charges have landed.
 */
using UnityEngine;
using System.Collections;

public class ChargeLeaderSkill : ActiveSkill
{
	int _num;
	bool _self;

	public ChargeLeaderSkill(int num, bool self = true) 
	{
		_num = num;
		_self = self;
	}

	bool _chargeLeader;
	bool _chargeHelper;

	public override void Activate (PlayerMonsterInstance playerMonster)
	{
		if(_self)
		{
			_chargeLeader = true;
			_chargeHelper = true;
		}
		else if(playerMonster == Labyrinth.LevelPlayerMonster[0])
		{
			_chargeLeader = true;
		}
		else if(playerMonster == Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count - 1])
		{
			_chargeHelper = true;
		}

		if(_chargeLeader)
		{
			if(Labyrinth.leaderPassiveSkill != null)
			{
				// The exact type is compared, so subclasses of GenericPS are not charged.
				if(Labyrinth.leaderPassiveSkill.GetType() == typeof(GenericPS))
				{
					SkillCondition[] cs = ((GenericPS) Labyrinth.leaderPassiveSkill)._skillCondition;
					for (int i = 0; i < cs.Length; i++) 
					{
						if(cs[i] != null && cs[i].type == (int) ApplyTime.NUM_TURN_PASSED)
						{
							CoroutineControl.instance.StartCoroutine(AddRound(cs[i]));
							// One effect is spawned for each matching condition, so two conditions
							// show two effects.
							InitEffect(Labyrinth.LevelPlayerMonster[0]);
						}
					}
				}
			}
		}

		if(_chargeHelper)
		{
			if(Labyrinth.helperPassiveSkill != null)
			{
				if(Labyrinth.helperPassiveSkill.GetType() == typeof(GenericPS))
				{
					SkillCondition[] cs = ((GenericPS) Labyrinth.helperPassiveSkill)._skillCondition;
					for (int i = 0; i < cs.Length; i++) 
					{
						if(cs[i] != null && cs[i].type == (int) ApplyTime.NUM_TURN_PASSED)
						{
							CoroutineControl.instance.StartCoroutine(AddRound(cs[i]));
							InitEffect(Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count - 1]);
						}
					}
				}
			}
		}
		CoroutineControl.instance.StartCoroutine(Save());
	}

	void InitEffect(PlayerMonsterInstance playerMonsterInstance)
	{
		GameObject g = Object.Instantiate(Resources.Load("SkillEffect/ChargeLeaderSkillEffect"), playerMonsterInstance.myT.position + new Vector3(0, 0, -1), Quaternion.identity) as GameObject;
		Color color = new Color (1, 1, 1, 1);
		// Elements 1 to 5 get their own tint; any other value keeps the white set above.
		switch(playerMonsterInstance.mData.mElement)
		{
		case 1:
			color = new Color(0.7f, 1, 1, 1);
			break;
		case 2:
			color = new Color(1, 0.8f, 0.45f, 1);
			break;
		case 3:
			color = new Color(0.575f, 1, 0.5f, 1);
			break;
		case 4:
			color = new Color(1, 1, 0.5f, 1);
			break;
		case 5:
			color = new Color(1, 0.5f, 1, 1);
			break;
		}
		ParticleSystem[] _particles = g.GetComponentsInChildren<ParticleSystem> ();
		foreach(ParticleSystem _particle in _particles)
		{
			_particle.startColor = color;
			_particle.Play();
		}

		// The effect object is destroyed 1.5 s after it spawns.
		Object.Destroy (g, 1.5f);
	}

	IEnumerator Save()
	{
		// The 1.2 s wait outlasts the 0.7 s charge delay, so the save sees the charged counters.
		yield return new WaitForSeconds(1.2f);
		RestoreGameplay.SaveGame(false);
	}

	IEnumerator AddRound(SkillCondition _skillCondition)
	{
		// The cast relies on every NUM_TURN_PASSED condition being an SC_NumTurnPassed_M.
		yield return new WaitForSeconds(0.7f);
		((SC_NumTurnPassed_M)_skillCondition).Charge(_num);
	}
}
