// The inventory's bookmark and lock by taps, as the host's device sets them (a card's options): kept on the device
// through a start of the program, sent to the server stand-in with the next call, and the locked card left out of
// the cards to sell.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using GameServer;
using UnityEngine;
using Xunit;

public class InventoryFlagsTests
{
	[Fact]
	public void BookmarkAndLockAreKeptAcrossAStartSentToTheServerAndTheLockedCardIsNotSold()
	{
		List<string> printed = new List<string>();
		string users;
		using (LocalGameServer server = LoginTests._KnownDevice(printed, out users))
		{
			// the third card of the grid (the data set's card 3, in no team): bookmark, lock; the floor's helpers asked next
			LoginTests._Input(printed, "tap TouchStart", "tap Inventory_Btn", "drag 327,547", "tap LABEL_26", "tap LABEL_856", "tap Cancel",
				"tap WorldMap_Btn", "tap expressBtn", "tap tabsButton3", "tap proceedBtn", "tap Forest Edge");
			JsonElement kept = JsonDocument.Parse(File.ReadAllText(users)).RootElement.GetProperty("Info").GetProperty("1");   // the server's user
			Assert.Equal("3", kept.GetProperty("bookmarks").GetString());
			Assert.Equal("3", kept.GetProperty("stickyCards").GetString());
			PlayerPrefs.Save();
			LoginTests._Restart(printed);

			LoginTests._Input(printed, "tap TouchStart", "tap Inventory_Btn", "tap LABEL_494");
			Card card = Game.runtimeData.user.inventory.GetCard(3);
			Assert.True(card.bookmark);
			Assert.True(card.sticky);
			Assert.Equal(ViewIndex.INVENTORY_SELL, ViewController.currentView.viewIdentifier);
			Assert.Equal(new[] { 2 }, Game.GetFilteredInventory().ConvertAll(c => c.cardId).ToArray());   // card 1 in the team, card 3 locked
			Assert.DoesNotContain(printed, line => line.Contains("Exception:"));
		}
	}
}
