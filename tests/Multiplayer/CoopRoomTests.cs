// Co-op over the Photon stand-in: one player creates a room by taps (the co-op menu, the room setting), a second client (a
// second lobby, as a second program would make) finds it by its code and joins; both waiting rooms
// list both players, the master known; the second is ready, the master starts: the master enters the
// floor (multiplay/enter) and the gameplay scene, the second receives the start and the floor data; the co-op battle stands;
// the team falls and the floor lost is reported with the room (multiplay/fail), back to the co-op menu.
using System;
using System.Collections.Generic;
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

	static bool _Until(Func<bool> done, int steps = 200)
	{
		for (int i = 0; i < steps && !done(); i++)
		{
			Thread.Sleep(5);
			EngineHost.Step(0.02f);
		}
		return done();
	}

	// Logged in as the program does (BattleStartTests.Login), against this test's game server and Photon server.
	static void _LogIn(LocalGameServer server, LocalPhotonServer photon)
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "coop-test-" + Guid.NewGuid().ToString("N")));
		Environment.SetEnvironmentVariable(LocalPhotonServer.AddressVariable, photon.Address);
		BattleStartTests.Login(server);
		MPLobbyLogic.GetInstance().Disconnect();
	}

	// Another player's lobby, as that player's program makes it (its profile is its user's).
	static MPLobbyLogic _OtherLobby(int uid, string name)
	{
		User own = Game.runtimeData.user;
		User user = new User();
		user.uid = uid;
		user.name = name;
		Game.runtimeData.user = user;
		MPLobbyLogic lobby = (MPLobbyLogic)Activator.CreateInstance(typeof(MPLobbyLogic), true);
		lobby.Connect();
		Game.runtimeData.user = own;
		return lobby;
	}

	// Ann's program makes a room by taps; Bob's lobby (his program's) joins it by its code, is ready, Ann starts: both
	// waiting rooms list both, the floor is entered and the co-op battle stands in this program; Bob's Photon handler
	// (his program's network pump) is given back.
	static PhotonHandler _CoopBattle(LocalGameServer server, LocalPhotonServer photon, out MPLobbyLogic lobby, out MPLobbyLogic other, out MPWaitingRoom joined)
	{
		_LogIn(server, photon);

		// The first player: this program's co-op menu, "create room", the room setting's confirm (its first co-op floor).
		lobby = MPLobbyLogic.GetInstance();
		User first = Game.runtimeData.user;
		first.name = "Ann";
		List<string> printed = new List<string>();
		foreach (string line in new[] { "view COOPPLAY_NORMALMENU", "tap MENU_131", "tap confirmButton" }) Program.Command(line, printed.Add);
		// the waiting room printed as the host's frames show it (the room comes over the network: on a slow machine later)
		Assert.True(_Until(() => { Program.Run(1, printed.Add); return printed.Any(l => l.Contains(": Ann (master) NotReady")); }));
		MPWaitingRoom room = lobby.GetCurrentRoom();
		Assert.Contains("room " + room.code + ": Ann (master) NotReady", string.Join("\n", printed));
		Assert.Equal(6, room.code.Length);
		Assert.Equal(1, room.floorId);
		Assert.True(room.isPrivate);
		Assert.True(room.IsMaster());

		// The second player: another lobby, with its own user, joins by the code.
		PhotonHandler[] handlers = UnityEngine.Object.FindObjectsOfType<PhotonHandler>();
		other = _OtherLobby(2, "Bob");
		PhotonHandler otherHandler = UnityEngine.Object.FindObjectsOfType<PhotonHandler>().Except(handlers).Single();
		Assert.True(other.JoinRoomByCode(room.code));
		MPLobbyLogic second = other;
		Assert.True(_Until(() => second.GetCurrentRoom() != null && room.PlayerCount() == 2));

		joined = other.GetCurrentRoom();
		Assert.Equal(room.roomPid, joined.roomPid);
		Assert.Equal(MPGame.GameMode.Coop2Players, joined.gameMode);
		Assert.Equal(new[] { "Ann", "Bob" }, room.GetPlayerList().Select(p => p.name).ToArray());
		Assert.Equal(new[] { "Ann", "Bob" }, joined.GetPlayerList().Select(p => p.name).ToArray());
		Assert.Equal("Ann", joined.masterPlayer.name);
		Assert.False(joined.IsMaster());

		// The master's co-op team, as the co-op lobby view sends it, then the second player's with his card as the helper (a
		// card like Ann's); the second player is ready; the master starts.
		Team team = new Team(0);
		team.cards[0] = first.helperCard;
		room.SetRoomSelfCoopTeam(team.ToByteArray(), null, true);
		joined.SetRoomSelfCoopTeam(team.ToByteArray(), new Helper() { helperCard = first.helperCard }.ToByteArray(), true);
		Assert.True(_Until(() => room.coopHelper != null));
		other.SendLobby_PlayerStatusChanged(MPGame.PlayerStatus.IsReady);
		Assert.True(_Until(() => room.GetPlayerList()[1].isReady));
		Started started = new Started();
		other.AddEventListener(started);
		lobby.LaunchGame();
		MPWaitingRoom secondRoom = joined;
		Assert.True(_Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GamePlay" && secondRoom.floorData != null));
		Assert.Equal(MPGame.GameMode.Coop2Players, started.room.gameMode);   // the second player's program loads its game
		Assert.Equal((byte)MPGame.FloorDataByteType.FloorDataByte, joined.floorData[0]);   // with the floor the master entered
		Assert.Contains("api/multiplay/enter", server.Requests);

		// The co-op battle stands: its first wave, the players' turns under way (the boards' refills shared), with the room's team.
		Assert.True(_Until(() => Labyrinth.isDuringBattlePhase && CoopModeController.HadInit()
			&& CoopModeController.instance.phase == CoopModeController.Phase.RoundStart, 1000));
		Assert.Equal(RestoreGameplay.GameState.Running_Wait_For_Coop, RestoreGameplay.gameState);
		Assert.True(RandLib.isOverride);
		Assert.Equal(first.helperCard.monsterId, Labyrinth.playerLeader.mData.mData.monsterId);
		return otherHandler;
	}

	// The team falls: the dialog's OK reports the floor lost (multiplay/fail), back to the co-op menu.
	static void _TeamFallsAndTheFloorLostIsReported(LocalGameServer server)
	{
		Labyrinth.instance.ApplyEffectToPlayer(-PlayerData.mMaxHP);
		Assert.True(_Until(() => PopUpDialog.isShowing() && PopUpDialog.instance.title == Locale.t("DIALOG_272")));
		PopUpDialog.instance.GetComponentsInChildren<SingleButton>().First(b => b.title_TM.text == Locale.t("LABEL_OK")).Tap();
		Assert.True(_Until(() => server.Requests.Contains("api/multiplay/fail") && ViewController.currentViewIndex == ViewIndex.COOPPLAY_NORMALMENU, 1000));
	}

	[Fact]
	public void CreatedRoomIsJoinedByCodeAndBothSeeEachOther()
	{
		using (LocalGameServer server = LocalGameServer.Start())
		using (LocalPhotonServer photon = LocalPhotonServer.Start())
		{
			MPLobbyLogic lobby, other;
			MPWaitingRoom joined;
			_CoopBattle(server, photon, out lobby, out other, out joined);
			// The team falls: no retry in co-op; the dialog's OK reports the floor lost with the room (multiplay/fail), the
			// co-op play is left (its controller goes, the refills are the player's own again), back to the co-op menu.
			_TeamFallsAndTheFloorLostIsReported(server);
			Assert.DoesNotContain("api/floor/fail", server.Requests);
			Assert.False(CoopModeController.HadInit());
			Assert.False(RandLib.isOverride);
			Assert.False(MPGameLogic.GetInstance().isMultiplay);

			// The master leaves: the other player becomes the master.
			lobby.Disconnect();
			Assert.True(_Until(() => joined.PlayerCount() == 1 && joined.IsMaster()));
			other.Disconnect();
		}
	}

	// The room is lost mid-game (the Photon server gone: no waiting room, the game room stays): the team falls and the floor
	// lost is still reported with the room's co-op team (multiplay/fail), back to the co-op menu.
	[Fact]
	public void FloorLostAfterTheRoomIsLostIsReported()
	{
		using (LocalGameServer server = LocalGameServer.Start())
		using (LocalPhotonServer photon = LocalPhotonServer.Start())
		{
			MPLobbyLogic lobby, other;
			MPWaitingRoom joined;
			_CoopBattle(server, photon, out lobby, out other, out joined);
			photon.Dispose();
			Assert.True(_Until(() => lobby.GetCurrentRoom() == null));
			_TeamFallsAndTheFloorLostIsReported(server);
			Assert.False(MPGameLogic.GetInstance().isMultiplay);
		}
	}

	// The team confirmed, the co-op lobby takes the room's messages from its Setup on: one that comes between the team
	// screen's end and the lobby's start (no current view) redraws the lobby, its title bar's button with it.
	[Fact]
	public void RoomMessageBetweenTheTeamScreenAndTheLobbyIsTaken()
	{
		using (LocalGameServer server = LocalGameServer.Start())
		using (LocalPhotonServer photon = LocalPhotonServer.Start())
		{
			_LogIn(server, photon);
			List<string> printed = new List<string>();
			foreach (string line in new[] { "view COOPPLAY_NORMALMENU", "tap MENU_131", "tap confirmButton" }) Program.Command(line, printed.Add);
			Assert.True(_Until(() => { Program.Run(1, printed.Add); return ViewController.currentView is CoopPlay_Lobby_View; }));
			MPWaitingRoom room = MPLobbyLogic.GetInstance().GetCurrentRoom();
			MPLobbyLogic other = _OtherLobby(2, "Bob");
			Assert.True(other.JoinRoomByCode(room.code));
			Assert.True(_Until(() => other.GetCurrentRoom() != null && room.PlayerCount() == 2));
			foreach (string line in new[] { "tap CachedCardIcon - 0", "tap <color=#ffffffff>Lv.1</color>" }) Program.Command(line, printed.Add);
			((Team_SetCoopTeam_View)ViewController.currentView).SetTeamConfirm();
			Assert.True(_Until(() => ViewController.currentView == null));

			// Bob confirms and submits his team meanwhile; his messages are handed out in the next frame.
			MPRoomPlayer bob = other.GetCurrentRoom().GetPlayerByUid(2);
			other.GetCurrentRoom().SetCoopPlayerIndex(bob.pid, 2);
			other.SendLobby_PlayerStatusChanged(MPGame.PlayerStatus.CoopTeamSubmitted);
			Thread.Sleep(500);
			TextWriter stderr = Console.Error;
			StringWriter logged = new StringWriter();
			Console.SetError(logged);
			try { EngineHost.Step(0.02f); }
			finally { Console.SetError(stderr); }
			Assert.DoesNotContain("Exception", logged.ToString());
			Assert.Null(ViewController.currentView);
			Assert.Equal(MPGame.PlayerStatus.CoopTeamSubmitted, room.GetPlayerByUid(2).playerStatusDetails);
			Assert.True(_Until(() => ViewController.currentView is CoopPlay_Lobby_View));
			other.Disconnect();
			MPLobbyLogic.GetInstance().Disconnect();
		}
	}

	// The shared round: this program is Ann's (player 1, the first turn); Bob's program is his lobby, which hears
	// nothing here (in his own process it would), and sends what his program sends as his round goes: his statuses, his
	// skill wait, his round's attacks (as SetCoopPlayerAtkValue writes them). Ann's round (her move: a line of three water
	// gems) charges her card only; it is played with both players' attacks once both have them; the
	// whole round ends when both rounds have, and the next starts at once (EndWholeRoundFunction) with Bob's turn; its move
	// time run out ends a round again, though Bob's round ended first.
	[Fact]
	public void CoopRoundIsPlayedWithEveryPlayersAttacks()
	{
		using (LocalGameServer server = LocalGameServer.Start())
		using (LocalPhotonServer photon = LocalPhotonServer.Start())
		{
			MPLobbyLogic lobby, other;
			MPWaitingRoom joined;
			Array.Clear(RandLib._additionalSeed, 0, RandLib._additionalSeed.Length);   // as a new program has them: the board below
			_CoopBattle(server, photon, out lobby, out other, out joined).enabled = false;
			CoopModeController coop = CoopModeController.instance;
			MPRoomPlayer ann = MPGameLogic.GetInstance().gameRoom.GetPlayerByUid(Game.runtimeData.user.uid);
			PlayerMonsterInstance bobs = Labyrinth.LevelPlayerMonster.Single(m => !coop.IsClientPlayerMonster(m._team));
			other.SendGame_CoopPlayerStatusChanged(MPGame.CoopPlayerStatus.Ready);
			other.SendGame_CoopPlayerRoundStartSkillWait();
			Assert.True(_Until(() => coop.phase == CoopModeController.Phase.MoveGemAndComboCount, 2000));
			Assert.Equal(1, coop.controlPlayerIndex);
			// Ann's move: the water gem of the last row's second cell carried right and up, three water gems in the fourth column
			EngineHost.RunFrames(60, 0.02f);   // the buttons are blocked a second as the phase begins
			Assert.True(_Until(() => DetectGUIButton.instance.enabled));
			RoundTests.Drag(25, 26, 27, 21, 15);
			Assert.True(_Until(() => coop.coopPlayerDamage.Any(d => d > 0), 1000));
			int annsAttack = coop.coopPlayerDamage[0];
			Assert.Equal(new[] { annsAttack, 0, 0, 0, 0, 0 }, coop.coopPlayerDamage);

			// Bob's round: 150 on his card's slot, one combo, no full charge, no gem counted.
			string packet = "0|0|0|0|0|150#" + string.Join("|", Enumerable.Repeat(false, Labyrinth.protectedData.fullCharge.Length)) + "#"
				+ string.Join("|", Enumerable.Repeat(false, Labyrinth.protectedData.isVirtualFullCharge.Length)) + "#1#" + RandLib._additionalSeed[8] + "#"
				+ string.Join("|", new int[14]) + "#" + string.Join("|", new int[14]) + "#" + RestoreGameplay.randomSeed;
			other.SendGame_CoopPlayerAtkValueUpdate(MPGame.Common.StringToBinary(packet));
			other.SendGame_CoopPlayerStatusChanged(MPGame.CoopPlayerStatus.AttackSynced);
			List<EnemyInstance> enemies = Labyrinth.BattleZoneEnemy.ToList();
			float bobsAim = 0f;
			Assert.True(_Until(() => { bobsAim = Math.Max(bobsAim, bobs.mData.mAimPower); return ann.coopPlayerStatus == MPGame.CoopPlayerStatus.EndWholeRound; }, 1000));
			Assert.Equal(new[] { annsAttack, 0, 0, 0, 0, 150 }, coop.coopPlayerDamage);
			Assert.Equal(150f, bobsAim);   // Bob's card attacked with his round's attack
			Assert.True(enemies.Sum(e => e.mData.mMaxHP - e.mData.mCurrentHP) > 0);
			EnemyInstance left = Labyrinth.BattleZoneEnemy.First();
			Assert.Equal(2, coop.controlPlayerIndex);   // the turn passed
			Assert.Equal(CoopModeController.Phase.RoundStart, coop.phase);
			Assert.True(Puzzle.duringPuzzleRound);   // the whole round waits for Bob's

			// Bob's round is over too: the whole round ends, the next starts for both (Ann Ready, isSkipEnd cleared).
			coop.isSkipEnd = true;
			other.SendGame_CoopPlayerStatusChanged(MPGame.CoopPlayerStatus.EndWholeRound);
			Assert.True(_Until(() => ann.coopPlayerStatus == MPGame.CoopPlayerStatus.Ready));
			Assert.False(coop.isSkipEnd);
			Assert.False(Puzzle.duringPuzzleRound);
			Assert.Equal("1", left.roundLeft_JText.text);

			// Bob's turn: Ann waits out his skill time, then her move time runs out (her last round's end is no move): her round.
			other.SendGame_CoopPlayerStatusChanged(MPGame.CoopPlayerStatus.Ready);
			other.SendGame_CoopPlayerRoundStartSkillWait();
			Assert.True(_Until(() => coop.phase == CoopModeController.Phase.SkillActive, 1000));
			other.SendGame_CoopPlayerStatusChanged(MPGame.CoopPlayerStatus.MoveGemStart);
			Assert.True(_Until(() => coop.phase == CoopModeController.Phase.MoveGemAndComboCount, 2000));
			// Bob's round is over before hers (his AttackSynced already his EndWholeRound as she looks): hers is still played,
			// the whole round ends.
			other.SendGame_CoopPlayerAtkValueUpdate(MPGame.Common.StringToBinary(packet));
			other.SendGame_CoopPlayerStatusChanged(MPGame.CoopPlayerStatus.AttackSynced);
			other.SendGame_CoopPlayerStatusChanged(MPGame.CoopPlayerStatus.EndWholeRound);
			Assert.True(_Until(() => Puzzle.duringPuzzleRound, 1000));
			Assert.True(_Until(() => ann.coopPlayerStatus == MPGame.CoopPlayerStatus.Ready && !Puzzle.duringPuzzleRound, 2000));

			MPGameLogic.GetInstance().ExitGamePlay(false);
			other.Disconnect();
			lobby.Disconnect();
		}
	}

	[Fact]
	public void JoinByACodeNoRoomHasFails()
	{
		using (LocalGameServer server = LocalGameServer.Start())
		using (LocalPhotonServer photon = LocalPhotonServer.Start())
		{
			_LogIn(server, photon);
			MPLobbyLogic lobby = MPLobbyLogic.GetInstance();
			bool failed = false;
			lobby.onJoinRoomWithCodeFailed += () => failed = true;
			lobby.JoinRoomByCode("123456");
			Assert.True(_Until(() => failed));
			Assert.Null(lobby.GetCurrentRoom());
			lobby.Disconnect();
		}
	}

	// The search (a random join, else a new public room) meets only rooms of the same setting hash.
	[Fact]
	public void SearchJoinsARoomOfTheSameSettingElseCreatesOne()
	{
		using (LocalGameServer server = LocalGameServer.Start())
		using (LocalPhotonServer photon = LocalPhotonServer.Start())
		{
			_LogIn(server, photon);
			MPLobbyLogic lobby = MPLobbyLogic.GetInstance();
			lobby.CreateOrJoinRandomRoom(MPGame.GameMode.Normal, 1, MPGame.TeamMode.SelfTeam, MPGame.StaminaOption.Normal, false, false);
			Assert.True(_Until(() => lobby.GetCurrentRoom() != null));
			MPWaitingRoom room = lobby.GetCurrentRoom();
			Assert.False(room.isPrivate);

			MPLobbyLogic same = _OtherLobby(2, "Bob"), other = _OtherLobby(3, "Cy");
			same.CreateOrJoinRandomRoom(MPGame.GameMode.Normal, 1, MPGame.TeamMode.SelfTeam, MPGame.StaminaOption.Normal, false, false);
			other.CreateOrJoinRandomRoom(MPGame.GameMode.Normal, 1, MPGame.TeamMode.SelfTeam, MPGame.StaminaOption.Casual, false, false);
			Assert.True(_Until(() => same.GetCurrentRoom() != null && other.GetCurrentRoom() != null && room.PlayerCount() == 2));
			Assert.Equal(room.roomPid, same.GetCurrentRoom().roomPid);
			Assert.NotEqual(room.roomPid, other.GetCurrentRoom().roomPid);
			Assert.True(other.GetCurrentRoom().IsMaster());
			same.Disconnect();
			other.Disconnect();
			lobby.Disconnect();
		}
	}
}
