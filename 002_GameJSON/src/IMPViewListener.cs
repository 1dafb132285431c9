/// <summary>
/// The lobby events a multiplayer screen reacts to, as MultiPlay_Lobby_Listener passes them on
/// (the waiting-room events without the property and co-op team ones, which it handles itself).
/// </summary>
public interface IMPViewListener
{
	void OnPlayerListUpdated(MPWaitingRoom room);
	void OnChatMessageReceived(int fromUid, string fromName, string message);
	void OnPlayerIsReadyReceived(int fromUid, string fromName, bool isReady);
	void OnJoinedWaitingRoom(MPWaitingRoom room);
	void OnPlayerJoined(MPWaitingRoom room, MPRoomPlayer player);
	void OnPlayerQuited(MPWaitingRoom room, MPRoomPlayer player);
	void OnMasterSwitched(MPWaitingRoom room, MPRoomPlayer master);
	void OnPlayerReconnected(MPWaitingRoom room, MPRoomPlayer player);
	void OnPlayerBecomeInactive(MPWaitingRoom room, MPRoomPlayer player);
	void OnLocalPlayerDisconnected(MPWaitingRoom room);
	void OnPlayerKicked(MPWaitingRoom room, MPRoomPlayer player, string message);
	void OnPlayerTeamUpdated(MPWaitingRoom room, MPRoomPlayer player);
	void OnPlayerStatusUpdated(MPWaitingRoom room, MPRoomPlayer player);
	void OnRoomSettingUpdated(MPWaitingRoom room, int changedProperties);
	void OnAllPlayersStatusReceived(MPWaitingRoom room);
	void OnStartGameplayReceived(MPWaitingRoom room);
	void OnLaunchGame(MPWaitingRoom room);
	void OnLaunchGameFailed(MPGame.FailReason reason, object errorMessage);
}
