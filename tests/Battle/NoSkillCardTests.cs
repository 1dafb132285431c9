// A team holding a card of a monster with no skill (the data set's card 3, monster 101: normal skill id 0): the battle
// starts with it, its card in the wave line, and no skill of id 0 among the battle's skills. The data set's crafted
// rune (4: its limits the server's) goes on its card.
using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

public class NoSkillCardTests
{
	[Fact]
	public void TeamWithACardOfNoSkillStartsItsBattle()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "battle-test-" + Guid.NewGuid().ToString("N")));
		TextWriter stderr = Console.Error;
		StringWriter logged = new StringWriter();
		Console.SetError(logged);
		try
		{
			using (LocalGameServer server = LocalGameServer.Start())
			{
				List<string> printed = new List<string>();
				BattleStartTests.Confirm(server, printed.Add, 1, () =>
				{
					// card 3 in team 1's first member slot, as the team screens leave it
					Game.runtimeData.user.teams[0].cards[1] = Game.runtimeData.user.inventory.cards[3];
					Assert.True(Game.runtimeData.user.runesInventory.runes[4].usable(Game.runtimeData.user.inventory.cards[3]));
				});
				for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !printed.Exists(line => line.Contains(": wave 1/")); ) Program.Run(10, printed.Add);

				Assert.Contains(printed, line => line.Contains(": wave 1/2: team HP 1286/1286 (monster 1 HP 300, monster 101 HP 686, monster 1 HP 300)"));
				Assert.Empty(Labyrinth.LevelPlayerMonster[1].overrideActiveSkills);
			}
		}
		finally { Console.SetError(stderr); }
		Assert.True(!logged.ToString().Contains("Exception"), logged.ToString());
	}
}
