/*
 * A lazily created singleton that collects uid, card id and skin id per player before a
 * multiplayer floor. The constructor hooks Clear to the exit event, so the next access after
 * leaving gameplay creates a fresh, empty instance. GetDataInstances turns the lists into player
 * instances with the local user first.
 */
using System.Collections.Generic;

public class GameplayMultiPlayData
{
    private readonly List<int> _uid = new List<int>(4);
    private readonly List<int> _id = new List<int>(4);
    private readonly List<int> _skinID = new List<int>(4);

    private static GameplayMultiPlayData _instance;

    public static GameplayMultiPlayData instance
    {
        get
        {
            if (_instance == null)
                _instance = new GameplayMultiPlayData();
            return _instance;
        }
    }

    private GameplayMultiPlayData()
    {
        SkillInstance.exitGameplayEvent += Clear;
    }

    public void SetData(int uid, int cardId, int skinID = 0)
    {
        // A uid already present is ignored, so the three lists stay aligned one entry per player.
        if (_uid.IndexOf(uid) != -1)
            return;

        _uid.Add(uid);
        _id.Add(cardId);
        _skinID.Add(skinID);
    }

    public SingleMultiPlayerInstance[] GetDataInstances()
    {
        var instances = new SingleMultiPlayerInstance[_uid.Count];
        
        for (int i = 0; i < instances.Length; i++)
        {
            instances[i] = new SingleMultiPlayerInstance(_uid[i], _id[i], _skinID[i]);

            if (_uid[i] != Game.runtimeData.user.uid)
                continue;

            // Moves the local user to index 0: uids [7, 3, 9] with local uid 3 swap at i = 1 and
            // end as [3, 7, 9].
            UtilLib.Swap(ref instances[0], ref instances[i]);
        }

        for (int i = 0; i < instances.Length; i++)
        {
            // oriIndex is assigned after the swap, so it records the final order and not the order
            // of SetData calls.
            instances[i].oriIndex = i;
        }
        
        return instances;
    }

    private void Clear(ref bool skipEnd)
    {
        _instance = null;
    }
}
