/*
 * Relays waiting-room events from the lobby logic to at most one view observer, and adds
 * chat-cache entries and popup dialogs as each event arrives. Setup registers this object with
 * MPLobbyLogic and Cleanup unregisters it; the _isInited flag keeps either call from repeating.
 * The coop team and helper are not held here; they are read and written through the shared
 * MultiPlay_Lobby_View_Data singleton, so changes made here are seen by every other user of that
 * data. Most handlers write the chat cache or show a dialog first and then forward the same
 * arguments to the observer.
 */
using System;
using System.Linq;

public class MultiPlay_Lobby_Listener : IMPWaitingRoomListener
{
    /// <summary>
    /// The single view that receives forwarded events. It may be null, so every handler checks it
    /// before forwarding.
    /// </summary>
    IMPViewListener _observer;

    /// <summary>
    /// True between Setup and Cleanup, so that repeated calls neither register nor unregister this
    /// object twice.
    /// </summary>
    bool _isInited = false;
    /// <summary>
    /// Reads and writes go to the lobby data singleton, so clearing a card slot here changes the
    /// team that the view shows.
    /// </summary>
    Team _currentTeam
    {
        get
        {
            return MultiPlay_Lobby_View_Data.GetInstance().coopTeam;
        }
        set
        {
            MultiPlay_Lobby_View_Data.GetInstance().coopTeam = value;
        }
    }
    /// <summary>
    /// Backed by the singleton like _currentTeam. Setting it to null drops the helper that
    /// RemoveCoopTeam sends with the team.
    /// </summary>
    Helper _helper
    {
        get
        {
            return MultiPlay_Lobby_View_Data.GetInstance().coopHelper;
        }
        set
        {
            MultiPlay_Lobby_View_Data.GetInstance().coopHelper = value;
        }
    }

    /// <summary>
    /// Setup this instance.
    /// </summary>
    public void Setup()
    {
        if (_isInited == false)
        {
            MPLobbyLogic.GetInstance().AddEventListener(this);
        }
        _isInited = true;
    }

    /// <summary>
    /// Adds the listener.
    /// </summary>
    /// <param name="in_view">In view.</param>
    public void AddListener(IMPViewListener in_view)
    {
        // This replaces any earlier observer rather than adding a second one.
        _observer = in_view;
    }

    /// <summary>
    /// Removes the listener.
    /// </summary>
    /// <param name="in_view">In view.</param>
    public void RemoveListener(IMPViewListener in_view)
    {
        // This clears the observer only when the caller passes the view that is currently
        // attached, so an old view that removes itself late cannot detach a newer one.
        if (in_view.Equals(_observer))
        {
            _observer = null;
        }
    }

    /// <summary>
    /// Cleanup this instance.
    /// </summary>
    public void Cleanup()
    {
        if (_isInited == true)
        {
            MPLobbyLogic.GetInstance().RemoveEventListener(this);
        }
        _isInited = false;
    }

    /// <summary>
    /// This is static so it can be shown without a listener instance, as OnLocalPlayerDisconnected
    /// does.
    /// </summary>
    public static void ShowDisconnectDialog()
    {
        var builder = new DialogBuilder();
        builder.SetTitle(Locale.t("LABEL_590"));
        builder.AddButton(Locale.t("LABEL_OK"), () =>
        {
            // The coop lobby, the two coop team-selection views and the coop room search return to
            // the coop menu. Every other view returns to the multiplay menu. Both paths leave the
            // multiplay UI before switching views.
            if (ViewController.currentViewIndex == ViewIndex.COOPPLAY_LOBBY
                || ViewController.currentViewIndex == ViewIndex.COOPPLAY_TEAM_SELECTION_MULTI
                || ViewController.currentViewIndex == ViewIndex.COOPPLAY_TEAM_SELECTION_SINGLE
                || ViewController.currentViewIndex == ViewIndex.COOPPLAY_SEARCHROOM)
            {
                MultiPlay_Lobby_View_Data.GetInstance().LeaveMultiPlayUI();
                ViewController.SwitchView(ViewIndex.COOPPLAY_NORMALMENU);
            }
            else
            {
                MultiPlay_Lobby_View_Data.GetInstance().LeaveMultiPlayUI();
                ViewController.SwitchView(ViewIndex.MULTIPLAY_NORMALMENU);
            }
            MenuLayer.EnableMenuBackground();
        });
        builder.Show();
    }

    /// <summary>
    /// This falls back to Normal when there is no current room, so callers such as OnMasterSwitched
    /// can compare the result without a null check.
    /// </summary>
    public MPGame.GameMode CurrentGameMode()
    {
        MPGame.GameMode gameMode = MPGame.GameMode.Normal;
        if (MPLobbyLogic.GetInstance().GetCurrentRoom() != null)
        {
            gameMode = MPLobbyLogic.GetInstance().GetCurrentRoom().gameMode;
        }
        return gameMode;
    }

    /// <summary>
    /// Clears the team slots that belonged to a player who left, then sends the updated team back
    /// to the room. Each slot index maps to the owning player's coopPlayerIndex through sortPlayer.
    /// </summary>
    public void RemoveCoopTeam(MPWaitingRoom room, MPRoomPlayer player)
    {
        // This default matches the two-player layout, so any maxPlayers value other than 2 or 3
        // uses the two-player split.
        int[] sortPlayer = { 1, 1, 1, 2, 2, 2 };
        switch (room.maxPlayers)
        {
            case 2:
                sortPlayer = new int[] { 1, 1, 1, 2, 2, 2 };
                break;
            case 3:
                // Three players own two slots each. For example, with maxPlayers 3 and a quitter
                // whose index is 2, slots 2 and 3 are set to null.
                sortPlayer = new int[] { 1, 1, 2, 2, 3, 3 };
                break;
        }
        // The loop runs over the room's card count but clears entries in the shared _currentTeam.
        for (int i = 0; i < room.coopTeam.cards.Count; i++)
        {
            if (player.coopPlayerIndex == sortPlayer[i])
            {
                _currentTeam.cards[i] = null;
            }
        }
        // The helper follows the owner of the last slot. With two players, index 2 owns slot 5, so
        // the helper is dropped. With three players, only index 3 drops it.
        if (player.coopPlayerIndex == sortPlayer[5])
        {
            _helper = null;
        }
        // The helper bytes are sent only while a helper remains. Otherwise null is passed in their
        // place.
        if (_helper != null)
        {
            room.SetRoomSelfCoopTeam(_currentTeam.ToByteArray(), _helper.ToByteArray(), true);
        }
        else
        {
            room.SetRoomSelfCoopTeam(_currentTeam.ToByteArray(), null, true);
        }
    }


    /// <summary>
    /// Raises the player list updated event.
    /// </summary>
    /// <param name="room">Room.</param>
    public void OnPlayerListUpdated(MPWaitingRoom room)
    {

        if (_observer != null)
        {
            _observer.OnPlayerListUpdated(room);
        }
    }

    /// <summary>
    /// React when the chat message inside room was received.
    /// </summary>
    /// <param name="fromUid">From user id.</param>
    /// <param name="fromName">From user name.</param>
    /// <param name="message">User's message.</param>
    public void OnChatMessageReceived(int fromUid, string fromName, string message)
    {
        // Every received message is cached with the P1 sender type, before the observer hears of
        // it.
        MultiPlay_Lobby_View_Data.AddMessageCache(fromName, message, MultiPlayChatSenderType.P1);
        if (_observer != null)
        {
            _observer.OnChatMessageReceived(fromUid, fromName, message);
        }
    }

    /// <summary>
    /// Raises the player is ready to received event.
    /// </summary>
    /// <param name="fromUid">From user id.</param>
    /// <param name="fromName">From user name.</param>
    /// <param name="isReady">If set to <c>true</c> is ready.</param>
    public void OnPlayerIsReadyReceived(int fromUid, string fromName, bool isReady)
    {
        if (_observer != null)
        {
            _observer.OnPlayerIsReadyReceived(fromUid, fromName, isReady);
        }
    }

    /// <summary>
    /// Raises the joined waiting room event.
    /// </summary>
    /// <param name="room">Room.</param>
    public void OnJoinedWaitingRoom(MPWaitingRoom room)
    {
        if (_observer != null)
        {
            _observer.OnJoinedWaitingRoom(room);
        }
    }

    /// <summary>
    /// Raises the player joined event.
    /// </summary>
    /// <param name="room">Room.</param>
    /// <param name="player">Player.</param>
    public void OnPlayerJoined(MPWaitingRoom room, MPRoomPlayer player)
    {
        // The join notice goes into the chat cache as a system message, with the player's name
        // filled into the "@name" placeholder.
        MultiPlay_Lobby_View_Data.AddMessageCache(player.name, Locale.t("LABEL_571", new string[] { "@name", player.name }), MultiPlayChatSenderType.System);
        if (_observer != null)
        {
            _observer.OnPlayerJoined(room, player);
        }
    }

    /// <summary>
    /// Raises the player quited event.
    /// </summary>
    /// <param name="room">Room.</param>
    /// <param name="player">Player.</param>
    public void OnPlayerQuited(MPWaitingRoom room, MPRoomPlayer player)
    {
        MultiPlay_Lobby_View_Data.AddMessageCache(player.name, Locale.t("LABEL_567", new string[] { "@name", player.name, }), MultiPlayChatSenderType.System);
        if (_observer != null)
        {
            _observer.OnPlayerQuited(room, player);
        }
        // Only the room master rebuilds the coop team after a player quits, so one client sends
        // the updated team to the room.
        if (room.teamMode == MPGame.TeamMode.CoopSplit && room.IsMaster() == true)
        {
            RemoveCoopTeam(room, player);
        }
    }

    /// <summary>
    /// Raises the master switched event.
    /// </summary>
    /// <param name="room">Room.</param>
    /// <param name="master">Master.</param>
    public void OnMasterSwitched(MPWaitingRoom room, MPRoomPlayer master)
    {
        // In ranking mode the method returns before the chat notice, the dialogs and the observer,
        // so the view never hears of the switch.
        if (this.CurrentGameMode() == MPGame.GameMode.Ranking)
        {
            return;
        }
        MultiPlay_Lobby_View_Data.AddMessageCache(master.name, Locale.t("LABEL_604", new string[] { "@name", master.name }), MultiPlayChatSenderType.System);

        if (room.masterPlayer != null)
        {
            // Outside coop split, only the client that has just become master is told, and only if
            // no popup is already showing.
            if (room.teamMode != MPGame.TeamMode.CoopSplit)
            {
                if (room.IsMaster() && !PopUpDialog.isShowing())
                {
                    var builder = new DialogBuilder();
                    builder.SetTitle(Locale.t("LABEL_589"));
                    builder.AddButton(Locale.t("LABEL_OK"));
                    builder.Show();
                }
            }
            else
            {
                // In coop split every client gets the dialog. Pressing OK leaves the waiting room
                // and opens the coop room settings in create-room mode.
                if (!PopUpDialog.isShowing())
                {
                    var builder = new DialogBuilder();
                    builder.SetTitle(Locale.t("LABEL_1057"));
                    builder.AddButton(Locale.t("LABEL_OK"), () =>
                    {
                        MultiPlay_Lobby_View_Data.GetInstance().LeaveMultiPlayUI();
                        MPLobbyLogic.GetInstance().ExitWaitingRoomView();
                        MPLobbyLogic.GetInstance().EnterCoopPlayRoomSettingView(MPLobbyLogic.SettingView.CreateRoom);
                    });
                    builder.Show();
                }
            }
        }
        if (_observer != null)
        {
            _observer.OnMasterSwitched(room, master);
        }
    }

    /// <summary>
    /// Nothing is done for this event.
    /// </summary>
    public void OnCoopTeamUpdate(MPWaitingRoom room, MPRoomPlayer master)
    {

    }

    /// <summary>
    /// Raises the local player disconnected event.
    /// </summary>
    /// <param name="room">Room.</param>
    public void OnLocalPlayerDisconnected(MPWaitingRoom room)
    {
        // The disconnect dialog is shown before the observer is told, so the user is always routed
        // out of the lobby even when no view is attached.
        MultiPlay_Lobby_Listener.ShowDisconnectDialog();
        if (_observer != null)
        {
            _observer.OnLocalPlayerDisconnected(room);
        }
    }

    /// <summary>
    /// When another player in room has reconnected.
    /// </summary>
    /// <param name="room">Room.</param>
    /// <param name="player">Player.</param>
    public void OnPlayerReconnected(MPWaitingRoom room, MPRoomPlayer player)
    {
        UnityEngine.Debug.Log("multiplay lobby listener receive on player reconnected");
        if (_observer != null)
        {
            _observer.OnPlayerReconnected(room, player);
        }
    }

    /// <summary>
    /// When another player in room has become inactive from connected state. Could due to quit game suddenly
    /// from mobile device OS.
    /// </summary>
    /// <param name="room">Room.</param>
    /// <param name="player">Player.</param>
    public void OnPlayerBecomeInactive(MPWaitingRoom room, MPRoomPlayer player)
    {
        UnityEngine.Debug.Log("multiplay lobby listener receive on player become inactive");
        if (_observer != null)
        {
            _observer.OnPlayerBecomeInactive(room, player);
        }
    }

    /// <summary>
    /// Raises the player kicked event.
    /// </summary>
    /// <param name="room">Room.</param>
    /// <param name="player">Player.</param>
    /// <param name="message">Message.</param>
    public void OnPlayerKicked(MPWaitingRoom room, MPRoomPlayer player, string message)
    {
        // The server's message is added only when it is non-empty. Otherwise the dialog shows just
        // its title.
        var builder = new DialogBuilder();
        builder.SetTitle(Locale.t("LABEL_577"));
        if (!string.IsNullOrEmpty(message))
        {
            builder.SetMessage(message);
        }
        // Pressing OK leaves the multiplay UI and returns to the game-mode list, whatever view is
        // current.
        builder.AddButton(Locale.t("LABEL_OK"), () =>
        {
            MultiPlay_Lobby_View_Data.GetInstance().LeaveMultiPlayUI();
            ViewController.SwitchView(ViewIndex.MULTIPLAY_GAMEMODELIST);
        });
        builder.Show();

        if (_observer != null)
        {
            _observer.OnPlayerKicked(room, player, message);
        }
    }

    /// <summary>
    /// Raises the player team updated event.
    /// </summary>
    /// <param name="room">Room.</param>
    /// <param name="player">Player.</param>
    public void OnPlayerTeamUpdated(MPWaitingRoom room, MPRoomPlayer player)
    {
        if (_observer != null)
        {
            _observer.OnPlayerTeamUpdated(room, player);
        }
    }

    /// <summary>
    /// Raises the player status updated event.
    /// </summary>
    /// <param name="room">Room.</param>
    /// <param name="player">Player.</param>
    public void OnPlayerStatusUpdated(MPWaitingRoom room, MPRoomPlayer player)
    {
        if (_observer != null)
        {
            _observer.OnPlayerStatusUpdated(room, player);
        }
    }


    /// <summary>
    /// Raises the room setting updated event.
    /// </summary>
    /// <param name="room">Room.</param>
    /// <param name="changedProperties">Changed properties.</param>
    public void OnRoomSettingUpdated(MPWaitingRoom room, int changedProperties)
    {
        // changedProperties is a bit set. A change to game mode, floor or stamina option drops
        // both helper choices, since a helper picked under the old settings is not kept.
        if ((changedProperties & (int)MPWaitingRoom.RoomPropertyChange.GameMode) > 0
            || (changedProperties & (int)MPWaitingRoom.RoomPropertyChange.FloorId) > 0
            || (changedProperties & (int)MPWaitingRoom.RoomPropertyChange.StaminaOption) > 0)
        {
            MultiPlay_Lobby_View_Data.GetInstance().helper = null;
            MultiPlay_Lobby_View_Data.GetInstance().myHelper = null;
        }

        if ((changedProperties & (int)MPWaitingRoom.RoomPropertyChange.StaminaOption) > 0)
        {
            // The type name is the casual label when the stamina option is Casual, and the other
            // label for any other option.
            MultiPlay_Lobby_View_Data.AddMessageCache(string.Empty, Locale.t("LABEL_631", new string[] { "@typename", room.staminaOption == MPGame.StaminaOption.Casual ? Locale.t("LABEL_550") : Locale.t("LABEL_557") }), MultiPlayChatSenderType.System);
        }
        // Only the four listed team modes produce a chat notice. Any other mode is ignored.
        if ((changedProperties & (int)MPWaitingRoom.RoomPropertyChange.TeamMode) > 0)
        {
            if (room.teamMode == MPGame.TeamMode.HostTeam)
            {
                MultiPlay_Lobby_View_Data.AddMessageCache(string.Empty, Locale.t("LABEL_630", new string[] { "@typename", Locale.t("LABEL_547") }), MultiPlayChatSenderType.System);
            }
            else if (room.teamMode == MPGame.TeamMode.FreeToJoin)
            {
                MultiPlay_Lobby_View_Data.AddMessageCache(string.Empty, Locale.t("LABEL_630", new string[] { "@typename", Locale.t("LABEL_546") }), MultiPlayChatSenderType.System);
            }
            else if (room.teamMode == MPGame.TeamMode.SuggestTeam)
            {
                MultiPlay_Lobby_View_Data.AddMessageCache(string.Empty, Locale.t("LABEL_630", new string[] { "@typename", Locale.t("LABEL_548")}), MultiPlayChatSenderType.System);
            }
            else if (room.teamMode == MPGame.TeamMode.CoopSplit)
            {
                MultiPlay_Lobby_View_Data.AddMessageCache(string.Empty, Locale.t("LABEL_630", new string[] { "@typename", Locale.t("LABEL_1042") }), MultiPlayChatSenderType.System);
            }
        }
        if ((changedProperties & (int)MPWaitingRoom.RoomPropertyChange.FloorId) > 0)
        {
            // The floor name comes from Game.database.floors, indexed by the room's new floorId.
            MultiPlay_Lobby_View_Data.AddMessageCache(string.Empty, Locale.t("LABEL_632", new string[] { "@floorname", Game.database.floors[room.floorId].name }), MultiPlayChatSenderType.System);
        }
        // Non-master clients get a dialog whenever the update does not include a player-count
        // change, so a setting change by the host is announced. For example, GameMode together
        // with PlayerCount shows no dialog, but GameMode alone does. Coop split rooms never get
        // this dialog.
        if ((changedProperties & (int)MPWaitingRoom.RoomPropertyChange.PlayerCount) <= 0 && room.IsMaster() == false && !PopUpDialog.isShowing())
        {
            if (room.teamMode != MPGame.TeamMode.CoopSplit)
            {
                var builder = new DialogBuilder();
                builder.SetTitle(Locale.t("LABEL_569"));
                builder.AddButton(Locale.t("LABEL_OK"));
                builder.Show();
            }
        }
        if (_observer != null)
        {
            _observer.OnRoomSettingUpdated(room, changedProperties);
        }
    }

    /// <summary>
    /// Raises the all players status received event.
    /// </summary>
    /// <param name="room">Room.</param>
    public void OnAllPlayersStatusReceived(MPWaitingRoom room)
    {
        if (_observer != null)
        {
            _observer.OnAllPlayersStatusReceived(room);
        }
    }

    /// <summary>
    /// Raises the start gameplay received event.
    /// </summary>
    /// <param name="room">Room.</param>
    public void OnStartGameplayReceived(MPWaitingRoom room)
    {
        // The observer is told first, then Cleanup unregisters this object, so no later lobby
        // events reach this listener until Setup is called again.
        if (_observer != null)
        {
            _observer.OnStartGameplayReceived(room);
        }
        this.Cleanup();
    }

    /// <summary>
    /// Raises the launch game event.
    /// </summary>
    /// <param name="room">Room.</param>
    public void OnLaunchGame(MPWaitingRoom room)
    {
        if (_observer != null)
        {
            _observer.OnLaunchGame(room);
        }
    }

    /// <summary>
    /// Raises the launch game failed event.
    /// </summary>
    /// <param name="reason">Reason.</param>
    /// <param name="message">Message.</param>
    public void OnLaunchGameFailed(MPGame.FailReason reason, object message)
    {
        if (reason == MPGame.FailReason.AnotherPlayerNotReady)
        {
            var builder = new DialogBuilder();
            builder.SetTitle(Locale.t("LABEL_591"));
            builder.AddButton(Locale.t("LABEL_OK"));
            builder.Show();
        }
        else
        {
            if (reason == MPGame.FailReason.SomeoneIsInvalid)
            {
                var builder = new DialogBuilder();
                // The message text itself becomes the dialog title, with no localized title.
                builder.SetTitle((string)message);
                builder.AddButton(Locale.t("LABEL_OK"));
                builder.Show();
            }
            else
            {
                if (reason == MPGame.FailReason.LocalPlayerIsInvalid)
                {
                    var builder = new DialogBuilder();
                    builder.SetTitle(Locale.t("LABEL_577"));
                    builder.SetMessage((string)message);
                    // After a local validation failure, pressing OK leaves multiplay entirely and
                    // goes to the game-mode list.
                    builder.AddButton(Locale.t("LABEL_OK"), () =>
                    {
                        MultiPlay_Lobby_View_Data.GetInstance().LeaveMultiPlayUI();
                        ViewController.SwitchView(ViewIndex.MULTIPLAY_GAMEMODELIST);
                    });
                    builder.Show();
                    // This and the RoomMasterDisconnected branch return early, so the observer is
                    // not told about these two reasons.
                    return;
                }
                else
                {
                    if (reason == MPGame.FailReason.RoomMasterDisconnected)
                    {
                        var builder = new DialogBuilder();
                        // Ranking rooms get their own title. A missing room counts as non-ranking.
                        if (MPLobbyLogic.GetInstance().GetCurrentRoom() != null && MPLobbyLogic.GetInstance().GetCurrentRoom().gameMode == MPGame.GameMode.Ranking)
                        {
                            builder.SetTitle(Locale.t("DIALOG_371"));
                        }
                        else
                        {
                            builder.SetTitle(Locale.t("DIALOG_365"));
                        }
                        builder.AddButton(Locale.t("LABEL_OK"), () =>
                        {
                            MultiPlay_Lobby_View_Data.GetInstance().LeaveMultiPlayUI();
                            // The return target follows the same rule as ShowDisconnectDialog,
                            // except that non-coop views go to the game-mode list.
                            if (ViewController.currentViewIndex == ViewIndex.COOPPLAY_LOBBY
                                || ViewController.currentViewIndex == ViewIndex.COOPPLAY_TEAM_SELECTION_MULTI
                                || ViewController.currentViewIndex == ViewIndex.COOPPLAY_TEAM_SELECTION_SINGLE
                                || ViewController.currentViewIndex == ViewIndex.COOPPLAY_SEARCHROOM)
                            {
                                ViewController.SwitchView(ViewIndex.COOPPLAY_NORMALMENU);
                            }
                            else
                            {
                                ViewController.SwitchView(ViewIndex.MULTIPLAY_GAMEMODELIST);
                            }
                        });
                        builder.Show();
                        return;
                    }
                    else
                    {
                        if (reason == MPGame.FailReason.NotEnoughPlayersToStartGame)
                        {
                            var builder = new DialogBuilder();
                            builder.SetTitle((string)message);
                            builder.AddButton(Locale.t("LABEL_OK"));
                            builder.Show();
                        }
                        else
                        {
                            // For any other reason, the dialog has a title only when the message
                            // is a non-empty string.
                            var builder = new DialogBuilder();
                            if (!string.IsNullOrEmpty((string)message))
                            {
                                builder.SetTitle((string)message);
                            }
                            builder.AddButton(Locale.t("LABEL_OK"));
                            builder.Show();
                        }
                    }
                }
            }
        }
        if (_observer != null)
        {
            _observer.OnLaunchGameFailed(reason, message);
        }
    }

    /// <summary>
    /// Turns player property changes into system chat notices. Coop split rooms report status
    /// changes for every player, including the master, while other modes report non-master ready
    /// changes and handicap changes.
    /// </summary>
    public void OnPlayerPropertyUpdated(MPWaitingRoom room, MPRoomPlayer player, int changedProperties, string message = "")
    {
        if (room.teamMode == MPGame.TeamMode.CoopSplit)
        {
            if ((changedProperties & (int)MPRoomPlayer.PropertyType.PlayerStatus) > 0)
            {
                // The message carries the player's previous status as a number. When the text is
                // empty or not a number, TryParse writes 0 here. Started is used only when the
                // text is exactly "-1".
                int playerStatus = -1;
                int.TryParse(message, out playerStatus);
                MPGame.PlayerStatus oldPlayerStatus = MPGame.PlayerStatus.Started;
                if (playerStatus != -1)
                {
                    // The number is narrowed through byte before the enum cast, so for example 258
                    // becomes 2.
                    oldPlayerStatus = (MPGame.PlayerStatus)(byte)playerStatus;
                }
                switch (player.playerStatusDetails)
                {
                    case MPGame.PlayerStatus.NotReady:
                        MultiPlay_Lobby_View_Data.AddMessageCache(player.name, Locale.t("LABEL_1071", new string[] { "@name", player.name }), MultiPlayChatSenderType.System);
                        break;
                    // Submitting a team after being ready gets its own notice. Coming from
                    // NotReady, or from any other earlier status, uses the plain submitted notice.
                    case MPGame.PlayerStatus.CoopTeamSubmitted:
                        switch (oldPlayerStatus)
                        {
                            case MPGame.PlayerStatus.NotReady:
                            default:
                                MultiPlay_Lobby_View_Data.AddMessageCache(player.name, Locale.t("LABEL_1072", new string[] { "@name", player.name }), MultiPlayChatSenderType.System);
                                break;
                            case MPGame.PlayerStatus.IsReady:
                                MultiPlay_Lobby_View_Data.AddMessageCache(player.name, Locale.t("LABEL_1077", new string[] { "@name", player.name }), MultiPlayChatSenderType.System);
                                break;
                        }
                        break;
                    case MPGame.PlayerStatus.IsReady:
                        MultiPlay_Lobby_View_Data.AddMessageCache(player.name, Locale.t("LABEL_566", new string[] { "@name", player.name }), MultiPlayChatSenderType.System);
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            if ((changedProperties & (int)MPRoomPlayer.PropertyType.PlayerStatus) > 0 && !player.isMasterClient)
            {
                if (player.playerStatusDetails == MPGame.PlayerStatus.NotReady)
                {
                    MultiPlay_Lobby_View_Data.AddMessageCache(player.name, Locale.t("LABEL_568", new string[] { "@name", player.name }), MultiPlayChatSenderType.System);
                }
                else if (player.playerStatusDetails == MPGame.PlayerStatus.IsReady)
                {
                    MultiPlay_Lobby_View_Data.AddMessageCache(player.name, Locale.t("LABEL_566", new string[] { "@name", player.name }), MultiPlayChatSenderType.System);
                }
            }
            if ((changedProperties & (int)MPRoomPlayer.PropertyType.HandicapOption) > 0)
            {
                // The handicap label key is built from the numeric mode. For example, mode 2 gives
                // "MULTIPLAY_HANDICAP_2_1".
                MultiPlay_Lobby_View_Data.AddMessageCache(player.name, Locale.t("LABEL_606", new string[] { "@name", player.name, "@typename", Locale.t("MULTIPLAY_HANDICAP_" + (int)(byte)player.handicapMode + "_1") }), MultiPlayChatSenderType.System);
            }
        }

        // The observer always receives an empty message, not the previous-status text that was
        // parsed above.
        if (_observer != null)
        {
            ((IMPWaitingRoomListener)_observer).OnPlayerPropertyUpdated(room, player, changedProperties, string.Empty);
        }
    }
}
