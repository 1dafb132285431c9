/*
 * A per-player status that, while active, raises the shared forceAttackAllEnemy counter and
 * activates an optional skill outcome, then undoes both on deactivation. It can be built from
 * arguments or from a save array.
 */
using UnityEngine;

public class AttackAllPlayerStatus : PlayerStatus
{
	SkillOutcome _skillOutcome;
	public AttackAllPlayerStatus (PlayerMonsterInstance playerMonsterInstance,int numOfTurn, int id, SkillOutcome skillOutcome)
	{
		this._playerMonsterInstance = playerMonsterInstance;
		this.turnLeft = numOfTurn;
		this.id = id;
		this._skillOutcome = skillOutcome;
        this._numOfTurn = turnLeft;
    }

	public AttackAllPlayerStatus(int[] saveArray, ref int saveArrayCounter)
	{
		// Reads the player index, turns left, id and turn count in the order Save writes them
		// after its leading value.
		this._playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		this.turnLeft = saveArray[saveArrayCounter++];
		this.id = saveArray[saveArrayCounter++];
        this._numOfTurn = saveArray[saveArrayCounter++];
        ActiveSkill activeSkill = ActiveSkill.SkillInit(this.id);
		// The outcome is rebuilt from a fresh skill for this id. If that skill is not AttackAllAS,
		// the outcome stays null, which DeActivate checks for.
		if (activeSkill is AttackAllAS) 
		{
			this._skillOutcome = (activeSkill as AttackAllAS)._skillOutcome;
		}
	}
	
	public override void Activate ()
	{
		iconIndex = IconIndex.ICON020;
		grouping = new int[] {9};
		Labyrinth.protectedData.forceAttackAllEnemy ++;
        if (CanActivateSkillOutcome(this._skillOutcome))
        {
            this._skillOutcome.Activate(null, this._playerMonsterInstance);
        }
	}
	
	public override void DeActivate ()
	{
		Labyrinth.protectedData.forceAttackAllEnemy --;
        if (_skillOutcome!=null)
            this._skillOutcome.DeActivate();
	}

	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 21;
		saveArray[saveArrayCounter++] = this._playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = this.turnLeft;
		saveArray[saveArrayCounter++] = this.id;
        saveArray[saveArrayCounter++] = this._numOfTurn;
	}
}
