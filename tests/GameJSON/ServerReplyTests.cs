// A login reply read the way Game.Login reads it: RespondChecker.Validate<GameJSON.Login> on the
// URLRequest that API fills from the server's answer (text, status, HASH header), the compact card
// strings through GameJSON.ObjectParser.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ServerReplyTests
{
	public ServerReplyTests() { Game.Destory(); }   // a fresh Game: no handlers of an earlier test's scene

	const string LoginReply = @"{
		""respond"": 1, ""message"": ""ok"",
		""user"": { ""uid"": 4242, ""name"": ""Ann"", ""level"": 37, ""coin"": 90500,
			""guild"": { ""totalRequests"": 3, ""warfareUser"": { ""guildRank"": 7 } },
			""guaranteeDraw"": [ { ""eventLuckyDrawId"": 5, ""drawCount"": 2 } ] },
		""cards"": [ ""101|1001|500|10|2|1400000000"", ""102|1002|0|1|1|1400000100"" ],
		""data"": { ""completedFloorIds"": [ 11, 12, 13 ], ""playedFloorIds"": [ 14 ] }
	}";

	// As API's success handler leaves it: URLRequest.Send set the status, text and headers, then
	// the handler took the hash from the HASH header; _startURLRequest set basePath.
	static URLRequest Reply(string text, API.Mode mode)
	{
		URLRequest request = new URLRequest("http://127.0.0.1/api/user/login", null, null, null);
		request.waitingTrigger = (int)mode;
		request.basePath = "/api/user/login";
		request.RespondCode = 200;
		request.RespondText = text;
		request.RespondHeader = new Dictionary<string, string> { { "HASH", Crypto.MD5(text) } };
		request.hash = request.RespondHeader["HASH"];
		return request;
	}

	[Fact]
	public void LoginReplyYieldsUserCardsAndFloors()
	{
		EngineHost.Reset();
		GameJSON.Login login = null;
		int code = -9;
		RespondChecker.Validate<GameJSON.Login>(Reply(LoginReply, API.Mode.NORMAL), (c, json) => { code = c; login = json; });

		Assert.Equal(1, code);
		Assert.Equal(1, RespondChecker.lastRespondCode);
		Assert.Equal(4242, login.user.uid);
		Assert.Equal("Ann", login.user.name);
		Assert.Equal(90500, login.user.coin);
		Assert.Equal(7, login.user.guild.warfareUser.guildRank);
		Assert.True(login.user.guaranteeDraw[0].shouldDisplayGuarantee); // omitted: stays true
		GameJSON.Card card = GameJSON.ObjectParser.ParseCard(login.cards[0]);
		Assert.Equal(new[] { 101, 1001, 500, 10, 2, 1400000000 },
			new[] { card.cardId, card.monsterId, card.exp, card.level, card.skillLevel, card.created });
		Assert.Equal(102, GameJSON.ObjectParser.ParseCard(login.cards[1]).cardId);
		Assert.Equal(new[] { 11, 12, 13 }, login.data.completedFloorIds);
		Assert.Equal(new[] { 14 }, login.data.playedFloorIds);
	}

	[Fact]
	public void MalformedReplyGoesToNetworkFailedNotToTheValidator()
	{
		EngineHost.Reset();
		Game.getInstance();   // its handlers on the patch events, then a patch step done (no patch dialog at the boot)
		ResourcesManager.PatchManager.SwitchStatus(ResourcesManager.PatchManager.Status.DONE);
		Program.Boot();   // the BootLoader scene, whose prefab library holds the dialogs
		Program.Run(3, _ => { });
		PopUpDialog before = PopUpDialog.instance;   // a dialog an earlier test left, if any
		bool validated = false;
		RespondChecker.Validate<GameJSON.Login>(Reply(@"{""respond"": 1, ""user"": {""uid"": 4", API.Mode.NORMAL),
			(c, json) => validated = true);

		Assert.False(validated);
		Assert.Equal(2, RespondChecker.lastRespondCode);
		// Game.NetworkFailed: a retry dialog after 10 s.
		EngineHost.RunFrames(9, 1f);
		Assert.Same(before, PopUpDialog.instance);
		EngineHost.RunFrames(2, 1f);
		Assert.NotSame(before, PopUpDialog.instance);
		Assert.Equal(Locale.t("DIALOG_19"), PopUpDialog.instance.db.Message);
	}
}
