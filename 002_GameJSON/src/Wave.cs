using System.Collections.Generic;

/// <summary>
/// One wave of a floor as the battle plays it, built from the server's GameJSON.Wave: its enemies, the other
/// set of enemies a condition on the wave before can bring instead (conditionEnemies), that condition, the
/// wave skill, and whether it is an extra wave or an alert (boss) wave.
/// </summary>
public class Wave
{
	/// <summary>
	/// What the wave before must reach for the conditional enemies (set 1) to come instead (the values run as
	/// the server's conditionType numbers).
	/// </summary>
	public enum ConditionType
	{
		DEFAULT,
		TEAM_MONSTER_ID,
		TERGET_WAVE_COMBO,
		TERGET_WAVE_DAMAGE,
		TERGET_WAVE_ROUND,
	}

	public List<Enemy> enemies = new List<Enemy>();

	public List<Enemy> conditionEnemies = new List<Enemy>();

	public ConditionType conditionType;

	/// <summary>
	/// The condition's numbers: monster ids, or one target (combo, damage, rounds).
	/// </summary>
	public int[] conditionValue = new int[0];

	public bool isExtra;

	/// <summary>
	/// The wave is announced with an alert before it comes.
	/// </summary>
	public bool isAttention;

	public int waveSkillId;

	public int effect;

	public Wave(GameJSON.Wave data)
	{
		isExtra = data.isExtraWave;
		isAttention = data.alert;
		waveSkillId = data.waveSkillId;
		effect = data.effect;
		conditionType = (ConditionType)data.conditionType;
		conditionValue = ParseValues(data.conditionValue);
		if (data.enemies != null)
		{
			for (int i = 0; i < data.enemies.Length; i++)
			{
				enemies.Add(data.enemies[i] == null ? null : new Enemy(data.enemies[i]));
			}
		}
		if (data.conditionEnemies != null)
		{
			for (int i = 0; i < data.conditionEnemies.Length; i++)
			{
				conditionEnemies.Add(data.conditionEnemies[i] == null ? null : new Enemy(data.conditionEnemies[i]));
			}
		}
	}

	/// <summary>
	/// "1,2,3" (also with spaces, ';' or '|') as numbers; what is not a number is left out.
	/// </summary>
	private static int[] ParseValues(string text)
	{
		List<int> values = new List<int>();
		if (!string.IsNullOrEmpty(text))
		{
			foreach (string part in text.Split(new char[] { ',', ';', '|', ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
			{
				int value;
				if (int.TryParse(part.Trim(), out value))
				{
					values.Add(value);
				}
			}
		}
		return values.ToArray();
	}
}
