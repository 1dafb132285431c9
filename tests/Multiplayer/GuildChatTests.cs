// Guild chat over the IRC stand-in: the signed-in member joins the guild's channel at the login (the chat setting on,
// as it is at first), a line sent the way the chat view sends reaches another member of the guild on the channel,
// and that member's line reaches the game's chat list (ChatUIController, which Game attaches to the chat); the chat
// switched off on the chat's settings panel, and on again by the offline panel's button.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GameServer;
using Irc;
using UnityEngine;
using Xunit;

public class GuildChatTests
{
	static bool _Until(Func<bool> done)
	{
		for (int i = 0; i < 200 && !done(); i++)
		{
			Thread.Sleep(5);
			EngineHost.Step(0.02f);
		}
		return done();
	}

	[Fact]
	public void GuildMessageReachesTheOtherMember()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "chat-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		using (LocalIrcServer irc = LocalIrcServer.Start())
		{
			Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
			Environment.SetEnvironmentVariable(LocalIrcServer.AddressVariable, irc.Address);
			server.SetData("monsters", "1001|1|1|2|0|3|4|4");
			Game.Destory();
			Program.Boot();
			Program.Run(3, _ => { });
			bool booted = false;
			Game.Login(() => booted = true);
			Assert.True(_Until(() => booted));
			Assert.True(_Until(() => ChatManager.isOnline));
			int guildId = Game.runtimeData.user.guild.guildId;
			// The chat list's measuring box, as its prefab (MessageBox_Prefab, not built by the host) would give it.
			ChatMessageList.messageBoxInstance = new GameObject("MessageBox").AddComponent<MessageBox_Base>();

			// The other member, in the guild's channel.
			string[] address = irc.Address.Split(':');
			IrcClient other = new IrcClient();
			string received = null;
			bool otherIn = false;
			other.onConnected += (h, p, n, c) => otherIn = true;
			other.onMessage += (line, buffering) => received = line;
			Assert.True(other.Connect(address[0], int.Parse(address[1]), "u2", "#guild" + guildId));
			Assert.True(_Until(() => otherIn));

			Assert.True(_Until(() => ChatManager.onlineUids.Contains("2")));

			ChatManager.SendIrcMessage(ChatManager.MessageType.NORMAL, "hello guild", string.Empty);
			Assert.True(_Until(() => received != null));
			Assert.EndsWith("|hello guild", received);

			other.SendMessage("2|0||hi Ann");
			Assert.True(_Until(() => ChatUIController.messageDatas.Any(m => m.baseMessage.text == "hi Ann")));
			Assert.Equal("2", ChatUIController.messageDatas.Last().baseMessage.sender);

			// The chat switched off on its settings panel: offline; the offline panel's button (LABEL_308) brings it back.
			List<string> printed = new List<string>();
			ChatUIController.GetInstance();
			LoginTests._Input(printed, "tap settingButton", "tap setting_chat_Btn");
			Assert.False(ChatManager.isOnline);
			LoginTests._Input(printed, "tap backButton", "frames 60", "tap LABEL_308");
			Assert.True(_Until(() => ChatManager.isOnline));
			LoginTests._Input(printed, "tap keyboardField", "type hello again");
			Assert.True(_Until(() => received.EndsWith("|hello again")));
			Assert.DoesNotContain(printed, line => line.Contains("Exception:") || line.StartsWith("no button"));
			ChatUIController.Kill();

			ChatManager.InstantDisconnect();
			other.Disconnect();
			Assert.False(ChatManager.isOnline);
			Environment.SetEnvironmentVariable(LocalIrcServer.AddressVariable, null);   // a later test's login joins no chat of a server gone
		}
	}

	[Fact]
	public void ChatPushIsAttachedOnceAcrossReconnects()
	{
		// Game's chat events as its start attaches them, then the chat connects and connects again (a dropped line):
		// each arriving line is pushed once.
		typeof(Game).GetMethod("AttachChatEvents", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
		ChatManager.onConnected();
		ChatManager.onConnected();
		Assert.Single(ChatManager.onMessage.GetInvocationList(), d => d.Method.DeclaringType == typeof(PushChat));
	}
}
