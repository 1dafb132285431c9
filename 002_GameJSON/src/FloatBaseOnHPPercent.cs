/*
 * Picks a float from a table of HP thresholds, each a percentage of PlayerData.mMaxHP, compared
 * with PlayerData.mCurrentHP each time Value is read. It subscribes to nothing, so the value
 * follows HP at once.
 */
using UnityEngine;
using OBDEZA;

public class FloatBaseOnHPPercent : FloatInterface {
	protected MFloatParam[] _hp;
	protected MFloatParam[] _overrideRate;
	protected readonly bool _isInclusive;
	public FloatBaseOnHPPercent(float[] hp, float[] overrideRate = null, bool isInclusive = true) {
		// A null or empty threshold list makes Value always return 1, as does a missing override
		// table.
		if (hp == null || hp.Length == 0) {
			hp = new float[0];
		}
		_hp = new MFloatParam[hp.Length];
		for (int i = 0; i < _hp.Length; i ++) {
			_hp[i] = new MFloatParam();
			_hp[i].Value = hp[i];
		}
		hp = null;
		if (overrideRate != null && overrideRate.Length > 0) {
			_overrideRate = new MFloatParam[overrideRate.Length];
			for (int i = 0; i < _overrideRate.Length; i ++) {
				_overrideRate[i] = new MFloatParam();
				_overrideRate[i].Value = overrideRate[i];
			}
			overrideRate = null;
		}
		_isInclusive = isInclusive;
	}
	protected override void _Activate () {
	}
	protected override void _DeActivate () {
	}
	public override float Value
    {
        get
        {
			float result = 1f;
			if (_hp.Length == 0) {
				return result;
			}
			float currentHP = PlayerData.mCurrentHP;
			if (_overrideRate != null && _overrideRate.Length > 0) {
				// Thresholds are walked in order, and the loop stops at the first one not met.
				// With thresholds 50 and 80, overrides 1.5 and 2, max HP 1000 and current HP 600:
				// 600 meets 500 and gives 1.5, then misses 800 and returns 1.5.
				for (int i = 0; i < _hp.Length; i ++) {
					float requiredHP = _hp [i].Value / 100f * PlayerData.mMaxHP;
					// Inclusive compares with >=, so HP exactly on a threshold meets it; otherwise
					// > is needed.
					if (_isInclusive) {
						if (currentHP >= requiredHP) {
							// Met thresholds beyond the override table return its last entry.
							if (i >= _overrideRate.Length) {
								return _overrideRate[_overrideRate.Length - 1].Value;
							}
							result = _overrideRate[i].Value;
						} else {
							return result;
						}
					} else {
						if (currentHP > requiredHP) {
							if (i >= _overrideRate.Length) {
								return _overrideRate[_overrideRate.Length - 1].Value;
							}
							result = _overrideRate[i].Value;
						} else {
							return result;
						}
					}

				}
			}
			return result;
        }
    }
}
