/*
 * Multiplies the attack power of attacking party monsters during each player attack. The
 * multiplier comes from a per-element table if one was given, otherwise from the skill condition's
 * override or the default. Activate subscribes the attack handler and activates the condition, and
 * with displayHint also listens for round ends to clear the face hint; DeActivate undoes all
 * three.
 */
using OBDEZA;

public class AugmentDamageWhenSingleEnemy : PassiveSkill2
{
	private PlayerMonsterInstance _caster;
	private readonly SkillCondition _sc;
	private readonly bool _countSingleWhenOnlyOneEnemy;

	private MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();
	private float _damagePercent
	{
		get { return _e_damagePercent.Value; }
		set { _e_damagePercent.Value = value; }
	}

	private MFloatParam _e_overrideValueIfConditionTrue = new OBDEZA.MFloatParam();
	private float _overrideValueIfConditionTrue
	{
		get { return _e_overrideValueIfConditionTrue.Value; }
		set { _e_overrideValueIfConditionTrue.Value = value; }
	}

	private MFloatParam[] _elementDamagePercent;

	private bool _displayHint;

	public AugmentDamageWhenSingleEnemy(float damagePercent = 2.5f, SkillCondition sc = null, float overrideValueIfConditionTrue = 2.5f, bool countSingleWhenOnlyOneEnemy = false, float[] elementDamagePercent = null, bool displayHint = false)
	{
		_damagePercent = damagePercent;
		_sc = sc;
		_overrideValueIfConditionTrue = overrideValueIfConditionTrue;
		_countSingleWhenOnlyOneEnemy = countSingleWhenOnlyOneEnemy;
		
		// A missing condition becomes a constant-false one, so IsValid needs no null check and the
		// default damagePercent applies.
		if (_sc == null)
		{
			_sc = new SC_Const(false);
		}
		
		// The per-element table is kept only when exactly six values are given; any other length
		// leaves it null and it is ignored.
		if (elementDamagePercent != null && elementDamagePercent.Length == 6)
		{
			_elementDamagePercent = new MFloatParam[6];
			for (int i = 0; i < _elementDamagePercent.Length; i++)
			{
				_elementDamagePercent[i] = new MFloatParam();
				_elementDamagePercent[i].Value = elementDamagePercent[i];
			}
		}

		_displayHint = displayHint;
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
		_sc.Activate(caster);
		_caster = caster;

		if (_displayHint)
		{
			SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		}
	}

	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
		_sc.DeActivate();
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}

	private void PerformPlayerAttackFunc()
	{
		bool damageAugmented = false;
		float multiplePercent = _sc.IsValid() ? _overrideValueIfConditionTrue : _damagePercent;
		
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			int element = Labyrinth.LevelPlayerMonster[i].mData.mElement;

			if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
			{
				// Parsed as (one enemy and the flag set) or ((element not fully charged, or only
				// virtually charged) and monster not always full-attack); && binds tighter than
				// ||, so the single-enemy case skips the isAlwaysFullAttack test.
				if ((Labyrinth.BattleZoneEnemy.Count == 1 && _countSingleWhenOnlyOneEnemy) || (!Labyrinth.protectedData.fullCharge[element] || Labyrinth.protectedData.isVirtualFullCharge[element]) && !Labyrinth.LevelPlayerMonster[i].isAlwaysFullAttack)
				{
					if (_elementDamagePercent != null)
					{
						// When the table exists it overrides both the condition value and the
						// default, indexed by the monster's element; e.g. aim power 100 with 2.5
						// becomes 250.
						multiplePercent = _elementDamagePercent[element].Value;
					}
					
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= multiplePercent;
					Labyrinth.LevelPlayerMonster[i].JumpDigital();
					damageAugmented = true;
				}
			}
		}

		if (damageAugmented)
		{
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
			Labyrinth.delayPlayerAttack = true;
			_caster.UsePassiveSkill();

			// The face hint appears only when the condition held; EndWholeRoundFunc removes it
			// after a round in which the player moved.
			if (_displayHint && _sc.IsValid())
			{
				SkillInstance.DisplayPlayerFaceHint(_caster);
			}
		}
	}

	private void EndWholeRoundFunc()
	{
		if (Puzzle.protectedData.haveMoved && _displayHint)
		{
			SkillInstance.UnDisplayPlayerFaceHint(_caster);
		}
	}
}
