/// <summary>
/// Reads the mech-sync percent of the chosen members (their average, from the team's
/// MechSyncSkill) and returns rates[k] for the highest thresholds[k] reached (rates[0] below all).
/// </summary>
public class FloatBaseOnMechSyncPercent : FloatInterface
{
	readonly float[] _rates;
	readonly int[] _thresholds;
	readonly GetPlayersObj _getPlayersObj;

	public FloatBaseOnMechSyncPercent(float[] rates, int[] thresholds, PlayerMonsterGetType type, int[] values = null)
	{
		_rates = rates ?? new float[] { 1f };
		_thresholds = thresholds ?? new int[] { 0 };
		_getPlayersObj = new GetPlayersObj(type, values);
	}

	public float GetPercent()
	{
		if (PlayerData.partySkills == null) return 0f;
		MechSyncSkill mechSync = null;
		for (int i = 0; i < PlayerData.partySkills.Length && mechSync == null; i++)
		{
			mechSync = PlayerData.partySkills[i] as MechSyncSkill;
		}
		PlayerMonsterInstance[] players = _getPlayersObj.Value;
		if (mechSync == null || players == null || players.Length == 0) return 0f;
		float total = 0f;
		for (int i = 0; i < players.Length; i++)
		{
			if (players[i] != null) total += mechSync.GetCurrentPercentages(players[i]);
		}
		return total / players.Length;
	}

	public override float Value
	{
		get
		{
			float percent = GetPercent();
			float rate = _rates[0];
			for (int k = 0; k < _thresholds.Length && k < _rates.Length; k++)
			{
				if (percent >= _thresholds[k]) rate = _rates[k];
			}
			return rate;
		}
	}
}
