/// <summary>
/// Valid when every chosen member's mech-sync percent (from the team's MechSyncSkill) is at least
/// percent (any of them with needAll false). No MechSyncSkill in the team means not valid.
/// </summary>
public class SC_AllMechSyncPercentAboveValue : SkillCondition
{
	readonly GetPlayersObj _getPlayersObj;
	readonly int _percent;
	readonly bool _needAll;

	public SC_AllMechSyncPercentAboveValue(PlayerMonsterGetType type, int[] values, int percent, bool needAll = true)
	{
		_getPlayersObj = new GetPlayersObj(type, values);
		_percent = percent;
		_needAll = needAll;
	}

	protected override void _Activate()
	{
	}

	protected override void _DeActivate()
	{
	}

	public override bool IsValid()
	{
		if (PlayerData.partySkills == null) return false;
		MechSyncSkill mechSync = null;
		for (int i = 0; i < PlayerData.partySkills.Length; i++)
		{
			mechSync = PlayerData.partySkills[i] as MechSyncSkill;
			if (mechSync != null) break;
		}
		if (mechSync == null) return false;
		PlayerMonsterInstance[] players = _getPlayersObj.Value;
		if (players == null || players.Length == 0) return false;
		int reached = 0;
		for (int i = 0; i < players.Length; i++)
		{
			if (players[i] != null && mechSync.GetCurrentPercentages(players[i]) >= _percent) reached++;
		}
		return _needAll ? reached == players.Length : reached > 0;
	}
}
