/*
 * Runs a tap-to-clear gem minigame on a 6-wide, 8-high board. A tap flood-fills the orthogonally
 * connected gems of the tapped type and removes them, plus neighbours on large groups and every
 * gem of that type when a level-2 gem is in the group. It then restacks the removed gems above the
 * top edge and animates gems into their new slots. The outer class forwards lifecycle hooks to one
 * nested PuzzleM, which must be built in _PreInitResources before the later hooks use it.
 * PuzzleM.Detect does the erase work and reports counts back through UpdateScore, which turns them
 * into score, gear and UI updates.
 */
using UnityEngine;
using System.Collections.Generic;

public class DC_MiniGame : MiniGame
{
	private PuzzleM puzzle;
	/// <summary>
	/// Per-gem points when a tap removes two gems or fewer in total; elimThreePlusRuneScore applies
	/// per gem once the total reaches three.
	/// </summary>
	private float elimTwoRuneScore = 6;
	private float elimThreePlusRuneScore = 12;

	public DC_MiniGame() { }

	protected override void _PreInitResources()
	{
		// The board is 6 columns by 8 rows, and a cell index is x + y*6.
		puzzle = new PuzzleM(this, 6, 8);
		puzzle.Create();
	}
	
	protected override void _Create()
	{
		puzzle.SetStartUpGemPos();
	}

	protected override void _PreStart()
	{
		puzzle.PreStartGame();
	}

	protected override void _Start()
	{
		puzzle.StartGame();
	}

	protected override void _DestroyForEachMiniGame()
	{
		camControl.buttonDetection.Enable( puzzle );	
	}

	protected override void _DestroyAll()
	{
		if( puzzle != null )
			puzzle.Destroy();
		puzzle = null;
	}
	
	public override int UpdateScore(int numErased, int numExtraErased, int combo) //numErased:이번에 지운 젬 갯수, numExtraErased:2차 특수효과로 제거한 젬 갯수
	{
		// After the game has ended, taps add nothing and the UI is not updated.
		if( gameState == GameState.Ended )
			return 0;
		
		float scoreToAdd = 0;

		// The rate is chosen on the whole count, extra gems included: 4 grouped plus 2 extra gives
		// 6 * 12 = 72 before combo.
		if( numErased + numExtraErased <= 2 )
			scoreToAdd = (numErased+numExtraErased) * elimTwoRuneScore;
		else
			scoreToAdd = (numErased+numExtraErased) * elimThreePlusRuneScore;

		// Each combo step multiplies by 1.2, capped at 11 steps (about 7.43x): combo 2 turns 72
		// into 103.68.
		if(combo != 0)
		{
			scoreToAdd *= Mathf.Pow(1.2f, Mathf.Min(combo,11));
		}

		// The fraction is dropped both here and in the return value, so the score and the returned
		// amount match.
		score += (int)scoreToAdd;

		// Checked from the highest threshold down; gear only changes when a threshold is met, so
		// below the first one it keeps its current value.
		if( score >= MiniGame_FloorAttribute.instance.requiredScoresToActivateSkills[2] )
			gear = 3;
		else if( score >= MiniGame_FloorAttribute.instance.requiredScoresToActivateSkills[1] )
			gear = 2;
		else if( score >= MiniGame_FloorAttribute.instance.requiredScoresToActivateSkills[0] )
			gear = 1;
		
		miniGameUI.SetScore(score, combo, gear);

		return (int)scoreToAdd;
	}
	
	public class PuzzleM : MiniGamePuzzleParent
	{
		public PuzzleM(MiniGame miniGameInstance, int puzzleWidth, int puzzleHeight) : base(miniGameInstance, puzzleWidth, puzzleHeight) { }

		public void Destroy()
		{
			if(destroyEachRoundT != null)
				GameObject.Destroy(destroyEachRoundT.gameObject);
			CommonDestroy();
			// Unhooks CheckTimeUp from UpdateControl.myEvent so it stops being invoked for this
			// destroyed puzzle.
			UpdateControl.myEvent -= CheckTimeUp;
		}

		int buttonDownGemType;
		int lastTouchedIndex;
		int lineDirectionY;
		int lineDirectionX;
		/// <summary>
		/// Seconds allowed between clears before Detect resets the combo count to zero.
		/// </summary>
		float comboResetTime = 3f;
		public void Create(bool[] emptyBlock = null)
		{
			// CommonCreate takes emptyBlock by ref, so CreatePuzzleBoard receives whatever array
			// it leaves there.
			CommonCreate( ref emptyBlock );
			
			Transform[] topWallBlocks = new Transform[puzzleWidth * puzzleHeight];

			Material _light = new Material( Puzzle.boardT_Renderer.sharedMaterial );
			
			//퍼즐보드의 형태를 만든다
			CreatePuzzleBoard(emptyBlock, NewPuzzleUtil.RandomElement(GemType.ALL_GEMTYPE, puzzleWidth, puzzleHeight), topWallBlocks, delegate(int index) {
				
				// Each block's press callback routes to ButtonDownFunc with that block's board
				// index.
				ButtonDownFunc(index);
			});

			movePuzzleGem = (new GameObject()).AddComponent<MovePuzzleGemM>();
			// The mover receives EndComputerPhase and the cell count (48 here), which is the most
			// gems Detect can queue in one refill.
			movePuzzleGem.Init(EndComputerPhase, puzzleWidth*puzzleHeight);
		}
		
		
		void ButtonDownFunc(int index)
		{
			// Taps are ignored after time-up, on empty cells, and on a gem the mover still has
			// queued from the last refill.
			if( isTimeUped )
				return;
			
			if( puzzleBlock[index] == null )
				return;
			
			for(int i=0;i<movePuzzleGem.posCounter;i++)
				if( movePuzzleGem.gem[i] == puzzleBlock[index].puzzleGemM.myT )
					return;
			currentPhase = Phase.MovingPhase;
			
			Detect(index);
		}
		
		
		void Detect(int index)
		{			
			// Converts the index to grid coordinates: index 13 on the 6-wide board is column 1,
			// row 2.
			int fingerDownPosX = index%puzzleWidth;
			int fingerDownPosY = index/puzzleWidth;
			
			// Marks left by the previous tap or by GetFlashIndex must be cleared, because
			// DetectOneGem stops at already-marked gems.
			for(int j=0;j<puzzleBlock.Length;j++)
				puzzleBlock[j].puzzleGemM.markedForRemoval = false;
			
			// Only the connected same-type group is marked here; neighbours and special effects
			// are added below.
			DetectOneGem(fingerDownPosX, fingerDownPosY);
			
			
			int[] holeCount = new int[puzzleWidth]; //젬이 제거된 줄의 갯수 세기. xIdx값이 같으면 한줄. holeCount[1] == 2는 xIdx값이 1인 줄에서 제거된 젬이 2개라는 의미.
			int i;
			int totalErased = 0;
			bool isSpecialActivated = false; //특수젬이 지워졌는지 알려줌
			List<int> removedIndexes = new List<int>(48);
			// The per-type counts feed the 5-for-1 tile rule below; only group gems count, not the
			// extra ones added later.
			for(i=0;i<puzzleBlock.Length;i++)
			{
				if(puzzleBlock[i].puzzleGemM.markedForRemoval)
				{
					removedIndexes.Add(i);
					eachElementErased[puzzleBlock[i].puzzleGemM.gemType]++;
					totalErased += 1;
					if( puzzleBlock[i].puzzleGemM.lv == 2 )
						isSpecialActivated = true;
				}
			}

			//제거젬이 없으면 다음 페이즈로
			if(removedIndexes.Count <= 1)
			{
				// DetectOneGem marks nothing for a lone gem, so a tap with no same-type neighbour
				// lands here and only checks whether time ran out.
				currentPhase = Phase.WaitForMouseDownPhase;
				EndComputerPhase();
				return;
			}

			Vector3 touchedPos = puzzleBlock[index].myT.position;
			int touchedGemType = puzzleBlock[index].puzzleGemM.gemType;
			UnFlash();

			bool isBigErase = false;
			if( removedIndexes.Count >= 5) //5개 이상 젬이 제거됐을 때
			{
				// Large groups also take every orthogonal neighbour of each group gem, whatever
				// its type; the xIndex edge checks stop -1/+1 from wrapping into the adjacent row.
				isBigErase = true;
				for(i=0;i<removedIndexes.Count;i++)
				{
					int xIndex = removedIndexes[i]%puzzleWidth;
					int yIndex = removedIndexes[i]/puzzleWidth;
					if( xIndex>0 && !puzzleBlock[removedIndexes[i]-1].puzzleGemM.markedForRemoval)
					{
						puzzleBlock[removedIndexes[i]-1].puzzleGemM.markedForRemoval = true;
						totalErased++;
						puzzleBlock[removedIndexes[i]-1].PlayWhiteBallEffect();
					}
					
					if( xIndex<puzzleWidth-1 && !puzzleBlock[removedIndexes[i]+1].puzzleGemM.markedForRemoval)
					{
						puzzleBlock[removedIndexes[i]+1].puzzleGemM.markedForRemoval = true;
						totalErased++;
						puzzleBlock[removedIndexes[i]+1].PlayWhiteBallEffect();
					}
					
					if( yIndex>0 && !puzzleBlock[removedIndexes[i]-puzzleWidth].puzzleGemM.markedForRemoval)
					{
						puzzleBlock[removedIndexes[i]-puzzleWidth].puzzleGemM.markedForRemoval = true;
						totalErased++;
						puzzleBlock[removedIndexes[i]-puzzleWidth].PlayWhiteBallEffect();
					}
					
					if( yIndex<puzzleHeight-1 && !puzzleBlock[removedIndexes[i]+puzzleWidth].puzzleGemM.markedForRemoval)
					{
						puzzleBlock[removedIndexes[i]+puzzleWidth].puzzleGemM.markedForRemoval = true;
						totalErased++;
						puzzleBlock[removedIndexes[i]+puzzleWidth].PlayWhiteBallEffect();
					}
				}
			}
			

			List<int> removedIndexes_choosedForTile = new List<int>(10);
			List<int> gemTypeForEachRemovedTile = new List<int>(10);
			// Every full 5 gems of one type in the group earn one removed cell that respawns as
			// that type with the flag set; type 0 is skipped. For example, 12 gems of type 3 yield
			// two cells and leave 2 in eachElementErased, since the remainder is not cleared here.
			for(int type=1;type<eachElementErased.Length;type++)
			{
				while(true)
				{
					if(eachElementErased[type] - 5 >= 0)
						eachElementErased[type] -= 5;
					else
						break;

					while(true)
					{
						// Redraws until it hits a removed cell not already chosen, so no cell gets
						// two tiles.
						int idx = RandLib.Range(0, removedIndexes.Count, 4);
						
						if(removedIndexes_choosedForTile.Contains(removedIndexes[idx]))
							continue;
	
						removedIndexes_choosedForTile.Add(removedIndexes[idx]);
						gemTypeForEachRemovedTile.Add(type);
						break;
					}
				}
			}


			bool playEatSound = false;
			if( isSpecialActivated )
			{
				// removedIndexes[0] is a group gem, so this is the tapped type; every remaining
				// gem of that type on the board is marked too.
				int specialGemType = puzzleBlock[removedIndexes[0]].puzzleGemM.gemType;
				for(i=0;i<puzzleBlock.Length;i++)
				{
					if( puzzleBlock[i].puzzleGemM.gemType == specialGemType && !puzzleBlock[i].puzzleGemM.markedForRemoval )
					{
						puzzleBlock[i].puzzleGemM.markedForRemoval = true;
						totalErased++;
						// With a big erase, the yellow effect below covers all marked gems
						// instead.
						if( !isBigErase )
						{
							playEatSound = true;
							puzzleBlock[i].PlayWhiteBallEffect();
						}
					}
				}
			}



			for(i=0;i<puzzleBlock.Length;i++)
			{
				if(puzzleBlock[i].puzzleGemM.markedForRemoval)
				{
					if( isBigErase )
					{
						playEatSound = true;
						puzzleBlock[i].PlayYellowBallEffect();
					}

					MiniGame.PuzzleBlockM block = puzzleBlock[i];
					block.Split();
					// Removed gems are stacked above _camControl.top per column in index order:
					// the third removed gem in column 2 goes to top + 2.5 gem widths.
					block.puzzleGemM.myT.position = new Vector3(block.puzzleGemM.myT.position.x
					                                            , _camControl.top + holeCount[block.xIndex]*widthOfGemBlock + widthOfGemBlock/2
					                                            , block.puzzleGemM.myT.position.z);
					holeCount[block.xIndex]++;
					
					// Moving the gem to the end of its column list is what lets the reassignment
					// below shift the remaining gems into the freed slots.
					puzzleGemsByCol[block.xIndex].Remove(block.puzzleGemM);
					puzzleGemsByCol[block.xIndex].Add(block.puzzleGemM);
					
					// Cells picked by the 5-for-1 rule get their earned type; the rest get a
					// random type.
					int effectIndex = removedIndexes_choosedForTile.IndexOf(i);
					if(effectIndex != -1)
						block.puzzleGemM.ChangeGem( gemTypeForEachRemovedTile[effectIndex], true );
					else
						block.puzzleGemM.ChangeGem( GemType.RandomVal );
					
					
				}
			}
			
			//만약 지웠을 때 지울 수 있는 젬이 판 위에 없으면 강제로 같은 색 젬을 추가
			if( !IsValidPuzzle() )
			{
				for(i=0;i<puzzleBlock.Length;i++)
				{
					if(puzzleBlock[i].puzzleGemM.markedForRemoval)
					{
						// The first marked cell copies the type from index i - puzzleWidth, or
						// from i + puzzleWidth when i is at most puzzleWidth, which also covers
						// the first cell of the second row.
						if(i > puzzleWidth)
							puzzleBlock[i].puzzleGemM.ChangeGem(puzzleBlock[i-puzzleWidth].puzzleGemM.gemType, false);
						else
							puzzleBlock[i].puzzleGemM.ChangeGem(puzzleBlock[i+puzzleWidth].puzzleGemM.gemType, false);
						break;
					}
				}
			}

			if( playEatSound )
				AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.eat5Gem), true);
			// The combo clip index is the total erased count, capped at 9 from 10 gems upward.
			AudioController.sfx.Play(Sound1.instance.combo[totalErased >= 10 ? 9 : totalErased], true);

			bool isComboReset = false;
			// A gap longer than comboResetTime since the last clear zeroes the combo, and a
			// lastTime of 0 means no clear has happened yet. A tap that resets never increments,
			// and only groups of three or more increment.
			if( Time.time - lastTime > comboResetTime && lastTime != 0 )
			{
				isComboReset = true;
				combo = 0;
				Debug.Log("COMBO INIT: " + combo);
			}
			if( !isComboReset && removedIndexes.Count > 2 )
			{
				combo++;
				Debug.Log("COMBO: " + combo);
			}
			lastTime = Time.time;

			// The extra count is everything beyond the group: big-erase neighbours plus
			// special-type gems.
			int addedScore = _miniGameInstance.UpdateScore(removedIndexes.Count, totalErased - removedIndexes.Count, combo);
			DisplayText(addedScore, touchedPos, touchedGemType);

			//movePuzzleGem의 각종 변수 초기화
			movePuzzleGem.posCounter = 0;
			// Rebuilds the board from the column lists. Gems whose position no longer matches
			// their new slot are queued for the mover, and each slot takes the gem at the same
			// list position.
			for(i=0;i<puzzleGemsByCol.Length;i++)
			{
				for(int j=0;j<puzzleGemsByCol[i].Count;j++)
				{
					if( puzzleGemsByCol[i][j].myT.position != puzzleBlocksByCol[i][j].oriGemPos) //판 밖에서부터 판 내에 도착할 수 있는 궤적 생성
					{
						movePuzzleGem.gem[movePuzzleGem.posCounter] = puzzleGemsByCol[i][j].myT;
						movePuzzleGem.targetPos[movePuzzleGem.posCounter] = puzzleBlocksByCol[i][j].oriGemPos;
						movePuzzleGem.posCounter++;
					}
					puzzleBlocksByCol[i][j].puzzleGemM = puzzleGemsByCol[i][j]; //퍼즐보드의 구조 정리
				}
			}
			movePuzzleGem.Enable(10);
			currentPhase = Phase.WaitForMouseDownPhase;
		}
		
		
		/// <summary>
		/// Flood-fills the orthogonally connected gems of the start cell's type. Each direction
		/// walks until it meets a different type or an already-marked gem, recursing from every
		/// newly marked gem. The start cell is only marked when a neighbour's recursion walks back
		/// to it, so a lone gem marks nothing, and marks are not cleared here.
		/// </summary>
		public void DetectOneGem(int fingerDownPosX, int fingerDownPosY)
		{
			//같은 색 젬 Detect
			int color = puzzleBlock[fingerDownPosX + puzzleWidth*fingerDownPosY].puzzleGemM.gemType;
			int length = 0;
			
			for(int searchXPos = fingerDownPosX+1;searchXPos<puzzleWidth;searchXPos++)
			{
				if(color == puzzleBlock[searchXPos + puzzleWidth*fingerDownPosY].puzzleGemM.gemType)
				{
					if(!puzzleBlock[searchXPos + puzzleWidth*fingerDownPosY].puzzleGemM.markedForRemoval)
					{
						puzzleBlock[searchXPos + puzzleWidth*fingerDownPosY].puzzleGemM.markedForRemoval = true;
						DetectOneGem(searchXPos, fingerDownPosY);
					}
					else
						break;
				}
				else
					break;
			}
			
			for(int searchXPos = fingerDownPosX-1;searchXPos>=0;searchXPos--)
			{
				if(color == puzzleBlock[searchXPos + puzzleWidth*fingerDownPosY].puzzleGemM.gemType)
				{
					if(!puzzleBlock[searchXPos + puzzleWidth*fingerDownPosY].puzzleGemM.markedForRemoval)
					{
						puzzleBlock[searchXPos + puzzleWidth*fingerDownPosY].puzzleGemM.markedForRemoval = true;
						DetectOneGem(searchXPos, fingerDownPosY);
					}
					else
						break;
				}
				else
					break;
			}
			
			for(int searchYPos = fingerDownPosY+1;searchYPos<puzzleHeight;searchYPos++)
			{
				if(color == puzzleBlock[puzzleWidth*searchYPos + fingerDownPosX].puzzleGemM.gemType)
				{
					if(!puzzleBlock[searchYPos*puzzleWidth + fingerDownPosX].puzzleGemM.markedForRemoval)
					{
						puzzleBlock[searchYPos*puzzleWidth + fingerDownPosX].puzzleGemM.markedForRemoval = true;
						DetectOneGem(fingerDownPosX, searchYPos);
					}
					else
						break;
				}
				else
					break;
			}
			
			for(int searchYPos = fingerDownPosY-1;searchYPos>=0;searchYPos--)
			{
				if(color == puzzleBlock[puzzleWidth*searchYPos + fingerDownPosX].puzzleGemM.gemType)
				{
					if(!puzzleBlock[searchYPos*puzzleWidth + fingerDownPosX].puzzleGemM.markedForRemoval)
					{
						puzzleBlock[searchYPos*puzzleWidth + fingerDownPosX].puzzleGemM.markedForRemoval = true;
						DetectOneGem(fingerDownPosX, searchYPos);
					}
					else
						break;
				}
				else
					break;
			}
		}
		
		void EndComputerPhase()
		{
			// Ends the game only once time is up; otherwise the next tap is awaited.
			if(isTimeUped == true)
				End();
		}
		
		/// <summary>
		/// True when any two orthogonally adjacent gems share a type, meaning some tap can still
		/// clear a group.
		/// </summary>
		protected override bool IsValidPuzzle()
		{
			for(int x=1;x<puzzleWidth;x++) //가로 쭈우욱
			{
				for(int y=0;y<puzzleHeight;y++)
				{
					if(puzzleBlock[y*puzzleWidth + x].puzzleGemM.gemType == puzzleBlock[y*puzzleWidth + x-1].puzzleGemM.gemType)
					{
						return true;
					}
				}
			}

			for(int x=0;x<puzzleWidth;x++) //세로 쭈우욱
			{
				for(int y=1;y<puzzleHeight;y++)
				{
					if(puzzleBlock[y*puzzleWidth + x].puzzleGemM.gemType == puzzleBlock[y*puzzleWidth + x-puzzleWidth].puzzleGemM.gemType)
					{
						return true;
					}
				}
			}

			return false;
		}
		
		/// <summary>
		/// Finds the largest same-type group for the hint flash. Each unvisited cell is
		/// flood-filled, its marks are cleared and recorded as visited, and only a strictly larger
		/// count replaces the best, so ties keep the earlier group. The winner is filled again to
		/// collect its indices, and arrowPath holds only the first of them.
		/// </summary>
		protected override int[] GetFlashIndex(out int[] arrowPath)
		{
			for(int j=0;j<puzzleBlock.Length;j++)
				puzzleBlock[j].puzzleGemM.markedForRemoval = false;
			
			int numberOfPuzzleBlocks = puzzleWidth*puzzleHeight;
			int numberOfFlashBlocks = 0;
			int highIndex = 0;
			
			bool[] flashedBlocks = new bool[numberOfPuzzleBlocks];
			
			for(int i=0;i<numberOfPuzzleBlocks;i++)
			{
				if( flashedBlocks[i] )
					continue;
				
				DetectOneGem(i%puzzleWidth, i/puzzleWidth);

				int counter = 0;
				for(int j=0;j<numberOfPuzzleBlocks;j++)
				{
					if(puzzleBlock[j].puzzleGemM.markedForRemoval)
					{
						puzzleBlock[j].puzzleGemM.markedForRemoval = false;
						flashedBlocks[j] = true;
						counter++;
					}
				}
				
				if(counter > numberOfFlashBlocks)
				{
					numberOfFlashBlocks = counter;
					highIndex = i;
				}
			}
			
			DetectOneGem(highIndex%puzzleWidth, highIndex/puzzleWidth);
			
			List<int> flashIndex = new List<int>(48);
			
			numberOfFlashBlocks = 0;
			for (int i=0;i<numberOfPuzzleBlocks;i++)
			{
				if(puzzleBlock[i].puzzleGemM.markedForRemoval)
				{
					puzzleBlock[i].puzzleGemM.markedForRemoval = false;
					flashIndex.Add(i);
				}
			}
			
			arrowPath = new int[]{flashIndex[0]};
			return flashIndex.ToArray();
		}
	}
}
