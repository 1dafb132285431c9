// Stamina that recovers: logged in as the program does, a point comes each staminaRechargeSpan seconds
// since the last one (User.currentStamina), up to the level's maximum; the footer's timer, which reads the user's
// stamina each second, shows it.
using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

public class StaminaTests
{
	[Fact]
	public void APointComesEachSpanPassedNeverPastTheMaximum()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "stamina-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		{
			BattleStartTests.Login(server);
			User user = Game.runtimeData.user;
			MenuLayerFooter footer = MenuLayer.GetInstance().menuLayerFooter;
			int span = Game.runtimeData.staminaRechargeSpan, max = user.maxStamina;
			// as a floor's reply leaves it: two points spent, the last point added a span and a second ago
			DateTime last = DateTime.UtcNow.AddSeconds(-span - 1);
			user.currentStamina = max - 2;
			user.lastStaminaRecharge = last;
			EngineHost.RunFrames(120, 1f / 60f);

			Assert.Equal((max - 1).ToString(), footer.staminaCurrent_TM.text);
			Assert.Equal(last.AddSeconds(span), user.lastStaminaRecharge);   // the next point a span after this one's time

			user.lastStaminaRecharge = DateTime.UtcNow.AddSeconds(-3 * span - 1);   // three spans, one point short of the maximum
			EngineHost.RunFrames(120, 1f / 60f);

			Assert.Equal(max.ToString(), footer.staminaCurrent_TM.text);
			Assert.Equal(max, user.currentStamina);
		}
	}
}
