/*
 * Multiplies the aim power of listed monsters once after their team uses an active skill. Before
 * an active skill, a caster whose id is listed flags its team in _attackAdded and shows a face
 * hint. On the next player attack, the listed monsters of flagged teams get mAimPower ×
 * _attackRate, and the flag and hint are cleared. The flags are saved and restored with the game
 * and reset on DeActivate.
 */
using OBDEZA;
using System;
using System.Linq;
using UnityEngine;

public class AttackUpAfterActivatedActiveSkillForMonsterIdsTS : PartySkill
{
	private readonly int[] _monsterIds;
	private readonly float _attackRate;
	/// <summary>
	/// One flag per team index 0 to 5; a _team outside that range would throw.
	/// </summary>
	private bool[] _attackAdded;
	public AttackUpAfterActivatedActiveSkillForMonsterIdsTS(int[] monsterIds, float attackRate)
	{
		this._monsterIds = monsterIds;
		this._attackRate = attackRate;
		this._attackAdded = new bool[6];
	}

	protected override void _Activate()
	{
		SkillInstance.beforeUseActiveSkillEvent += new VoidDelegateBeforeUseActiveSkill(this.BeforeUseActiveSkillFunc);
		SkillInstance.afterSkillCancelEvent += new VoidDelegate(this.AfterSkillCancelEvent);
		SkillInstance.performPlayerAttackEvent += new VoidDelegate(this.PerformPlayerAttackFunc);
		SkillInstance.endWholeRoundEvent += new VoidDelegate(this.EndWholeRoundFunc);
	}

	private void BeforeUseActiveSkillFunc(PlayerMonsterInstance activator)
	{
		if (activator != null && this._monsterIds.Contains(activator.mData.id))
		{
			SkillInstance.DisplayPlayerFaceHint(activator, null);
			this._attackAdded[activator._team] = true;
		}
	}

	private void PerformPlayerAttackFunc()
	{
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			if (Labyrinth.LevelPlayerMonster[i] != null && this._attackAdded[Labyrinth.LevelPlayerMonster[i]._team])
			{
				if (this._monsterIds.Contains(Labyrinth.LevelPlayerMonster[i].mData.id))
				{
					AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
					PlayerMonsterInstance playerMonsterInstance = Labyrinth.LevelPlayerMonster[i];
					// For example, aim power 800 with rate 1.5 becomes 1200 for this attack.
					playerMonsterInstance.mData.mAimPower *= this._attackRate;
					Labyrinth.LevelPlayerMonster[i].JumpDigital();
				}
				// The team's flag is cleared at its first monster in LevelPlayerMonster, so a
				// later monster of the same team is not checked in this pass.
				this._attackAdded[Labyrinth.LevelPlayerMonster[i]._team] = false;
				SkillInstance.UnDisplayPlayerFaceHint(Labyrinth.LevelPlayerMonster[i], null);
			}
		}
	}

	private void EndWholeRoundFunc()
	{
		// Saves the game at round end only when Puzzle.protectedData.haveMoved is set.
		if (Puzzle.protectedData.haveMoved)
		{
			RestoreGameplay.SaveGame(false);
		}
	}

	public override void DeActivate()
	{
		SkillInstance.beforeUseActiveSkillEvent -= new VoidDelegateBeforeUseActiveSkill(this.BeforeUseActiveSkillFunc);
		SkillInstance.afterSkillCancelEvent -= new VoidDelegate(this.AfterSkillCancelEvent);
		SkillInstance.performPlayerAttackEvent -= new VoidDelegate(this.PerformPlayerAttackFunc);
		SkillInstance.endWholeRoundEvent -= new VoidDelegate(this.EndWholeRoundFunc);
		this._attackAdded = new bool[6];
	}

	/// <summary>
	/// Subscribes BeforeUseActiveSkillFunc again after a cancelled skill. An event can hold the
	/// same handler more than once, and each removal in DeActivate takes off one copy.
	/// </summary>
	private void AfterSkillCancelEvent()
	{
		SkillInstance.beforeUseActiveSkillEvent += new VoidDelegateBeforeUseActiveSkill(this.BeforeUseActiveSkillFunc);
	}

	protected override void _Load(int[] saveArray)
	{
		if (saveArray != null && saveArray.Length > 0)
		{
			int index = 0;
			this._attackAdded = new bool[6];
			// Reads exactly six entries, one per team, so the array must hold at least six. A 1
			// means flagged; any other value means not.
			for (int i = 0; i < this._attackAdded.Length; i++)
			{
				this._attackAdded[i] = ((saveArray[index++] != 1) ? false : true);
			}
			// Shows the hint again for listed monsters whose team was flagged when the game was
			// saved.
			for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
			{
				if (Labyrinth.LevelPlayerMonster[j] != null && this._attackAdded[Labyrinth.LevelPlayerMonster[j]._team] && this._monsterIds.Contains(Labyrinth.LevelPlayerMonster[j].mData.id))
				{
					SkillInstance.DisplayPlayerFaceHint(Labyrinth.LevelPlayerMonster[j], null);
				}
			}
		}
	}

	protected override int[] _Save()
	{
		// Always six entries, 1 for a flagged team and 0 otherwise, in the layout _Load reads
		// back.
		int[] saveArray = new int[6];
		int index = 0;
		for (int i = 0; i < this._attackAdded.Length; i++)
		{
			saveArray[index++] = ((!this._attackAdded[i]) ? 0 : 1);
		}
		return saveArray;
	}
}
