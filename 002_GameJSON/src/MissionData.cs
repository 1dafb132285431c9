/// <summary>
/// Holds the state of a single mission (progress, claimed and completed flags, plus a new flag) and
/// is tied to its definition only by property ID. Property is not cached but fetched from
/// MissionPropertyController on each read, so it reflects whatever dictionary is current and fails
/// if the ID is missing there. Progress reads the stored value capped at the target: with target 10
/// and stored 15 it reads 10. Create(string) splits on '|' and reads the ID, then the progress.
/// Both factories start a mission unclaimed and not completed.
/// </summary>
public class MissionData
{
    int _missionPropertyId;
    int _progress;
    bool _claimed;
    bool _completed;
    bool _isNew;

    MissionData()
    {
        _isNew = false;
    }

    public static MissionData Create(string missionDataList)
    {
        string[] data = missionDataList.Split('|');
        int index = 0;
        int id = MParser.ArrayItemParseToInt(ref data, index++, 0);
        int progress = MParser.ArrayItemParseToInt(ref data, index++, 0);
        return Create(id, progress);
    }

    public static MissionData Create(int mpid, int p)
    {
        return new MissionData()
        {
            _missionPropertyId = mpid,
            _progress = p,
            _claimed = false,
            _completed = false,
        };
    }

    public void SetComplated(bool state)
    {
        _completed = state;
    }

    public void SetProgress(int progress)
    {
        _progress = progress;
    }

    public void SetClaimed(bool claimed)
    {
        _claimed = claimed;
    }

    public MissionProperty Property
    {
        get
        {
            return MissionPropertyController.GetInstance().GetMissionProperty(_missionPropertyId);
        }
    }
    public int Progress
    {
        get
        {
            int target = Property.Target;
            if (_progress > target)
            {
                return target;
            }
            else
            {
                return _progress;
            }
        }
    }
    public bool IsCompleted { get { return _completed; } }
    public bool IsClaimed { get { return _claimed; } }

    public bool isNew
    {
        get
        {
            return _isNew;
        }
        set
        {
            _isNew = value;
        }
    }

    public override string ToString()
    {
        return "MissionData: name: " + Property.ToString();
    }
}
