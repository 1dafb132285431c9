// A friend request accepted, by taps as the player does: the friends menu, the requests, a request's player and its accept
// ("user/request/accept"); the friend list asked again ("user/friend/list") has the player, a friend the options may remove.
using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using Xunit;

public class FriendRequestTests
{
	[Fact]
	public void AcceptedRequestIsInTheFriendList()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "friend-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		{
			server.SetData("friends");
			server.SetData("friendRequests", "9003|Sora|0|4|0|50|0|1|1|9|2|1|0");
			List<string> printed = new List<string>();
			GuildMembershipTests.WorldMap(server, printed);
			GuildMembershipTests.Do("view SOCIAL_FRIENDMENU", "view SOCIAL_FRIENDMENU shown", printed);
			GuildMembershipTests.Do("tap MENU_38", "view SOCIAL_FRIENDCONFIRM shown", printed);
			GuildMembershipTests.Do("tap Sora", "[DIALOG_51]", printed);
			GuildMembershipTests.Do("tap DIALOG_51", "\"DIALOG_138\"", printed);
			GuildMembershipTests.Do("tap OK", "view SOCIAL_FRIENDMENU shown", printed);
			GuildMembershipTests.Do("tap MENU_37", "view SOCIAL_FRIENDLIST shown", printed);
			Helper sora = Game.runtimeData.friends.Find(friend => friend.uid == 9003);
			Assert.NotNull(sora);
			Assert.True(sora.isFriend);
			Assert.Empty(Game.runtimeData.friendRequests);
		}
	}
}
