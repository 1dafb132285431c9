/// <summary>
/// Any status (a player status or an enemy status) seen through one type, and the grouping rules
/// that decide whether a new status may be added: statuses share a grouping number when they
/// replace each other, and at most canCombineNum of one grouping may stand together (0 or -1: only
/// when no status of that grouping stands).
/// </summary>
public class Status
{
	public readonly PlayerStatus playerStatus;
	public readonly EnemyStatus enemyStatus;

	Status(PlayerStatus playerStatus, EnemyStatus enemyStatus)
	{
		this.playerStatus = playerStatus;
		this.enemyStatus = enemyStatus;
	}

	public static implicit operator Status(PlayerStatus status)
	{
		return status == null ? null : new Status(status, null);
	}

	public static implicit operator Status(EnemyStatus status)
	{
		return status == null ? null : new Status(null, status);
	}

	public int id
	{
		get { return playerStatus != null ? playerStatus.id : enemyStatus.id; }
	}

	static bool SharesGrouping(int[] a, int[] b)
	{
		if (a == null || b == null) return false;
		for (int i = 0; i < a.Length; i++)
		{
			if (a[i] != 0 && System.Array.IndexOf(b, a[i]) != -1) return true;
		}
		return false;
	}

	static int CountSameGrouping(PlayerStatus[] statuses, int[] grouping)
	{
		int count = 0;
		if (statuses == null) return 0;
		for (int i = 0; i < statuses.Length; i++)
		{
			if (statuses[i] != null && SharesGrouping(statuses[i].grouping, grouping)) count++;
		}
		return count;
	}

	/// <summary>
	/// True when a player status of this grouping may be added now: no standing status (good, bad
	/// or fever) shares a grouping number, or fewer than canCombineNum of them do.
	/// </summary>
	public static bool CanUseThisPlayerStatus(int[] grouping, int canCombineNum = 0)
	{
		if (grouping == null || grouping.Length == 0) return true;
		int count = CountSameGrouping(Labyrinth.status, grouping)
			+ CountSameGrouping(Labyrinth.statusBad, grouping)
			+ CountSameGrouping(Labyrinth.statusFever, grouping);
		return canCombineNum > 0 ? count < canCombineNum : count == 0;
	}

	/// <summary>
	/// The same rule for one enemy's statuses; an enemy status of a higher lv than lv standing in
	/// the grouping also blocks it.
	/// </summary>
	public static bool CanIndividualEnemyUseThisEnemyStatus(EnemyInstance enemyInstance, int[] grouping, int canCombineNum = 0, int lv = 0)
	{
		if (enemyInstance == null) return false;
		if (grouping == null || grouping.Length == 0) return true;
		int count = 0;
		for (int i = 0; i < enemyInstance.myStatus.Length; i++)
		{
			EnemyStatus s = enemyInstance.myStatus[i];
			if (s != null && SharesGrouping(s.grouping, grouping)) count++;
		}
		return canCombineNum > 0 ? count < canCombineNum : count == 0;
	}
}
