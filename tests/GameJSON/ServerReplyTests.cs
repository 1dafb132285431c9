// A reply the client cannot read, as Game.Login meets it: RespondChecker.Validate<GameJSON.Login> on the
// URLRequest that API fills from the server's answer (text, status, HASH header).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ServerReplyTests
{
	public ServerReplyTests() { Game.Destory(); }   // a fresh Game: no handlers of an earlier test's scene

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

	// The check-in schedule as the client reads it: a MONSTER_SKIN reward (33) after a reward of
	// another type keeps its cards in its own monster list.
	[Fact]
	public void CheckinScheduleKeepsSkinCardsAfterOtherRewards()
	{
		var manager = new DailyCheckinV13Manager(new GameJSON.V13CheckinData {
			fourteenDaysRewards = new[] { "14|1|100", "28|33|101,5,2,0#102,1,1,0" },
			twentyEightDaysRewards = new[] { "28|1|100", "56|33|103,1,1,0" } });
		Assert.Single(manager.FourteenDayRewardMonsters);
		Assert.Equal(new[] { 101, 102 }, manager.FourteenDayRewardMonsters[0].ConvertAll(c => c.monsterId));
		Assert.Equal(103, manager.TwentyEightDayRewardMonsters[0][0].monsterId);
	}

	// The arena floor's completion as the game's JSON reader reads it: the floor rank, score and HP
	// left in its "data" section.
	[Fact]
	public void ArenaFloorCompleteReadsItsDataSection()
	{
		GameJSON.ArenaFloorComplete read = JsonFx.Json.JsonReader.Deserialize<GameJSON.ArenaFloorComplete>(
			@"{""data"": {""floorRank"": 3, ""totalScore"": 1200, ""hpRemain"": 450}}");

		Assert.NotNull(read.data);
		Assert.Equal(3, read.data.floorRank);
		Assert.Equal(1200, read.data.totalScore);
		Assert.Equal(450, read.data.hpRemain);
	}
}
