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
}
