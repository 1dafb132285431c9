/// <summary>
/// Heals this enemy a share of its max HP when a whole round ends after the player moved, unless it
/// is dead, hidden or waiting to die. The share is fixed, or it is re-read from a FloatInterface
/// each round. With the optional flags, GetHurtDamageFunc records during the round which player
/// slots hit the enemy and whether a hit landed with no level-2 erase for its element. The share
/// can then be multiplied by the number of distinct slots and capped at _maxPercent, or granted
/// only after such a hit. The round-end step always clears this tracking.
/// </summary>
public class RecoverEachRoundEA : NewEnemyAttribute
{
	public RecoverEachRoundEA(float recoverPercent, bool recoverIfLv1GemAttacked = false, bool multiplyByNumAttackerPlayer = false, float maxPercent = 1f)
	{
		_recoverPercent = recoverPercent;
		_overrideRecoverPercent = null;
		_recoverIfLv1GemAttacked = recoverIfLv1GemAttacked;
		_multiplyByNumAttackerPlayer = multiplyByNumAttackerPlayer;
		_maxPercent = maxPercent;
	}

	public RecoverEachRoundEA(FloatInterface overrideRecoverPercent, bool recoverIfLv1GemAttacked = false, bool multiplyByNumAttackerPlayer = false, float maxPercent = 1f)
	{
		_overrideRecoverPercent = overrideRecoverPercent;
		_recoverPercent = 0f;
		_recoverIfLv1GemAttacked = recoverIfLv1GemAttacked;
		_multiplyByNumAttackerPlayer = multiplyByNumAttackerPlayer;
		_maxPercent = maxPercent;
	}

	protected override void _Activate()
	{
		if (_overrideRecoverPercent != null)
		{
			_overrideRecoverPercent.Activate(null);
		}
		_enemyInstance.DisplayBossIcon(IconIndex.ICON082);
		SkillInstance.endWholeRoundEvent += new VoidDelegate(EndWholeRoundFunc);
		if (_recoverIfLv1GemAttacked || _multiplyByNumAttackerPlayer)
		{
			SkillInstance.getHurtDamageEvent += new VoidDelegateEIFI(GetHurtDamageFunc);
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.endWholeRoundEvent -= new VoidDelegate(EndWholeRoundFunc);
		SkillInstance.getHurtDamageEvent -= new VoidDelegateEIFI(GetHurtDamageFunc);
	}

	private void EndWholeRoundFunc()
	{
		if (Puzzle.protectedData.haveMoved)
		{
			if (_overrideRecoverPercent != null)
			{
				_overrideRecoverPercent.Activate(null);
				_recoverPercent = _overrideRecoverPercent.Value;
			}
			if (!_enemyInstance.isDead && !_enemyInstance.hided && !_enemyInstance.waitingToDie)
			{
				// At 0.1 per attacker with three slots flagged and a cap of 0.25, the share is
				// 0.3, cut to 0.25. With no slots flagged, the heal is 0.
				int attackerCount = 1;
				if (_multiplyByNumAttackerPlayer)
				{
					attackerCount = 0;
					for (int i = 0; i < attackedIndex.Length; i++)
					{
						if (attackedIndex[i])
						{
							attackerCount++;
						}
					}
				}
				if (_recoverIfLv1GemAttacked)
				{
					float healShare = _recoverPercent * (float)attackerCount;
					if (healShare > _maxPercent)
					{
						healShare = _maxPercent;
					}
					if (takenLv1DamageThisRound)
					{
						_enemyInstance.Heal(_enemyInstance.mData.mMaxHP * healShare);
					}
				}
				else
				{
					float healShare = _recoverPercent * (float)attackerCount;
					if (healShare > _maxPercent)
					{
						healShare = _maxPercent;
					}
					_enemyInstance.Heal(_enemyInstance.mData.mMaxHP * healShare);
				}
			}
		}
		takenLv1DamageThisRound = false;
		// Tracking is cleared even in rounds without a move. Slots are indexed by
		// attacker.arrayIndex, which must stay below 6.
		attackedIndex = new bool[6];
	}

	private void GetHurtDamageFunc(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType)
	{
		if (_enemyInstance == enemyInstance && AttackType.IsAttackType(4, attackType))
		{
			// Only hits that pass IsAttackType(4, ...) count. A null attacker can still set the
			// round flag but flags no slot.
			if (!Puzzle.haveErasedLv2EachRound[element])
			{
				takenLv1DamageThisRound = true;
			}
			if (_recoverIfLv1GemAttacked)
			{
				if (!Puzzle.haveErasedLv2EachRound[element] && attacker != null)
				{
					attackedIndex[attacker.arrayIndex] = true;
				}
			}
			else if (attacker != null)
			{
				attackedIndex[attacker.arrayIndex] = true;
			}
		}
	}

	private float _recoverPercent;

	private bool _recoverIfLv1GemAttacked;

	private bool _multiplyByNumAttackerPlayer;

	private float _maxPercent;

	private bool takenLv1DamageThisRound;

	private bool[] attackedIndex = new bool[6];

	private FloatInterface _overrideRecoverPercent;
}
