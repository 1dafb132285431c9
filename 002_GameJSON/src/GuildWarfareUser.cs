/// <summary>
/// The signed-in user's side in the guild warfare, as the screens outside GameJSON name it: the
/// server's GameJSON.GuildWarfareUser (guild score and rank, the user's group, bonus and battle
/// end times, raid floors, limited attack monsters, wave and defense points).
/// </summary>
public class GuildWarfareUser : GameJSON.GuildWarfareUser
{
	public GuildWarfareUser()
	{
	}

	public GuildWarfareUser(GameJSON.GuildWarfareUser json)
	{
		if (json == null)
		{
			return;
		}
		guildScore = json.guildScore;
		guildRank = json.guildRank;
		bonusEndTime = json.bonusEndTime;
		battleEndTime = json.battleEndTime;
		inBonusMode = json.inBonusMode;
		userGroup = json.userGroup;
		selfScore = json.selfScore;
		selfRank = json.selfRank;
		lastStaminaUseTime = json.lastStaminaUseTime;
		raidFloorIds = json.raidFloorIds ?? new int[0];
		limitedAttackMonsters = json.limitedAttackMonsters ?? new int[0];
		attackWavePoint = json.attackWavePoint;
		defenseBaseScore = json.defenseBaseScore;
		defenseDamagePoint = json.defenseDamagePoint;
	}
}
