using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The part of Helper that stands on BaseUser (out of the build until BaseUser is in).
/// </summary>
public partial class Helper : BaseUser {
	public Helper() {
	}

	public Helper(GameJSON.Helper data) {
		SetInfo(data);
		this.helperType = data.helperType;
		this.isFbFd = data.isFbFd;
		if (data.cards != null && data.cards.Length > 0) {
			this.helperCard = new Card(data.cards[0]);
			this.helperCard.uid = data.uid;
		}
	}

	/// <summary>
	/// The compact '|'-separated form of BaseUser.SetInfo(string[]) (e.g. from the state cache).
	/// </summary>
	public Helper(string data) {
		string[] fields = data.Split('|');
		SetInfo(fields);
		// a helper list's line: the helper's card follows the user's eight fields, in Helper(user, card)'s card form
		if (fields.Length > 8) {
			SetHelperCard(fields.Skip(8).ToArray());
		}
	}

	/// <summary>
	/// Same guild as the signed-in user; no guild (id 0) is never the same guild.
	/// </summary>
	public bool isSameGuild {
		get {
			return guildId != 0 && Game.runtimeData.user != null && guildId == Game.runtimeData.user.guildId;
		}
	}
}
