/// <summary>
/// Finds the team's MechSyncSkill (the first one among the party skills), or null.
/// </summary>
static class MechSyncLookup
{
	public static MechSyncSkill Find()
	{
		if (PlayerData.partySkills == null) return null;
		for (int i = 0; i < PlayerData.partySkills.Length; i++)
		{
			MechSyncSkill m = PlayerData.partySkills[i] as MechSyncSkill;
			if (m != null) return m;
		}
		return null;
	}
}
