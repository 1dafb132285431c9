/*
 * Lazily created singleton that keeps an accumulated merit point total and a reward-string table
 * keyed by reward point. On the first GetInstance call, _Init sums the Score of every claimed
 * mission reported by MissionController. The total is never recomputed afterwards, so missions
 * claimed later do not change MeritPoint.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeritSystem
{
	private static MeritSystem _instance;
	private int _currentMissionPoint = 0; // 累積功績點
	private Dictionary<int, string> _rewardDictionary;
	private int _numOfMissionGroup = 2; // 累積功績任務有幾種
	private int _numOfMissionType = 25;  // 累積功績任務共有25種

	private MeritSystem()
	{
	}

	public static MeritSystem GetInstance()
	{
		if (_instance == null)
		{
			_instance = new MeritSystem();
			// _Init runs once, right after construction, so MissionController must already have
			// its mission data when GetInstance is first called.
			_instance._Init();
		}
		
		return _instance;
	}

	// 取得累積功績的數量
	public int NumOfMissionGroup
	{
		get
		{
			return _numOfMissionGroup;
		}
	}

	public int NumOfMissionType
	{
		get
		{
			return _numOfMissionType;
		}
	}

	// 取得目前累積功績點數
	public int MeritPoint
	{
		get
		{
			return _currentMissionPoint;
		}
	}

	private void _Init()
	{
		_rewardDictionary = new Dictionary<int, string>();

		MissionData[] fullMissionDataList = MissionController.GetInstance().GetFullMissionDataList();
		MissionData[] claimedMissionDataList = MissionController.GetInstance().FilterMissionDataListByClaimed(fullMissionDataList, true);

		_currentMissionPoint = 0;
		for (int i = 0; i < claimedMissionDataList.Length; i++)
		{
			_currentMissionPoint += claimedMissionDataList[i].Property.Score;
		}
	}

	// 插入獎勵資料
	public void InsertRewardData(int rewardPoint, string rewardString)
	{
		// Duplicate point keys are ignored, so the first string inserted for a given point stays.
		if (!_rewardDictionary.ContainsKey(rewardPoint))
			_rewardDictionary.Add(rewardPoint, rewardString);
	}

	// 取得獎勵的數量
	public int getRewardDicSize()
	{
		return _rewardDictionary.Count;
	}

	// 取得獎勵項目字串
	public string GetRewardListString()
	{
		return string.Empty;
	}
}
