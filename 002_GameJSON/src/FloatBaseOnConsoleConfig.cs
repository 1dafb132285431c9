using System.Collections.Generic;

/// <summary>
/// A tunable value: defaultValue unless a value was set for configId (from the debug console),
/// clamped to [minValue, maxValue]. label is the text shown for it.
/// </summary>
public class FloatBaseOnConsoleConfig : FloatInterface
{
	static readonly Dictionary<int, float> _overrides = new Dictionary<int, float>();

	readonly float _defaultValue;
	public readonly string label;
	public readonly int configId;
	readonly float _minValue;
	readonly float _maxValue;

	public FloatBaseOnConsoleConfig(float defaultValue, string label, int configId, float minValue, float maxValue)
	{
		_defaultValue = defaultValue;
		this.label = label;
		this.configId = configId;
		_minValue = minValue;
		_maxValue = maxValue;
	}

	public override float Value
	{
		get
		{
			float v;
			if (!_overrides.TryGetValue(configId, out v))
			{
				v = _defaultValue;
			}
			if (v < _minValue) v = _minValue;
			if (v > _maxValue) v = _maxValue;
			return v;
		}
	}
}
