// A card sold by taps from the cards to sell (Inventory_Sell_View, after the inventory was open): the server stand-in
// takes it from the user and adds its coins, kept in its users file; it is gone from the inventory and the sell grid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using GameServer;
using UnityEngine;
using Xunit;

public class InventorySellTests
{
	[Fact]
	public void ACardSoldIsGoneFromTheUserAndItsCoinsAreAdded()
	{
		List<string> printed = new List<string>();
		string users;
		using (LocalGameServer server = LoginTests._KnownDevice(printed, out users))
		{
			// the sell grid's first cell (card 2, monster 9: 50 coins at level 1), at its laid-out point
			LoginTests._Input(printed, "tap TouchStart", "tap Inventory_Btn", "tap LABEL_494", "drag 77,632", "tap LABEL_493 (1)", "tap OK");
			Assert.Null(Game.runtimeData.user.inventory.GetCard(2));
			Assert.Equal(new[] { 3 }, Game.GetFilteredInventory().ConvertAll(c => c.cardId).ToArray());
			Assert.Equal(50, Game.runtimeData.user.coin);
			JsonElement kept = JsonDocument.Parse(File.ReadAllText(users)).RootElement;
			Assert.Equal(50, kept.GetProperty("Info").GetProperty("1").GetProperty("coin").GetInt32());
			Assert.DoesNotContain(kept.GetProperty("Cards").GetProperty("1").EnumerateArray(), line => line.GetString().StartsWith("2|"));
			Assert.DoesNotContain(printed, line => line.Contains("Exception:"));
		}
	}
}
