/*
 * Turns server check-in data into reward lists and sends the check-in request. The constructor
 * splits each entry of the seven-, fourteen- and twenty-eight-day string arrays on "|" into a day,
 * a reward type and a value. Fourteen- and twenty-eight-day MONSTER_SKIN entries are also split on
 * "#" and "," into Card sub-lists. CheckIn consults CanCheckIn and then calls
 * Game.V13DailyCheckin, forwarding its callbacks. MaxCheckin and CheckinCount read counters
 * straight from runtime data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TOS;

public class DailyCheckinV13Manager
{
	public int currEndTime = 0;
    public int currStartTime = 0;

    //Seven Days Rewards
    public List<V13DailyReward> SevenDayRewards = new List<V13DailyReward>();

	//Fourteen Days Rewards
	public List<V13DailyReward> FourteenDayRewards = new List<V13DailyReward>();

	//Twenty Eight Days Rewards
	public List<V13DailyReward> TwentyEightDayRewards = new List<V13DailyReward>();

	//Fourteen Days Reward Monsters
	public List<List<Card>> FourteenDayRewardMonsters = new List<List<Card>>();

	//Twenty Eight Days Reward Monsters
	public List<List<Card>> TwentyEightDayRewardMonsters = new List<List<Card>>();

	/// <summary>
	/// Leaves both times at 0 and all lists empty.
	/// </summary>
	public DailyCheckinV13Manager()
    {

    }
	public DailyCheckinV13Manager(GameJSON.V13CheckinData v13CheckinData)
    {
        currStartTime = 0;
        currEndTime = 0;
        string[] mValues = null;

		// With null data, the times stay 0 and every list stays empty.
		if(v13CheckinData != null)
		{
			//Get Reward Time
			currStartTime = v13CheckinData.startTime;
			currEndTime = v13CheckinData.endTime;

			//Daily Seven Days 
			if(v13CheckinData.sevenDaysRewards !=null)
			{
				//Loop Each Seven Days Reward
				for (int i = 0; i < v13CheckinData.sevenDaysRewards.Length; i++)
				{
					// Each entry is "days|type|value". For example, "3|1|500" gives Days 3,
					// RewardType cast from 1, and RewardValue "500". An entry with fewer than
					// three fields throws when indexed.
					mValues = v13CheckinData.sevenDaysRewards[i].Split('|');
					int days = MParser.ParseToInt(ref mValues[0], 0);
					int rewardType = MParser.ParseToInt(ref mValues[1], 0);
					string rewardValue = mValues[2];

					// Only the first entry for a given day is kept here. The fourteen- and
					// twenty-eight-day lists below keep duplicates.
					bool hasSameDay = false;
                
					foreach (var reward in SevenDayRewards)
					{
						if(reward.Days == days) { hasSameDay = true; }
					}

					//Prevent Added Duplicate Dates
					if(!hasSameDay)
					{
						V13DailyReward mV13DailyReward = new V13DailyReward();
						mV13DailyReward.Days = days;
						mV13DailyReward.RewardType = (TOS.RewardType)rewardType;
						mV13DailyReward.RewardValue = rewardValue;

						SevenDayRewards.Add(mV13DailyReward);
					}
					
				}
			}

			//Daily Fourteen Days
			if(v13CheckinData.fourteenDaysRewards !=null)
			{
				for (int i = 0; i < v13CheckinData.fourteenDaysRewards.Length; i++)
				{
					mValues = v13CheckinData.fourteenDaysRewards[i].Split('|');

					V13DailyReward mV13DailyReward = new V13DailyReward(); 
					mV13DailyReward.Days = MParser.ParseToInt(ref mValues[0], 0);
					mV13DailyReward.RewardType = (TOS.RewardType)MParser.ParseToInt(ref mValues[1], 0);
					mV13DailyReward.RewardValue = mValues[2];

					FourteenDayRewards.Add(mV13DailyReward);

					//Combine Monster
					if(MParser.ParseToInt(ref mValues[1], 0) == (int)TOS.RewardType.MONSTER_SKIN)
					{
						FourteenDayRewardMonsters.Add(new List<Card>());
						string[] mValueMonster = mValues[2].Split('#');

						//Loop Each Card
						for (int j = 0; j < mValueMonster.Length; j++)
						{
							string[] subValue = mValueMonster[j].Split(',');
							Card mCard = GetCard(subValue);

							//Add To List
							if(mCard != null)
							{
								// Added to the sub-list created for this MONSTER_SKIN reward.
								FourteenDayRewardMonsters[FourteenDayRewardMonsters.Count - 1].Add(mCard);
							}
						}
					}
				}
			}

			//Daily Twenty Eight Days
			if(v13CheckinData.twentyEightDaysRewards !=null)
			{
				for (int i = 0; i < v13CheckinData.twentyEightDaysRewards.Length; i++)
				{
					mValues = v13CheckinData.twentyEightDaysRewards[i].Split('|');
					
					V13DailyReward mV13DailyReward = new V13DailyReward(); 
					mV13DailyReward.Days = MParser.ParseToInt(ref mValues[0], 0);
					mV13DailyReward.RewardType = (TOS.RewardType)MParser.ParseToInt(ref mValues[1], 0);
					mV13DailyReward.RewardValue = mValues[2];
					
					TwentyEightDayRewards.Add(mV13DailyReward);
					
					//Combine Monster
					if(MParser.ParseToInt(ref mValues[1], 0) == (int)TOS.RewardType.MONSTER_SKIN)
					{
						TwentyEightDayRewardMonsters.Add(new List<Card>());
						string[] mValueMonster = mValues[2].Split('#');
						
						//Loop Each Card
						for (int j = 0; j < mValueMonster.Length; j++)
						{
							string[] subValue = mValueMonster[j].Split(',');
							Card mCard = GetCard(subValue);
							
							//Add To List
							if(mCard != null)
							{
								// Same rule as the fourteen-day list: added to the sub-list
								// created for this reward.
								TwentyEightDayRewardMonsters[TwentyEightDayRewardMonsters.Count - 1].Add(mCard);
							}
						}
					}
				}
			}
		}
	}

	//for V13CheckIn
	public void CheckIn(Action<List<Reward>, int[], int[]> onSuccess, Action onFail)
	{
		// When the runtime flag forbids check-in, no request is sent and onFail runs at once. Null
		// callbacks are skipped in every path.
		if(CanCheckIn())
		{
			Game.V13DailyCheckin((List<Reward> rewards, int[] cardIds, int[] stackableMonstersIds) =>
            {
				if(onSuccess != null)
				{
					onSuccess(rewards, cardIds, stackableMonstersIds);
				}
            },() =>
            {
				if(onFail != null)
				{
					onFail();
				}
            });
		}
		else
		{
			if(onFail != null)
			{
				onFail();
			}
		}
	}

	public bool CanCheckIn()
	{
		// True only when the flag equals exactly 1.
		return Game.runtimeData.isNewList.dailyCheckinV13 == 1;
	}

	public int MaxCheckin
	{
		get{return Game.runtimeData.dailyCheckinV13Max;}
	}

	public int CheckinCount
	{
		get{ return Game.runtimeData.dailyCheckinV13Count;}
	}

	#region Class Functions
	/// <summary>
	/// Builds a card from up to four comma fields: monster id, level, stars and rune value. Missing
	/// trailing fields keep id 0, level 1, stars 1 and rune 0. The other constructor arguments are
	/// fixed at 0 or false.
	/// </summary>
	private Card GetCard(string[] mValues)
	{
		//No Monsters
		if(mValues == null)
		{
			return null;
		}

		//Define Parameter
		int monsterID = 0;
		int cardLv = 1;
		int stars = 1;
		int runeValue = 0;

		//Get Values
		if(mValues.Length >= 1) { monsterID = MParser.ParseToInt(ref mValues[0], 0); 		}
		if(mValues.Length >= 2) { cardLv = MParser.ParseToInt(ref mValues[1], 1);		 	}
		if(mValues.Length >= 3) { stars = MParser.ParseToInt(ref mValues[2], 1); 			}
		if(mValues.Length >= 4) { runeValue = MParser.ParseToInt(ref mValues[3], 0); 	}

		//Return Card
		return new Card(monsterID, cardLv, stars, 0, runeValue, 0, 0, false, 0);
	}
	#endregion

	#region Get and Set
	/// <summary>
	/// One parsed reward entry: its day number, reward type and raw value string.
	/// </summary>
	public class V13DailyReward
    {
		//General
		public int Days;
        public TOS.RewardType RewardType;
        public string RewardValue;
    }
	#endregion
}
