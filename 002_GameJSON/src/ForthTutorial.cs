/*
 * Runs a scripted tutorial as a state machine on `step`, which starts at -4; each `showTutorial`
 * call sets up the board, dialog, masks and arrows for the current step. Steps move on through
 * three kinds of trigger: `NextStep` subscribed to `SkillInstance.enterBattleZoneEvent`, a
 * coroutine `NextStep` after `hintAppearTime`, and a per-update poll (`_CheckIfEnemyTapped`) that
 * waits for an enemy to be selected. While dialogs play, `GUILibObject.blockControlMaskC` is
 * enabled to block input. It is disabled again when the player must tap or clear something.
 */
using UnityEngine;

public partial class ForthTutorial : Tutorial
{
	void Awake()
	{
		MyAwake ();

		// Starting at -4 makes the first `showTutorial` call run the board-setup case, before the
		// numbered steps from 0 upward.
		step = -4;
		// There are seven keys, as many as the cases below that call `ShowDialog` (-3, -1, 2, 3,
		// 6, 7, 8).
		helpStrings = new string[]
		{
			"TUTORIAL_30",
			"TUTORIAL_52", // 2.8
			"TUTORIAL_31",
			"TUTORIAL_32",
			"TUTORIAL_33", // 2.8
			"TUTORIAL_34", // 2.8
			"TUTORIAL_35"  // 2.8
		};
	}


	public override void showTutorial ()
	{
		switch(step)
		{
		case -4: // 點扳手1次
			Puzzle.protectedInstance.useFixedDrop = true;
            ArrangePuzzle ();
			// These element overrides must come after `ArrangePuzzle` and before
			// `UpdatePuzzleAppearance`, or they would be overwritten or never drawn.
			Puzzle.protectedInstance.puzzleGems [0].element = 1;
			Puzzle.protectedInstance.puzzleGems [1].element = 6;
			Puzzle.protectedInstance.puzzleGems [2].element = 4;
			Puzzle.protectedInstance.puzzleGems [3].element = 1;
			Puzzle.protectedInstance.puzzleGems [4].element = 1;
			Puzzle.protectedInstance.puzzleGems [5].element = 6;
			Puzzle.protectedInstance.puzzleGems[6].element = 2;
			Puzzle.protectedInstance.puzzleGems[21].element = 2;
			Puzzle.protectedInstance.puzzleGems[25].element = 2;
			Puzzle.protectedInstance.puzzleGems[26].element = 2;
			Puzzle.protectedInstance.puzzleGems[27].element = 4;
			Puzzle.protectedInstance.puzzleGems[28].element = 2;
			Puzzle.protectedInstance.puzzleGems[29].element = 2;
            UpdatePuzzleAppearance ();
			
			// The tutorial moves past this step only when the battle-zone event fires.
			SkillInstance.enterBattleZoneEvent += NextStep;
			break;
			

		case -3: // 打綠怪給玩家看
			ShowDialog ();
			break;
			
		case -2: // help1
			Owl.instance.Kill ();
			GUILibObject.blockControlMaskC.enabled = false;
			GUILibObject.currentGUILayer = 11;
			Tutorial.maskGO = GUILib.DrawMask (0.45f, 0.1f, 0.1f, 0.25f, 0.1f).gameObject;
			// Checked on every update until a target is selected; the handler then advances to
			// step -1 and unsubscribes itself.
			UpdateControl.myEvent += _CheckIfEnemyTapped;
			
			// Places the arrow 0.3 units below the third enemy button, with a z one less than the
			// `fakePuzzleGem` layer.
			arrow = Arrow.Create(Labyrinth.enemyButtonT[2].position + new Vector3(0f, -0.3f, 
				GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem) - 1f), Arrow.direction.UP, 0);
			arrow.PlaySmallAnimation();
			
			arrowT = arrow.transform;
			arrowT.localScale = new Vector3(0.004166667f, 0.004166667f, 0.004166667f);
			break;
			
		case -1:
			GUILibObject.blockControlMaskC.enabled = true;
			ShowDialog();
			
			// The prediction is computed while enemy 2 has a huge HP. The HP is then dropped to 1,
			// so the next hit kills it.
			Labyrinth.BattleZoneEnemy[2].mData.mCurrentHP = 1000000000f;
			Labyrinth.InitBattleZoneEnemyPredict ();
			Labyrinth.BattleZoneEnemy[2].mData.mCurrentHP = 1f;
			
			break;
		
		case 0: // 3.0 再刪1隻 ; 不可控制
			Owl.instance.Kill ();
			setTargetGem(0, 2, false);
			CreateArrow(1, Arrow.direction.RIGHT, 3);
			GUILibObject.blockControlMaskC.enabled = false;
			break;
			
		case 1: // 等消除後解說
			DestroyObjects (true);
			GUILibObject.blockControlMaskC.enabled = true;
			// No input is expected here; the step advances after `hintAppearTime`.
			StartCoroutine(NextStep(hintAppearTime, false));
			break;
			
		case 2: // 怪物說話
			ShowDialog ();
			break;
			
		case 3: // 怪物說話
			ShowDialog ();
			break;
			
		case 4: // 刪 1隻
			setTargetGem(21, 27, false);
			GUILibObject.currentGUILayer = 10;
			CreateArrow(21, Arrow.direction.DOWN, 2);
			GUILibObject.blockControlMaskC.enabled = false;
			Owl.instance.Kill ();
			break;
			
		case 5: // 擊殺小綠人
			GUILibObject.blockControlMaskC.enabled = true;
			DestroyObjects (true);
			SkillInstance.enterBattleZoneEvent += NextStep;
			SlowDown(0.5f, 0.4f);
			break;
			
		case 6: // 小紅人 準備
			// Only the first gem that has both `gemLv` 2 and element 2 gets a mask and arrow,
			// because of the `break`. If no gem matches, the dialog still shows without them.
			for(int i = 0 ; i < 30 ; i++)
			{
				if(Puzzle.protectedInstance.puzzleGems[i].gemLv == 2 && Puzzle.protectedInstance.puzzleGems[i].element == 2)
				{
					// The column and row are turned into fractions of a board that is 6 wide and 5
					// high.
					Tutorial.maskGO = GUILib.DrawPuzzleMask (PuzzleGem.findXPos(i) * 1f / 6f, PuzzleGem.findYPos(i) * 1f / 5f, 0.16666667f, 0.111112f, 0.1f).gameObject;
					arrow = Arrow.Create(new Vector3(Puzzle.protectedInstance.puzzleGems[i].myT.position.x, Puzzle.protectedInstance.puzzleGems[i].myT.position.y - 0.15f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP, 0);
					arrowT = arrow.transform;
					arrow.sprite.color = Color.white;
					arrow.PlaySmallAnimation();
					
					arrowT.localScale = new Vector3(0.004166667f, 0.004166667f, 0.004166667f);
					
					break;
				}
			}
			ShowDialog ();
			break;
			

			
		case 7: // 力量水晶說話
			ShowDialog ();
			break;
			
		case 8: // 可自由消除
			ShowDialog ();
			break;
			
		case 9: // 刪 1隻
			setTargetGem(1, 0, true);
			CreateArrow(0, Arrow.direction.LEFT, 2);
			GUILibObject.blockControlMaskC.enabled = false;
			break;
			
		case 10: // 移動
			SlowDown(0.5f, 0.4f);
			
			passControlToPuzzle ();
			break;
		}
	}

	/// <summary>
	/// This handler is polled through `UpdateControl.myEvent`. It unsubscribes after its first
	/// success, so the step advances only once however long the selection stays set.
	/// </summary>
	void _CheckIfEnemyTapped()
	{
		if(Labyrinth.currentSelectedTarget != null)
		{
			step++;
			showTutorial ();
			UpdateControl.myEvent -= _CheckIfEnemyTapped;
		}
	}
}
