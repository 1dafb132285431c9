/*
 * Holds one guild war battle's state as parsed from server data, orders battles for display, and
 * builds its Floor from the game database on demand. Setup fills every field at once. Progress
 * goes through a property that keeps the value it replaced, so callers can compare old and new
 * progress. GetAsCopy makes a separate instance that carries the same prevProgress.
 */
using UnityEngine;
using System;
using GameJSON;

public class GuildWarBattleInfo : IComparable<GuildWarBattleInfo> {
	public class AttemptRecord {
		public string message;
		public AttemptRecord() {
			message = string.Empty;
		}
	}
	public class RewardRecord {
		public int numPlayersInvolved;
		public string mvpPlayerName;
		public string maxDamagePlayerName;
		public string message = "I am reward message";
	}

	private string _battleId;
	private string _title;
	private int _floorId;
	private int _ownerUid;
	private string _ownerName;
	private float _currentProgress;
	private float _userProgress;
	private float _prevProgress;
	private int _endTimestamp;
	private int _difficulty;
	private string _floorLimitations;
	private bool _canEnter;
	private string _playerName;
	private int _playerUid;
	/// <summary>
	/// Every write, including the one in Setup, first moves the current value into _prevProgress.
	/// Calling SetProgress(x) before Setup therefore makes x the previous progress.
	/// </summary>
	private float _progress
	{
		get
		{
			return _currentProgress;
		}
		set
		{
			_prevProgress = _currentProgress;
			_currentProgress = value;
		}
	}
	private int _maxTeamCost;
	private int _limitedTurns;
	private int _teamMinMember;
	private int _teamMaxMember;
	private int[] _raceLimit;
	private int[] _attributeLimit;
	private AttemptRecord _lastAttempt;
	private RewardRecord _rewardRecord;

	public GuildWarBattleInfo() {
		_lastAttempt = new AttemptRecord();
	}
	
	/// <summary>
	/// Replaces the attempt record with a new one instead of editing the old one, so an
	/// AttemptRecord obtained earlier keeps its old message.
	/// </summary>
	public void Setup(string battleId, string title, int ownerUid, string ownerName, int floorId, float progress, float userProgress, int endTimestamp, string attempMessage, int difficulty, string floorLimitations, bool canEnter, string playerName, int playerUid) {
		_battleId = battleId;
		_title = title;
		_floorId = floorId;
		_ownerUid = ownerUid;
		_ownerName = ownerName;
		_progress = progress;
		_userProgress = userProgress;
		_endTimestamp = endTimestamp;
		_difficulty = difficulty;
		_floorLimitations = floorLimitations;
		_canEnter = canEnter;
		_playerName = playerName;
		_playerUid = playerUid;
		_lastAttempt = new AttemptRecord();
		_lastAttempt.message = attempMessage;
	}

	/// <summary>
	/// Orders battles by higher user progress first, then higher overall progress, then earlier end
	/// time. For example, user progress 50 against 30 returns -1, which puts the 50 battle ahead. A
	/// null argument sorts before this instance.
	/// </summary>
	public int CompareTo(GuildWarBattleInfo info2) {
		if (info2 == null)
			return 1;
		if (GetUserProgress() < info2.GetUserProgress())
			return 1;
		else if (GetUserProgress() > info2.GetUserProgress())
			return -1;
		if (GetProgress() < info2.GetProgress())
			return 1;
		else if (GetProgress() > info2.GetProgress())
			return -1;
		if (GetEndTimestamp() > info2.GetEndTimestamp())
			return 1;
		else if (GetEndTimestamp() < info2.GetEndTimestamp())
			return -1;
		else
			return 0;
	}
	
	/// <summary>
	/// Parses the floor's '|'-separated database entry into a fresh Floor. It then overrides the
	/// stamina with the multiplayer stamina, the name with the battle title and the limitation
	/// string, before UpdateLimitations applies them. Returns null for an id that is not in the
	/// database.
	/// </summary>
	public Floor GetFloor() {
		if (Game.database.floors.ContainsKey(_floorId))
		{
			Floor floor = new Floor(GameJSON.ObjectParser.ParseFloor(Game.database.floors[_floorId].ToString(),'|'));
			floor.staminaSP = floor.multiplayStamina;
			floor.name = _title;
			floor.limitation = _floorLimitations;
			floor.UpdateLimitations();
			return floor;
		}
		else
		{
			Debug.LogError("GuildWarBattleInfo::GetFloor, invalid floor Id: " + _floorId);
			return null;
		}
	}
	public int GetFloorId()
	{
		return _floorId;
	}
	public string GetBattleId() {
		return _battleId;
	}
	public string GetOwnerName()
	{
		return _ownerName;
	}
	public string GetStaminaCost()
	{
		return GetFloor().multiplayStamina.ToString();
	}
	public int GetOwnerUid()
	{
		return _ownerUid;
	}
	public string GetLastPlayerName()
	{
		return _playerName;
	}
	public int GetLastPlayerUid()
	{
		return _playerUid;
	}
	public float GetProgress() {
		return _progress;
	}
	public float GetPrevProgress() {
		return _prevProgress;
	}
	public float GetUserProgress() {
		return _userProgress;
	}
	public void SetPrevProgress(float value) {
		_prevProgress = value;
	}
	public int GetEndTimestamp() {
		return _endTimestamp;
	}
	public AttemptRecord GetLastAttemptRecord() {
		return _lastAttempt;
	}
	public string GetAttemptMessage() {
		return _lastAttempt.message;
	}
	public void SetProgress(float progress) {
		_progress = progress;
	}
	public void SetRewardRecord(RewardRecord record) {
		_rewardRecord = record;
	}
	public RewardRecord GetRewardRecord() {
		return _rewardRecord;
	}
	public bool GetCanEnter() {
		return _canEnter;
	}
	public void SetCanEnter(bool canEnter) {
		_canEnter = canEnter;
	}
	public bool IsCompleted() {
		// Progress is treated as a percentage, so any value of 100 or more counts as done.
		return _progress >= 100.0f;
	}
	public GuildWarBattleInfo GetAsCopy() {
		GuildWarBattleInfo copy = new GuildWarBattleInfo();
		// Setup on the new instance would set its previous progress to zero, so the next line
		// restores this instance's value.
		copy.Setup(_battleId, _title, _ownerUid, _ownerName, _floorId, _progress, _userProgress, _endTimestamp, _lastAttempt.message, _difficulty, _floorLimitations, _canEnter, _playerName, _playerUid);
		copy._prevProgress = _prevProgress;
		return copy;
	}
}
