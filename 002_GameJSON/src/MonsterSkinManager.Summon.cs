/// <summary>
/// Whether a monster (its id as text, as the evolve sacrifice lists keep it) comes with a skin the
/// user has got: the evolve request names those sacrifices separately (stackableMonsters). An id
/// that is not a number, or any call before the skin data came (no cache yet), answers false.
/// </summary>
public partial class MonsterSkinManager
{
	public static bool IsMonsterSkinHaveSummon(string monsterId)
	{
		int id;
		if (string.IsNullOrEmpty(monsterId) || !int.TryParse(monsterId, out id))
		{
			return false;
		}
		MonsterSkinManager manager = GetInstance();
		if (manager._monsterSkinInfosGroupedByMonster == null || Game.database == null || Game.database.monsters == null || Game.runtimeData == null || Game.runtimeData.user == null)
		{
			return false;
		}
		return manager.GetOwnedSkinIdsOfMonsterId(id) != null;
	}
}
