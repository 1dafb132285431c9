using System.Collections.Generic;

/// <summary>
/// The multiplayer lobby: the waiting room of a room that is not co-op (normal, ranking, arena), four players each
/// with a team of their own, opened by MPLobbyLogic.EnterWaitingRoomView. Its class is in no file: written from its
/// callers, showing the room's other players and its chat as the co-op lobby does.
/// </summary>
public class MultiPlay_Lobby_View : View, IMPViewListener
{
	public SimpleChatRoom chatRoom;

	public UnityEngine.Transform miniPlayerInfoRoot_T;

	public List<MiniPlayerInfoPanel> miniPlayerInfoPanels = new List<MiniPlayerInfoPanel>(3);

	public override void Setup(View.ViewData data = null)
	{
		this.viewType = View.ViewType.MULTIPLAY;
		this.noFooter = true;
		base.Setup(data);
		MPWaitingRoom room = MPLobbyLogic.GetInstance().GetCurrentRoom();
		if (room == null)
		{
			return;
		}
		// The team and helper screens come back with the teams and the helper chosen there.
		if (data != null && data.paramObject<List<Team>>("KEY_TEMPORARY_TEAMS") != null)
		{
			MultiPlay_Lobby_View_Data.GetInstance().teams = MultiPlay_Lobby_View_Data.CloneTeams(data.paramObject<List<Team>>("KEY_TEMPORARY_TEAMS"));
		}
		if (data != null && data.paramObject<Helper>(CoopPlay_Lobby_View.KEY_SELECTED_HELPER) != null)
		{
			MultiPlay_Lobby_View_Data.GetInstance().myHelper = data.paramObject<Helper>(CoopPlay_Lobby_View.KEY_SELECTED_HELPER);
		}
		this.chatRoom.Setup(MultiPlay_Lobby_View_Data.GetInstance().GetSelf());
		foreach (MessageData_Simple current in MultiPlay_Lobby_View_Data.GetInstance().cachedMessages)
		{
			this.chatRoom.AddMessageFromCache(current);
		}
		this.ReloadPlayers(room);
		MultiPlay_Lobby_View_Data.GetInstance().RegisterViewListener(this);
	}

	/// <summary>
	/// The other players of the room, one small panel each (three in a room of four).
	/// </summary>
	private void ReloadPlayers(MPWaitingRoom room)
	{
		List<MPRoomPlayer> players = new List<MPRoomPlayer>();
		foreach (MPRoomPlayer player in room.GetPlayerList())
		{
			if (!player.isLocal)
			{
				players.Add(player);
			}
		}
		for (int i = 0; i < room.maxPlayers - 1; i++)
		{
			if (this.miniPlayerInfoPanels.Count <= i)
			{
				MiniPlayerInfoPanel panel = ResourcesManager.PrefabLoader.Load<MiniPlayerInfoPanel>(ResourcesManager.PrefabLoader.ID.MiniPlayerInfoPanel, this.miniPlayerInfoRoot_T);
				panel.transform.localPosition = new UnityEngine.Vector3((float)i * 175f, 0f, 0f);
				this.miniPlayerInfoPanels.Add(panel);
			}
			this.miniPlayerInfoPanels[i].gameObject.SetActive(i < players.Count);
			if (i < players.Count)
			{
				this.miniPlayerInfoPanels[i].Setup(players[i]);
			}
		}
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		MultiPlay_Lobby_View_Data.GetInstance().LeaveMultiPlayUI();
		ViewController.SwitchView(ViewIndex.MULTIPLAY_NORMALMENU);
		base.BackPressed();
	}

	public override bool ShouldExitScene()
	{
		MultiPlay_Lobby_View_Data.GetInstance().UnregisterViewListener(this);
		return base.ShouldExitScene();
	}

	public void OnPlayerListUpdated(MPWaitingRoom room)
	{
		this.ReloadPlayers(room);
	}

	/// <summary>
	/// The lobby listener has put the message in the cache; the chat shows the newest.
	/// </summary>
	public void OnChatMessageReceived(int fromUid, string fromName, string message)
	{
		this.chatRoom.AddMessage();
	}

	public void OnPlayerIsReadyReceived(int fromUid, string fromName, bool isReady) {}
	public void OnJoinedWaitingRoom(MPWaitingRoom room) {}

	public void OnPlayerJoined(MPWaitingRoom room, MPRoomPlayer player)
	{
		this.chatRoom.AddMessage();
		this.ReloadPlayers(room);
	}

	public void OnPlayerQuited(MPWaitingRoom room, MPRoomPlayer player)
	{
		this.chatRoom.AddMessage();
		this.ReloadPlayers(room);
	}

	public void OnMasterSwitched(MPWaitingRoom room, MPRoomPlayer master)
	{
		this.ReloadPlayers(room);
	}

	public void OnPlayerReconnected(MPWaitingRoom room, MPRoomPlayer player) {}
	public void OnPlayerBecomeInactive(MPWaitingRoom room, MPRoomPlayer player) {}
	public void OnLocalPlayerDisconnected(MPWaitingRoom room) {}
	public void OnPlayerKicked(MPWaitingRoom room, MPRoomPlayer player, string message) {}
	public void OnPlayerTeamUpdated(MPWaitingRoom room, MPRoomPlayer player) {}

	public void OnPlayerStatusUpdated(MPWaitingRoom room, MPRoomPlayer player)
	{
		this.ReloadPlayers(room);
	}

	public void OnRoomSettingUpdated(MPWaitingRoom room, int changedProperties) {}
	public void OnAllPlayersStatusReceived(MPWaitingRoom room) {}
	public void OnStartGameplayReceived(MPWaitingRoom room) {}
	public void OnLaunchGame(MPWaitingRoom room) {}
	public void OnLaunchGameFailed(MPGame.FailReason reason, object errorMessage) {}

	/// <summary>
	/// The teams are printed as the co-op lobby prints them.
	/// </summary>
	public static void PrintTeam(List<Team> teams)
	{
		CoopPlay_Lobby_View.PrintTeam(teams);
	}
}
