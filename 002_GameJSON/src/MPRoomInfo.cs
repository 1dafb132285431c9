/*
 * Holds room data for lobby listings. MPRoomInfo describes a room and its owner's Pid.
 * MPRoomInfo_GuildChat converts a guild-chat room entry to and from a '~'-separated string.
 */
using UnityEngine;
using System;
using GameJSON;

public class MPRoomInfo {
	public string roomPid;							// ex: TPE#2
	public MPGame.GameMode gameMode;
	public bool isPlaying;
	public bool isPrivate;
	
	public string playerPid;						// 房主的 Pid
	
	public MPRoomInfo () {
		gameMode = MPGame.GameMode.Normal;
		isPlaying = false;
		isPrivate = false;
		roomPid = string.Empty;
	}
	
	public string playerUid {
		get {
			return MPPlayer.PidToUid(playerPid);
		}
	}
	
	public int playerUidAsInt {
		get {
			// Throws if the UID derived from the owner's Pid is not a decimal integer.
			return int.Parse(playerUid);
		}
	}

	/// <summary>
	/// Only the room Pid is set; every other field keeps the constructor defaults.
	/// </summary>
	public static MPRoomInfo ParseToInfo(string pid)
	{
		MPRoomInfo info = new MPRoomInfo();
		info.roomPid = pid;
		return info;
	}
}

public class MPRoomInfo_GuildChat {
	public string roomOwner;
	public string roomID;
	public Floor floor;

	public int gameMode;

	public DateTime time = new DateTime(1970, 1, 1);


	public MPRoomInfo_GuildChat (string owner, string rID, Floor in_floor, MPGame.StaminaOption mode) {
		roomOwner = owner;
		roomID = rID;
		floor = in_floor;
		gameMode = (byte)(mode);

	}

	/// <summary>
	/// Expects at least four '~'-separated parts in the order ToString writes them: owner, room id,
	/// floor, mode. The floor text is parsed with '|' as its separator.
	/// </summary>
	public MPRoomInfo_GuildChat (string str) {
		string[] Contents = str.Split('~');
		roomOwner = Contents[0];
		roomID = Contents[1];
		floor = new Floor(ObjectParser.ParseFloor(Contents[2], '|'));
		gameMode = int.Parse(Contents[3]);
	}

	public override string ToString ()
	{
		string[] Contents = {roomOwner, roomID, floor.ToString(), gameMode.ToString()};

		string content = string.Join("~", Contents);

		return content;

	}
}
