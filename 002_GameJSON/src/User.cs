using System;
using System.Collections.Generic;

/// <summary>
/// The signed-in user (runtimeData.user). The player fields shared with other players, the
/// inventories and the guild are in User.BaseUser.cs.
/// </summary>
public partial class User {
	/// <summary>
	/// What a user level gives (database.userLevelSettings, keyed by level): the experience to
	/// reach it, the stamina, and the team size and number of teams.
	/// </summary>
	public class LevelSetting {
		public int exp;
		public int stamina;
		public int teamSize;
		public int teamRoom;
	}

	// The login session, sent with every request after login.
	public string session = string.Empty;
	// Number of teams the user can keep.
	public int teamRoom;

	public int coin;
	public int diamond;
	public int friendPoint;
	public int soul;
	public int inventoryCapacity;
	public int runesInventoryCapacity;
	public int runesEssenceInventoryCapacity;
	// Friends added since the user last opened the friend list.
	public int newFriend;
	public List<int> collectedMonsterIds = new List<int>();
	public List<int> completedFloorIds = new List<int>();
	public List<int> completedStageIds = new List<int>();
	// Stages opened by a condition met (not by clearing the stage before).
	public List<int> conditionUnlockStages = new List<int>();
	// Stars won per floor, from the server's "floorId|star1|star2|star3|achievementUnlock" entries.
	public List<GameJSON.UserStars> userStars = new List<GameJSON.UserStars>();
}
