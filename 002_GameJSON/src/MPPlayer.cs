using System;

/// <summary>
/// A player as the lobby knows them: the signed-in player (isSelf) with the profile the room
/// shows, or a friend / guild member whose rooms the lobby can look up. The network id (Pid) is
/// the game uid with PID_PREFIX in front.
/// </summary>
public class MPPlayer
{
	public const string PID_PREFIX = "U";

	private string _uid;

	/// <summary>
	/// The game uid; setting it also sets Pid.
	/// </summary>
	public string Uid
	{
		get { return _uid; }
		set { _uid = value; }
	}

	public string Pid
	{
		get { return UidToPid(_uid); }
	}

	public string name = string.Empty;
	public string iconUrl = string.Empty;
	public int level;
	public string token = string.Empty;
	public int winCount;
	public int group;
	public int score;
	public int monsterID;
	public int monsterLevel;
	public int monsterRefineLevel;
	public int monsterSkillLevel;
	public int monsterSkinId;
	public byte[] teamAsByteArray;
	public int apiVersion;
	public int revision;
	public string hash = string.Empty;
	public string rankHash = string.Empty;

	public bool isSelf;
	public bool isFriend;
	public bool isGuild;

	public static string UidToPid(string uid)
	{
		return uid == null ? null : PID_PREFIX + uid;
	}

	/// <summary>
	/// The uid inside a Pid; a string without the prefix is already a uid.
	/// </summary>
	public static string PidToUid(string pid)
	{
		if (pid == null)
		{
			return null;
		}
		return pid.StartsWith(PID_PREFIX, StringComparison.Ordinal) ? pid.Substring(PID_PREFIX.Length) : pid;
	}
}
