// Co-op over the Photon stand-in: one player creates a room with a room setting, a second client (a
// second lobby, as a second program would make) finds it by its code and joins; both waiting rooms
// list both players, the master known; the second is ready, the master starts: the master enters the
// floor (multiplay/enter) and the gameplay scene, the second receives the start and the floor data.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using GameServer;
using Photon;
using UnityEngine;
using Xunit;

public class CoopRoomTests
{
	// The second player's lobby events: the game start it receives.
	class Started : MultiPlay_Lobby_Listener, IMPWaitingRoomListener
	{
		public MPWaitingRoom room;
		public new void OnStartGameplayReceived(MPWaitingRoom r) { room = r; }
	}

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
	public void CreatedRoomIsJoinedByCodeAndBothSeeEachOther()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "coop-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		using (LocalPhotonServer photon = LocalPhotonServer.Start())
		{
			Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
			Environment.SetEnvironmentVariable(LocalPhotonServer.AddressVariable, photon.Address);
			server.SetData("monsters", "1001|1|1|2|0|3|4|4");
			Game.Destory();
			Program.Boot();
			Program.Run(3, _ => { });
			bool booted = false;
			Game.Login(() => booted = true);
			Assert.True(_Until(() => booted));

			// The first player: the lobby of this program, a co-op room from the room setting.
			MPLobbyLogic lobby = MPLobbyLogic.GetInstance();
			lobby.Disconnect();
			User first = Game.runtimeData.user;
			first.name = "Ann";
			Assert.True(lobby.CreateRoom(MPGame.GameMode.Coop2Players, true, 1, MPGame.TeamMode.CoopSplit, MPGame.StaminaOption.Normal, true));
			Assert.True(_Until(() => lobby.GetCurrentRoom() != null));
			MPWaitingRoom room = lobby.GetCurrentRoom();
			Assert.Equal(6, room.code.Length);
			Assert.Equal(1, room.floorId);
			Assert.True(room.isPrivate);
			Assert.True(room.IsMaster());

			// The second player: another lobby, with its own user, joins by the code.
			User second = new User();
			second.uid = 2;
			second.name = "Bob";
			Game.runtimeData.user = second;
			MPLobbyLogic other = (MPLobbyLogic)Activator.CreateInstance(typeof(MPLobbyLogic), true);
			Assert.True(other.JoinRoomByCode(room.code));
			Game.runtimeData.user = first;
			Assert.True(_Until(() => other.GetCurrentRoom() != null && room.PlayerCount() == 2));

			MPWaitingRoom joined = other.GetCurrentRoom();
			Assert.Equal(room.roomPid, joined.roomPid);
			Assert.Equal(MPGame.GameMode.Coop2Players, joined.gameMode);
			Assert.Equal(new[] { "Ann", "Bob" }, room.GetPlayerList().Select(p => p.name).ToArray());
			Assert.Equal(new[] { "Ann", "Bob" }, joined.GetPlayerList().Select(p => p.name).ToArray());
			Assert.Equal("Ann", joined.masterPlayer.name);
			Assert.False(joined.IsMaster());

			// The master's co-op team, as the co-op lobby view sends it; the second player is ready; the master starts.
			Team team = new Team(0);
			team.cards[0] = first.helperCard;
			room.SetRoomSelfCoopTeam(team.ToByteArray(), null, true);
			other.SendLobby_PlayerStatusChanged(MPGame.PlayerStatus.IsReady);
			Assert.True(_Until(() => room.GetPlayerList()[1].isReady));
			Started started = new Started();
			other.AddEventListener(started);
			lobby.LaunchGame();
			Assert.True(_Until(() => Game.runtimeData.inGamePlay && joined.floorData != null));
			Assert.Equal(MPGame.GameMode.Coop2Players, started.room.gameMode);   // the second player's program loads its game
			Assert.Equal((byte)MPGame.FloorDataByteType.FloorDataByte, joined.floorData[0]);   // with the floor the master entered
			Assert.Contains("api/multiplay/enter", server.Requests);

			other.Disconnect();
			Assert.True(_Until(() => room.PlayerCount() == 1));
			lobby.Disconnect();
		}
	}
}
