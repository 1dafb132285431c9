using UnityEngine;

/// <summary>
/// Player status: at the end of each whole round the player heals healRate x the caster's
/// recovery (or healRate as a share of max HP with isHealByMaxHP, or healRate itself with
/// isAbsoluteValue). skillOutcome runs from turn skillOutcomeActivateAtTurn on.
/// </summary>
public class HealEachTurnStatus : PlayerStatus
{
	readonly float _healRate;
	readonly bool _isAbsoluteValue;
	readonly SkillOutcome _skillOutcome;
	readonly int _skillOutcomeActivateAtTurn;
	readonly bool _isHealByMaxHP;
	int _turnPassed;
	bool _outcomeActive;

	public HealEachTurnStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, float healRate, int id, bool isAbsoluteValue = false, SkillOutcome skillOutcome = null, int skillOutcomeActivateAtTurn = 0, bool isHealByMaxHP = false)
	{
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft = numOfTurn;
		_numOfTurn = numOfTurn;
		_healRate = healRate;
		this.id = id;
		_isAbsoluteValue = isAbsoluteValue;
		_skillOutcome = skillOutcome;
		_skillOutcomeActivateAtTurn = skillOutcomeActivateAtTurn;
		_isHealByMaxHP = isHealByMaxHP;
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON021;
		_turnPassed = 0;
		TryActivateOutcome();
	}

	public override void DeActivate()
	{
		if (_outcomeActive && _skillOutcome != null)
		{
			_skillOutcome.DeActivate();
			_outcomeActive = false;
		}
	}

	void TryActivateOutcome()
	{
		if (!_outcomeActive && _skillOutcome != null && _turnPassed >= _skillOutcomeActivateAtTurn && CanActivateSkillOutcome(_skillOutcome))
		{
			_skillOutcome.Activate(null, _playerMonsterInstance);
			_outcomeActive = true;
		}
	}

	protected override void _InsideFuncCalledEachEndRound()
	{
		_turnPassed++;
		float heal;
		if (_isAbsoluteValue) heal = _healRate;
		else if (_isHealByMaxHP) heal = PlayerData.mMaxHP * _healRate;
		else heal = (_playerMonsterInstance != null ? _playerMonsterInstance.mData.mRecover : 0f) * _healRate;
		heal = Mathf.Min(heal, PlayerData.mMaxHP - PlayerData.mCurrentHP);
		if (heal > 0)
		{
			Labyrinth.playerHealingDisplayHandler.GetHeal(heal);
			Labyrinth.instance.ApplyEffectToPlayer(heal);
		}
		TryActivateOutcome();
	}
}
