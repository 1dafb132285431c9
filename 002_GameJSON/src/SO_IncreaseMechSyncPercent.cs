/// <summary>
/// Raises the mech-sync percent of the chosen members by amount at once (through the team's
/// MechSyncSkill, which caps it at 100).
/// </summary>
public class SO_IncreaseMechSyncPercent : SkillOutcome
{
	readonly GetPlayersObj _getPlayersObj;
	readonly int _amount;

	public SO_IncreaseMechSyncPercent(PlayerMonsterGetType type, int[] values, int amount)
	{
		_getPlayersObj = new GetPlayersObj(type, values);
		_amount = amount;
	}

	protected override void _Activate()
	{
		if (RestoreGameplay.isRestoring) return;
		MechSyncSkill mechSync = MechSyncLookup.Find();
		if (mechSync == null) return;
		_getPlayersObj.SetPlayerMonsterInstance(_caster);
		mechSync.IncreaseSyncForMonsters(_getPlayersObj.Value, _amount);
	}

	protected override void _DeActivate()
	{
	}
}
