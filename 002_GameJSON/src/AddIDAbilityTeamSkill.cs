/*
 * Raises attack, recovery and HP of chosen party monsters by a multiplier over their base values.
 * The first constructor fixes the three multipliers. The second marks the skill as limited-time;
 * on activation it copies _at_num into whichever multipliers it flags, leaving the rest at 1.
 * Targets come from the skill's card ids unless a GetPlayersObj supplies them.
 */
using OBDEZA;
using System;
using UnityEngine;

public class AddIDAbilityTeamSkill : PartySkill
{
	private readonly GetPlayersObj _getPlayersObj;
	private readonly bool _buffAttack;
	private readonly bool _buffRecover;
	private readonly bool _buffHP;
	/// <summary>
	/// A multiplier of 1 adds nothing, because each bonus is base × (multiplier − 1).
	/// </summary>
	private readonly MFloatParam _e_attackPercent = new MFloatParam(1f);
	private readonly MFloatParam _e_recoverPercent = new MFloatParam(1f);
	private readonly MFloatParam _e_hpPercent = new MFloatParam(1f);
	private float _attackPercent
	{
		get
		{
			return this._e_attackPercent.Value;
		}
		set
		{
			this._e_attackPercent.Value = value;
		}
	}

	private float _recoverPercent
	{
		get
		{
			return this._e_recoverPercent.Value;
		}
		set
		{
			this._e_recoverPercent.Value = value;
		}
	}

	private float _hpPercent
	{
		get
		{
			return this._e_hpPercent.Value;
		}
		set
		{
			this._e_hpPercent.Value = value;
		}
	}

	public AddIDAbilityTeamSkill(float _attackPercent, float _recoverPercent, float _hpPercent)
	{
		this._attackPercent = _attackPercent;
		this._recoverPercent = _recoverPercent;
		this._hpPercent = _hpPercent;
	}

	public AddIDAbilityTeamSkill(bool buffAttack, bool buffRecover = false, bool buffHP = false, GetPlayersObj getPlayersObj = null)
	{
		this._limitedTimeSkill = true;
		this._buffAttack = buffAttack;
		this._buffRecover = buffRecover;
		this._buffHP = buffHP;
		this._getPlayersObj = getPlayersObj;
	}

	protected override void _Activate()
	{
		PlayerMonsterInstance[] targets = base.GetValidPlayerMonster(this._cardIDs, false, false, null);
		if (this._getPlayersObj != null)
		{
			targets = this._getPlayersObj.Value;
		}
		if (this._limitedTimeSkill)
		{
			if (this._buffAttack)
			{
				this._attackPercent = this._at_num;
			}
			if (this._buffRecover)
			{
				this._recoverPercent = this._at_num;
			}
			if (this._buffHP)
			{
				this._hpPercent = this._at_num;
			}
		}
		// Targets are matched by reference, so only monsters that are also in LevelPlayerMonster
		// are changed.
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			if (Array.IndexOf<PlayerMonsterInstance>(targets, Labyrinth.LevelPlayerMonster[i]) != -1)
			{
				// Attack and recovery bonuses go through managers keyed by this skill: base attack
				// 1200 with multiplier 1.5 adds 600. HP is added straight to mHP with no owner
				// recorded.
				Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Add(Labyrinth.LevelPlayerMonster[i].mData.mOriRecover * (this._recoverPercent - 1f), this);
				Labyrinth.LevelPlayerMonster[i].mData.mAttackManager.Add(Labyrinth.LevelPlayerMonster[i].mData.mOriAttack * (this._attackPercent - 1f), this);
				Labyrinth.LevelPlayerMonster[i].mData.mHP += Labyrinth.LevelPlayerMonster[i].mData.mOriHP * (this._hpPercent - 1f);
			}
		}
	}

	public override void DeActivate()
	{
	}
}
