/// <summary>
/// Contracts for callbacks and managed subsystems: a network event handler, a waiting-room listener
/// told of room, player, chat, team and launch changes, a manager lifecycle of init, per-frame
/// update with elapsed time and disk save and load, and a scroll query.
/// </summary>
public interface IMPNetworkEventListener
{
	/// <summary>
	/// The payload arrives as object, so the handler must cast it according to eventCode.
	/// </summary>
	bool OnEventHandler(byte eventCode, object content, int senderId);
}

public interface IMPWaitingRoomListener
{
	void OnJoinedWaitingRoom(MPWaitingRoom room);
	void OnPlayerJoined(MPWaitingRoom room, MPRoomPlayer player);
	void OnPlayerQuited(MPWaitingRoom room, MPRoomPlayer player);
	void OnPlayerReconnected(MPWaitingRoom room, MPRoomPlayer player);
	void OnPlayerBecomeInactive(MPWaitingRoom room, MPRoomPlayer player);
	void OnLocalPlayerDisconnected(MPWaitingRoom room);
	void OnPlayerKicked(MPWaitingRoom room, MPRoomPlayer player, string message);
	void OnPlayerTeamUpdated(MPWaitingRoom room, MPRoomPlayer player);
	void OnPlayerListUpdated(MPWaitingRoom room);
	/// <summary>
	/// message defaults to an empty string, so callers may leave it out.
	/// </summary>
	void OnPlayerPropertyUpdated(MPWaitingRoom room, MPRoomPlayer player, int changedProperties, string message = "");
	void OnChatMessageReceived(int fromUid, string fromName, string message);
	void OnPlayerIsReadyReceived(int fromUid, string fromName, bool isReady);
	void OnAllPlayersStatusReceived(MPWaitingRoom room);
	void OnRoomSettingUpdated(MPWaitingRoom room, int changedProperties);
	void OnPlayerStatusUpdated(MPWaitingRoom room, MPRoomPlayer player);
	void OnMasterSwitched(MPWaitingRoom room, MPRoomPlayer master);
	void OnStartGameplayReceived(MPWaitingRoom room);
	void OnLaunchGame(MPWaitingRoom room);
	void OnLaunchGameFailed(MPGame.FailReason error, object errorMessage);
	void OnCoopTeamUpdate(MPWaitingRoom room, MPRoomPlayer player);
}

public interface IManager
{
	void Init();
	void MUpdate(float deltaTime);
	void SaveAllToDisk();
	void LoadAllFromDisk();
	MainController.Flag GetFlag();
	System.Type ClassType();
}

public interface IScrollMessageList
{
	bool IsScrolling();
}
