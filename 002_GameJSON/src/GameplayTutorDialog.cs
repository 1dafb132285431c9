using System.Collections.Generic;

/// <summary>
/// The dialogs the battle shows between turns; their speakers' icons are made ready when the battle starts.
/// </summary>
public static class GameplayTutorDialog
{
	/// <summary>
	/// The monsters that may speak in this floor: the enemies of its waves that have lines to say.
	/// </summary>
	public static List<int> GetPossibleDialogIconID()
	{
		List<int> ids = new List<int>();
		if (Game.runtimeData == null || Game.runtimeData.currentFloor == null || Game.runtimeData.currentFloor.waves == null)
		{
			return ids;
		}
		foreach (Wave wave in Game.runtimeData.currentFloor.waves)
		{
			if (wave == null)
			{
				continue;
			}
			AddSpeakers(wave.enemies, ids);
			AddSpeakers(wave.conditionEnemies, ids);
		}
		return ids;
	}

	private static void AddSpeakers(List<Enemy> enemies, List<int> ids)
	{
		for (int i = 0; i < enemies.Count; i++)
		{
			for (Enemy enemy = enemies[i]; enemy != null; enemy = enemy.child)
			{
				if (enemy.personalDialogData != null && enemy.personalDialogData.Length > 0 && !ids.Contains(enemy.monsterId))
				{
					ids.Add(enemy.monsterId);
				}
			}
		}
	}
}
