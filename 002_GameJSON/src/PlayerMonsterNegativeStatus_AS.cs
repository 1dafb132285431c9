/*
 * Applies a PlayerNegativeStatus for a number of turns to player monsters. An activeTime of 0, 1
 * or 2 makes this happen at once, just before the end of a whole round with a move, or after the
 * caster's next skill use outside co-op mode. Targets come from GetPlayerMonstersByType when a
 * type is given; otherwise they are every non-null monster in Labyrinth.LevelPlayerMonster. Each
 * status gets its own clone of the skill outcome.
 */
using System.Xml.XPath;
using UnityEngine;
using G = Gem;

public class PlayerMonsterNegativeStatus_AS : ActiveSkill {

	int _numOfTurn;
	PlayerMonsterGetType _type;
	int[] _args;
	IconIndex _playerStatusIcon;
	int _id;
	SkillOutcome _skillOutcome;
	int _activeTime;
	PlayerMonsterInstance _playerMonster;
	int[] _grouping;

	public PlayerMonsterNegativeStatus_AS(int[] grouping, int numOfTurn, int bossSkillID, IconIndex playerStatusIcon,  PlayerMonsterGetType type = PlayerMonsterGetType.NONE, int[] args = null, SkillOutcome skillOutcome = null, int activeTime = 0){
		_numOfTurn = numOfTurn;
		_type = type;
		_args = args;
		_playerStatusIcon = playerStatusIcon;
		_id = bossSkillID;
		_skillOutcome = skillOutcome;
		_activeTime = activeTime;
		_grouping = grouping;
	}

	public override bool CheckCanUse()
	{
		// Usability depends only on whether this status grouping may be applied, checked with 0 as
		// the second argument.
		return Status.CanUseThisPlayerStatus(_grouping, 0);
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		_playerMonster = playerMonster;
		// Any other activeTime only stores the caster and applies nothing.
		switch(_activeTime){
			case 0:
				ActualActive();
				break;
			case 1:
				SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
				break;
			case 2:
				SkillInstance.endUseSkillEvent += EndUseSkillFunc;
				break;
		}
	}

	void EndUseSkillFunc(ActiveSkill activeSkill, PlayerMonsterInstance caster){
		// Another monster's skill, or co-op mode, returns early and keeps the subscription for a
		// later skill use.
		if(caster != _playerMonster || Game.runtimeData.isCoopMode)
			return;
		
		ActualActive();
		// The game is saved right after the status has been added.
		RestoreGameplay.SaveGame(false);
	}

	void BeforeEndWholeRoundFunc(){
		if (Puzzle.protectedData.haveMoved) {
			ActualActive();	
		}
	}

	void ActualActive(){
		AddPlayerStatus(_numOfTurn, _playerMonster);
		// Both handlers are removed whichever path ran, so one activation adds the status at most
		// once; removing a handler that was never added is a no-op for C# events.
		SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;	
		SkillInstance.endUseSkillEvent -= EndUseSkillFunc;	
	}

	protected void AddPlayerStatus(int outputRound, PlayerMonsterInstance playerMonster)
	{
		if(_type != PlayerMonsterGetType.NONE){
			PlayerMonsterInstance[] playerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonster);
			for(int i = 0; i < playerMonsterInstance.Length; i++){
				if(playerMonsterInstance[i] != null){
					SkillInstance.lab.AddPlayerMonsterStatus(new PlayerNegativeStatus(outputRound, _id, playerMonsterInstance[i], _playerStatusIcon, (int)_type, _skillOutcome.Clone(), 0, 0, playerMonsterInstance[i]._team, _grouping, false), true);				
				}
			}
		}else{
			for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++){
				if(Labyrinth.LevelPlayerMonster[i] != null){
					SkillInstance.lab.AddPlayerMonsterStatus(new PlayerNegativeStatus(outputRound, _id, Labyrinth.LevelPlayerMonster[i], _playerStatusIcon, (int)_type, _skillOutcome.Clone(), 0, 0, Labyrinth.LevelPlayerMonster[i]._team, _grouping, false), true);
				}
			}
		}
	}
}
