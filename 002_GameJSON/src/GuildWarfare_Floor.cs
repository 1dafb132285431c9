/*
 * Holds one guild-war floor's data and derives from it a colour zone, the side that captured it
 * and a level from 1 to 5 based on the score in its own zone; raid status is read from the shared
 * warfare user state.
 */
using System;
using System.Collections.Generic;

public class GuildWarfare_Floor
{
	public enum FloorCap
	{
		NEUTRAL,
		BLUE,
		RED,
		GREEN,
	}

	public int id;
	public int iconNum;
	public string name;
	public int stamina;
	public int wave;
	public int floorIndex;

	public Dictionary<FloorCap, int> scoreList = new Dictionary<FloorCap, int>();

	public int _captureStatus;

	public bool isRaid
	{
		get
		{
			return GuildWarfareManager.GetInstance().warfareUser.raidFloorIds.Contains(id);
		}
	}

	public FloorCap floorLocation
	{
		get
		{
			return GetFloorLocation(floorIndex);
		}
	}

	static public FloorCap GetFloorLocation(int index)
	{
		// Indices up to 10 are neutral, 11–15 blue, 16–20 red and anything above green; for
		// example, 17 gives RED.
		if (index <= 10) return FloorCap.NEUTRAL;
		else if (index <= 15) return FloorCap.BLUE;
		else if (index <= 20) return FloorCap.RED;
		else return FloorCap.GREEN;
	}

	public FloorCap captureStatus
	{
		get
		{
			return (FloorCap)_captureStatus;
		}
	}

	public int level
	{
		get
		{
			var floorScore = 0;
			// A zone with no entry in scoreList leaves floorScore at 0, which gives level 1;
			// 15000000 gives level 3.
			scoreList.TryGetValue(floorLocation, out floorScore);

			if (floorScore <= 5000000) return 1;
			else if (floorScore <= 10000000) return 2;
			else if (floorScore <= 20000000) return 3;
			else if (floorScore <= 40000000) return 4;
			else return 5;
		}
	}
}
