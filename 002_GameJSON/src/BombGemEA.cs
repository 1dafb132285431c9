/*
 * Places a bomb on a random puzzle gem once the player starts dragging, and fires its effects when
 * the dragged gem reaches that cell. Activate subscribes handlers to SkillInstance events. The
 * first movingGemEvent of a round places the bomb, and later moves onto the bomb cell call
 * BombTouched, which ends the move timer, spawns an effect and may queue a zero-attack player turn
 * and repeated enemy hits. FingerUpFunc restores the gem, EndWholeRoundFunc resets for the next
 * round, and DeActivate unsubscribes handlers and destroys the bomb object. The bomb is shown
 * either as a hand icon appended to the gem or as a separate sprite that hides the gem.
 */
using UnityEngine;
using System.Collections;

public class BombGemEA : BombGemParent
{
	GameObject bombGO;
	Renderer bombR;
	Transform bombT;
	int bombXIndex;
	int bombYIndex;
	/// <summary>
	/// True while no bomb is placed for the current round, so the next movingGemEvent places one
	/// instead of testing for a hit.
	/// </summary>
	bool notMovingGem;
	PuzzleGem bombGem;
	
	/// <summary>
	/// Cell of the last fingerDownEvent, -1 until one arrives; DisplayBomb avoids placing the bomb
	/// there.
	/// </summary>
	int fingerDownXIndex = -1;
	int fingerDownYIndex = -1;
	
	bool _useHandSymbol;
	
	Vector3 appendIconLocalPos = new Vector3(0, 0, -1);
	Vector3 appendIconRotation = Vector3.zero;
	Vector3 appendIconLocalScale = Vector3.one;
	Material mat;
	
	public int index;
	
	/// <summary>
	/// Number of enemy hits queued by BombTouched; zero queues no extra enemy attack.
	/// </summary>
	int _multipleHitNum;
	bool _attackZeroWhenTouched;
	
	public BombGemEA(SkillOutcome skillOutcomeWhenBombTouched, bool useHandSymbol = false, int multipleHitNum = 0, bool attackZeroWhenTouched = false)
	{
		_skillOutcomeWhenBombTouched = skillOutcomeWhenBombTouched;
		_useHandSymbol = useHandSymbol;
		_multipleHitNum = multipleHitNum;
		_attackZeroWhenTouched = attackZeroWhenTouched;
	}
	
	void EnemyAttack()
	{
		CoroutineControl.instance.StartCoroutine(EnemyAttackDelay());
	}
	
	IEnumerator EnemyAttackDelay()
	{
		if (!_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
		{
			int tmpNumTimeAttack = _multipleHitNum;
			
			// A blocked multipleAttack attribute reduces the burst to a single hit.
			if (EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.multipleAttack))
				tmpNumTimeAttack = 1;
			
			// Raises the shared wait only when it is below 0.4; for example, 3 hits give 0.2 * 3 +
			// 0.2 = 0.8 seconds.
			if (Labyrinth.waitToPerformEnemyAttackTime < 0.4f)
				Labyrinth.waitToPerformEnemyAttackTime = 0.2f * tmpNumTimeAttack + 0.2f;
			
			float damage = _enemyInstance.mData.mAttack;
			
			for (int i = 0; i < tmpNumTimeAttack; ++i)
			{
				Labyrinth.instance.EnemyStartAttack(_enemyInstance, damage);
				// Hits are spaced by the effect's hit delay plus 0.2 seconds, or by 0.2 seconds
				// when there is no effect.
				yield return new WaitForSeconds(_enemyInstance.GetEnemyAttackEffect() == null ? 0.2f : _enemyInstance.GetEnemyAttackEffect().GetHitDelayTime() + 0.2f);
			}
		}
	}
	
	public override void Activate(EnemyInstance enemyInstance)
	{
		if (_useHandSymbol)
			enemyInstance.DisplayBossIcon(IconIndex.ICON301);
		else
			enemyInstance.DisplayBossIcon(IconIndex.ICON151);
		
		_enemyInstance = enemyInstance;
		
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
		
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.endWholeRoundForExtraMoveGemEvent += EndWholeRoundFunc;
		
		SkillInstance.movingGemEvent += MovingGemFunc;
		
		SkillInstance.fingerUpEvent += FingerUpFunc;
		
		CreateBomb();
		notMovingGem = true;
		
		bombEffect = GameplayResourcesLoader.LoadPrefab(GameplayResourcesLoader.PrefabID.Death02_BombGemBossEffect);
		
		SkillInstance.gameOverEvent += GameOverFunc;
		
		SkillInstance.fingerDownEvent += FingerDownFunc;
		
		index = enemyInstance.fakeEnemyIndex;
	}
	
	public void DeActivate(EnemyInstance enemyInstance = null)
	{
		// An enemy that has an evolution keeps its handlers unless a monster merge is in progress.
		if (_enemyInstance.mData.haveEvolution && !RestoreGameplay.isMergingMonster)
			return;
		
		if (_useHandSymbol && bombGem != null)
			bombGem.DestroyAppendIcon(index);
		
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackEvent;
		
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.endWholeRoundForExtraMoveGemEvent -= EndWholeRoundFunc;

		SkillInstance.movingGemEvent -= MovingGemFunc;
		
		SkillInstance.fingerUpEvent -= FingerUpFunc;
		
		SkillInstance.gameOverEvent -= GameOverFunc;
		
		SkillInstance.fingerDownEvent -= FingerDownFunc;
		
		SkillInstance.performEnemyAttackEvent -= EnemyAttack;
		
		Object.Destroy(bombGO);
	}
	
	void FingerDownFunc(int xIndex, int yIndex)
	{
		fingerDownXIndex = xIndex;
		fingerDownYIndex = yIndex;
	}
	
	void PerformPlayerAttackEvent()
	{
		bool havePlayer = false;		
		
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
		{
			// Each player monster with aim power above 0.1 has it cleared and shows a jump, and
			// the player attack is then delayed.
			if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
			{
				Labyrinth.LevelPlayerMonster[i].mData.mAimPower = 0;	
				Labyrinth.LevelPlayerMonster[i].JumpDigital();
				havePlayer = true;
			}
		}
		
		if (havePlayer)
		{	
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
			Labyrinth.delayPlayerAttack = true;
		}
		
		// Removes itself so the cleared attack applies once per touch.
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackEvent;
	}
	
	/// <summary>
	/// The first call of a round places the bomb away from the current cell; later calls compare
	/// the current cell with the bomb's cell.
	/// </summary>
	void MovingGemFunc(int xIndex, int yIndex, ref bool instantStop)
	{
		if (notMovingGem)
		{
			notMovingGem = false;
			DisplayBomb(xIndex, yIndex);
		}
		else if (xIndex == bombXIndex && yIndex == bombYIndex)
			BombTouched();
	}
	
	void GameOverFunc()
	{
		if (Puzzle.duringPuzzleRound)
		{
			// Holds the game-over animation until the round ends; the handler added below releases
			// the hold once and then unsubscribes.
			++Puzzle.blockGameOverAniCounter;
			SkillInstance.endWholeRoundEvent += RemoveBlockGameOverCounter;
		}
	}
	
	void RemoveBlockGameOverCounter()
	{
		--Puzzle.blockGameOverAniCounter;
		SkillInstance.endWholeRoundEvent -= RemoveBlockGameOverCounter;
	}
	
	void FingerUpFunc()
	{
		if (bombGem == null)
			return;
		
		if (!_useHandSymbol)
			bombR.enabled = false;
		
		if (_useHandSymbol && bombGem != null)
			bombGem.DestroyAppendIcon(index);
		
		bombGem.myR.enabled = true;
		bombGem.RemoveBlock();
	}
	
	void EndWholeRoundFunc()
	{
		if (_skillOutcomeWhenBombTouched != null)
			_skillOutcomeWhenBombTouched.DeActivate();
		notMovingGem = true;
		
		// Attack handlers queued by BombTouched are removed only when a move was made this round.
		if (Puzzle.protectedData.haveMoved)
		{
			SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackEvent;
			
			SkillInstance.performEnemyAttackEvent -= EnemyAttack;
		}
	}
	
	void BombTouched()
	{
		if (_skillOutcomeWhenBombTouched != null)
			_skillOutcomeWhenBombTouched.Activate(null, _enemyInstance, null);
		
		// A negative time left ends the current move.
		Puzzle.timeBar.timeLeft = -1;
		if (bombEffect != null)
				Object.Instantiate(bombEffect, (_useHandSymbol ? bombGem.myT.position : bombT.position) + new Vector3(0, 0, -1), Quaternion.identity);
		
		if (_attackZeroWhenTouched)
			SkillInstance.performPlayerAttackEvent += PerformPlayerAttackEvent;
		
		if (_multipleHitNum > 0)
			SkillInstance.performEnemyAttackEvent += EnemyAttack;
	}
	
	void CreateBomb()
	{
		if (bombGO == null)
		{
			if (_useHandSymbol)
			{
				mat = (Material)Resources.Load("BossResources/handGrapGemMat");
				mat.mainTexture = ResourcesManager.TextureLoader.LoadMiscTexture("HandGrap_T128_RGBA4");
				
				appendIconLocalPos = new Vector3(0, 0, -1);
				appendIconRotation = new Vector3(0, 0, 329.6303f);
			}
			else
			{
				// The sprite is a sixth of the width wide, one column of the six-column grid
				// indexed below.
				bombT = GUILib.addPicRelateToWidth(0, 0, 0.16666666666666666666666666666667f, MaterialLib.puzzleMat, MaterialLib.lv1GemUV[8]);
				bombGO = GUILibObject.tmpGO;
				bombR = CreateRect.tmpR;
				bombR.enabled = false;
			}
		}
	}
	
	void DisplayBomb(int exceptIndexX, int exceptIndexY)
	{
		if (_useHandSymbol && bombGem != null)
			bombGem.DestroyAppendIcon(index);
		
		Vector3 tmpLocalPos = appendIconLocalPos;
		
		// Moves the icon slightly further forward than its base position.
		tmpLocalPos.z -= 0.01f;
		
		int i = RandLib.Range(0, 6, 1);
		
		int j = RandLib.Range(0, 5, 1);
		
		// Counts back from the last gem. With 30 gems, i = 2 and j = 1 give 29 - 8 = 21, which is
		// column 3, row 3.
		int bombIndex = Puzzle.protectedInstance.puzzleGems.Length - 1 - (j * 6 + i);
		
		bombXIndex = bombIndex % 6;
		bombYIndex = bombIndex / 6;
		
		// A clash with the dragged cell or the finger-down cell shifts the bomb two columns right,
		// wrapping past column 5 to 0 (for example, 4 becomes 0). The new cell is not checked
		// again.
		if ((bombXIndex == exceptIndexX && bombYIndex == exceptIndexY) || (bombXIndex == fingerDownXIndex && bombYIndex == fingerDownYIndex))
		{
			bombXIndex += 2;
			if (bombXIndex > 5)
				bombXIndex = 0;
			
			bombIndex = bombXIndex + bombYIndex * 6;
		}
		
		bombGem = Puzzle.protectedInstance.puzzleGems[bombIndex];
		
		if (_useHandSymbol)
		{
			bombGem.AppendIcon(mat, index, tmpLocalPos, appendIconRotation, appendIconLocalScale, false, true, false);
			
			Object.Destroy((GameObject)(Object.Instantiate(AssetBank.changeElementParticleGO, Puzzle.protectedInstance.puzzleGems[bombIndex].myT.position + new Vector3(0, 0, 0) - new Vector3(0, 0, 1), Quaternion.identity)), 1);
		}
		else
		{
			bombT.position = Puzzle.protectedInstance.puzzleGems[bombIndex].myT.position + new Vector3(0, 0, 0);
		
			bombR.enabled = true;
			// Hides the gem under the bomb sprite.
			bombGem.myR.enabled = false;
			
			Object.Destroy((GameObject)(Object.Instantiate(AssetBank.changeElementParticleGO, bombT.position - new Vector3(0, 0, 1), Quaternion.identity)), 1);
		}
		
		// FingerUpFunc later calls RemoveBlock on this gem.
		if (Puzzle.protectedData.isFreeToMoveWithinTime)
			bombGem.AddBlock();
	}
}
