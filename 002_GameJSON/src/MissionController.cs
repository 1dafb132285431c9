/*
 * Holds the one runtime list of mission state and answers queries over it. The first GetInstance
 * call builds one MissionData per ID that MissionPropertyController holds at that moment, each
 * with progress 0. Properties must therefore be loaded before that call, and IDs added later get
 * no entry unless passed to InsertDataToList. Each filter method takes an array and returns a new
 * one, so filters can be chained, as GetActiveMissionDataList does. Entries are found by MissionID
 * through a linear scan, and the update methods change the shared MissionData objects in place.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public class MissionController
{
    /// <summary>
    /// Created lazily by GetInstance and stays null until the first call.
    /// </summary>
    private static MissionController _instance = null;
    /// <summary>
    /// Kept in creation order of the property IDs, followed by appended inserts; InsertDataToList
    /// replaces rather than adds when the MissionID is already present.
    /// </summary>
    private List<MissionData> _missionDataList;

    public MissionData _showingNewMission;

    /// <summary>
    /// Private so that instances come only from GetInstance.
    /// </summary>
    private MissionController() { }

    public static MissionController GetInstance()
    {
        if (_instance != null)
            return _instance;

        _instance = new MissionController();
        // _Init runs before the instance is returned, so callers never see a null list.
        _instance._Init();
        return _instance;
    }

    private void _Init()
    {
        _missionDataList = new List<MissionData>();
        CreateDefaultData();
    }

    /// <summary>
    /// Returns unclaimed missions whose prerequisites are all completed. isFilterByFlow is left
    /// false, so a prerequisite need not be claimed: mission 2 with Prerequisite [1] appears once
    /// mission 1 is completed, even while 1 is still unclaimed.
    /// </summary>
    public MissionData[] GetActiveMissionDataList()
    {
        var partMissionDatas = FilterMissionDataListByClaimed(_missionDataList.ToArray(), false);
        return FilterMissionDataListByPreConditionCompleted(partMissionDatas);
    }

    public MissionData[] GetFullMissionDataList()
    {
        // ToArray copies the list, so callers cannot add or remove entries, but the MissionData
        // objects are shared.
        return _missionDataList.ToArray();
    }

    public MissionData[] GetMissionFataListFromTypeValues(int type, params int[] values)
    {
        var missionDatas = GetFullMissionDataList();
        missionDatas = FilterMissionDataListByType(missionDatas, type);
        missionDatas = FilterMissionDataListByValue(missionDatas, values);
        return missionDatas;
    }

    /// <summary>
    /// Each filter keeps input order and returns a new array; an empty input gives an empty array.
    /// </summary>
    public MissionData[] FilterMissionDataListByGroup(MissionData[] mission, int group)
    {
        List<MissionData> ret = new List<MissionData>();
        foreach (MissionData m in mission)
        {
            if (m.Property.Group == group)
            {
                ret.Add(m);
            }
        }
        return ret.ToArray();
    }

    public MissionData[] FilterMissionDataListByType(MissionData[] mission, int type)
    {
        List<MissionData> ret = new List<MissionData>();
        foreach (MissionData m in mission)
        {
            if (m.Property.Type == type)
            {
                ret.Add(m);
            }
        }
        return ret.ToArray();
    }

    public MissionData[] FilterMissionDataListByCompleted(MissionData[] mission, bool isCompleted)
    {
        List<MissionData> ret = new List<MissionData>();
        foreach (MissionData m in mission)
        {
            if (m.IsCompleted == isCompleted)
            {
                ret.Add(m);
            }
        }
        return ret.ToArray();
    }

    public MissionData[] FilterMissionDataListByClaimed(MissionData[] mission, bool isClamied)
    {
        List<MissionData> ret = new List<MissionData>();
        foreach (MissionData m in mission)
        {
            if (m.IsClaimed == isClamied)
            {
                ret.Add(m);
            }
        }
        return ret.ToArray();
    }

    public MissionData[] FilterMissionDataListByValue(MissionData[] mission, params int[] values)
    {
        List<MissionData> ret = new List<MissionData>();
        foreach (MissionData m in mission)
        {
            if (IsValueEqulas(m, values))
            {
                ret.Add(m);
            }
        }
        return ret.ToArray();
    }

    /// <summary>
    /// Checks each mission with IsPrerequisiteCompleted; with isFilterByFlow true, prerequisites
    /// must also be claimed.
    /// </summary>
    public MissionData[] FilterMissionDataListByPreConditionCompleted(MissionData[] mission, bool isFilterByFlow = false)
    {
        List<MissionData> ret = new List<MissionData>();
        foreach (MissionData m in mission)
        {
            if (IsPrerequisiteCompleted(m.Property.Prerequisite, isFilterByFlow))
            {
                ret.Add(m);
            }
        }
        return ret.ToArray();
    }

    public MissionData[] SortMissionDataList(MissionData[] mission)
    {
        // Copies the input before sorting so the caller's array keeps its order. List.Sort is not
        // stable, so missions with equal SortOrder may come back in any order.
        List<MissionData> ret = new List<MissionData>(mission);
        ret.Sort(new MissionSorting());
        return ret.ToArray();
    }

    /// <summary>
    /// An unknown ID is ignored here and in the three updates below; nothing is added or reported.
    /// </summary>
    public void UpdateMissionDataById(int id, MissionData data)
    {
        int index = GetIndexOfMissionData(id);
        if (index > -1)
        {
            _missionDataList[index] = data;
        }
    }

    public void UpdateProgressByID(int id, int progress)
    {
        int index = GetIndexOfMissionData(id);
        if (index > -1)
        {
            // Stores the raw value; MissionData.Progress caps it at Target when it is read.
            _missionDataList[index].SetProgress(progress);
        }
    }

    public void UpdateClaimStateById(int id, bool status)
    {
        int index = GetIndexOfMissionData(id);
        if (index > -1)
        {
            _missionDataList[index].SetClaimed(status);
        }
    }

    public void UpdateCompleteStateById(int id, bool status)
    {
        int index = GetIndexOfMissionData(id);
        if (index > -1)
        {
            _missionDataList[index].SetComplated(status);
        }
    }

    public bool IsMissionIdInList(int id)
    {
        int index = GetIndexOfMissionData(id);
        if (index > -1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Replaces the entry with the same MissionID in place, keeping its position, or appends a new
    /// entry.
    /// </summary>
    public void InsertDataToList(MissionData data)
    {
        int id = data.Property.MissionID;
        if (GetIndexOfMissionData(id) > -1)
        {
            UpdateMissionDataById(id, data);
        }
        else
        {
            _missionDataList.Add(data);
        }
    }
    /// <summary>
    /// True as soon as one mission in the group is completed but not yet claimed; false for an
    /// empty group.
    /// </summary>
    public bool IsMissionGroupHasCompletedNotClaimedMission(int group)
    {
        MissionData[] groupMissions = FilterMissionDataListByGroup(_missionDataList.ToArray(), group);
        foreach (MissionData m in groupMissions)
        {
            if (m.IsCompleted && !m.IsClaimed)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Linear scan that returns the first matching position, or -1, which the update methods test
    /// for.
    /// </summary>
    public int GetIndexOfMissionData(int id)
    {
        for (int i = 0; i < _missionDataList.Count; i++)
        {
            if (_missionDataList[i].Property.MissionID == id)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns null, not an exception, when no entry has that ID.
    /// </summary>
    public MissionData GetMissionDataFromID(int id)
    {
        foreach (MissionData m in _missionDataList)
        {
            if (m.Property.MissionID == id)
            {
                return m;
            }
        }
        return null;
    }

    private bool IsPrerequisiteCompleted(int[] pc, bool isFilterClaimed = false)
    {
        // An empty array or a single entry of -1 or lower both mean there is no prerequisite.
        if (pc.Length == 0)
        {
            return true;
        }
        if (pc.Length == 1 && pc[0] <= -1)
        {
            return true;
        }
        // Only IDs present in the list are checked, so a prerequisite ID with no entry is skipped:
        // [3, 99] with 3 completed and 99 absent passes.
        MissionData[] prereMDataList = _missionDataList.Where(item => pc.Contains(item.Property.MissionID)).ToArray();
        foreach (MissionData m in prereMDataList)
        {
            if (!m.IsCompleted)
            {
                return false;
            }
            if (isFilterClaimed)
            {
                if (!m.IsClaimed)
                {
                    return false;
                }
            }
        }
        return true;
    }

    private bool IsValueEqulas(MissionData mission, int[] values)
    {
        int[] mv = mission.Property.Values;
        foreach (int i in values)
        {
            if (mv.Contains(i))
            {
                return false;
            }
        }
        return true;
    }

    private void CreateDefaultData()
    {
        List<int> mpis = MissionPropertyController.GetInstance().GetMissionPropertyIDs();
        for (int i = 0; i < mpis.Count; i++)
        {
            // Every mission starts at progress 0, unclaimed and not completed.
            MissionData data = MissionData.Create(mpis[i], 0);
            _missionDataList.Add(data);
        }
    }

    /// <summary>
    /// Orders ascending by SortOrder; each comparison looks up both properties through
    /// MissionPropertyController.
    /// </summary>
    private class MissionSorting : IComparer<MissionData>
    {
        public MissionSorting() { }

        public int Compare(MissionData a, MissionData b)
        {
            return a.Property.SortOrder.CompareTo(b.Property.SortOrder);
        }
    }
}
