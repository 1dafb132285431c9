/*
 * Turns parsed JSON floor bonuses into runtime objects and checks whether a floor has a bonus
 * active now, where -1 leaves a time bound open. RankingFloor looks up its stage in the runtime
 * ranking stages before the database.
 */
using UnityEngine;
using System;
using GameJSON;

public class FloorBonus
{
	public int floorId;
	public int startTime;
	public int endTime;
	public string[] messages;
	

	public FloorBonus(GameJSON.FloorBonus jsonFloorBonus)
	{
		floorId = jsonFloorBonus.floorId;
		startTime = jsonFloorBonus.startTime;
		endTime = jsonFloorBonus.endTime;
		messages = MParser.ParseToStringArray(ref jsonFloorBonus.message, '|');
	}
}

public class FloorBonusList
{
	public FloorBonus[] floorBonusItems;
	
	public FloorBonusList()
	{
	}
	
	/// <summary>
	/// Returns the first entry with a matching id, or null if there is none; floorBonusItems must
	/// be assigned first.
	/// </summary>
	public FloorBonus GetFloorBonusItem(int floorId)
	{
		foreach(FloorBonus item in floorBonusItems)
		{
			if(floorId == item.floorId)
			{
				return item;
			}
		}
		return null;
	}			
			
	public bool isFloorContainsBonus(Floor floor)
	{		
		foreach (FloorBonus item in floorBonusItems)
		{
			if(floor.floorId == item.floorId)
			{
				int nowTime = Common.getTimeStamp();						
				// Bounds are inclusive: with start -1, end 500, a time of 400 passes and 600
				// fails.
				if((nowTime >= item.startTime && nowTime <= item.endTime) || 
					(item.startTime == -1 && item.endTime == -1) || 
						(item.startTime == -1 && nowTime <= item.endTime) ||
							(nowTime >= item.startTime && item.endTime == -1))
				{						
					// An active entry without messages is skipped, and the loop goes on to later
					// entries.
					if(item.messages != null)
					{							
						return true;
					}					
				}				
			}
		}		
		return false;
	}
	
}

[System.Serializable]
public class RankingFloor : Floor 
{
	public RankingFloor(GameJSON.Floor data) : base(data){}
    public RankingFloor(Floor floor) : base(floor.jsonData) { }

	public override Stage stage
	{
		get
		{					
			if(Game.runtimeData.rankingStages.ContainsKey(stageId))
			{
				return Game.runtimeData.rankingStages[stageId];
			}
			if(Game.database.stages.ContainsKey(stageId))
			{
				return Game.database.stages[stageId];
			}
			return null;
		}
	}
}
