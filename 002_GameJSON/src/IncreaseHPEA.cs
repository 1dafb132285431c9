/// <summary>
/// Multiplies the bound enemy's max HP by a FloatInterface value on activation and refills current
/// HP only when RestoreGameplay.useNewEnemy is set. It then redraws the HP bar at the new ratio.
/// Deactivation stops the value but leaves the HP changed.
/// </summary>
public class IncreaseHPEA : NewEnemyAttribute
{
	private FloatInterface _floatInterface;

	public IncreaseHPEA(FloatInterface floatInterface)
	{
		_floatInterface = floatInterface;
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON144);
		_floatInterface.Activate(null);
		_enemyInstance.mData.mMaxHP *= _floatInterface.Value;
		if (RestoreGameplay.useNewEnemy)
		{
			_enemyInstance.mData.mCurrentHP = _enemyInstance.mData.mMaxHP;
		}
		_enemyInstance.enemyHPBar.ChangeToInstantly(_enemyInstance.mData.mCurrentHP / _enemyInstance.mData.mMaxHP);
	}

	protected override void _DeActivate()
	{
		_floatInterface.DeActivate();
	}
}
