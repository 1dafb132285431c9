/*
 * Deals damage to all enemies that grows with the number of gem rounds since the skill was last
 * used or reset, capped at a maximum. The round property holds a baseline value of
 * RestoreGameplay.eatGemRound. GetDamageBasedOnRound turns the gap into damage and feeds the
 * description, the runtime info, the usability check and the face hint. Activate spends the
 * accumulated value, optionally grants a self status when it hit the cap, then moves the baseline
 * forward. Save and Load carry the baseline and additionalDamage.
 */
using OBDEZA;

public class ChangeAttackBaseOnCD : ChangeGemElementActiveSkillParent
{
	public ChangeAttackBaseOnCD(int element, float perRoundDamage, float maxDamage, bool basedOnCD, int additionalGemChangeEachRound = 0, int type = 0, int id = 0)
	{
		this._element = element;
		this._perRoundDamage = perRoundDamage;
		this._maxDamage = maxDamage;
		// A baseline of minus minNum gives a head start: at eatGemRound 0 the round count already
		// equals minNum plus the extra per-round value.
		this.round = -this.minNum;
		this._basedOnCD = basedOnCD;
		this._additionalGemChangeEachRound = additionalGemChangeEachRound;
		this.isAttackSkill = true;
		// _type must be assigned before InitType runs, since InitType switches on it.
		this._type = type;
		this._id = id;
		this.InitType();
		this.InitFaceHintEvent();
		this.SetRuntimeInfoType(SkillInstance.RuntimeInfoType.ACCUMULATED_DAMAGE);
	}

	public int additionalDamage
	{
		get
		{
			return this._eadditionalDamage.Value;
		}
		set
		{
			this._eadditionalDamage.Value = value;
		}
	}

	private int minNum
	{
		get
		{
			return this._eminNum.Value;
		}
		set
		{
			this._eminNum.Value = value;
		}
	}

	private int round
	{
		get
		{
			return this._eround.Value;
		}
		set
		{
			this._eround.Value = value;
		}
	}

	private int _element
	{
		get
		{
			return this._e_element.Value;
		}
		set
		{
			this._e_element.Value = value;
		}
	}

	private int _additionalGemChangeEachRound
	{
		get
		{
			return this._e_additionalGemChangeEachRound.Value;
		}
		set
		{
			this._e_additionalGemChangeEachRound.Value = value;
		}
	}

	private float _perRoundDamage
	{
		get
		{
			return this._e_perRoundDamage.Value;
		}
		set
		{
			this._e_perRoundDamage.Value = value;
		}
	}

	private float _maxDamage
	{
		get
		{
			return this._e_maxDamage.Value;
		}
		set
		{
			this._e_maxDamage.Value = value;
		}
	}

	private int _type
	{
		get
		{
			return this._e_type.Value;
		}
		set
		{
			this._e_type.Value = value;
		}
	}

	private int _id
	{
		get
		{
			return this._e_id.Value;
		}
		set
		{
			this._e_id.Value = value;
		}
	}

	public float GetDamageBasedOnRound()
	{
		// Worked example: baseline 3, eatGemRound 7 and extra 1 give 5 rounds. At 100 per round
		// plus additionalDamage 700 that is 1200, clamped to a _maxDamage of 1000. A baseline
		// ahead of the current round clamps the count to 0, but additionalDamage is still added.
		int roundCount = RestoreGameplay.eatGemRound - this.round + this._additionalGemChangeEachRound;
		if (roundCount < 0)
		{
			roundCount = 0;
		}
		float damage = this._perRoundDamage * (float)roundCount;
		damage += (float)this.additionalDamage;
		if (damage > this._maxDamage)
		{
			damage = this._maxDamage;
		}
		return damage;
	}

	public override void ResetSkill()
	{
		// Moves the baseline the same way Activate does, but deals no damage and leaves
		// additionalDamage unchanged.
		this.round = RestoreGameplay.eatGemRound - this.minNum;
		this.DisplayPlayerFaceHint();
	}

	public override string[] GetOverrideDescNum()
	{
		if (!this._basedOnCD)
		{
			return null;
		}
		return new string[]
		{
			"@num",
			this.GetDamageBasedOnRound().ToString()
		};
	}

	public override bool CheckCanUse()
	{
		// The threshold sits just above zero, so a skill with no accumulated damage cannot be
		// used.
		return this.GetDamageBasedOnRound() > 0.01f;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		// Damage is read before the baseline moves. The cap test in ActivateType and
		// DamageAllEnemy both use this pre-reset value, while the face hint afterwards reflects
		// the reset one.
		float damageBasedOnRound = this.GetDamageBasedOnRound();
		this.ActivateType(damageBasedOnRound);
		this.round = RestoreGameplay.eatGemRound - this.minNum;
		this.additionalDamage = 0;
		SkillInstance.skillEffect.largeEffect(this._element, this._element);
		SkillInstance.lab.DamageAllEnemy(damageBasedOnRound, this._element, playerMonster, true, false, false, true, 8);
		this.DisplayPlayerFaceHint();
		RestoreGameplay.SaveGame(false);
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Writes two ints, and Load must read them back in this same order.
		saveArray[saveArrayCounter++] = this.round;
		saveArray[saveArrayCounter++] = this.additionalDamage;
	}

	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		this.round = saveArray[saveArrayCounter++];
		this.additionalDamage = saveArray[saveArrayCounter++];
	}

	protected override void _DisplayPlayerFaceHint()
	{
		// Exact float equality. It holds when the cap clamp applied, because damage is then set to
		// _maxDamage itself.
		if (this.GetDamageBasedOnRound() == this._maxDamage)
		{
			SkillInstance.DisplayPlayerFaceHint(this._defaultPlayerMonsterInstance, null);
		}
		else
		{
			SkillInstance.UnDisplayPlayerFaceHint(this._defaultPlayerMonsterInstance, null);
		}
	}

	public GetPlayersObj GetGetPlayersObj()
	{
		return this._getPlayersObj;
	}

	private void InitType()
	{
		// Only types 1 and 2 get a self target object. Any other type leaves _getPlayersObj null,
		// and GetGetPlayersObj then returns null.
		switch (this._type)
		{
		case 1:
		case 2:
			this._getPlayersObj = new GetPlayersObj(PlayerMonsterGetType.SELF, null, null, GetPlayersOption.None);
			break;
		}
	}

	private void ActivateType(float damage)
	{
		switch (this._type)
		{
		case 1:
			// Exact equality, true only when the cap clamp applied. Types 1 and 2 differ only in
			// the 2f versus 4f argument given to the status.
			if (damage == this._maxDamage)
			{
				AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill), true, false);
				SkillInstance.lab.AddStatus(new IncreaseAbilityStatus(this._defaultPlayerMonsterInstance, 1, this._id, new int[]
				{
					147
				}, IconIndex.ICON027, 2f, 1f, 0f, false), true);
			}
			break;
		case 2:
			if (damage == this._maxDamage)
			{
				AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill), true, false);
				SkillInstance.lab.AddStatus(new IncreaseAbilityStatus(this._defaultPlayerMonsterInstance, 1, this._id, new int[]
				{
					147
				}, IconIndex.ICON027, 4f, 1f, 0f, false), true);
			}
			break;
		}
	}

	public override string GetRuntimeInfo()
	{
		return this.GetDamageBasedOnRound().ToString();
	}

	private OBDEZA.MIntParam _eadditionalDamage = new OBDEZA.MIntParam();

	private OBDEZA.MIntParam _eminNum = new OBDEZA.MIntParam();

	private OBDEZA.MIntParam _eround = new OBDEZA.MIntParam();

	private bool _basedOnCD;

	private OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();

	private OBDEZA.MIntParam _e_additionalGemChangeEachRound = new OBDEZA.MIntParam();

	private OBDEZA.MFloatParam _e_perRoundDamage = new OBDEZA.MFloatParam();

	private OBDEZA.MFloatParam _e_maxDamage = new OBDEZA.MFloatParam();

	private OBDEZA.MIntParam _e_type = new OBDEZA.MIntParam();

	private OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();

	private GetPlayersObj _getPlayersObj;
}
