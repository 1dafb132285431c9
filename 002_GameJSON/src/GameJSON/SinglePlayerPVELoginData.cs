/*
 * SinglePlayerPVELoginData carries reward, mission and started flags, an image URL and a message
 * that are empty by default, and an array of SinglePlayerPVEBonus entries.
 */
namespace GameJSON
{
	public class SinglePlayerPVELoginData
	{
		public bool rewardEnable;
		public bool missionEnable;
		public bool started;
		public string imgUrl = string.Empty;
		public string message = string.Empty;
		public SinglePlayerPVEBonus[] bonus;
	}
}
