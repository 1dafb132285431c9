// Push over the push-service stand-in: turning notifications on registers the device (the token comes to
// Game), and a message the test sends to that token reaches the game's listener (the scene's
// AndroidNoticaitonListener, then Game's onReceivedRemoteNotification, where the menu layer marks new mail).
using System;
using System.IO;
using System.Threading;
using GameServer;
using Push;
using UnityEngine;
using Xunit;

public class PushTests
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
	public void PushedMailReachesTheGame()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "push-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		using (LocalPushService push = LocalPushService.Start())
		{
			Environment.SetEnvironmentVariable(LocalPushService.AddressVariable, push.Address);
			server.SetData("monsters", "1001|1|1|2|0|3|4|4");
			BattleStartTests.Login(server);

			Game.Config.notificationOn = true;
			Assert.False(string.IsNullOrEmpty(Game.remoteNotificationToken));
			NotificationMessage received = null;
			Game.getInstance().onReceivedRemoteNotification += m => received = m;

			Assert.True(push.Send(Game.remoteNotificationToken, "{\"alert\":\"New mail\",\"alertType\":\"1\"}"));
			Assert.True(_Until(() => received != null));
			Assert.Equal(NotificationMessage.Type.MAIL, received.type);
			Assert.Equal("New mail", received.messageBody);
			Assert.Equal(1, Game.runtimeData.user.newMail);
		}
	}

	// the push chat's banner on the screen the game was made for (640 x 960, the ratio 960/640 it scales from): scale 1
	[Fact]
	public void PushChatScaleIsOneOnTheOriginalScreen()
	{
		GameObject banner = new GameObject("PushChat");
		float scale = banner.AddComponent<PushChat>().ScaleFromOriScreenSize();
		UnityEngine.Object.Destroy(banner);
		Assert.Equal(1f, scale, 3);
	}
}
