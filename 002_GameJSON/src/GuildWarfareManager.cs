using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The guild warfare on the client: the user's side (warfareUser) and the war's details
/// (warfareDetail, its floor list "floorId|…|ownerGroup" in map order), the announcement, the
/// floors of the group being looked at and the one chosen, the battle being fought (offense or
/// defense, its score) and what its completion brought. Game's guild warfare requests fill it;
/// the GuildWarfare_* views read it. One instance, made on first use.
/// </summary>
public class GuildWarfareManager
{
	// Map positions (0-based) below this are neutral; each group then owns AREA_SIZE positions.
	public const int NEUTRAL_FLOOR_COUNT = 10;
	public const int AREA_SIZE = 5;

	private static GuildWarfareManager _instance;

	public static GuildWarfareManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new GuildWarfareManager();
		}
		return _instance;
	}

	public bool isServerEnabled = true;
	// True while a guild warfare screen is open (the team screen clears it as the battle is entered).
	public bool isEnabled;

	public GuildWarfareUser warfareUser = new GuildWarfareUser();
	public GameJSON.GuildWarfareDetail warfareDetail = new GameJSON.GuildWarfareDetail();
	public string currEventAnnouncement = string.Empty;

	// Seconds left before the floor list may be reloaded (BlockButtonTimer counts it down).
	public int _nextreloadTime;

	public int selectedGuildWarfareGroup;
	public int selectedGuildWarfareFloorId;
	public List<Helper> helpers;
	private readonly Dictionary<int, GameJSON.GuildWarfareFloorInfo> _floorInfos = new Dictionary<int, GameJSON.GuildWarfareFloorInfo>();

	// --- the battle being fought ---
	public int currentUserGroupId;
	public bool isDefenseMode;
	public int currentAttackWavePoint;
	public int currentDefenseBaseScore;
	public int currentDefenseDamagePoint;
	public int previousBonusTime;
	public int previousSoulAmount;
	private int _currentScoreValue;

	// --- what the completed battle brought ---
	public int floorCompleteBattleScore;
	// "group|score" for each group.
	public string[] floorCompleteGroupScore = new string[0];
	public bool floorCompleteHasBonusTime;
	public int floorCompleteSoulAmount;

	/// <summary>
	/// A guild warfare battle is being played: the current zone is the guild's (the team screen sets it).
	/// </summary>
	public bool isGuildWarfareGamePlay
	{
		get
		{
			return isServerEnabled && Game.runtimeData != null && Game.runtimeData.currentStage != null
				&& Game.runtimeData.currentZone != null && Game.runtimeData.currentZone.type == Zone.Type.GUILD;
		}
	}

	/// <summary>
	/// Attacking another group's floor (not defending one's own).
	/// </summary>
	public bool isOffenseMode
	{
		get { return isGuildWarfareGamePlay && !isDefenseMode; }
	}

	public int currentScoreValue
	{
		get { return _currentScoreValue; }
	}

	/// <summary>
	/// The battle's score so far: in offense the waves cleared times the points per wave; in
	/// defense the base score less the damage points per wave.
	/// </summary>
	public void SetCurrentScoreValue(int value)
	{
		_currentScoreValue = Mathf.Max(0, value);
	}

	// ------------------------------------------------------------------------------------------
	// Requests (through Game)

	public void GetGuildWarfareLogin(Action onSuccess, Action onFail = null)
	{
		Game.GuildWarfareLogin(onSuccess, onFail);
	}

	public void GetGuildWarfareHelper(Action<List<Helper>> onSuccess, Action onFail = null)
	{
		Game.GuildWarfareHelperList(selectedGuildWarfareFloorId, delegate (List<Helper> list)
		{
			helpers = list;
			if (onSuccess != null)
			{
				onSuccess(list);
			}
		}, onFail);
	}

	/// <summary>
	/// Back to the war map: signs in to the warfare again, then opens the map; on failure the
	/// guild's main view.
	/// </summary>
	public void EnterGuildWarfareMainView()
	{
		isEnabled = true;
		ViewController.SwitchView(delegate
		{
			GetGuildWarfareLogin(delegate
			{
				ViewController.SwitchView(ViewIndex.GUILD_WARFARE_MAP);
			}, delegate
			{
				isEnabled = false;
				ViewController.SwitchView(ViewIndex.GUILD_MAIN);
			});
		});
	}

	// ------------------------------------------------------------------------------------------
	// Floors

	/// <summary>
	/// The floor list's positions a group's area covers: group 0 the neutral ones, group g the
	/// AREA_SIZE positions after the neutral ones and the areas of groups before it.
	/// </summary>
	public static void GetAreaRange(int groupId, out int first, out int end)
	{
		if (groupId <= 0)
		{
			first = 0;
			end = NEUTRAL_FLOOR_COUNT;
			return;
		}
		first = NEUTRAL_FLOOR_COUNT + (groupId - 1) * AREA_SIZE;
		end = first + AREA_SIZE;
	}

	/// <summary>
	/// The floors of a group's area, in map order, with their owner and scores.
	/// </summary>
	public List<GuildWarfare_Floor> GetFloorWithSelectedArea(int groupId)
	{
		List<GuildWarfare_Floor> floors = new List<GuildWarfare_Floor>();
		string[] list = warfareDetail != null ? warfareDetail.floorList : null;
		if (list == null)
		{
			return floors;
		}
		int first;
		int end;
		GetAreaRange(groupId, out first, out end);
		for (int i = first; i < end && i < list.Length; i++)
		{
			string[] fields = list[i].Split('|');
			int floorId;
			if (!int.TryParse(fields[0], out floorId))
			{
				continue;
			}
			GuildWarfare_Floor floor = new GuildWarfare_Floor();
			floor.id = floorId;
			floor.floorIndex = i + 1;
			int owner;
			if (fields.Length > 2 && int.TryParse(fields[2], out owner))
			{
				floor._captureStatus = owner;
			}
			Floor data;
			if (Game.database.floors.TryGetValue(floorId, out data))
			{
				floor.name = data.name;
				floor.stamina = data.stamina;
				floor.wave = data.waveCount;
			}
			GameJSON.GuildWarfareFloorInfo info;
			if (_floorInfos.TryGetValue(floorId, out info) && info.scoreInfo != null)
			{
				foreach (string entry in info.scoreInfo)
				{
					string[] pair = entry.Split('|');
					int cap;
					int score;
					if (pair.Length > 1 && int.TryParse(pair[0], out cap) && int.TryParse(pair[1], out score))
					{
						floor.scoreList[(GuildWarfare_Floor.FloorCap)cap] = score;
					}
				}
			}
			floors.Add(floor);
		}
		return floors;
	}

	// The floors' scores of a group's area (Game.GuildWarfareFloorInfo), by floor id.
	public void SetFloorInfos(GameJSON.GuildWarfareFloorInfo[] infos)
	{
		if (infos == null)
		{
			return;
		}
		foreach (GameJSON.GuildWarfareFloorInfo info in infos)
		{
			_floorInfos[info.floorId] = info;
		}
	}

	/// <summary>
	/// What the won floor brought (its complete reply): the battle's and the groups' scores, the user's side after
	/// it, bonus time gained (the bonus end moved since the battle was entered) and the souls gained.
	/// </summary>
	public void SetFloorComplete(GameJSON.FloorClear json)
	{
		if (json.data != null && json.data.guildWarfare != null)
		{
			floorCompleteBattleScore = json.data.guildWarfare.battleScore;
			floorCompleteGroupScore = json.data.guildWarfare.groupScore ?? new string[0];
		}
		if (json.user != null && json.user.guild != null && json.user.guild.warfareUser != null)
		{
			warfareUser = json.user.guild.warfareUser;
		}
		floorCompleteHasBonusTime = warfareUser.bonusEndTime != previousBonusTime;
		floorCompleteSoulAmount = Mathf.Max(0, Game.runtimeData.user.soul - previousSoulAmount);
	}

	public Floor GetSelectedFloor()
	{
		Floor floor;
		return Game.database.floors.TryGetValue(selectedGuildWarfareFloorId, out floor) ? floor : null;
	}

	// ------------------------------------------------------------------------------------------
	// Team checks

	/// <summary>
	/// A card may attack unless its monster is among the user's limited attack monsters, and it
	/// must pass the chosen floor's own limits.
	/// </summary>
	public bool ValidCard(Card card, out string error)
	{
		error = string.Empty;
		if (card == null)
		{
			return true;
		}
		if (warfareUser != null && warfareUser.limitedAttackMonsters != null && warfareUser.limitedAttackMonsters.Contains(card.monsterId))
		{
			error = Locale.t("LABEL_1451");
			return false;
		}
		Floor floor = GetSelectedFloor();
		return floor == null || floor.ValidateCard(card, out error);
	}

	public bool ValidateTeam(Team team, Card helperCard, out string error)
	{
		error = string.Empty;
		if (team != null && team.cards != null)
		{
			foreach (Card card in team.cards.Values)
			{
				if (!ValidCard(card, out error))
				{
					return false;
				}
			}
		}
		if (!ValidCard(helperCard, out error))
		{
			return false;
		}
		Floor floor = GetSelectedFloor();
		return floor == null || floor.ValidateTeam(team, helperCard, out error);
	}
}
