/*
 * Multiplies damage the player takes from enemies of one element by a fixed factor, so values
 * below 1 reduce it. Instances built with the shared option register in a static list, and of
 * those with the same element only the lowest factor is applied, so differing copies do not
 * compound.
 */
using System.Collections.Generic;
using System.Linq;
using OBDEZA;

public class ReduceSpecificElementDamage : PassiveSkill2
{
	private PlayerMonsterInstance _caster;

	/// <summary>
	/// Holds every instance built with the shared option; the constructor adds entries and nothing
	/// here removes them.
	/// </summary>
	public static List<ReduceSpecificElementDamage> _sharedPercent;
	private bool _useSharedPerent;

	private MIntParam _e_element = new OBDEZA.MIntParam();
	public int _element
	{
		get { return _e_element.Value; }
		set { _e_element.Value = value; }
	}

	private MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();
	public float _damagePercent
	{
		get { return _e_damagePercent.Value; }
		set { _e_damagePercent.Value = value; }
	}

	public ReduceSpecificElementDamage(int element, float damagePercent, bool useSharedPerent = false)
	{
		_useSharedPerent = useSharedPerent;
		_element = element;
		_damagePercent = damagePercent;
		if (_useSharedPerent)
		{
			_sharedPercent.Add(this);
		}
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		SkillInstance.alterToPlayerDamageEvent += functionCalledPlayerTakeDamage;
		_caster = caster;
	}

	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.alterToPlayerDamageEvent -= functionCalledPlayerTakeDamage;
	}

	private void functionCalledPlayerTakeDamage(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		if (IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage))
		{
			return;
		}
		
		// Damage with no enemy, or from an enemy without data, is left unchanged.
		if (enemyInstance != null && enemyInstance.mData != null && enemyInstance.mData.mElement == _element)
		{
			if (!_useSharedPerent)
			{
				if (!isTesting)
				{
					_caster.UsePassiveSkill();
					AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.mitigateDefenceEachRound));
				}
				
				damage *= _damagePercent;
			}
			else
			{
				// E.g. shared fire instances at 0.7 and 0.5: only the 0.5 instance multiplies, so
				// 100 damage becomes 50 instead of 35. Instances tied at the lowest value each
				// apply it.
				var list = _sharedPercent.Where(skill => skill._element == _element);
				var minVal = list.Min(skill => skill._damagePercent);
				for (int i = 0; i < _sharedPercent.Count; i++)
				{
					if (_sharedPercent[i]._damagePercent == minVal && _sharedPercent[i] == this)
					{
						if (!isTesting)
						{
							_caster.UsePassiveSkill();
							AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.mitigateDefenceEachRound));
						}
						
						damage *= _damagePercent;
						break;
					}
				}
			}
		}
	}
}
