/*
 * Battle statuses and an active skill that change how player monsters attack. One status moves the
 * attack of same-element allies onto one monster; the other runs a different skill outcome
 * depending on how many rounds have passed. Both statuses attach handlers to static SkillInstance
 * events in Activate and detach them in DeActivate. Both read and write the shared
 * Labyrinth.LevelPlayerMonster list. DiffTurnDiffSkillAS attaches a DiffTurnDiffSkillStatus,
 * allows only one on the team at a time, and reports its current multiplier as text. Each status
 * writes a numeric tag and a few ints in Save, and its restore constructor reads them back in the
 * same order, rebuilding the remaining settings from the active skill found by the saved id.
 */
using System.Linq;

/// <summary>
/// A status on one monster that takes the attack of other monsters whose element is in _element,
/// either blocking it or adding it to this monster.
/// </summary>
public class OneMonsterElementsAttackUpStatus : PlayerStatus
{
	#region field members

	/// <summary>
	/// Multiplier applied to the caster's aim power, for example 1.5; it is saved as an int in
	/// hundredths.
	/// </summary>
	private float _increasePercent;
	/// <summary>
	/// Elements whose other monsters are affected; if it is null, Activate replaces it with the
	/// caster's own element.
	/// </summary>
	private int[] _element;
	/// <summary>
	/// 0 (and any unknown value) blocks others and scales the caster; 1 sums the others into the
	/// caster before scaling.
	/// </summary>
	private int _type;
	/// <summary>
	/// Chooses which of four attack events the handler joins; values outside 1–3 use the base
	/// event.
	/// </summary>
	private int _attackSequence;

	#endregion


	#region constructor

	public OneMonsterElementsAttackUpStatus(int[] element, float increasePercent, int numOfTurn, int id,
		PlayerMonsterInstance playerMonsterInstance, int type = 0, int attackSequence = 0)
	{
		this.turnLeft               = numOfTurn;
		this.id                     = id;
		this._increasePercent       = increasePercent;
		this._playerMonsterInstance = playerMonsterInstance;
		this._element               = element;
		this._type                  = type;
		this._attackSequence        = attackSequence;
	}

	// for restore game play
	public OneMonsterElementsAttackUpStatus(int[] saveArray, ref int saveArrayCounter)
	{
		// Percent was stored as hundredths, so 150 becomes 1.5.
		this._increasePercent       = saveArray[saveArrayCounter++] / 100.0f;
		this.turnLeft               = saveArray[saveArrayCounter++];
		this.id                     = saveArray[saveArrayCounter++];
		// The saved index is used directly, so LevelPlayerMonster must already be rebuilt in the
		// same order before this runs.
		this._playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];

		// The cast needs this id to map to a OneMonsterElementsAttackUpAS; only four values are
		// saved, so element, type and sequence come from the skill.
		OneMonsterElementsAttackUpAS tActiveSkill = (OneMonsterElementsAttackUpAS) ActiveSkill.SkillInit(this.id);
		this._element        = tActiveSkill.GetElement;
		this._type           = tActiveSkill.GetType;
		this._attackSequence = tActiveSkill.GetAttackSequence;
	}

	#endregion


	#region parent interface

	public override void Activate()
	{
		this.iconIndex = IconIndex.ICON027;
		this.grouping  = new int[] {76};

		if (_element == null)
		{
			// Defaulting here makes the same-element check match allies of the caster's element.
			_element = new int[] {_playerMonsterInstance.mData.mElement};
		}

		switch (_type)
		{
			case 0:
			default:
				// For type 0, each matching other monster's attack is registered in the caster's
				// attack manager under this status as key, so DeActivate can remove it.
				for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
				{
					if (Labyrinth.LevelPlayerMonster[i] != _playerMonsterInstance &&
						_element.Contains(Labyrinth.LevelPlayerMonster[i].mData.mElement))
					{
						_playerMonsterInstance.mData.mAttackManager.Add(Labyrinth.LevelPlayerMonster[i].mData.mAttack,
							this);
					}
				}

				break;
			case 1:
				// do nothing directly
				break;
		}

		// The co-op and solo event sets differ, so DeActivate must see the same isCoopMode and
		// _attackSequence to detach from the same event.
		if (Game.runtimeData.isCoopMode)
			switch (_attackSequence)
			{
				case 0:
				default:
					SkillInstance.performPlayerAttackAfterSyncEvent += new VoidDelegate(PerformPlayerAttackFunc);
					break;
				case 1:
					SkillInstance.performPlayerAttackAfterSync1Event += new VoidDelegate(PerformPlayerAttackFunc);
					break;
				case 2:
					SkillInstance.performPlayerAttackAfterSync2Event += new VoidDelegate(PerformPlayerAttackFunc);
					break;
				case 3:
					SkillInstance.performPlayerAttackAfterSync3Event += new VoidDelegate(PerformPlayerAttackFunc);
					break;
			}
		else
			switch (_attackSequence)
			{
				case 0:
				default:
					SkillInstance.performPlayerAttackEvent += new VoidDelegate(PerformPlayerAttackFunc);
					break;
				case 1:
					SkillInstance.performPlayerAttack1Event += new VoidDelegate(PerformPlayerAttackFunc);
					break;
				case 2:
					SkillInstance.performPlayerAttack2Event += new VoidDelegate(PerformPlayerAttackFunc);
					break;
				case 3:
					SkillInstance.performPlayerAttack3Event += new VoidDelegate(PerformPlayerAttackFunc);
					break;
			}
	}

	public override void DeActivate()
	{
		switch (_type)
		{
			case 0:
			default:
				for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
				{
					if (Labyrinth.LevelPlayerMonster[i] != _playerMonsterInstance &&
						_element.Contains(Labyrinth.LevelPlayerMonster[i].mData.mElement))
					{
						// Removes by this status as key, once for each matching monster, matching
						// the one Add per monster in Activate.
						_playerMonsterInstance.mData.mAttackManager.Remove(this);
					}
				}

				break;
		}

		if (Game.runtimeData.isCoopMode)
			switch (_attackSequence)
			{
				case 0:
				default:
					SkillInstance.performPlayerAttackAfterSyncEvent -= PerformPlayerAttackFunc;
					break;
				case 1:
					SkillInstance.performPlayerAttackAfterSync1Event -= PerformPlayerAttackFunc;
					break;
				case 2:
					SkillInstance.performPlayerAttackAfterSync2Event -= PerformPlayerAttackFunc;
					break;
				case 3:
					SkillInstance.performPlayerAttackAfterSync3Event -= PerformPlayerAttackFunc;
					break;
			}
		else
			switch (_attackSequence)
			{
				case 0:
				default:
					SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
					break;
				case 1:
					SkillInstance.performPlayerAttack1Event -= PerformPlayerAttackFunc;
					break;
				case 2:
					SkillInstance.performPlayerAttack2Event -= PerformPlayerAttackFunc;
					break;
				case 3:
					SkillInstance.performPlayerAttack3Event -= PerformPlayerAttackFunc;
					break;
			}
	}

	#endregion


	#region members

	private void PerformPlayerAttackFunc()
	{
		switch (_type)
		{
			case 0:
			default:
				// step1: block the attack of other monsters
				for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
				{
					// Power at or below 0.1 counts as no attack, so those monsters are neither
					// blocked nor refreshed.
					if (Labyrinth.LevelPlayerMonster[i] != _playerMonsterInstance &&
						_element.Contains(Labyrinth.LevelPlayerMonster[i].mData.mElement) &&
						Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
					{
						// Multiplying by zero leaves the monster with no attack;
						// blockAttackThisRound also marks it for this round.
						Labyrinth.LevelPlayerMonster[i].mData.mAimPower =
							Labyrinth.LevelPlayerMonster[i].mData.mAimPower * 0.0f;
						Labyrinth.LevelPlayerMonster[i].blockAttackThisRound = true;
						Labyrinth.LevelPlayerMonster[i].JumpDigital();
					}
				}

				// step2: input to this single monster
				if (_playerMonsterInstance.mData.mAimPower > 0.1f)
				{
					// Type 0 example: caster 100 with percent 1.5 becomes 150, while matching
					// allies drop to 0.
					_playerMonsterInstance.mData.mAimPower *= _increasePercent;
					_playerMonsterInstance.JumpDigital();
				}

				break;
			case 1:
				// step1: count the total attack of other monsters
				float tAttackOfOthers = _playerMonsterInstance.mData.mAimPower;
				for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
				{
					if (Labyrinth.LevelPlayerMonster[i] != _playerMonsterInstance &&
						_element.Contains(Labyrinth.LevelPlayerMonster[i].mData.mElement) &&
						Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
					{
						tAttackOfOthers += Labyrinth.LevelPlayerMonster[i].mData.mAimPower;
						Labyrinth.LevelPlayerMonster[i].mData.mAimPower =
							Labyrinth.LevelPlayerMonster[i].mData.mAimPower * 0.0f;
						Labyrinth.LevelPlayerMonster[i].blockAttackThisRound = true;
						Labyrinth.LevelPlayerMonster[i].JumpDigital();
					}
				}

				// step2: input to this single monster
				if (_playerMonsterInstance.mData.mAimPower > 0.1f)
				{
					// If the caster has no attack, the allies are still zeroed, but the collected
					// sum is not applied.
					_playerMonsterInstance.mData.mAimPower = tAttackOfOthers * _increasePercent;
					_playerMonsterInstance.JumpDigital();
				}

				break;
		}

		// Set for both types on every call, after the powers have been changed.
		Labyrinth.delayPlayerAttack = true;
	}

	#endregion


	#region save

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// The type tag is written first; the restore constructor starts reading after it, with the
		// next four values in this order.
		saveArray[saveArrayCounter++] = 88;
		// The cast truncates: 1.5 saves as 150, and a fraction below one hundredth is lost.
		saveArray[saveArrayCounter++] = (int) (_increasePercent * 100.0f);
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
	}

	#endregion
}






/// <summary>
/// An active skill that holds the settings for a DiffTurnDiffSkillStatus and places one on the
/// chosen monster.
/// </summary>
public class DiffTurnDiffSkillAS : PlayerStatusActiveSkill
{
	#region field members

	/// <summary>
	/// _turns, _skillOutcomes and _multiplers are matched by index: entry i of each belongs to
	/// threshold i.
	/// </summary>
	private int[]         _turns;
	private SkillOutcome[] _skillOutcomes;
	private bool          _canAboveTurn;
	private bool          _deactivateAfterWave;
	private float[]       _multiplers;
	private bool          _showMultiple;
	private int           _skillID;

	#endregion


	#region constructor

	public DiffTurnDiffSkillAS(int[] turns, SkillOutcome[] skillOutcomes, int skillID, bool canAboveTurn = true, bool deactivateAfterWave = false,
		bool showMultiple = false, float[] multiplers = null)
	{
		this._turns                = turns;
		this._skillOutcomes        = skillOutcomes;
		this._skillID              = skillID;
		this._canAboveTurn         = canAboveTurn;
		this._deactivateAfterWave  = deactivateAfterWave;
		this._multiplers           = multiplers;
		this._showMultiple         = showMultiple;

		// Only with _showMultiple does the skill ask to have its runtime info shown as a current
		// multiplier.
		if (_showMultiple)
		{
			SetRuntimeInfoType(SkillInstance.RuntimeInfoType.CURRENT_MULTIPLIER);
		}
	}

	#endregion


	#region getter & setter

	/// <summary>
	/// The status's restore constructor reads these getters to rebuild everything except the turn
	/// count and the monster.
	/// </summary>
	public int[] GetTurns
	{
		get
		{
			return _turns;
		}
	}

	public SkillOutcome[] GetSkillOutcomes
	{
		get
		{
			return _skillOutcomes;
		}
	}

	public bool GetCanAboveTurn
	{
		get
		{
			return _canAboveTurn;
		}
	}

	public bool GetDeactivateAfterWave
	{
		get
		{
			return _deactivateAfterWave;
		}
	}

	public float[] GetMultiplers
	{
		get
		{
			return _multiplers;
		}
	}

	public bool GetShowMultiple
	{
		get
		{
			return _showMultiple;
		}
	}

	#endregion


	#region member

	/// <summary>
	/// Refuses use while any team monster's singlePlayerStatus is already a
	/// DiffTurnDiffSkillStatus, so at most one runs at a time.
	/// </summary>
	public override bool CheckCanUse()
	{
		// if some monster has diff skill status already, then not allowed
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			PlayerStatus playerStatus = Labyrinth.LevelPlayerMonster[i].singlePlayerStatus;

			if (playerStatus != null &&
			    playerStatus is DiffTurnDiffSkillStatus)
			{
				DiffTurnDiffSkillStatus tDiffTurnDiffSkillStatus = (DiffTurnDiffSkillStatus)playerStatus;

				if (tDiffTurnDiffSkillStatus != null)
				{
					return false;
				}
			}
		}

		return true;
	}



	/// <summary>
	/// Saves the game right after the status is added, so a restore brings the status back.
	/// </summary>
	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		playerMonster.AddStatus(new DiffTurnDiffSkillStatus(playerMonster, _turns, _skillOutcomes, _skillID, _canAboveTurn, _deactivateAfterWave, _showMultiple,
			_multiplers));

		// save profile when status affected
		RestoreGameplay.SaveGame();
	}

	/// <summary>
	/// Returns "1.0" unless the default monster holds the status; a whole multiplier 2 prints as
	/// "2.0", and 1.5 prints as "1.5".
	/// </summary>
	public override string GetRuntimeInfo()
	{
		string tInfo = "1.0";

		if (_showMultiple && _defaultPlayerMonsterInstance != null &&
		    _defaultPlayerMonsterInstance.singlePlayerStatus != null &&
		    _defaultPlayerMonsterInstance.singlePlayerStatus is DiffTurnDiffSkillStatus)
		{
			float tCurrentMultiplier = ((DiffTurnDiffSkillStatus)_defaultPlayerMonsterInstance.singlePlayerStatus).GetCurrentMultiplier();

			if (tCurrentMultiplier % 1 == 0)
			{
				tInfo = tCurrentMultiplier + ".0";
			}
			else
			{
				tInfo = tCurrentMultiplier + "";
			}
		}

		return tInfo;
	}

	#endregion
}





/// <summary>
/// A status that counts rounds since it was attached and, each player round, activates the skill
/// outcome for the highest threshold reached.
/// </summary>
public class DiffTurnDiffSkillStatus : PlayerStatus
{
	#region field members

	// record the turn gone
	private OBDEZA.MIntParam _e_turnGone
		= new OBDEZA.MIntParam();

	private OBDEZA.MIntParam _e_skillID
		= new OBDEZA.MIntParam();

	/// <summary>
	/// Turn thresholds matched by index to _skillOutcomes and _multiplers.
	/// </summary>
	private OBDEZA.MIntParam[]   _turns;
	private SkillOutcome[]   _skillOutcomes;
	private bool            _canAboveTurn;   // whether activate when turn is above the specified value
	private bool _deactivateAfterWave; // whether after ready to battle with wave, will deactivate
	private OBDEZA.MFloatParam[] _multiplers;
	private bool _showMultiple;

	#endregion



	#region constructor

	public DiffTurnDiffSkillStatus(PlayerMonsterInstance playerMonsterInstance, int[] turns, SkillOutcome[] skillOutcomes, int skillID, bool canAboveTurn = true, 
		bool deactivateAfterWave = false, bool showMultiple = false, float[] multiplers = null)
	{
		this._playerMonsterInstance = playerMonsterInstance;

		// Copies each turn value into its own wrapper, so later changes to the caller's array have
		// no effect.
		this._turns = new OBDEZA.MIntParam[turns.Length];
		for (int i = 0; i < turns.Length; i++)
		{
			this._turns[i]       = new OBDEZA.MIntParam();
			this._turns[i].Value = turns[i];
		}

		this._skillOutcomes = skillOutcomes;
		this._skillID       = skillID;

		// Face hints from the outcomes are switched off; this status shows the hint itself in
		// TryDisplayHint.
		for (int i = 0; i < this._skillOutcomes.Length; i++)
		{
			this._skillOutcomes[i].SetIsDisplayPlayerFaceHint(false);
		}

		this._canAboveTurn        = canAboveTurn;
		this._deactivateAfterWave = deactivateAfterWave;
		this._showMultiple = showMultiple;

		// With no multipliers the array is empty, so GetCurrentMultiplier must only be used when
		// the skill supplies them.
		this._multiplers = new OBDEZA.MFloatParam[multiplers != null ? multiplers.Length : 0];
		if (multiplers != null)
		{
			for (int i = 0; i < multiplers.Length; i++)
			{
				this._multiplers[i]       = new OBDEZA.MFloatParam();
				this._multiplers[i].Value = multiplers[i];
			}
		}

		// initial
		this._turnGone  = 0;
		// A large turn count is set because this status is ended by DeActivate, not by counting
		// down.
		this._numOfTurn = 99999;
		this.turnLeft   = this._numOfTurn;
	}

	// for restore game play
	public DiffTurnDiffSkillStatus(int[] saveArray, ref int saveArrayCounter)
	{
		// Reads in the same order Save writes after its tag: monster index, turns gone, skill id.
		this._playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		this._turnGone              = saveArray[saveArrayCounter++];
		this._skillID               = saveArray[saveArrayCounter++];

		DiffTurnDiffSkillAS tActiveSkill = (DiffTurnDiffSkillAS)ActiveSkill.SkillInit(this._skillID);

		int[] tTurns = tActiveSkill.GetTurns;
		this._turns = new OBDEZA.MIntParam[tTurns.Length];
		for (int i = 0; i < tTurns.Length; i++)
		{
			this._turns[i]       = new OBDEZA.MIntParam();
			this._turns[i].Value = tTurns[i];
		}

		this._skillOutcomes = tActiveSkill.GetSkillOutcomes;

		for (int i = 0; i < this._skillOutcomes.Length; i++)
		{
			this._skillOutcomes[i].SetIsDisplayPlayerFaceHint(false);
		}

		this._canAboveTurn        = tActiveSkill.GetCanAboveTurn;
		this._deactivateAfterWave = tActiveSkill.GetDeactivateAfterWave;
		this._showMultiple        = tActiveSkill.GetShowMultiple;

		float[] tMultiplers = tActiveSkill.GetMultiplers;
		this._multiplers = new OBDEZA.MFloatParam[tMultiplers != null ? tMultiplers.Length : 0];
		if (tMultiplers != null)
		{
			for (int i = 0; i < tMultiplers.Length; i++)
			{
				this._multiplers[i]       = new OBDEZA.MFloatParam();
				this._multiplers[i].Value = tMultiplers[i];
			}
		}
	}

	#endregion


	#region data get set

	/// <summary>
	/// -1 marks a deactivated status; FunctionCalledEachEndRound and TryDisplayHint check for it.
	/// </summary>
	private int _turnGone
	{
		get
		{
			return _e_turnGone.Value;
		}
		set
		{
			_e_turnGone.Value = value;
		}
	}

	private int _skillID
	{
		get
		{
			return _e_skillID.Value;
		}
		set
		{
			_e_skillID.Value = value;
		}
	}

	#endregion


	#region interface of PlayerStatus

	// activate, do what with player monster
	public override void Activate()
	{
		// Icon depends on the monster's element; elements outside 1–5 leave iconIndex unchanged.
		switch (_playerMonsterInstance.mData.mElement)
		{
			case 1:
				this.iconIndex = IconIndex.ICON072;
				break;

			case 2:
				this.iconIndex = IconIndex.ICON071;
				break;

			case 3:
				this.iconIndex = IconIndex.ICON073;
				break;

			case 4:
				this.iconIndex = IconIndex.ICON070;
				break;

			case 5:
				this.iconIndex = IconIndex.ICON074;
				break;

			default:
				break;
		}

		SkillInstance.startProcessPlayerRoundEvent += FirstGemMoveDownFunc;
		// decrease turn when end of each move down process
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

		// remove from monster if end battle zone
		if (!_deactivateAfterWave)
		{
			// Only when _deactivateAfterWave is false does the end of the battle zone call
			// DeActivate.
			SkillInstance.endBattleZoneEvent += EndBattleZoneFunc;
		}

		TryDisplayHint();
	}

	// deactivate, undo what has been done when activate
	public override void DeActivate()
	{
		// All three are removed, even if the battle-zone handler was never added, since removing
		// an absent handler from a C# event does nothing.
		SkillInstance.startProcessPlayerRoundEvent -= FirstGemMoveDownFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.endBattleZoneEvent -= EndBattleZoneFunc;

		// destroy status
		if (_playerMonsterInstance.singlePlayerStatusT != null)
		{
			UnityEngine.Object.Destroy(_playerMonsterInstance.singlePlayerStatusT.gameObject);
		}

		_playerMonsterInstance.singlePlayerStatus = null;

		// Setting -1 before TryDisplayHint makes it hide the hint.
		_turnGone = -1;
		TryDisplayHint();
	}

	private void FirstGemMoveDownFunc()
	{
		// use index decrease instead crease, so can check later skills and try to find a skill can be activated
		for (int i = _turns.Length - 1; i >= 0; i--)
		{
			// Scans from the last threshold down and takes the first match. Example: turns
			// {0,2,4}, with above-turn allowed, turns gone 3 picks index 1; without it, 3 picks
			// nothing.
			if (_turnGone == _turns[i].Value || (_turnGone >= _turns[i].Value && _canAboveTurn))
			{
				_skillOutcomes[i].Activate(null, _playerMonsterInstance, false);
				break;
			}
		}
	}

	/// <summary>
	/// Returns true only once DeActivate has set the -1 marker.
	/// </summary>
	public override bool FunctionCalledEachEndRound()
	{
		if (_turnGone == -1)
		{
			return true;
		}

		return false;
	}

	// call this function at the end round
	private void EndWholeRoundFunc()
	{
		// A round counts only if the player moved or a restore asked to reduce the enemy round.
		if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
		{
			_turnGone += 1;
			TryDisplayHint();

			// deactivate the skill outcome, refresh
			if (_skillOutcomes != null)
			{
				for (int i = 0; i < _skillOutcomes.Length; i++)
				{
					if (_skillOutcomes[i].GetIsActivated())
					{
						// Outcomes are switched off at every counted round end, so the next
						// round's start activates the one for the new count.
						_skillOutcomes[i].DeActivate();
					}
				}
			}
		}
	}

	// call this function when end battle zone, prepare to fight wave
	private void EndBattleZoneFunc(ref bool skipEndBattleZone)
	{
		DeActivate();
	}

	#endregion


	#region members

	/**
	 * call this when need to know current multiplier,
	 */
	public float GetCurrentMultiplier()
	{
		// Uses the same selection as FirstGemMoveDownFunc, so it requires a multiplier entry for
		// every turn index that can match; when none matches it returns 1.0.
		for (int i = _turns.Length - 1; i >= 0; i--)
		{
			if (_turnGone == _turns[i].Value || (_turnGone >= _turns[i].Value && _canAboveTurn))
			{
				return _multiplers[i].Value;
			}
		}

		return 1.0f;
	}


	// try to display/undisplay player face hint
	public void TryDisplayHint()
	{
		// Shown once the last threshold is reached. With turns {0,2,4}, counts 4 and above show
		// the hint; -1 hides it.
		if (_turnGone >= _turns[_turns.Length - 1].Value && _turnGone != -1)
		{
			SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance);
		}
		else
		{
			SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
		}
	}

	#endregion


	#region save

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// The tag comes first, followed by the three values the restore constructor reads in this
		// order.
		saveArray[saveArrayCounter++] = 87;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = _turnGone;
		saveArray[saveArrayCounter++] = _skillID;
	}

	#endregion
}
