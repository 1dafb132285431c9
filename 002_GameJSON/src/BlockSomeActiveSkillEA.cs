using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chains (blocks) the active skills of some members, as BlockActiveSkill_EA does for the whole
/// list: the targets come from getPlayersObj (whole team when null), at most numOfTarget of them
/// picked at random (0: all). The lock comes on entering the battle zone (blockOnEnterBattleZone),
/// or else at the first round end, delayRound rounds with a move later; each member stays locked
/// miniRound..maxRound rounds, or for good with blockForever (9 links shown), with one chain link
/// per round left when showChain. useAsWaveSkill marks a wave-skill block (no enemy): with
/// blockForever RemoveFreezeSkill cannot lift it. unlockWhenEnemyDie: the enemy's death lifts the
/// locks even when it evolves (NewEnemyAttribute already ends an attribute at the death of an
/// enemy that does not evolve).
/// </summary>
public class BlockSomeActiveSkillEA : NewEnemyAttribute
{
	public readonly bool _useAsWaveSkill;
	public readonly bool _blockForever;
	readonly int _miniRound;
	readonly int _maxRound;
	readonly int _delayRound;
	readonly int _numOfTarget;
	readonly bool _blockOnEnterBattleZone;
	readonly bool _showChain;
	readonly bool _unlockWhenEnemyDie;
	readonly SkillOutcome _skillOutcome;
	readonly GetPlayersObj _getPlayersObj;

	readonly Dictionary<PlayerMonsterInstance, int> _roundLeft = new Dictionary<PlayerMonsterInstance, int>();
	readonly Dictionary<PlayerMonsterInstance, ChainEffect2> _chains = new Dictionary<PlayerMonsterInstance, ChainEffect2>();
	readonly Dictionary<PlayerMonsterInstance, SkillOutcome> _outcomes = new Dictionary<PlayerMonsterInstance, SkillOutcome>();
	int _roundCounter;
	bool _blocked;

	public BlockSomeActiveSkillEA(int miniRound, int maxRound, bool blockForever, int delayRound, int numOfTarget,
		SkillOutcome skillOutcome, GetPlayersObj getPlayersObj,
		bool blockOnEnterBattleZone = true, bool showChain = true, bool useAsWaveSkill = false, bool unlockWhenEnemyDie = false)
	{
		enemyAttributeType = EnemyAttributeType.blockPlayerActiveSKill;
		_miniRound = miniRound;
		_maxRound = maxRound;
		_blockForever = blockForever;
		_delayRound = delayRound;
		_numOfTarget = numOfTarget;
		_skillOutcome = skillOutcome;
		_getPlayersObj = getPlayersObj ?? new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM);
		_blockOnEnterBattleZone = blockOnEnterBattleZone;
		_showChain = showChain;
		_useAsWaveSkill = useAsWaveSkill;
		_unlockWhenEnemyDie = unlockWhenEnemyDie;
	}

	protected override void _Activate()
	{
		_roundCounter = 0;
		_blocked = false;
		if (_enemyInstance != null)
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON030);
			if (_unlockWhenEnemyDie)
			{
				_enemyInstance.dieEvent += DieFunc;
			}
		}
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		if (_blockOnEnterBattleZone && _delayRound <= 0 && RestoreGameplay.useNewEnemy)
		{
			Block();
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		if (_enemyInstance != null)
		{
			_enemyInstance.dieEvent -= DieFunc;
		}
		AllUnblock();
	}

	void DieFunc(EnemyInstance enemyInstance)
	{
		AllUnblock();
	}

	void EndWholeRoundFunc()
	{
		if (!Puzzle.protectedData.haveMoved)
		{
			return;
		}
		_roundCounter++;
		if (!_blocked && _roundCounter >= _delayRound)
		{
			Block();
			return;
		}
		if (_blockForever)
		{
			return;
		}
		foreach (PlayerMonsterInstance pmi in new List<PlayerMonsterInstance>(_roundLeft.Keys))
		{
			int left = _roundLeft[pmi] - 1;
			_roundLeft[pmi] = left;
			if (left <= 0)
			{
				Unblock(pmi);
			}
			else if (_chains.ContainsKey(pmi))
			{
				_chains[pmi].UnLockChain(left);
			}
		}
	}

	void Block()
	{
		_blocked = true;
		if (EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.lockActiveSkill))
		{
			return;
		}
		PlayerMonsterInstance[] targets = _getPlayersObj.Value;
		if (_numOfTarget > 0 && targets.Length > _numOfTarget)
		{
			targets = RandLib.Shuffle(targets, targets.Length, _numOfTarget, RandLib.misc);
		}
		for (int i = 0; i < targets.Length && (_numOfTarget <= 0 || i < _numOfTarget); i++)
		{
			PlayerMonsterInstance pmi = targets[i];
			if (pmi == null || _roundLeft.ContainsKey(pmi))
			{
				continue;
			}
			int round = _blockForever ? 9 : RandLib.Range(_miniRound, _maxRound, RandLib.misc);
			_roundLeft[pmi] = round;
			pmi.playerCanUseSkill.SetFalse(this);
			if (_showChain)
			{
				_chains[pmi] = ShowChain(pmi, round);
			}
			if (_skillOutcome != null)
			{
				SkillOutcome outcome = _skillOutcome.Clone();
				_outcomes[pmi] = outcome;
				outcome.Activate(null, pmi);
			}
		}
	}

	// The chain group of BlockActiveSkill_EA: one link per locked round, in front of the card.
	ChainEffect2 ShowChain(PlayerMonsterInstance pmi, int round)
	{
		GameObject group = Object.Instantiate(Resources.Load("ChainBigGroup") as GameObject, pmi.myT.position, Quaternion.Euler(0, 180f, 0));
		ChainEffect2 chain = group.GetComponent<ChainEffect2>();
		GameObject link = Resources.Load("Chain") as GameObject;
		for (int j = 0; j < round; j++)
		{
			GameObject go = Object.Instantiate(link, pmi.myT.position - new Vector3(0, 0, 0.1f * j), Quaternion.Euler(0, 180f, 0));
			go.transform.parent = group.transform;
			chain.SetEffectGroup(go.transform, pmi.mData.widthPortion != 1, pmi);
		}
		chain.LockEffect();
		group.transform.Translate(0, 0, 8f);
		group.transform.parent = pmi.myT;
		return chain;
	}

	void Unblock(PlayerMonsterInstance pmi)
	{
		_roundLeft.Remove(pmi);
		pmi.playerCanUseSkill.SetTrue(this);
		ChainEffect2 chain;
		if (_chains.TryGetValue(pmi, out chain))
		{
			_chains.Remove(pmi);
			if (chain != null)
			{
				chain.UnLockEffect();
			}
		}
		SkillOutcome outcome;
		if (_outcomes.TryGetValue(pmi, out outcome))
		{
			_outcomes.Remove(pmi);
			outcome.DeActivate();
		}
	}

	public bool HaveChainActive()
	{
		return _roundLeft.Count > 0;
	}

	/// <summary>Lifts the locks of the given members (all when null).</summary>
	public void AllUnblock(PlayerMonsterInstance[] specificMonsters = null)
	{
		foreach (PlayerMonsterInstance pmi in new List<PlayerMonsterInstance>(_roundLeft.Keys))
		{
			if (specificMonsters == null || System.Array.IndexOf(specificMonsters, pmi) != -1)
			{
				Unblock(pmi);
			}
		}
	}
}
