/*
 * An enemy attribute that, when activated, adds a timed player status. That status sets each
 * player monster's recovery manager to an absolute percent and removes that setting again when it
 * is deactivated. The status saves itself into an int array as a leading constant, then
 * percent×100, the remaining turns and the id. The array constructor reads these back in that same
 * order, starting just after the constant.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecoverStatusEA : NewEnemyAttribute
{

	float percent;
	int numOfTurn;
	int id;

	public RecoverStatusEA(float percent, int numOfTurn, int id)
	{
		this.percent = percent;
		this.numOfTurn = numOfTurn;
		this.id = id;
	}


	protected override void _Activate()
	{
		Labyrinth.instance.AddStatus(new RecoverChangeStatus(percent, numOfTurn, id), true);
	}

	protected override void _DeActivate()
	{
	}
}

public class RecoverChangeStatus : PlayerStatus
{
	
	float percent;
	
	public RecoverChangeStatus(float percent, int numOfTurn, int id)
	{
		this.percent = percent;
		this.turnLeft = numOfTurn;
		this.id = id;
	}
	
	public RecoverChangeStatus(int[] saveArray, ref int saveArrayCounter)
	{
		// Percent is stored as whole hundredths, so 0.25 saves as 25 and loads as 0.25, while
		// 0.257 saves as 25 (truncated) and reloads as 0.25.
		this.percent = saveArray[saveArrayCounter++] / 100.0f;
		this.turnLeft = saveArray[saveArrayCounter++];
		this.id = saveArray[saveArrayCounter++];
	}
	
	public override void Activate()
	{
		iconIndex = IconIndex.ICON099;
		grouping = new int[] { 87 };
		// Registers this status as the setter on every player monster so that DeActivate can
		// remove exactly this entry by reference.
		for (var i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
		{
			Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.SetAbs(percent, 0, this);
		}
	}
	
	public override void DeActivate()
	{
		for (var i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
		{
			Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Remove(this);
		}
	}
	
	public override void FunctionCalledEachEnemyRound(ref float delayTime)
	{
	}
	
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Writes four ints; the loading constructor expects the counter to be already past this
		// first one.
		saveArray[saveArrayCounter++] = 70;
		saveArray[saveArrayCounter++] = (int)(percent * 100) ;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
