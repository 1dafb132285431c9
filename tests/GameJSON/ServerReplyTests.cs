// Server replies read the way the program reads them: RespondChecker.Validate<T> hands the reply
// text to JsonFx's JsonReader.Deserialize<T> (RespondChecker itself is not in the build yet), and
// the compact card/floor strings go through GameJSON.ObjectParser.
using System;
using JsonFx.Json;
using Xunit;

public class ServerReplyTests
{
	const string LoginReply = @"{
		""respond"": 1, ""message"": ""ok"",
		""user"": { ""uid"": 4242, ""name"": ""Ann"", ""level"": 37, ""lastLogin"": 1500000000,
			""diamond"": 12, ""coin"": 90500, ""currentStamina"": 41, ""friendsCapacity"": 50,
			""enableChat"": true, ""banned"": 0,
			""guild"": { ""totalRequests"": 3, ""warfareUser"": { ""guildRank"": 7, ""inBonusMode"": true } },
			""guaranteeDraw"": [ { ""eventLuckyDrawId"": 5, ""drawCount"": 2 } ],
			""userStars"": [ ""1001|1|0|1|0"" ], ""unknownKey"": [1, {""x"": 2}] },
		""cards"": [ ""101|1001|500|10|2|1400000000"", ""102|1002|0|1|1|1400000100"" ],
		""data"": { ""surveyHash"": ""abc"", ""showRateDialog"": true }
	}";

	[Fact]
	public void LoginReplyYieldsUserCardsAndFloors()
	{
		GameJSON.Login login = JsonReader.Deserialize<GameJSON.Login>(LoginReply);
		GameJSON.BaseJson baseJson = login;
		Assert.Equal(1, baseJson.respond);
		Assert.Equal(4242, login.user.uid);
		Assert.Equal("Ann", login.user.name);
		Assert.Equal(37, login.user.level);
		Assert.Equal(90500, login.user.coin);
		Assert.True(login.user.enableChat);
		Assert.Equal(3, login.user.guild.totalRequests);
		Assert.Equal(7, login.user.guild.warfareUser.guildRank);
		Assert.Equal(5, login.user.guaranteeDraw[0].eventLuckyDrawId);
		Assert.True(login.user.guaranteeDraw[0].shouldDisplayGuarantee); // omitted: stays true
		Assert.Equal("abc", login.data.surveyHash);
		Assert.True(login.data.showRateDialog);

		GameJSON.Card card = GameJSON.ObjectParser.ParseCard(login.cards[0]);
		Assert.Equal(new[] { 101, 1001, 500, 10, 2, 1400000000 },
			new[] { card.cardId, card.monsterId, card.exp, card.level, card.skillLevel, card.created });
		Assert.Equal(102, GameJSON.ObjectParser.ParseCard(login.cards[1]).cardId);

		// A floor list as stage data carries it (objects), and as the compact string form.
		GameJSON.Stage stage = JsonReader.Deserialize<GameJSON.Stage>(
			@"{""stageId"": 3, ""floors"": [ { ""floorId"": 31, ""stamina"": 5, ""isChallengeFloor"": true, ""teamAttributes"": [1, 3] },
			{ ""floorId"": 32, ""title"": ""Two"" } ]}");
		Assert.Equal(2, stage.floors.Length);
		Assert.Equal(new[] { 1, 3 }, stage.floors[0].teamAttributes);
		Assert.True(stage.floors[0].isChallengeFloor);
		Assert.Equal("Two", stage.floors[1].title);
		Assert.Equal(string.Empty, stage.floors[1].tutorialStep);
	}

	[Fact]
	public void MalformedReplyThrowsForRespondCheckerToCatch()
	{
		// RespondChecker.Validate catches any exception from Deserialize and falls back to a
		// fresh BaseJson with the default respond code 2.
		Assert.ThrowsAny<InvalidOperationException>(() => JsonReader.Deserialize<GameJSON.Login>(@"{""respond"": 1, ""user"": {""uid"": 4"));
		Assert.ThrowsAny<InvalidOperationException>(() => JsonReader.Deserialize<GameJSON.Login>(@"{""respond"": ""one""}"));
		Assert.ThrowsAny<InvalidOperationException>(() => JsonReader.Deserialize<GameJSON.Login>(@"{""cards"": {""a"": 1}}"));
		Assert.Null(JsonReader.Deserialize<GameJSON.Login>("  ")); // empty body: null, so respond reads throw
	}

	[Fact]
	public void OmittedKeysKeepTheDeclaredDefaults()
	{
		GameJSON.BaseJson empty = JsonReader.Deserialize<GameJSON.BaseJson>("{}");
		Assert.Equal(string.Empty, empty.appUpdateGuideUrl);
		Assert.Null(empty.errorMessage);
		Assert.Null(empty.cards);
		GameJSON.Monster monster = JsonReader.Deserialize<GameJSON.Monster>(@"{""monsterId"": 9, ""width"": 1.5}");
		Assert.Equal(1, monster.shadowType);
		Assert.Equal(string.Empty, monster.BGM_ID);
		Assert.Equal(1.5f, monster.width);
		Assert.Equal(0, JsonReader.Deserialize<GameJSON.Monster>(@"{""shadowType"": 0}").shadowType);
	}

	[Fact]
	public void CompactFloorStringFollowsFloorToStringOrder()
	{
		// floorId|stageId|floorIndex|monsterId|stamina|waveCount|tutorialStep|title|maxTeamCost|
		// challenge|unlockByItem|limitedTurns|bossScript|startScript|(empty)|requiredItemAmount|
		// noRetry|relatedFloorId|endScript|ranking|start|end|minMember|maxMember|races|attributes|
		// limitation|extraWaves|multiplayStamina|challengeMonsters|scoreMode|gemType
		string s = "31|3|1|2001|5|4|0|Gate|60|1|0|9|boss a\nboss b|start||2|1|30||0|100|200|1|5|1,2|3|L1|2|8|7,8|1|4";
		GameJSON.Floor floor = GameJSON.ObjectParser.ParseFloor(s, '|');
		Assert.Equal(31, floor.floorId);
		Assert.Equal("Gate", floor.title);
		Assert.True(floor.isChallengeFloor);
		Assert.False(floor.unlockByItem);
		Assert.Equal("boss a\nboss b", floor.bossScript);
		Assert.Equal(2, floor.requiredItemAmount);  // the placeholder field is skipped
		Assert.True(floor.isNoRetry);
		Assert.Equal(200, floor.endTime);
		Assert.Equal(new[] { 1, 2 }, floor.teamRacialTypes);
		Assert.Equal("L1", floor.limitation);
		Assert.Equal(new[] { 7, 8 }, floor.challengeMonsterIds);
		Assert.Equal(4, floor.gemType);

		GameJSON.Floor shortFloor = GameJSON.ObjectParser.ParseFloor("40|4|x");
		Assert.Equal(40, shortFloor.floorId);
		Assert.Equal(0, shortFloor.floorIndex); // unreadable and missing fields stay at defaults
		Assert.Empty(shortFloor.challengeMonsterIds);
		Assert.Equal(string.Empty, shortFloor.tutorialStep);
	}
}
