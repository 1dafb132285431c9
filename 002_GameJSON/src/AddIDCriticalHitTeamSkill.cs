/// <summary>
/// On each player attack, rolls a chance looked up by _numActivatedMonsters; on success it doubles
/// the mAimPower of every valid monster above 0.1, then delays the attack and shows face hints. The
/// end-of-round handler hides the hints and clears useSkill once the player has moved. Other code
/// can check series IDs, replace the chance or the monster list, or set a one-attack override
/// chance.
/// </summary>
public class AddIDCriticalHitTeamSkill : PartySkill {
	public PlayerMonsterInstance[] validPlayerMonsters;

	OBDEZA.MFloatParam _echance               = new OBDEZA.MFloatParam();
	/// <summary>
	/// Starts at -1; any value at or below zero means there is no override.
	/// </summary>
	OBDEZA.MFloatParam _eoverrideChance       = new OBDEZA.MFloatParam(-1f);

	/// <summary>
	/// Indexed by the number of active monsters; slots 0 and 1 keep the default value because the
	/// constructor sets only slots 2 to 6.
	/// </summary>
	OBDEZA.MFloatParam[] numAddedAttack = new OBDEZA.MFloatParam[7];
	
	public AddIDCriticalHitTeamSkill(float two, float three, float four, float five, float six) {
		for (int i = 0; i < numAddedAttack.Length; i++) {
			numAddedAttack[i] = new OBDEZA.MFloatParam();
		}
		numAddedAttack[2].Value	= two;
		numAddedAttack[3].Value	= three;
		numAddedAttack[4].Value	= four;
		numAddedAttack[5].Value	= five;
		numAddedAttack[6].Value	= six;
	}
	
	float chance
	{
		get{
			return _echance.Value;
		}
		set{
			_echance.Value = value;
		}
	}
	
	float overrideChance
	{
		get{
			return _eoverrideChance.Value;
		}
		set{
			_eoverrideChance.Value = value;
		}
	}
	
	protected override void _Activate() {
		chance = numAddedAttack[_numActivatedMonsters].Value;
		validPlayerMonsters = GetValidPlayerMonster(_cardIDs);
		SkillInstance.performPlayerAttackEvent += theFunction;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}
	
	public override void DeActivate() {
		SkillInstance.performPlayerAttackEvent -= theFunction;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}

	public bool ContainsSeriesID(int seriesID) {
		for (int i = 0; i < validPlayerMonsters.Length; i++) {
			if (validPlayerMonsters[i].mData.mData.seriesId == seriesID) {
				return true;
			}
		}
		return false;
	}
	
	public void SetOverrideChanceFor1Round(float chance) {
		overrideChance = chance;
	} 
	
	public void SetChance(float value) {
		chance = value;
	}
	
	public void SetValidPlayerMonsters(PlayerMonsterInstance[] value) {
		if (value != null) {
			validPlayerMonsters = value;
		}
	}
	
	void theFunction() {
		float chanceAga = chance;
		// A positive override is used for this one roll and then reset to -1, so the next attack
		// uses chance again.
		if (overrideChance > 0) {
			chanceAga = overrideChance;
			overrideChance = -1;
		}
		if (RandLib.Range(0f, 1f) <= chanceAga) {
			for (int i = 0; i < validPlayerMonsters.Length; i++) {
				if (validPlayerMonsters[i].mData.mAimPower > 0.1f) {
					validPlayerMonsters[i].mData.mAimPower *= 2;
					validPlayerMonsters[i].JumpDigital();
					useSkill = true;
				}				
			}
		}
		// useSkill stays true until EndWholeRoundFunc clears it, so later attacks before then also
		// set the delay and show the hints.
		if (useSkill) {
			Labyrinth.delayPlayerAttack = true;
			for (int i = 0; i < validPlayerMonsters.Length; i++) {
				if (CanDisplayHint(validPlayerMonsters[i])) {
					SkillInstance.DisplayPlayerFaceHint(validPlayerMonsters[i]);
				}
			}
		}
	}
	
	bool useSkill;
	
	void EndWholeRoundFunc() {
		if (Puzzle.protectedData.haveMoved && useSkill) {
			for (int i = 0; i < validPlayerMonsters.Length; i++) {
				if (CanDisplayHint(validPlayerMonsters[i])) {
					SkillInstance.UnDisplayPlayerFaceHint(validPlayerMonsters[i]);
				}
			}
			useSkill = false;
		}
	}

	bool CanDisplayHint(PlayerMonsterInstance playerMonsterInstance) {
		if (playerMonsterInstance == null) {
			return false;
		}
		// Only leader or helper instances whose mData.id is in this list are excluded; every other
		// non-null instance shows a hint.
		int[] noDisplayMonsterIds = null;
		if (playerMonsterInstance == Labyrinth.playerLeader || playerMonsterInstance == Labyrinth.playerHelper) {
			noDisplayMonsterIds = new int[] { 145, 442, 690 };
			if (noDisplayMonsterIds.Contains(playerMonsterInstance.mData.id)) {
				return false;
			}
		}
		return true;
	}
}
