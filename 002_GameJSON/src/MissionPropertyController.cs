/*
 * Keeps the mission definitions in a dictionary keyed by MissionID, behind a lazily created single
 * instance. Definitions arrive either as a whole dictionary, stored by reference, or one at a
 * time, where Dictionary.Add throws on a repeated ID. GetMissionProperty indexes the dictionary
 * directly, so an unknown ID throws KeyNotFoundException. ReleaseInstance clears and drops the
 * current dictionary and instance, so the next GetInstance starts empty.
 */
using System.Linq;
using System.Collections.Generic;

public class MissionPropertyController
{
    static MissionPropertyController _instance = null;

    Dictionary<int, MissionProperty> _missionProperties;

    MissionPropertyController() { }

    public static MissionPropertyController GetInstance()
    {
        if (_instance != null)
            return _instance;

        _instance = new MissionPropertyController();
        _instance._Init();
        return _instance;
    }

    public static void ReleaseInstance()
    {
        _instance._missionProperties.Clear();
        _instance._missionProperties = null;
        _instance = null;
    }

    void _Init()
    {
        _missionProperties = new Dictionary<int, MissionProperty>();
    }

    public void LoadMissionPropertyFromCSV(OBDEZA.MCSVFile csv)
    {
    }

    public MissionProperty GetMissionProperty(int id)
    {
        return _missionProperties[id];
    }

    public Dictionary<int, MissionProperty> GetMissionProperties()
    {
        return _missionProperties;
    }

    public List<int> GetMissionPropertyIDs()
    {
        // Returns a new list, so callers can change it without touching the dictionary.
        return _missionProperties.Keys.Select(item => item).ToList();
    }

    public void SetMissionProperties(Dictionary<int, MissionProperty> propertyData)
    {
        _missionProperties = propertyData;
    }
    public void SetMissionProperties(MissionProperty propertyData)
    {
        _missionProperties.Add(
            propertyData.MissionID,
            propertyData
            );
    }
}
