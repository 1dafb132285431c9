/*
 * Multiplies the pending attack power of party monsters of one element each time a player attack
 * is performed. Monsters that also match a given race use a separate multiplier. Activate resolves
 * the plain multiplier, from the fixed value or the supplied FloatInterface, and subscribes to the
 * attack event; DeActivate unsubscribes. The handler relies on the caster that Activate stores.
 */
using OBDEZA;

public class AddSpecificElementDamage : PassiveSkill2
{
	private PlayerMonsterInstance _caster;
	private FloatInterface _floatInterface = null;

	private MIntParam _e_element = new OBDEZA.MIntParam();
	private int _element
	{
		get { return _e_element.Value; }
		set { _e_element.Value = value; }
	}

	private MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();
	private float _damagePercent
	{
		get { return _e_damagePercent.Value; }
		set { _e_damagePercent.Value = value; }
	}

	private MIntParam _e_race = new OBDEZA.MIntParam();
	private int _race
	{
		get { return _e_race.Value; }
		set { _e_race.Value = value; }
	}

	private MFloatParam _e_damagePercentForMatchedElementAndRace = new OBDEZA.MFloatParam();
	private float _damagePercentForMatchedElementAndRace
	{
		get { return _e_damagePercentForMatchedElementAndRace.Value; }
		set { _e_damagePercentForMatchedElementAndRace.Value = value; }
	}

	public AddSpecificElementDamage(int element, float damagePercent, int race = -1, float damagePercentForMatchedElementAndRace = 1)
	{
		_element = element;
		_damagePercent = damagePercent;
		_race = race;
		_damagePercentForMatchedElementAndRace = damagePercentForMatchedElementAndRace;
	}

	/// <summary>
	/// Leaves the plain multiplier unset here; Activate reads it from floatInterface each time it
	/// runs, so a changed source value is picked up on the next activation.
	/// </summary>
	public AddSpecificElementDamage(int element, FloatInterface floatInterface, int race = -1, float damagePercentForMatchedElementAndRace = 1)
	{
		_floatInterface = floatInterface;
		_element = element;
		_race = race;
		_damagePercentForMatchedElementAndRace = damagePercentForMatchedElementAndRace;
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		if (_floatInterface != null)
		{
			_damagePercent = _floatInterface.Value;
		}

		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
		_caster = caster;
	}

	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
	}
	
	private void PerformPlayerAttackFunc()
	{
		bool anyBoosted = false;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// Monsters whose aim power is 0.1 or less are treated as not attacking and are
			// skipped.
			if (Labyrinth.LevelPlayerMonster[i].mData.mElement == _element && Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
			{
				// A race-matching monster takes the second multiplier instead of the plain one,
				// never both: aim power 200 with multipliers 1.2 and 1.5 becomes 300 on a match
				// and 240 otherwise.
				if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race))
				{
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _damagePercentForMatchedElementAndRace;
				}
				else
				{
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _damagePercent;
				}

				Labyrinth.LevelPlayerMonster[i].JumpDigital();
				anyBoosted = true;
			}
		}

		// The sound, the attack delay and the caster's passive-skill use happen once per attack,
		// and only if at least one monster was multiplied.
		if (anyBoosted)
		{
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
			Labyrinth.delayPlayerAttack = true;
			_caster.UsePassiveSkill();
		}
	}
}
