/*
 * Parses the check-in reward schedule for the current and next periods, and wraps the server calls
 * and runtime counters that gate checking in and redeeming. The constructor reads up to two
 * pipe-separated strings. Each holds start time, end time, reward type and a '#'-separated list of
 * comma-separated card entries, and cards are built only for the specific-monster reward type.
 * CheckIn and RedeemReward first test the matching Can method against Game.runtimeData. When that
 * test fails they call the fail callback directly, so the server is contacted only when the state
 * allows it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TOS;

public class DailyCheckinManager
{
    /// <summary>
    /// The array must not be null, since its Length is read directly; an empty array leaves all
    /// times at 0 and both card lists empty.
    /// </summary>
    public DailyCheckinManager(string[] dailyCheckinData)
    {
        currMonsters = new List<Card>();
        nextMonsters = new List<Card>();

        currStartTime = 0;
        nextStartTime = 0;

        currEndTime = 0;
        nextEndTime = 0;

        currMonsters.Clear();
        nextMonsters.Clear();

        if (dailyCheckinData.Length >= 1)
        {
            string[] periodFields = dailyCheckinData[0].Split('|');
            // A period string with fewer than four fields is ignored, leaving that period's times
            // at 0 and rewardType at its default value.
            if (periodFields != null && periodFields.Length >= 4)
            {
                currStartTime = MParser.ParseToInt(ref periodFields[0], 0);
                currEndTime = MParser.ParseToInt(ref periodFields[1], 0);
                rewardType = (RewardType)MParser.ParseToInt(ref periodFields[2], 0);
                if (rewardType == RewardType.SPECIFIC_MONSTER)
                {
                    // Example: "101,2#205" splits into two entries, giving cards for ids 101 and
                    // 205; the second takes the default grade and count of 1.
                    string[] monsterEntries = periodFields[3].Split('#');
                    for (int cnt = 0; cnt < monsterEntries.Length; cnt++)
                    {
                        string[] cardFields = monsterEntries[cnt].Split(',');
                        Card card = GetCard(cardFields);
                        if (card != null)
                        {
                            currMonsters.Add(card);
                        }
                    }
                }
            }
        }

        if (dailyCheckinData.Length >= 2)
        {
            string[] periodFields = dailyCheckinData[1].Split('|');
            if (periodFields != null && periodFields.Length >= 4)
            {
                nextStartTime = MParser.ParseToInt(ref periodFields[0], 0);
                nextEndTime = MParser.ParseToInt(ref periodFields[1], 0);
                // The next period checks the raw type against SPECIFIC_MONSTER and does not store it
                // in rewardType.
                if (MParser.ParseToInt(ref periodFields[2], 0) == (int)RewardType.SPECIFIC_MONSTER)
                {
                    string[] monsterEntries = periodFields[3].Split('#');
                    for (int cnt = 0; cnt < monsterEntries.Length; cnt++)
                    {
                        string[] cardFields = monsterEntries[cnt].Split(',');
                        Card card = GetCard(cardFields);
                        if (card != null)
                        {
                            nextMonsters.Add(card);
                        }
                    }
                }
            }
        }
    }

    public int currStartTime;
    public int nextStartTime;

    public int currEndTime;
    public int nextEndTime;

    public List<Card> currMonsters;
    public List<Card> nextMonsters;

    public RewardType rewardType;

    public void CheckIn(Action onSuccess, Action onFail)
    {
        if (CanCheckIn())
        {
            Game.DailyCheckin(
                delegate ()
                {
                    // The success callback is wrapped so a null onSuccess is skipped, while onFail
                    // is handed to the server call as given.
                    if (onSuccess != null)
                        onSuccess();
                },
                onFail);
            
        }
        else
        {
            // When check-in is not allowed, the failure path runs at once without a server
            // request.
            if (onFail != null)
                onFail();
        }
    }

    public void RedeemReward(Action<List<int>, List<int>> onSuccess, Action onFail)
    {
        if (CanRedeemReward())
        {
            Game.CheckinRedeem(
                onSuccess,
                onFail);

        }
        else
        {
            if (onFail != null)
                onFail();
        }
    }


    public bool CanCheckIn()
    {
        // Any nonzero value of this runtime flag allows a check-in.
        return Game.runtimeData.isNewList.dailyCheckin != 0;
    }

    public bool CanRedeemReward()
    {
        // Redeeming opens once the stored count reaches the maximum, e.g. 7 of 7; a count above
        // the maximum also qualifies.
        return CheckinCount >= MaxCheckin;
    }

    public int MaxCheckin
    {
        get
        {
            return Game.runtimeData.dailyCheckinMax;
        }
    }

    public int CheckinCount
    {
        get
        {
            return Game.runtimeData.dailyCheckin;
        }
    }

    /// <summary>
    /// Missing trailing fields keep the defaults id 0, grade 1, count 1, awaken 0, and the same
    /// defaults are passed to ParseToInt as its second argument.
    /// </summary>
    private Card GetCard(string[] mValues)
    {
        if (mValues == null)
            return null;

        int monsterId = 0;
        int greadeId = 1;
        int numbers = 1;
        int awakenCount = 0;

        if (mValues.Length >= 1)
            monsterId = MParser.ParseToInt(ref mValues[0], 0);
        if (mValues.Length >= 2)
            greadeId = MParser.ParseToInt(ref mValues[1], 1);
        if (mValues.Length >= 3)
            numbers = MParser.ParseToInt(ref mValues[2], 1);
        if (mValues.Length >= 4)
            awakenCount = MParser.ParseToInt(ref mValues[3], 0);

        // The parsed values fill four positions, and every other Card argument is fixed at zero or
        // false.
        return new Card(monsterId, greadeId, numbers, 0, awakenCount, 0, 0, false, 0);
    }
}
