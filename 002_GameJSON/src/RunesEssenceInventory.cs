/*
 * Stores rune essences by ID with a capacity check. Only essences whose craftId is zero or below
 * count toward capacity. isFull turns true only once that count exceeds maxCapacity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
 
public class RunesEssenceInventory
{
	public int maxCapacity;
	public Dictionary<int, RuneEssence> inventory = new Dictionary<int, RuneEssence>();

    public int currentCapacity
    {
        get
        {
            return this.inventory.Values.Where(essence => essence.craftId <= 0).Count();
        }
    }

    public RunesEssenceInventory(int maxCapacity)
	{
		SetCapacity(maxCapacity);
	}

	public void SetCapacity(int _maxCapacity) {
		this.maxCapacity = _maxCapacity;
	}

	public bool isFull
	{
		get
		{
			return this.currentCapacity > this.maxCapacity;
		}
	}

	public RuneEssence GetEssence (int _essenceId)
	{
		if (inventory.ContainsKey (_essenceId)) {
			return inventory[_essenceId];
		}

		return null;
	}

	public RuneEssence getRuneEssenseById(int id)
	{
		if (inventory.ContainsKey(id))
		{
			return inventory[id];
		}
		else
		{
			// Same lookup as GetEssence, except that a miss is also logged through Watchdog before
			// returning null.
			Watchdog.LogError("[RuneEssenceInventory:getRuneEssenseById] Fail to locate RuneEssenceId = " + id + " from user inventory");
			return null;
		}
	}
}
