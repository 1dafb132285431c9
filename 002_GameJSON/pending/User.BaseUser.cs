using System;
using System.Collections.Generic;

/// <summary>
/// The part of User that stands on BaseUser, Team and GuildMission (out of the build until they
/// are in).
/// </summary>
public partial class User : BaseUser {
	public Team[] teams = new Team[0];
	public GuildMission selectedGuildMission;

	/// <summary>
	/// The team picked in runtimeData (currentTeamIndex); -1, none picked, gives null.
	/// </summary>
	public Team currentTeam {
		get {
			int index = Game.runtimeData.currentTeamIndex;
			if (index < 0 || index >= teams.Length) {
				return null;
			}
			return teams[index];
		}
	}

	public void SetInfo(GameJSON.User user) {
		base.SetInfo(user);
		this.teamRoom = user.teamRoom;
		this.helperCardId = user.helperCardId;
		this.helperCraftId = user.helperCraftId;
	}
}
