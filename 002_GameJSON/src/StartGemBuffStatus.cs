/*
 * Player status that activates gem statuses on board positions for a number of turns and
 * deactivates them when the count runs out. A normal Activate chooses the positions through
 * SetGemList. The save-array constructor rebuilds the same state from the layout Save writes and
 * re-activates each gem status at its saved position. Both paths subscribe EndWholeRoundFunc,
 * which counts down turnLeft on whole rounds with a move and calls DeActivate at zero or below.
 */
using System.Collections.Generic;

public class StartGemBuffStatus : PlayerStatus
{
	IconIndex _iconIndex;
	int _gemPattern;
	StartPointBuffGemStatus[] _gemStatus;
	int[] gemPos;
	PlayerMonsterInstance _playerMonster;

	public StartGemBuffStatus(int id, int[] _grouping, int numOfTurn, IconIndex iconIndex, int gemPattern, StartPointBuffGemStatus[] gemStatus, PlayerMonsterInstance playerMonster)
	{
		this.id = id;
		grouping = _grouping;
		this.turnLeft = numOfTurn;
		this._gemStatus = gemStatus;
		this._iconIndex = iconIndex;
		this._gemPattern = gemPattern;
		this._playerMonster = playerMonster;
	}

	public StartGemBuffStatus(int[] saveArray, ref int saveArrayCounter)	{
		if(saveArray != null){
			// Save writes 129 first, but it is not read here, so the counter must already be past
			// that tag.
			this.turnLeft = saveArray[saveArrayCounter++];
			id = saveArray[saveArrayCounter++];
			_iconIndex = (IconIndex)saveArray[saveArrayCounter++];
			this.iconIndex = _iconIndex;
			_gemPattern = saveArray[saveArrayCounter++];
			int playerMonsterTeam = saveArray[saveArrayCounter++];
			for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++){
				// The owner is found by team number and the first match wins; with no match
				// _playerMonster stays null.
				if(Labyrinth.LevelPlayerMonster[i]._team == playerMonsterTeam){
					this._playerMonster = Labyrinth.LevelPlayerMonster[i];
					break;
				}				
			}			
			// Gem statuses come from the skill with this id, then are bound to the owner and
			// activated at the saved positions in saved order.
			StartGemBuff_AS startGemBuff_AS = (StartGemBuff_AS)ActiveSkill.SkillInit(id);
			this._gemStatus = startGemBuff_AS.GetStatuses();
			this.gemPos = new int[saveArray[saveArrayCounter++]];
			for(int i = 0; i < gemPos.Length; i++){
				this.gemPos[i] = saveArray[saveArrayCounter++];	
				this._gemStatus[i].SetPlayerMonsterInstance(this._playerMonster);
				this._gemStatus[i].Activate(Puzzle.protectedInstance.puzzleGems[gemPos[i]], null, null);				
			}
			int[] _grouping = new int[saveArray[saveArrayCounter++]];
			for(int i = 0; i < _grouping.Length; i++){
				_grouping[i] = saveArray[saveArrayCounter++];
			}
			this.grouping = _grouping;	

			SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		}
	}

	public override void Activate()
	{
		// While restoring, the save-array constructor has already placed the gems and subscribed,
		// so returning here avoids a second subscription.
		if(RestoreGameplay.isRestoring)
			return;

		iconIndex = _iconIndex;

		SetGemList();		
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	void SetGemList()
	{

		// Only pattern 1 places gems; any other value places none and leaves gemPos unset.
		switch (_gemPattern)
		{
			case 1:
				// Three of these four fixed cells are chosen, each removed after use so no cell
				// repeats; _gemStatus needs at least three entries.
				List<int> gemPosList = new List<int>(){0, 5, 29, 24};
				gemPos = new int[3];
				for(int i = 0; i < 3; i++){
					int index = RandLib.Shuffle(gemPosList, 1, 4)[0];
					this._gemStatus[i].Activate(Puzzle.protectedInstance.puzzleGems[index], null, null);
					gemPos[i] = index;
					gemPosList.Remove(index);
				}
				
					
				break;
		}
	}

	public override void DeActivate()
	{
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;	

		for(int i = 0; i < this._gemStatus.Length; i++){
			this._gemStatus[i].DeActivate();
		}
	}



	void EndWholeRoundFunc()
	{
		if(Puzzle.protectedData.haveMoved){
			this.turnLeft--;
			if(this.turnLeft <= 0){
				this.DeActivate();
			}
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)	{	
		// 129 tags this status type in the save array; gem positions and grouping each follow
		// their own length slot.
		saveArray[saveArrayCounter++] = 129;
		saveArray[saveArrayCounter++] = this.turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = (int)_iconIndex;
		saveArray[saveArrayCounter++] = _gemPattern;
		saveArray[saveArrayCounter++] = _playerMonster._team;
		saveArray[saveArrayCounter++] = gemPos.Length;
		for(int i = 0; i < gemPos.Length; i++){
			saveArray[saveArrayCounter++] = gemPos[i];
		}
		saveArray[saveArrayCounter++] = grouping.Length;
		for(int i = 0; i < grouping.Length; i++){
			saveArray[saveArrayCounter++] = grouping[i];
		}		
	}

}
