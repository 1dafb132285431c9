/*
 * Records one multiplayer network request, such as creating, joining or finding a room or fetching
 * friends, so it can be run later against an MPNetworkLayer. The static factories set the action
 * type and store each argument under a string key, mostly as text. Enums and ints become strings,
 * and bools become "1"/"0" or stay boxed. Execute reads the same keys back, parses them into typed
 * values and calls the matching method on the owner. Key spelling must match exactly between a
 * factory and its Execute branch. Execute counts its own calls, and CreateOrJoinRandomRoom uses
 * that count to choose between joining and creating.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Holds an action type plus a loose parameter bag, filled by one of the factories and consumed by
/// Execute.
/// </summary>
public class MPNetworkAction
{
    /// <summary>
    /// The values are set explicitly, so each member keeps its number even if members are
    /// reordered.
    /// </summary>
    public enum ActionType
    {
        CreateRoom = 0,
        JoinRoomWithRoomPid = 1,
        JoinRandomRoom = 2,
        JoinRoomWithCode = 3,
        CreateOrJoinRandomRoom = 4,
        FetchFriend = 5,
        LeaveRoom = 6
    }

    /// <summary>
    /// Receives every call made by Execute; it is set once in the constructor.
    /// </summary>
    private MPNetworkLayer _owner;
    /// <summary>
    /// Values are stored boxed as object, so Execute must cast each one back to exactly the type
    /// its factory stored.
    /// </summary>
    private Dictionary<String, object> _params = new Dictionary<String, object>();
    private ActionType _type;
    /// <summary>
    /// Increases on every Execute and is never reset, so a repeated Execute of the same instance
    /// can take a different path.
    /// </summary>
    private int executeCount = 0;

    public MPNetworkAction(MPNetworkLayer owner)
    {
        _owner = owner;
    }

    public ActionType type { get { return _type; } set { _type = value; } }

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a duplicate key, so each key can be added only
    /// once per action.
    /// </summary>
    public void AddParams(String key, object value)
    {
        _params.Add(key, value);
    }
    /// <summary>
    /// Returns null for a missing key. Reference casts of that null pass through, but unboxing it
    /// to int or bool throws a NullReferenceException.
    /// </summary>
    public object GetParams(String key)
    {
        if (_params.ContainsKey(key))
            return _params[key];
        return null;
    }

    public void Execute()
    {
        // The increment comes before the branches, so the first call already sees a count of 1.
        executeCount++;
        if (type == ActionType.CreateRoom)
        {
            String gameMode = (String)GetParams("GameMode");
            String maxPlayers = (String)GetParams("maxPlayers");
            String isPrivate = (String)GetParams("isPrivate");
            String floorId = (String)GetParams("floorId");
            String teamMode = (String)GetParams("TeamMode");
            String staminaOption = (String)GetParams("staminaOption");
            // Stored as a boxed int by the factory, so the unboxing cast must be to int and not to
            // another numeric type.
            int group = (int)GetParams("group");
            byte[] suggestedTeam = (byte[])GetParams("suggestedTeam");
            byte[] masterTeam = (byte[])GetParams("masterTeam");
            String hash = (String)GetParams("hash");
            String rankHash = (String)GetParams("rankHash");
            byte[] coopTeam = (byte[])GetParams("coopTeam");
            String isDetailedDisplay = (String)GetParams("isDetailedDisplay");

            // Only gameMode is checked for null. If it is present, the other strings are parsed
            // unconditionally and will throw if they are missing.
            if (gameMode != null)
            {
                // Enum.Parse turns back the name that ToString wrote in the factory, so the stored
                // string is a member name such as the enum's own identifier.
                MPGame.GameMode _gameMode = (MPGame.GameMode)Enum.Parse(typeof(MPGame.GameMode), gameMode);
                MPGame.TeamMode _teamMode = (MPGame.TeamMode)Enum.Parse(typeof(MPGame.TeamMode), teamMode);
                MPGame.StaminaOption _staminaOption = (MPGame.StaminaOption)Enum.Parse(typeof(MPGame.StaminaOption), staminaOption);
                int _maxPlayers = Int32.Parse(maxPlayers);
                // The factory encodes bools as "1" or "0", so any value above zero reads as true.
                bool _isPrivate = Int32.Parse(isPrivate) > 0;
                int _floorId = Int32.Parse(floorId);
                bool _isDetailedDisplay = Int32.Parse(isDetailedDisplay) > 0;
                _owner.CreateRoom(_gameMode, group, _maxPlayers, _isPrivate, _floorId, _teamMode, _staminaOption, suggestedTeam, masterTeam, hash, rankHash, coopTeam, _isDetailedDisplay);
            }
        }
        else if (type == ActionType.JoinRoomWithRoomPid)
        {
            String roomPid = (String)GetParams("roomPid");
            if (roomPid != null)
            {
                _owner.JoinRoomWithRoomPid(roomPid);
            }
        }
        else if (type == ActionType.FetchFriend)
        {
            string friends = (String)GetParams("friends");
            if (friends != null)
            {
                // Undoes the Join done in NewFetchFriendAction. For example, ["a","b"] is stored
                // as "a,b" and splits back to ["a","b"]. An id that contains a comma comes back as
                // two entries, and an empty array comes back as one empty string.
                String[] fbids = friends.Split(',');
                _owner.FetchFriend(ref fbids);
            }
        }
        else if (type == ActionType.JoinRandomRoom)
        {
            String gameMode = (String)GetParams("GameMode");
            String maxPlayers = (String)GetParams("maxPlayers");
            String floorId = (String)GetParams("floorId");
            // Reading group, isRandomTeamMode and anyFloorId happens before the null check, so an
            // action without these keys throws here.
            int group = (int)GetParams("group");
            // This branch uses the lower-case keys "teamMode" and "stamina" written by
            // NewJoinRandomRoomAction, not the "TeamMode" and "staminaOption" keys used by the
            // other room actions.
            string teamMode = (string)GetParams("teamMode");
            String stamina = (String)GetParams("stamina");
            bool isRandomTeamMode = (bool)GetParams("isRandomTeamMode");
            bool anyFloorId = (bool)GetParams("anyFloorId");
            String hash = (string)GetParams("hash");
            string rankHash = (string)GetParams("rankHash");

            if (gameMode != null)
            {
                int _maxPlayers = Int32.Parse(maxPlayers);
                int _floorId = Int32.Parse(floorId);
                MPGame.GameMode _gameMode = (MPGame.GameMode)Enum.Parse(typeof(MPGame.GameMode), gameMode);
                MPGame.TeamMode _teamMode = (MPGame.TeamMode)Enum.Parse(typeof(MPGame.TeamMode), teamMode);
                MPGame.StaminaOption _staminaOption = (MPGame.StaminaOption)Enum.Parse(typeof(MPGame.StaminaOption), stamina);

                _owner.JoinRandomRoom(_gameMode, group, _maxPlayers, _floorId, _teamMode, _staminaOption, isRandomTeamMode, anyFloorId, hash, rankHash);
            }
        }
        else if (type == ActionType.JoinRoomWithCode)
        {
            // No null check is made here. The code string is passed through as stored, and both
            // ids must be present as boxed ints.
            String code = (string)GetParams("code");
            int gameLobbyId = (int)GetParams("gameLobbyId");
            int gamePlayId = (int)GetParams("gamePlayId");
            _owner.JoinRoomByCode(code, gameLobbyId, gamePlayId);
        }
        else if (type == ActionType.CreateOrJoinRandomRoom)
        {
            String gameMode = (String)GetParams("GameMode");
            String maxPlayers = (String)GetParams("maxPlayers");
            String floorId = (String)GetParams("floorId");
            String teamMode = (String)GetParams("TeamMode");
            String staminaOption = (String)GetParams("staminaOption");
            int group = (int)GetParams("group");
            bool isRandomTeamMode = (bool)GetParams("isRandomTeamMode");
            bool anyFloorId = (bool)GetParams("anyFloorId");
            byte[] suggestedTeam = (byte[])GetParams("suggestedTeam");
            byte[] masterTeam = (byte[])GetParams("masterTeam");
            byte[] coopTeam = (byte[])GetParams("coopTeam");
            String hash = (string)GetParams("hash");
            string rankHash = (string)GetParams("rankHash");
            if (gameMode != null)
            {
                MPGame.GameMode _gameMode = (MPGame.GameMode)Enum.Parse(typeof(MPGame.GameMode), gameMode);
                MPGame.TeamMode _teamMode = (MPGame.TeamMode)Enum.Parse(typeof(MPGame.TeamMode), teamMode);
                MPGame.StaminaOption _staminaOption = (MPGame.StaminaOption)Enum.Parse(typeof(MPGame.StaminaOption), staminaOption);
                int _maxPlayers = Int32.Parse(maxPlayers);
                int _floorId = Int32.Parse(floorId);
                // The first Execute tries a random join. Any later Execute of the same instance
                // creates a room instead, always public and with detailed display on. For example,
                // calling Execute twice on one instance gives JoinRandomRoom and then CreateRoom.
                if (executeCount == 1)
                {
                    _owner.JoinRandomRoom(_gameMode, group, _maxPlayers, _floorId, _teamMode, _staminaOption, isRandomTeamMode, anyFloorId, hash, rankHash);
                }
                else if (executeCount >= 2)
                {
                    _owner.CreateRoom(_gameMode, group, _maxPlayers, false, _floorId, _teamMode, _staminaOption, suggestedTeam, masterTeam, hash, rankHash, coopTeam, true);
                }
            }
        }
    }

    /// <summary>
    /// Stores the union of the join and create arguments, so either path in Execute can run.
    /// isPrivate and isDetailedDisplay are left out because that branch fixes them.
    /// </summary>
    public static MPNetworkAction NewCreateOrJoinRandomRoom(MPNetworkLayer owner, MPGame.GameMode mode, int group, int maxPlayers, int floorId, MPGame.TeamMode teamMode, MPGame.StaminaOption staminaOption, bool isRandomTeamMode, bool anyFloorId, byte[] suggestedTeam, byte[] masterTeam, String hash, String rankHash, byte[] coopTeam)
    {
        MPNetworkAction networkAction = new MPNetworkAction(owner);
        networkAction.type = ActionType.CreateOrJoinRandomRoom;
        networkAction.AddParams("GameMode", mode.ToString());
        networkAction.AddParams("maxPlayers", maxPlayers.ToString());
        networkAction.AddParams("floorId", floorId.ToString());
        networkAction.AddParams("TeamMode", teamMode.ToString());
        networkAction.AddParams("staminaOption", staminaOption.ToString());
        networkAction.AddParams("group", group);
        networkAction.AddParams("isRandomTeamMode", isRandomTeamMode);
        networkAction.AddParams("anyFloorId", anyFloorId);
        networkAction.AddParams("suggestedTeam", suggestedTeam);
        networkAction.AddParams("masterTeam", masterTeam);
        networkAction.AddParams("hash", hash);
        networkAction.AddParams("rankHash", rankHash);
        networkAction.AddParams("coopTeam", coopTeam);
        return networkAction;
    }

    /// <summary>
    /// Sets only the type and adds no parameters. Branches that read parameters then find null: the
    /// roomPid branch skips its call, and the friends branch skips its call.
    /// </summary>
    public static MPNetworkAction NewNetworkAction(MPNetworkLayer owner, ActionType type)
    {
        MPNetworkAction networkAction = new MPNetworkAction(owner);
        networkAction.type = type;
        return networkAction;
    }

    public static MPNetworkAction NewCreateRoomAction(MPNetworkLayer owner, MPGame.GameMode mode, int group, int maxPlayers, bool isPrivate, int floorId, MPGame.TeamMode teamMode, MPGame.StaminaOption staminaOption, byte[] suggestedTeam, byte[] masterTeam, String hash, String rankHash, byte[] coopTeam, bool isDetailedDisplay)
    {
        MPNetworkAction networkAction = new MPNetworkAction(owner);
        networkAction.type = ActionType.CreateRoom;
        networkAction.AddParams("GameMode", mode.ToString());
        networkAction.AddParams("maxPlayers", maxPlayers.ToString());
        networkAction.AddParams("floorId", floorId.ToString());
        // Encoded as "1" or "0" to match the Int32.Parse and greater-than-zero test in Execute.
        networkAction.AddParams("isPrivate", (isPrivate ? 1 : 0).ToString());
        networkAction.AddParams("TeamMode", teamMode.ToString());
        networkAction.AddParams("staminaOption", staminaOption.ToString());
        networkAction.AddParams("group", group);
        networkAction.AddParams("suggestedTeam", suggestedTeam);
        networkAction.AddParams("masterTeam", masterTeam);
        networkAction.AddParams("hash", hash);
        networkAction.AddParams("rankHash", rankHash);
        networkAction.AddParams("coopTeam", coopTeam);
        // Uses the same "1"/"0" encoding as isPrivate and is decoded the same way in Execute.
        networkAction.AddParams("isDetailedDisplay", (isDetailedDisplay ? 1 : 0).ToString());
        return networkAction;
    }

    public static MPNetworkAction NewJoinRoomWithRoomPidAction(MPNetworkLayer owner, String roomPid)
    {
        MPNetworkAction networkAction = new MPNetworkAction(owner);
        networkAction.type = ActionType.JoinRoomWithRoomPid;
        networkAction.AddParams("roomPid", roomPid);
        return networkAction;
    }
    /// <summary>
    /// The array is only read to build a comma-joined string, so a later change to the caller's
    /// array does not affect the stored value.
    /// </summary>
    public static MPNetworkAction NewFetchFriendAction(MPNetworkLayer owner, ref String[] friends)
    {
        String fstr = String.Join(",", friends);
        MPNetworkAction networkAction = new MPNetworkAction(owner);
        networkAction.type = ActionType.FetchFriend;
        networkAction.AddParams("friends", fstr);
        return networkAction;
    }

    /// <summary>
    /// Writes the lower-case "teamMode" and "stamina" keys that only the JoinRandomRoom branch of
    /// Execute reads.
    /// </summary>
    public static MPNetworkAction NewJoinRandomRoomAction(MPNetworkLayer owner, MPGame.GameMode mode, int group, int maxPlayers, int floorId, MPGame.TeamMode teamMode ,MPGame.StaminaOption staminaOption, bool isRandomTeamMode, bool anyFloorId, String hash, String rankHash)
    {
        MPNetworkAction networkAction = new MPNetworkAction(owner);
        networkAction.type = ActionType.JoinRandomRoom;
        networkAction.AddParams("GameMode", mode.ToString());
        networkAction.AddParams("maxPlayers", maxPlayers.ToString());
        networkAction.AddParams("floorId", floorId.ToString());
        networkAction.AddParams("teamMode", teamMode.ToString());
        networkAction.AddParams("stamina", staminaOption.ToString());
        networkAction.AddParams("group", group);
        networkAction.AddParams("isRandomTeamMode", isRandomTeamMode);
        networkAction.AddParams("anyFloorId", anyFloorId);
        networkAction.AddParams("hash", hash);
        networkAction.AddParams("rankHash", rankHash);
        return networkAction;
    }
    /// <summary>
    /// The ids are stored as boxed ints and the code as given, without any conversion to text.
    /// </summary>
    public static MPNetworkAction NewJoinRoomWithCode(MPNetworkLayer owner, String code, int gameLobbyId, int gamePlayId)
    {
        MPNetworkAction networkAction = new MPNetworkAction(owner);
        networkAction.type = ActionType.JoinRoomWithCode;
        networkAction.AddParams("code", code);
        networkAction.AddParams("gameLobbyId", gameLobbyId);
        networkAction.AddParams("gamePlayId", gamePlayId);
        return networkAction;
    }
}
