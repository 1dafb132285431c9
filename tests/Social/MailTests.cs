// A mail line sent by taps as the player does: the friend list, a friend's options, the mail chat (LABEL_499), a line
// typed ("mail/send"): the chat lists the line the reply gives back, and the friend, a user of the same server, finds it
// in its own "mail/list".
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using GameServer;
using Xunit;

public class MailTests
{
	[Fact]
	public void LineSentIsShownAndInTheFriendsList()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "mail-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		using (HttpClient http = new HttpClient())
		{
			List<string> printed = new List<string>();
			GuildMembershipTests.WorldMap(server, printed);
			// the friend: another user of the server, in the friend list
			JsonElement friend = JsonDocument.Parse(http.GetStringAsync(server.BaseURL + "/api/user/login?deviceKey=friend").Result).RootElement.GetProperty("user");
			int friendUid = friend.GetProperty("uid").GetInt32();
			server.SetData("friends", friendUid + "|Mei|0|8|1|50|0|1|1|5|3|1|0");
			try
			{
				GuildMembershipTests.Do("view SOCIAL_FRIENDMENU", "view SOCIAL_FRIENDMENU shown", printed);
				GuildMembershipTests.Do("tap MENU_37", "view SOCIAL_FRIENDLIST shown", printed);
				GuildMembershipTests.Do("tap Mei", "card options", printed);
				Program.Command("tap LABEL_499", printed.Add);
				Program.Run(60, printed.Add);
				Program.Command("tap keyboardField", printed.Add);
				GuildMembershipTests.Do("type Hello Mei", ": Hello Mei", printed);
				Assert.Contains("api/mail/send", server.Requests);

				string list = http.GetStringAsync(server.BaseURL + "/api/mail/list?uid=" + friendUid + "&session=" + friend.GetProperty("session").GetString()
					+ "&targetUid=" + Game.runtimeData.user.uid).Result;
				JsonElement line = JsonDocument.Parse(list).RootElement.GetProperty("data").GetProperty("messageContent")[0];
				Assert.Equal("Hello Mei", line.GetProperty("message").GetString());
				Assert.Equal(Game.runtimeData.user.uid, line.GetProperty("uid").GetInt32());
			}
			finally
			{
				FriendChatUIController.messageDatas = new List<MessageData_Friend>();   // the chat's static list, as a new process has it
			}
		}
	}
}
