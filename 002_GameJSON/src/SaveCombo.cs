/*
 * Player status skill that carries a combo count into the status's last turn. SaveComboStatus
 * records the displayed combo number on each player attack. When turnLeft is 1, it writes that
 * number back into the puzzle and TextAni1 combo counters as gem movement starts. When _canAttack
 * is false, attacks before the last turn zero every player monster's aim power and set
 * delayPlayerAttack. The face hint shows once the last turn is reached, and DeActivate clears it.
 */
using UnityEngine;

public class SaveCombo:PlayerStatusActiveSkill{

	bool _canAttack = true;

	/// <summary>
	/// canAttack defaults to true, which leaves attacks untouched.
	/// </summary>
	public SaveCombo(int numOfTurn,int id,bool canAttack = true){
		this._grouping     = new int[] { (int)SkillGrouping.INVALIDATE_COMBO_ATTACK };
		this._id           = id;
		this._numOfTurn    = numOfTurn;
		_canAttack         = canAttack;
	}

	public override void Activate(PlayerMonsterInstance playerMonster){
		SkillInstance.lab.AddStatus(new SaveComboStatus(playerMonster,_numOfTurn,_id,_canAttack));
	}

}

public class SaveComboStatus : PlayerStatus
{
	int _comboCount;
	bool _canAttack;


	public SaveComboStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn,int id,bool canAttack)
	{
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft    = numOfTurn;
		this.id     = id;
		_canAttack = canAttack;
	}


	public SaveComboStatus(int[] saveArray,ref int saveArrayCounter){
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		turnLeft    = saveArray[saveArrayCounter++];
		this.id     = saveArray[saveArrayCounter++];
		this._comboCount = saveArray[saveArrayCounter++];
		this._canAttack = saveArray[saveArrayCounter++] == 1 ? true:false;

	}
		

	public override void Activate()
	{
		iconIndex = IconIndex.ICON027;
		grouping = new int[]{ (int)SkillGrouping.INVALIDATE_COMBO_ATTACK }; ;

		// saveCombo is subscribed before PerformPlayerAttackFunc, so the combo is recorded before
		// any aim power is zeroed.
		SkillInstance.performPlayerAttackEvent += saveCombo;
		SkillInstance.startMoveGemEvent += SetCombo;
		SkillInstance.performPlayerAttackEvent += this.PerformPlayerAttackFunc;

		DisplayHint ();
	}

	public override void  DeActivate()
	{
		SkillInstance.performPlayerAttackEvent -= saveCombo;
		SkillInstance.startMoveGemEvent -= SetCombo;
		SkillInstance.performPlayerAttackEvent -= this.PerformPlayerAttackFunc;
		SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
	}

	void PerformPlayerAttackFunc(){
		// On the last turn, or when _canAttack is true, attacks are left as they are.
		if(turnLeft != 1 && !_canAttack){
			for(int i=0;i<Labyrinth.LevelPlayerMonster.Count;i++){
				Labyrinth.LevelPlayerMonster[i].mData.mAimPower = 0;
				Labyrinth.LevelPlayerMonster[i].JumpDigital();
				Labyrinth.delayPlayerAttack = true;
			}
		}
	}



	/// <summary>
	/// Overwritten on every player attack, so the last attack before the final turn's move is the
	/// one kept.
	/// </summary>
	void saveCombo(){
		_comboCount = Puzzle.protectedData.comboTextDisplayNum;
	}


	void SetCombo(){
		
		if(turnLeft == 1){
			// Example: a saved _comboCount of 5 sets the counter to 4, the display number to 5,
			// and all three TextAni1 fields to 4.
			Puzzle.protectedData.comboTextCounter   = _comboCount-1;
			Puzzle.protectedData.comboTextDisplayNum = _comboCount;
            TextAni1.instanse.storeCombo = Puzzle.protectedData.comboTextCounter;
            TextAni1.instanse.comboNum = Puzzle.protectedData.comboTextCounter;
            TextAni1.instanse.comboCount = Puzzle.protectedData.comboTextCounter;

        }

	}

	/// <summary>
	/// Runs at each round end, so the hint appears once turnLeft has reached 1.
	/// </summary>
	protected override void _InsideFuncCalledEachEndRound ()
	{
		DisplayHint ();
	}

	void DisplayHint(){
		if(turnLeft==1){
			SkillInstance.DisplayPlayerFaceHint (_playerMonsterInstance);
		}
	}

	public override void Save (int[] saveArray,ref int saveArrayCounter)
	{
		// Layout: type tag, player index, turnLeft, id, combo count, flag.
		saveArray [saveArrayCounter++] = (int)PlayerStatus.PlayerStatusName.SAVE_COMBO;
		saveArray [saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray [saveArrayCounter++] = turnLeft;
		saveArray [saveArrayCounter++] = id;
		saveArray [saveArrayCounter++] = _comboCount;
		saveArray [saveArrayCounter++] = _canAttack ? 1:0;
	}
}
