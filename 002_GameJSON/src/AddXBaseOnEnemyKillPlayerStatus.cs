/*
 * Applies a team attack and recover multiplier, a damage-taken rate and an optional extra outcome
 * when activated. It then counts enemy deaths during puzzle rounds until the first whole round in
 * which the player has moved. At that point the counted kills are added to turnLeft once, and both
 * event handlers are removed. DeActivate reverses each outcome it created. Save and the loading
 * constructor share one field order, and the loader rebuilds the rates from the skill definition
 * for id.
 */
using UnityEngine;

public class AddXBaseOnEnemyKillPlayerStatus : PlayerStatus
{
	private readonly float _attackRate;

	private readonly float _recoverRate;

	private readonly float _damageTakenRate;

	private readonly SkillOutcome _extraSkillOutcome;

	private SkillOutcome so_addAttack;

	private SkillOutcome so_reduceDamage;

	/// <summary>
	/// Kills counted before conversion; this count is not saved, so a reloaded status starts again
	/// from 0.
	/// </summary>
	private int numEnemyDied;

	/// <summary>
	/// 0 while kills are still being counted, 1 after they were turned into extra turns; this value
	/// is stored in saves.
	/// </summary>
	private int activated;

	public AddXBaseOnEnemyKillPlayerStatus(PlayerMonsterInstance playerMonsterInstance, float attackRate, float recoverRate, float damageTakenRate, SkillOutcome extraSkillOutcome, int[] grouping_in, int numOfTurn, int id, IconIndex iconIndex)
	{
		_attackRate = attackRate;
		_recoverRate = recoverRate;
		_damageTakenRate = damageTakenRate;
		base._playerMonsterInstance = playerMonsterInstance;
		turnLeft = numOfTurn;
		this.id = id;
		_extraSkillOutcome = extraSkillOutcome;
		grouping = grouping_in;
		this.iconIndex = iconIndex;
	}

	/// <summary>
	/// Reads turnLeft, id, player index and activated in the order Save writes them after its
	/// leading 47. Rates, outcome, grouping and icon are not stored and are taken from the skill
	/// definition instead.
	/// </summary>
	public AddXBaseOnEnemyKillPlayerStatus(int[] saveArray, ref int saveArrayCounter)
	{
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		activated = saveArray[saveArrayCounter++];
		// The cast throws InvalidCastException unless SkillInit(id) returns this skill type.
		AddXBaseOnEnemyKillPlayerStatusAS addXBaseOnEnemyKillPlayerStatusAS = (AddXBaseOnEnemyKillPlayerStatusAS)ActiveSkill.SkillInit(id);
		_attackRate = addXBaseOnEnemyKillPlayerStatusAS._attackRate;
		_recoverRate = addXBaseOnEnemyKillPlayerStatusAS._recoverRate;
		_damageTakenRate = addXBaseOnEnemyKillPlayerStatusAS._damageTakenRate;
		_extraSkillOutcome = addXBaseOnEnemyKillPlayerStatusAS._extraSkillOutcome;
		grouping = (int[])addXBaseOnEnemyKillPlayerStatusAS._grouping;
		iconIndex = addXBaseOnEnemyKillPlayerStatusAS._iconIndex;
	}

	public override void Activate()
	{
		ActualOutcome();
		SkillInstance.dieEvent += DieFunc_CountDie;
		SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
		SkillInstance.dieEvent -= DieFunc_CountDie;
		// These outcomes are null whenever ActualOutcome found a neutral rate and skipped creating
		// them.
		if (so_addAttack != null)
		{
			so_addAttack.DeActivate();
		}
		if (so_reduceDamage != null)
		{
			so_reduceDamage.DeActivate();
		}
		if (_extraSkillOutcome != null)
		{
			_extraSkillOutcome.DeActivate();
		}
	}

	public override bool FunctionCalledEachEndRound()
	{
		// Pending kills are added before the decrement. With turnLeft 1, two kills and haveMoved
		// set, turnLeft becomes 3, then 2, and the status stays.
		BeforeEndWholeRoundFunc();
		turnLeft--;
		_InsideFuncCalledEachEndRound();
		if (turnLeft <= 0 || forceEndStatus)
		{
			DeActivate();
			return true;
		}
		return false;
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 47;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = activated;
	}

	public void BeforeEndWholeRoundFunc()
	{
		// Runs once. Setting activated to 1 and unsubscribing stops both further counting and a
		// second addition.
		if (Puzzle.protectedData.haveMoved && activated == 0)
		{
			turnLeft += numEnemyDied;
			SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
			SkillInstance.dieEvent -= DieFunc_CountDie;
			activated = 1;
		}
	}

	public void DieFunc_CountDie(EnemyInstance enemyInstance)
	{
		if (Puzzle.duringPuzzleRound && activated != 1)
		{
			numEnemyDied++;
			Transform statusIconT = Labyrinth.GetStatusIconT(this);
			// The kill is counted even when no status icon exists; only the visual effect is
			// skipped.
			if (!(statusIconT == null))
			{
				((GameObject)UnityEngine.Object.Instantiate(Resources.Load("BossResources/RemoveAllPlayerSkillEABossEffect"))).AddComponent<MagicBall>().FromEnemyToPlayerStatus(statusIconT.position, enemyInstance, 0.5f);
			}
		}
	}

	public void ActualOutcome()
	{
		// A multiplier of 1 for both rates is neutral, so no ability outcome is made. A
		// damage-taken rate near 0 is likewise skipped below.
		if (_attackRate != 1f || _recoverRate != 1f)
		{
			so_addAttack = new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, _attackRate, _recoverRate);
			so_addAttack.Activate(null, _playerMonsterInstance);
		}
		if (!Mathf.Approximately(_damageTakenRate, 0f))
		{
			so_reduceDamage = new SO_PlayerDamageTakenRate(_damageTakenRate, false);
			so_reduceDamage.Activate(null, _playerMonsterInstance);
		}
		if (_extraSkillOutcome != null)
		{
			_extraSkillOutcome.Activate(null, _playerMonsterInstance);
		}
	}
}
