/*
 * Keeps the multiplayer lobby's view state in one lazily created instance: teams, helpers, the
 * master player id and a capped chat history. The coop update methods copy cards and the helper
 * from the current room into the local coop fields. They use a six-slot table that maps each slot
 * to the actor id that owns it. The static message-cache methods read the instance field directly,
 * so GetInstance must have run first. The static listener created with the instance relays
 * registration to views.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiPlay_Lobby_View_Data
{
    /// <summary>
    /// Upper bound on cachedMessages; once an add pushes the count past it, the oldest entry is
    /// dropped.
    /// </summary>
    private static readonly int MAX_MSG_COUNT = 50;

    private static MultiPlay_Lobby_View_Data _instance;

    public Helper helper;
    public Helper myHelper;
    public Helper coopHelper;
    private static MultiPlay_Lobby_Listener listener;

    public List<Team> teams = new List<Team>();
    public Team coopTeam = new Team();
    public string masterPID = string.Empty;
    public List<MessageData_Simple> cachedMessages = new List<MessageData_Simple>();

    /// <summary>
    /// Both private properties go through GetInstance, so they read and write the singleton's coop
    /// fields.
    /// </summary>
    private Team _currentTeam
    {
        get
        {
            return GetInstance().coopTeam;
        }
        set
        {
            GetInstance().coopTeam = value;
        }
    }
    private Helper _helper
    {
        get
        {
            return GetInstance().coopHelper;
        }
        set
        {
            GetInstance().coopHelper = value;
        }
    }

	public static MultiPlay_Lobby_View_Data GetInstance()
	{
		if (_instance == null)
		{
			_instance = new MultiPlay_Lobby_View_Data();
			// The listener is static and created only once, alongside the first instance, so Clear
			// does not replace it.
			listener = new MultiPlay_Lobby_Listener();
		}
		return _instance;
	}

	public static List<Team> CloneTeams(List<Team> in_team)
	{
		List<Team> list = new List<Team>();
		foreach (Team team in in_team)
		{
			// Each team is rebuilt from its string form, so the returned teams are separate
			// objects from the input ones.
			Team item = new Team(team.ToString());
			list.Add(item);
		}

        MultiPlay_Lobby_View.PrintTeam(list);
		return list;
	}

	public void Clear()
	{
		teams = new List<Team>();
		helper = null;
		masterPID = string.Empty;
		cachedMessages.Clear();
	}

	public bool AreTeamsExist()
	{
		if (teams == null || teams.Count <= 0)
		{
			return false;
		}
		return true;
	}

	public void UpdateCoopTeam(int playerIndex = -1)
	{
		Team team = _currentTeam;
		int[] slotOwners;
		switch (GetCurrentRoom().maxPlayers)
		{
		case 2:
		default:
			// Index is the slot and value the owning actor id. With two players each owns three
			// slots. With three players each owns two. Any other maxPlayers value falls back to
			// the two-player layout.
			slotOwners = new int[6] { 1, 1, 1, 2, 2, 2 };
			break;
		case 3:
			slotOwners = new int[6] { 1, 1, 2, 2, 3, 3 };
			break;
		}
		for (int i = 0; i < GetCurrentRoom().coopTeam.cards.Count; i++)
		{
			// With no playerIndex, this copies every slot the local actor does not own. With a
			// playerIndex, it copies only that player's slots. Example: three players, self
			// actorId 2, playerIndex -1, so slots 0, 1, 4 and 5 are copied and slots 2 and 3 are
			// kept.
			if ((playerIndex == -1 && GetSelf().actorId != slotOwners[i]) || (playerIndex != -1 && playerIndex == slotOwners[i]))
			{
				team.cards[i] = GetCurrentRoom().coopTeam.cards[i];
			}
		}
		_currentTeam = team;
	}

	public void UpdateCoopHelper(int playerIndex = -1)
	{
		int[] slotOwners;
		switch (GetCurrentRoom().maxPlayers)
		{
		case 2:
		default:
			slotOwners = new int[6] { 1, 1, 1, 2, 2, 2 };
			break;
		case 3:
			slotOwners = new int[6] { 1, 1, 2, 2, 3, 3 };
			break;
		}
		// The helper follows the owner of the last slot, which is actor 2 with two players and
		// actor 3 with three.
		if ((playerIndex == -1 && GetSelf().actorId != slotOwners[5]) || (playerIndex != -1 && playerIndex == slotOwners[5]))
		{
			_helper = GetCurrentRoom().coopHelper;
		}
	}

	public MPWaitingRoom GetCurrentRoom()
	{
		if (MPLobbyLogic.GetInstance() != null)
		{
			return MPLobbyLogic.GetInstance().GetCurrentRoom();
		}
		return null;
	}

	public MPRoomPlayer GetSelf()
	{
		if (MPLobbyLogic.GetInstance().GetCurrentRoom() != null)
		{
			return MPLobbyLogic.GetInstance().GetCurrentRoom().GetPlayerByUid(Game.runtimeData.user.uid);
		}
		return null;
	}

	public static MessageData_Simple getLastMessageCache()
	{
		if (_instance.cachedMessages.Count > 0)
		{
			return _instance.cachedMessages[_instance.cachedMessages.Count - 1];
		}
		return null;
	}

	public static void AddMessageCache(MessageData_Simple messageData)
	{
		_instance.cachedMessages.Add(messageData);
		Debug.Log("MAX_MSG_COUNT : " + MAX_MSG_COUNT);
		if (_instance.cachedMessages.Count > MAX_MSG_COUNT)
		{
			// Removing index 0 drops the oldest message, keeping the newest MAX_MSG_COUNT.
			_instance.cachedMessages.RemoveAt(0);
		}
	}

	public static void AddMessageCache(string sender, string text, MultiPlayChatSenderType senderType)
	{
		AddMessageCache(new MessageData_Simple(sender, text, senderType));
	}

	public void RegisterViewListener(IMPViewListener view)
	{
	    // Setup runs again on every registration, before the view is added.
	    listener.Setup();
		listener.AddListener(view);
	}

	public void UnregisterViewListener(IMPViewListener view)
	{
		listener.RemoveListener(view);
	}

	public void LeaveMultiPlayUI()
	{
		// Clear resets teams, helper, masterPID and messages, but it leaves coopTeam, myHelper and
		// coopHelper as they are.
		listener.Cleanup();
		Clear();
		MPLobbyLogic.GetInstance().ExitWaitingRoomView();
	}
}
