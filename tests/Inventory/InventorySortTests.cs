// The inventory's sort keys (Game.SortInventory, as the inventory's sort menu calls it) on the cards a user logs in
// with: each key orders by its own figure, not by the monster id the ties fall to.
using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class InventorySortTests
{
	// monsterId|series|levelType|race|ingredient|attribute|star|rare|size|...|maxLevel|...|minHP|maxHP|... (the
	// line form of tests/Skills/SkillBattleTests.cs)
	static string Monster(int id, int race)
	{
		return id + "|1|1|" + race + "|0|1|2|1|1|1|1|1|15|1|2|0|0||100|10|50|5|10|2|0|300|900|120|360|40|120|300|30|60|4|10|2";
	}

	[Fact]
	public void EachCardKeyOrdersTheInventoryByItsFigure()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "sort-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		{
			Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
			Program.Boot();
			Game.Destory();
			Program.Run(3, _ => { });
			server.SetData("monsters", Monster(1, 1), Monster(5, 4), Monster(9, 2));
			server.SetData("userCards", "2|5|0|1|1|0", "3|9|0|10|1|0");   // card 1: monster 1 at level 1
			bool done = false;
			Game.Login(() => done = true);
			for (int i = 0; i < 100 && !done; i++) EngineHost.Step(0.02f);
			Assert.True(done);

			Game.SortInventory(SortType.HP, SortCardsFor.INVENTORY, true);
			Assert.Equal(new[] { 3, 1, 2 }, Game.runtimeData.sortedInventory.Select(c => c.cardId));   // level 10 first
			Game.SortInventory(SortType.RACE, SortCardsFor.INVENTORY, true);
			Assert.Equal(new[] { 1, 3, 2 }, Game.runtimeData.sortedInventory.Select(c => c.cardId));   // races 1, 2, 4
		}
	}
}
