/*
 * Places a bomb-like fossil icon on one puzzle gem and watches finger and drag events on the
 * board; when the player's finger starts on or passes over that gem, it stops the move, ends the
 * round early if the time bar is running, plays an effect and applies the optional damage. Event
 * handlers are attached in ActualActive and detached in _DeActivate, which every exit path (touch,
 * game over, enemy death, wave end) goes through. A status cleared by game over without being
 * touched re-adds a fresh copy after a successful retry. Save data is a flag followed by the type
 * and the damage times one hundred.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FossilGemStatus : GemStatus
{
	/// <summary>
	/// The numeric values are written to the save array as ints and cast back on load, so changing
	/// them breaks existing saves.
	/// </summary>
	public enum FossilType
	{
		NormalFossil = 0x01,
		RoseFossil = 0x02
	}

	/// <summary>
	/// Built only when the touch damage is negative; stays null otherwise, and BombTouched then
	/// skips the damage step.
	/// </summary>
	SO_PlayerDamageTakenWhenCalled _skillOutcomeWhenTouch;

	/// <summary>
	/// Set on every finger-down, so it only reflects the most recent press on the board.
	/// </summary>
	private bool fingerDownThisGem;

	private FossilType _fossilType; 
	private float _damageWhenTouch;
	private bool _keepAfterEnemyDie;
	private bool _cleanWhenGameOver;
	/// <summary>
	/// Together with gameOvered, decides in _DeActivate whether the status comes back after a
	/// retry.
	/// </summary>
	private bool touched;
	private bool gameOvered;

	public FossilGemStatus(float damageWhenTouch = 0f,FossilType fossilType = FossilType.NormalFossil,bool keepAfterEnemyDie = true, bool cleanWhenGameOver = false) : base()
	{
		_index = 11;
		_fossilType = fossilType;
		_damageWhenTouch = damageWhenTouch;
		_keepAfterEnemyDie = keepAfterEnemyDie;
		_cleanWhenGameOver = cleanWhenGameOver;
	}

	protected override void _Activate()
	{
		// During a restore or a monster merge the setup is skipped; after a restore, _Load calls
		// ActualActive itself once the saved values are read.
		if(!RestoreGameplay.isRestoring && !RestoreGameplay.isMergingMonster && !RestoreGameplay.isIntegratingOrMergingMonster)
		{
			ActualActive();
		}
	}

	private void ActualActive()
	{
		if(_damageWhenTouch < 0)
		{
			_skillOutcomeWhenTouch = new SO_PlayerDamageTakenWhenCalled(_damageWhenTouch,true,true,true);	
		}
		touched = false;
		gameOvered = false;

		
		if(!_keepAfterEnemyDie && cyg != null)
		{
			cyg.dieEvent += DieFunc;
		}

		SkillInstance.movingGemEvent 				+= MovingGemFunc;
		SkillInstance.fingerDownEvent += FingerDownFunc;
		SkillInstance.gameOverEvent 				+= GameOverFunc;
		SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundEvent; 
		
		// Loaded before the switch so the material is still set for a type value outside the two
		// cases.
		Material fossilMat = Resources.Load("BossResources/bombGemMat") as Material;
		switch(_fossilType)
		{
			case FossilType.NormalFossil:
				fossilMat = Resources.Load("BossResources/bombGemMat") as Material;
				break;
			case FossilType.RoseFossil:
				fossilMat = Resources.Load("BossResources/FossilGem_Rose_Mat") as Material;
				break;
		}


		Vector3 pos = new Vector3(0,0,-1);
		Vector3 rot = new Vector3(0,0,329.6303f);
		puzzleGem.AppendIcon(fossilMat,index,pos,rot,Vector3.one,false);	
	}

	private void DieFunc(EnemyInstance enemyInstance)
	{
		if(enemyInstance == cyg)
		{
			_DeActivate();
		}
	}

	private void FingerDownFunc(int xIndex,int yIndex)
	{
		// True only when the press lands on this gem's column and row; any later drag then
		// triggers the bomb.
		fingerDownThisGem = (xIndex == puzzleGem.colIndex && yIndex == puzzleGem.rowIndex);
	}

	private void MovingGemFunc(int xIndex,int yIndex,ref bool instantStop)
	{
		// Marks the board as moved the first time a gem moves in this round.
		if(!Puzzle.instance.blockHaveMoved)
			Puzzle.protectedData.haveMoved = true;

		// Both branches stop the drag at once: either the drag started on this gem, or it has just
		// reached this gem's cell.
		if(fingerDownThisGem)
		{
			instantStop = true;
			BombTouched();
		}

		else if(xIndex == puzzleGem.colIndex && yIndex == puzzleGem.rowIndex)
		{
			instantStop = true;
			BombTouched();
		}
	}

	private void BombTouched()
	{
		touched = true;
		// Only when the timer is still running is it turned off and the player round ended; the
		// end waits one frame through EndTime.
		if(Puzzle.timeBar.enabled)
		{
			Puzzle.timeBar.enabled = false;
			CoroutineControl.instance.StartCoroutine( EndTime());
		}
		if(puzzleGem != null)
		{
			// The effect is spawned slightly in front of the fossil icon and destroyed two seconds
			// later, even if the gem is gone by then.
			GameObject deathEffect = GameObject.Instantiate(GameplayResourcesLoader.LoadPrefab(GameplayResourcesLoader.PrefabID.Death02_BombGemBossEffect),puzzleGem.GetAppendIconT(index).position + new Vector3(0,0,-1),Quaternion.identity) as GameObject;
			CoroutineControl.instance.DoLater(
				() =>
				{
					if(deathEffect != null)
					{
						GameObject.Destroy(deathEffect);
					}
				},2f
			);
		}
		if(_skillOutcomeWhenTouch != null)
		{
			_skillOutcomeWhenTouch.Activate(null,cyf,cyg,null);	
		}
		// Removing the status here also unsubscribes MovingGemFunc, so a single drag cannot
		// trigger the same fossil twice.
		_DeActivate();
	}

	IEnumerator EndTime()
	{  
		yield return new WaitForEndOfFrame();
		Puzzle.instance.endPlayerRoundFromTimeBar(null);
	}

	private void GameOverFunc()
	{
		gameOvered = true;
		_DeActivate();
	}

	private void RetrySuccessFunc()
	{
		// Unsubscribes first so the status is restored only once per game over.
		SkillInstance.retrySuccessEvent 	-= RetrySuccessFunc;
		// Rebuilds the status with the same settings; the new instance goes through _Activate
		// again.
		puzzleGem.AddStatus(new FossilGemStatus(_damageWhenTouch,_fossilType,_keepAfterEnemyDie,_cleanWhenGameOver));
		RestoreGameplay.SaveGame(false);
	}

	private void BeforeEndWholeRoundEvent()
	{
		// A fossil not meant to outlive its enemy is also removed when the labyrinth is ready for
		// the next wave.
		if(!_keepAfterEnemyDie && Labyrinth.CanMoveToNextWave() )
		{
			_DeActivate();
		}
	}

	protected override void _DeActivate()
	{
		// Only an untouched fossil removed by game over, with _cleanWhenGameOver false, waits for
		// a retry to come back.
		if(!_cleanWhenGameOver && !touched && gameOvered)
		{
			SkillInstance.retrySuccessEvent 	+= RetrySuccessFunc;
		}
		base._DeActivate();
		puzzleGem.RemoveStatus(this);
		puzzleGem.DestroyAppendIcon(_index);
		SkillInstance.gameOverEvent 				-= GameOverFunc;
		SkillInstance.movingGemEvent 				-= MovingGemFunc;
		SkillInstance.fingerDownEvent -= FingerDownFunc;
		SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundEvent; 
		if(cyg != null)
			cyg.dieEvent -= DieFunc;
	}
	
	protected override void _Save (int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] 											= _isActivated? 1 : -1;
		if(!_isActivated)
		{
			return;
		}
		else
		{
			saveArray[saveArrayCounter++] 											= (int)_fossilType;
			// Damage is stored as hundredths: -1.5 is written as -150 and read back as -1.5, while
			// -1.234 becomes -123 and returns as -1.23.
			saveArray[saveArrayCounter++] 											= (int)(_damageWhenTouch * 100f);
		}
	}

	protected override void _Load (int[] saveArray, ref int saveArrayCounter)
	{
		// A -1 flag means the status was inactive when saved, and no further fields follow it.
		if(saveArray[saveArrayCounter++] == -1)
		{
			return;
		}
		_fossilType 								= (FossilType)saveArray[saveArrayCounter++];
		_damageWhenTouch 							= saveArray[saveArrayCounter++]/100f;
		ActualActive();
	}
}
