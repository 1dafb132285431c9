using UnityEngine;

/// <summary>
/// Player status: at the end of each whole round the player heals healRate x the caster's
/// recovery (or healRate as a share of max HP with isHealByMaxHP, or healRate itself with
/// isAbsoluteValue). skillOutcome runs in the turns whose skillOutcomeActivateAtTurn flag is set
/// (one flag per turn, from the first); with no flags it runs for the whole status.
/// </summary>
public class HealEachTurnStatus : PlayerStatus
{
	readonly float _healRate;
	readonly bool _isAbsoluteValue;
	readonly SkillOutcome _skillOutcome;
	readonly bool[] _skillOutcomeActivateAtTurn;
	readonly bool _isHealByMaxHP;
	int _turnPassed;
	bool _outcomeActive;

	public HealEachTurnStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, float healRate, int id, bool isAbsoluteValue = false, SkillOutcome skillOutcome = null, bool[] skillOutcomeActivateAtTurn = null, bool isHealByMaxHP = false)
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
		if (_skillOutcome == null)
		{
			return;
		}
		bool wanted = _skillOutcomeActivateAtTurn == null
			|| (_turnPassed < _skillOutcomeActivateAtTurn.Length && _skillOutcomeActivateAtTurn[_turnPassed]);
		if (wanted && !_outcomeActive && CanActivateSkillOutcome(_skillOutcome))
		{
			_skillOutcome.Activate(null, _playerMonsterInstance);
			_outcomeActive = true;
		}
		else if (!wanted && _outcomeActive)
		{
			_skillOutcome.DeActivate();
			_outcomeActive = false;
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
