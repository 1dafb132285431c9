using System.Collections.Generic;

/// <summary>
/// The single-player score event (gain score by killing monsters): whether it is running and
/// whether its rewards and missions are open (from its sign-in), the player's score, and the
/// damage the last game dealt per wave (setEndGameWaveInfo, when a timed floor ends).
/// One instance, made on first use.
/// </summary>
public class SinglePlayerPVEController
{
	private static SinglePlayerPVEController _instance;

	public static SinglePlayerPVEController getInstance()
	{
		if (_instance == null)
		{
			_instance = new SinglePlayerPVEController();
		}
		return _instance;
	}

	public bool started;
	public bool isRewardEnabled;
	public bool isMissionEnabled;
	public string message = string.Empty;
	public int totalSinglePlayerPVEScore;

	// Total damage per wave of the last game (waves reached only).
	public List<float> endGameWaveDamage = new List<float>();
	public int endGameWaveIndex;
	public bool endGamePlayerDead;

	/// <summary>
	/// The game ended at waveIndex: the damage dealt to the enemies of each wave up to it is
	/// kept, and isPlayerDead tells whether the player's team fell.
	/// </summary>
	public void setEndGameWaveInfo(OBDEZA.MFloatArray[] enemiesDamageInEachWaves, int waveIndex, ref bool isPlayerDead)
	{
		endGameWaveDamage.Clear();
		endGameWaveIndex = waveIndex;
		if (enemiesDamageInEachWaves != null)
		{
			for (int w = 0; w < enemiesDamageInEachWaves.Length && w <= waveIndex; w++)
			{
				float sum = 0f;
				OBDEZA.MFloatArray damages = enemiesDamageInEachWaves[w];
				for (int e = 0; damages != null && e < damages.Length; e++)
				{
					sum += damages[e];
				}
				endGameWaveDamage.Add(sum);
			}
		}
		isPlayerDead = PlayerData.mCurrentHP <= 0;
		endGamePlayerDead = isPlayerDead;
	}
}
