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
	/// The team picked in runtimeData (currentTeamIndex, the team's index: teams[0] is team 1); none picked gives null.
	/// An override team set with cards (a co-op room's team, MPGameLogic.SetCurrentTeam) is the one the battle takes.
	/// </summary>
	public Team currentTeam {
		get {
			if (Game.runtimeData.overrideTeam != null && Game.runtimeData.overrideTeam.haveCards) {
				return Game.runtimeData.overrideTeam;
			}
			int index = Game.runtimeData.currentTeamIndex - 1;
			if (index < 0 || index >= teams.Length) {
				return null;
			}
			return teams[index];
		}
	}

	/// <summary>
	/// The teams the server keeps (GameJSON.User.teams): team i + 1 of the cards of those ids in the inventory, with
	/// the runes of those ids in the rune box.
	/// </summary>
	public void SetTeams(string data) {
		string[] lines = data.Split(';');
		teams = new Team[lines.Length];
		for (int i = 0; i < lines.Length; i++) {
			teams[i] = new Team(i + 1);
			teams[i].availableToSetup = true;   // the user's level gives it (the server keeps teamRoom teams)
			string[] parts = lines[i].Split('|');   // the cards, then the runes on them
			string[] cardIds = parts[0].Split(',');
			for (int slot = 0; slot < cardIds.Length && slot < 5; slot++) {
				int cardId;
				Card card;
				if (int.TryParse(cardIds[slot], out cardId) && inventory.cards.TryGetValue(cardId, out card)) {
					teams[i].cards[slot] = card;
				}
			}
			string[] runeIds = parts.Length > 1 ? parts[1].Split(',') : new string[0];
			for (int slot = 0; slot < runeIds.Length && slot < 5; slot++) {
				int runeId;
				if (int.TryParse(runeIds[slot], out runeId)) {
					teams[i].runes[slot] = runesInventory.GetRune(runeId);
				}
			}
		}
	}

	/// <summary>
	/// The inventory card set as the user's helper (helperCardId); null when the inventory holds
	/// no card of that id.
	/// </summary>
	public Card helperCard {
		get {
			Card card;
			inventory.cards.TryGetValue(helperCardId, out card);
			return card;
		}
	}

	public void SetInfo(GameJSON.User user) {
		base.SetInfo(user);
		this.teamRoom = user.teamRoom;
		this.coin = user.coin;
		this.diamond = user.diamond;
		this.soul = user.soul;
		this.currentStamina = user.currentStamina;
		if (user.lastStaminaRecharge > 0) {
			this.lastStaminaRecharge = Watchdog.GetDateTime(user.lastStaminaRecharge - Game.runtimeData.serverTimeOffset);   // on this device's clock
		}
		this.currentMultiplayStamina = user.currentMultiplayStamina;
		this.inventoryCapacity = user.inventoryCapacity;
		this.runesInventoryCapacity = user.runesInventoryCapacity;

		this.userStars.Clear();
		if (user.userStars != null) {
			foreach (string entry in user.userStars) {
				string text = entry;
				string[] fields = MParser.ParseToStringArray(ref text, '|');
				this.userStars.Add(new GameJSON.UserStars() {
					floorId = MParser.ArrayItemParseToInt(ref fields, 0),
					haveStar1 = MParser.ArrayItemParseToBool(ref fields, 1),
					haveStar2 = MParser.ArrayItemParseToBool(ref fields, 2),
					haveStar3 = MParser.ArrayItemParseToBool(ref fields, 3),
					achievementUnlock = MParser.ArrayItemParseToBool(ref fields, 4),
				});
			}
		}
		this.helperCardId = user.helperCardId;
		this.helperCraftId = user.helperCraftId;
		if (user.worldmapSlotMachineData != null) this.worldmapSlotMachineData = user.worldmapSlotMachineData;
	}
}
