using System;
using System.Collections.Generic;

/// <summary>
/// The player's mission progress the world map lists (daily check-ins, floors to clear, enemies
/// to kill, stamina to spend…): for each mission its kind, how far it is (current of target),
/// until when it runs, whether it is pinned on top, the floor it is about and its reward.
/// SetMissionProgress fills it from the server's reply (Game); the views read the list, sorted by
/// PlayerMissionProgressComparer.
/// </summary>
public class PlayerMissionProgressController
{
	public enum MissionProgressType
	{
		DAILY_CHECK_IN_COMPLETED,
		DAILY_CHECK_IN_V13_COMPLETED,
		FLOOR_COMPLETED,
		GUILD_DAILY_MISSION_COMPLETED,
		KILL_ENEMY_COUNT_COMPLETED,
		LOGIN_COUNT_COMPLETED,
		MONSTER_GET_COUNT_COMPLETED,
		SLOT_MACHINE_COMPLETED,
		STAMINA_CONSUMED,
		STAMINA_CONSUMING_FLOOR_COMPLETED,
	}

	public class MissionProgress
	{
		public MissionProgressType type;
		public int current;
		public int target;
		// Server time (seconds) the mission ends.
		public int endTime;
		public string title = string.Empty;
		public bool alwaysOnTop;

		public bool isCompleted
		{
			get { return target > 0 && current >= target; }
		}
	}

	/// <summary>
	/// A mission's reward: its kind and value, and the text that describes it.
	/// </summary>
	public class Payload
	{
		public int rewardType;
		public int rewardValue;
		public string detailText = string.Empty;

		public string GetDetailText()
		{
			return string.IsNullOrEmpty(detailText) ? Common.number(rewardValue) : detailText;
		}
	}

	public class MissionProgressWithPayload
	{
		public MissionProgress progress;
		public Floor floor;
		public Payload payload;

		public MissionProgressWithPayload(MissionProgress progress, Floor floor = null, Payload payload = null)
		{
			this.progress = progress;
			this.floor = floor;
			this.payload = payload ?? new Payload();
		}
	}

	/// <summary>
	/// Pinned missions first, then unfinished before finished, then the one ending soonest, then
	/// by kind.
	/// </summary>
	public class PlayerMissionProgressComparer : IComparer<MissionProgressWithPayload>
	{
		public int Compare(MissionProgressWithPayload a, MissionProgressWithPayload b)
		{
			if (ReferenceEquals(a, b)) return 0;
			if (a == null) return 1;
			if (b == null) return -1;
			int result = b.progress.alwaysOnTop.CompareTo(a.progress.alwaysOnTop);
			if (result != 0) return result;
			result = a.progress.isCompleted.CompareTo(b.progress.isCompleted);
			if (result != 0) return result;
			result = a.progress.endTime.CompareTo(b.progress.endTime);
			if (result != 0) return result;
			return a.progress.type.CompareTo(b.progress.type);
		}
	}

	private readonly List<MissionProgressWithPayload> _missions = new List<MissionProgressWithPayload>();

	public PlayerMissionProgressController()
	{
	}

	/// <summary>
	/// A copy of the missions (callers sort it).
	/// </summary>
	public List<MissionProgressWithPayload> getPlayerMissionProgressList()
	{
		return new List<MissionProgressWithPayload>(_missions);
	}

	/// <summary>
	/// Every mission with a target is finished (true when there is none).
	/// </summary>
	public bool isAllMissionCompleted()
	{
		foreach (MissionProgressWithPayload mission in _missions)
		{
			if (mission.progress.target > 0 && !mission.progress.isCompleted)
			{
				return false;
			}
		}
		return true;
	}

	public bool isAtLeastOneMissionAvailable()
	{
		foreach (MissionProgressWithPayload mission in _missions)
		{
			if (mission.progress.target > 0)
			{
				return true;
			}
		}
		return false;
	}
}
