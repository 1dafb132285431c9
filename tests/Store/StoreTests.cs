// The Android store (Game.IAP.cs) as the diamond shop's first-commit caller reaches it: DiamondRequire's
// "buy diamonds" goes through Payment.Pay to the store's options (the server's user/diamond/list, then
// Google's product list) and the purchase; Google billing answers unpaid unless the test marks the
// purchase paid, and then the server refuses the receipt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class StoreTests
{
	static LocalGameServer _Start()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "store-test-" + Guid.NewGuid().ToString("N")));
		LocalGameServer server = LocalGameServer.Start();
		Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
		BootLoader.missionCompleted = false;
		Program.Boot();   // EngineHost.Reset, then the boot scene
		Game.Destory();   // a fresh Game, made in the new world: Google billing answers it there
		Program.Run(3, _ => { });
		server.SetData("monsters", "1001|1|1|2|0|3|4|4");
		// itemId|diamonds|productIdentifier|currencySymbol|price|shouldDisplay
		server.SetData("diamonds", "2|300|game.item300|$|1490|1", "1|60|game.item60|$|300|1");
		bool done = false;
		Game.Login(() => done = true);
		for (int i = 0; i < 100 && !done; i++) EngineHost.Step(0.02f);
		Assert.True(done);
		return server;
	}

	// Taps the shown dialog's button that bears label, as the host's device does.
	static void _Tap(string label)
	{
		List<string> printed = new List<string>();
		Program.Command("tap " + label, printed.Add);
		Assert.DoesNotContain("no button " + label, printed);
	}

	// DiamondRequire's dialog "buy diamonds?", OK; then the store's answer, the payment failure dialog, OK: the
	// caller's back action has run.
	static bool _BuyFromDiamondRequire()
	{
		bool back = false;
		new DiamondRequire(() => back = true);
		EngineHost.RunFrames(60, 0.02f);
		_Tap(Locale.t("LABEL_OK"));
		for (int i = 0; i < 200 && PopUpDialog.instance.message != Locale.t("DIALOG_42"); i++) EngineHost.Step(0.02f);
		Assert.Equal(Locale.t("DIALOG_42"), PopUpDialog.instance.message);   // the purchase failed
		_Tap(Locale.t("LABEL_OK"));
		return back;
	}

	[Fact]
	public void DiamondShopPurchaseEndsUnpaidAndTheDiamondsStay()
	{
		using (LocalGameServer server = _Start())
		{
			int diamonds = Game.runtimeData.user.diamond;

			Assert.True(_BuyFromDiamondRequire());

			Assert.Equal(new[] { "game.item60", "game.item300" }, Game.runtimeData.IAP_Products.Keys.OrderBy(k => k.Length));
			Assert.Contains("api/user/diamond/list", server.Requests);
			Assert.DoesNotContain("api/user/diamond/purchase", server.Requests);   // nothing paid, no receipt
			Assert.Equal(diamonds, Game.runtimeData.user.diamond);
		}
	}

	[Fact]
	public void PaidPurchaseReceiptIsRefusedByTheServer()
	{
		using (LocalGameServer server = _Start())
		{
			int diamonds = Game.runtimeData.user.diamond;
			Prime31.GoogleIAB.MarkPaid("game.item60");   // the cheapest, which DiamondRequire buys

			Assert.True(_BuyFromDiamondRequire());

			Assert.Equal("api/user/diamond/purchase", server.Requests.Last());
			Assert.Equal(12, RespondChecker.lastRespondCode);
			Assert.Equal(diamonds, Game.runtimeData.user.diamond);
		}
	}
}
