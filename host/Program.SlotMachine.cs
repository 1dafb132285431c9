// What the world map's slot machine shows, printed as it changes: the attempts left on its
// digits, and the icons its result stops at with the rewards drawn (WorldMap_SlotMachineItems_Animation, as the spin ends).
using System;
using System.Linq;
using UnityEngine;

public class SlotMachineWatch
{
	string _shown;

	public void Check(int frame, Action<string> print)
	{
		WorldMap_SlotMachineController machine = WorldMap_SlotMachineController.instance;
		if (machine == null || Game.runtimeData == null || Game.runtimeData.user == null) { _shown = null; return; }
		string shown = "slot machine: attempts " + Game.runtimeData.user.worldmapSlotMachineData.worldmapSlotMachineCount;
		WorldMap_SlotMachineItems_Animation result = WorldMap_SlotMachineItems_Animation.instance;
		if (result != null && machine.currRewards != null)
			shown += "; stopped at icons " + string.Join(",", machine.resultIconIndex) + ", rewards "
				+ string.Join(", ", machine.currRewards.Select(r => r.rewardType + " " + r.rewardValue + " x" + r.rewardQuantity));
		if (shown != _shown) print("frame " + frame + ": " + shown);
		_shown = shown;
	}
}
