// The world map's slot machine, by taps from the header's helper icon: a spin with an attempt of the data set draws
// ("user/worldmapslotmachinedraw"), the machine stops at the reply's icons and shows its reward, the reward is the user's
// and an attempt is taken; with none left its button shows the code's dialog and draws nothing.
using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using Xunit;

public class SlotMachineTests
{
	[Fact]
	public void SpinDrawsTheRewardAndTakesAnAttempt()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "slot-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		{
			server.SetData("newUser", "worldmapSlotMachineData|{\"worldmapSlotMachineCount\":1,\"completeMissionId\":[]}");
			server.SetData("slotMachine", "4,4,4|1|5|1");   // three of icon 4: 5 diamonds
			List<string> printed = new List<string>();
			GuildMembershipTests.WorldMap(server, printed);
			int diamonds = Game.runtimeData.user.diamond;
			GuildMembershipTests.Do("drag 540,900", "card options", printed);
			GuildMembershipTests.Do("tap MENU_246", "slot machine: attempts 1", printed);
			GuildMembershipTests.Do("tap startButton", "slot machine: attempts 0", printed);
			GuildMembershipTests.Do("frames 2000", "slot machine: attempts 0; stopped at icons 3,3,3, rewards DIAMOND 5 x1", printed);
			Assert.Equal(diamonds + 5, Game.runtimeData.user.diamond);

			Program.Run(300, printed.Add);   // the reward shown, the button back
			GuildMembershipTests.Do("tap startButton", "\"LABEL_1269\"", printed);
			Assert.Single(server.Requests, "api/user/worldmapslotmachinedraw");
		}
	}

	// The profile's backgrounds (its wallpapers, the same piece of the server): a collected id the client has no icon
	// for (15; it knows 1 to 14) is left out, the others are shown.
	[Fact]
	public void ProfileBackgroundsShowWithAnUnknownWallpaper()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "slot-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		{
			server.SetData("wallpapers", "1", "15", "2");
			List<string> printed = new List<string>();
			GuildMembershipTests.WorldMap(server, printed);
			GuildMembershipTests.Do("drag 540,900", "card options", printed);
			GuildMembershipTests.Do("tap LABEL_967", "view PREFERENCES_PERSONAL_PROFILE shown", printed);
			GuildMembershipTests.Do("tap LABEL_1094", "[LABEL_1102]", printed);
		}
	}
}
