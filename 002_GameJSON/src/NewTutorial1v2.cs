using UnityEngine;
using System.Collections;

public class NewTutorial1v2 : NewTutorial
{
	public GameObject demoWordGO;
	public GameObject demoWordInstanceGO;
	
	public GameObject demoWordBackgroundGO;
	public GameObject demoWordBackgroundInstanceGO;
	
	private bool _isHPBar;
	private float _timePassed;
	
	private bool firstPart = true;
	
	void Awake()
	{
		MyAwake();
		// Start at 2 because the switch in showTutorial has no case below 2, so a lower step would
		// show nothing.
		step = 2;
		
		// Ordered list of 21 text keys, kept on this tutorial for the dialog steps below.
		helpStrings = new string[] {"TUTORIAL_4", "TUTORIAL_8", "TUTORIAL_7", "TUTORIAL_9", "TUTORIAL_10", "TUTORIAL_11", "TUTORIAL_12",
			"TUTORIAL_17", "TUTORIAL_18", "TUTORIAL_19","TUTORIAL_20","TUTORIAL_21","TUTORIAL_22",
			"TUTORIAL_24", "TUTORIAL_25", "TUTORIAL_26", "TUTORIAL_27", "TUTORIAL_28", "TUTORIAL_29",
			"TUTORIAL_5", "TUTORIAL_6"
		};
	}
	
	/// <summary>
	/// Each call runs the single case for the current step. Steps move forward through NextStep,
	/// the event handlers subscribed below and _AfterBoss, so every case leaves behind what the
	/// next one expects: a listener to remove, a mask to destroy, or input to re-enable.
	/// </summary>
	public override void showTutorial()
	{
		switch (step)
		{
			case 2:
				// Restricts the board to these element ids and switches to a fixed drop sequence,
				// so the refills during the guided moves are always the same.
				Puzzle.protectedData.canOnlyHaveThisElement.Set(new int[]{1, 2, 3, 6});
				
				Puzzle.protectedInstance.useFixedDrop = true;
				Puzzle.protectedData.fixedDropArray.Set(new int[]{1, 2, 4, 3, 1, 2, 4, 5, 1});
				
				ArrangePuzzle();
				// Hand-placed board, treating the 30 gems as rows of six as FlashPuzzle does. Gem
				// 15 is assigned twice, and the later value 2 is the one that stays.
				Puzzle.protectedInstance.puzzleGems[0].element = 1;
				Puzzle.protectedInstance.puzzleGems[1].element = 2;
				Puzzle.protectedInstance.puzzleGems[2].element = 3;
				Puzzle.protectedInstance.puzzleGems[3].element = 4;
				Puzzle.protectedInstance.puzzleGems[4].element = 5;
				Puzzle.protectedInstance.puzzleGems[5].element = 6;
				
				Puzzle.protectedInstance.puzzleGems[8].element = 3;
				Puzzle.protectedInstance.puzzleGems[7].element = 2;
				Puzzle.protectedInstance.puzzleGems[12].element = 6;
				Puzzle.protectedInstance.puzzleGems[25].element = 2;
				Puzzle.protectedInstance.puzzleGems[27].element = 6;
				
				Puzzle.protectedInstance.puzzleGems[9].element = 2;
				Puzzle.protectedInstance.puzzleGems[10].element = 3;
				Puzzle.protectedInstance.puzzleGems[11].element = 2;
				
				Puzzle.protectedInstance.puzzleGems[15].element = 4;
				Puzzle.protectedInstance.puzzleGems[16].element = 3;
				Puzzle.protectedInstance.puzzleGems[17].element = 2;
				
				Puzzle.protectedInstance.puzzleGems[21].element = 4;
				Puzzle.protectedInstance.puzzleGems[22].element = 4;
				Puzzle.protectedInstance.puzzleGems[23].element = 3;
				Puzzle.protectedInstance.puzzleGems[14].element = 4;
				Puzzle.protectedInstance.puzzleGems[15].element = 2;
				
				// Gives every player monster an active-skill cooldown of 30, current and total
				// alike, so no skill comes ready during the guided turns.
				for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
				{
					Labyrinth.LevelPlayerMonster[i].mData.overrideActiveSkillCD[0] = Labyrinth.LevelPlayerMonster[i].mData.overrideActiveSkillTotalCD[0] = 30;
				}
				
				UpdatePuzzleAppearance();
				// The tutorial then waits for the next battle-zone entry; steps 19 and 34
				// subscribe again for later battles.
				SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
				break;
			
			case 3:
				CoroutineControl.instance.StartCoroutine(NextStep(0.1f));
				break;

			case 4:
				ShowDialog();
				break;
			
			case 5:
				ShowDialog();
				
				// Collects the renderer of each player monster so they can all flash together.
				Renderer[] rArray = new Renderer[Labyrinth.LevelPlayerMonster.Count];
				for (int i = 0; i < rArray.Length; i++)
				{
					rArray[i] = Labyrinth.LevelPlayerMonster[i].playerMonsterR;
				}
				
				Flash3(rArray, true, 0.5f, ShaderLib.instance.Tex2WithAlphaMapWithLerpShape);

				break;
				
			case 6:
				UnFlash3();
				DestroyObjects(false);
				// Darkens the screen with the same mask arguments that steps 9, 12, 13, 16, 37 and
				// 40 reuse.
				Tutorial.maskGO = GUILib.DrawMask(0, 4f/9f + 0.1f/GUILibObject.height, 1f, 5f/9f, 0.1f).gameObject;
				ShowDialog();
				// Started on this component, unlike the timed NextStep calls that run on
				// CoroutineControl.instance, so the StopAllCoroutines in step 7 ends this loop and
				// leaves those alone.
				StartCoroutine(FlashPuzzle());
				break;
			
			case 7:
				// Stops the endless FlashPuzzle loop before the gems are restored; otherwise it
				// would keep re-flashing rows over the restored materials.
				StopAllCoroutines();
				for (int i = 0; i < 30; i++)
				{
					// Ends any Animate_Color still on a gem and puts the shared puzzle material
					// back, so no gem is left mid-fade.
					Animate_Color animate_color = Puzzle.protectedInstance.puzzleGems[i].myGO.GetComponent<Animate_Color>();
					if (animate_color != null)
					{
						animate_color.endBehaviour();
					}
					Puzzle.protectedInstance.puzzleGems[i].myR.sharedMaterial = MaterialLib.puzzleMat;
				}
				DestroyObjects(false);
				
				MaterialLib.puzzleMat.shader = ShaderLib.normalShader;
				
				ShowDialog();
				
				Flash(Labyrinth.BattleZoneEnemy[0].myR);
				// The arrow sits 0.26 below the enemy button, at the fakePuzzleGem depth, so it
				// draws above the mask.
				Arrow arrow = Arrow.Create(new Vector3(Labyrinth.enemyButtonT[0].position.x, Labyrinth.enemyButtonT[0].position.y - 0.26f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP, 0);
				arrowT = arrow.transform;
				arrow.sprite.color = Color.white;
				arrow.PlaySmallAnimation();
				arrowT.localScale = new Vector3(0.003125f, 0.003125f, 0.003125f);

				// Raises the GUI layer, apparently so that the highlighted elements above the mask
				// can take input.
				GUILibObject.currentGUILayer = 11;
				break;

			case 8:
				MaterialLib.puzzleMat.shader = ShaderLib.normalShader;
				DestroyObjects(false);
				UnFlash();
				ShowDialog();
			
				// Starts on the hourglass sprites; _ChangeHPBar then alternates with the heart
				// sprites every half second until step 9.
				Labyrinth.newHPBar.ChangeDecorSprite("HpBar-Decor-HourGlass");
				Labyrinth.newHPBar.ChangeHpSprite("HpBar-Counter-Full");
				arrow = Arrow.Create(Labyrinth.playerDamageDisplayHandler.myT.position + new Vector3(0, -0.28f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP, 0);
				arrow.PlaySmallAnimation();
				arrowT = arrow.transform;
				arrowT.localScale = new Vector3(0.00625f, 0.00625f, 0.00625f);
				
				// Per-frame toggle; it must be removed in step 9, or the sprites would keep
				// swapping for the rest of play.
				UpdateControl.myEvent += _ChangeHPBar;
				break;
			
			case 9:
				DestroyObjects(false);
				Tutorial.maskGO = GUILib.DrawMask(0, 4f/9f + 0.1f/GUILibObject.height, 1f, 5f/9f, 0.1f).gameObject;
				ShowDialog();
				// After unsubscribing, the heart sprites are set outright, so the bar ends the
				// same way whichever phase the toggle stopped in.
				UpdateControl.myEvent -= _ChangeHPBar;
				
				
				Labyrinth.newHPBar.ChangeDecorSprite("HpBar-Decor-Heart");
				Labyrinth.newHPBar.ChangeHpSprite("HpBar-SelfHp-Full");
				break;
			
			case 10:
				ShowDialog();
				// Reading material makes gem 0 use its own instance of the material. Gems 1 to 4
				// then share that instance, so the Flash on gem 0 lights the whole first five
				// together without touching the common puzzle material.
				Puzzle.protectedInstance.puzzleGems[0].myR.material = Puzzle.protectedInstance.puzzleGems[0].myR.material;
				Puzzle.protectedInstance.puzzleGems[1].myR.sharedMaterial = Puzzle.protectedInstance.puzzleGems[0].myR.sharedMaterial;
				Puzzle.protectedInstance.puzzleGems[2].myR.sharedMaterial = Puzzle.protectedInstance.puzzleGems[0].myR.sharedMaterial;
				Puzzle.protectedInstance.puzzleGems[3].myR.sharedMaterial = Puzzle.protectedInstance.puzzleGems[0].myR.sharedMaterial;
				Puzzle.protectedInstance.puzzleGems[4].myR.sharedMaterial = Puzzle.protectedInstance.puzzleGems[0].myR.sharedMaterial;
				Flash(Puzzle.protectedInstance.puzzleGems[0].myR);
				break;
			
			case 11:
				UnFlash();
				// Moves gems 0 to 4 onto gem 5's material instance and sets its shader to normal,
				// which ends the flash look on the first row.
				Puzzle.protectedInstance.puzzleGems[0].myR.sharedMaterial = Puzzle.protectedInstance.puzzleGems[5].myR.material;
				Puzzle.protectedInstance.puzzleGems[1].myR.sharedMaterial = Puzzle.protectedInstance.puzzleGems[5].myR.material;
				Puzzle.protectedInstance.puzzleGems[2].myR.sharedMaterial = Puzzle.protectedInstance.puzzleGems[5].myR.material;
				Puzzle.protectedInstance.puzzleGems[3].myR.sharedMaterial = Puzzle.protectedInstance.puzzleGems[5].myR.material;
				Puzzle.protectedInstance.puzzleGems[4].myR.sharedMaterial = Puzzle.protectedInstance.puzzleGems[5].myR.material;
				Puzzle.protectedInstance.puzzleGems[5].myR.sharedMaterial.shader = ShaderLib.normalShader;
				ShowDialog();
				break;

			case 12:
				MaterialLib.puzzleMat.shader = ShaderLib.normalShader;
				DestroyObjects(true);
				Tutorial.maskGO = GUILib.DrawMask(0, 4f/9f + 0.1f/GUILibObject.height, 1f, 5f/9f, 0.1f).gameObject;
				// The mask from this step is destroyed and redrawn in step 13 after the demo word
				// is added.
				CoroutineControl.instance.StartCoroutine(NextStep(0.2f));
				break;
			
			case 13:
				AddDemoWord();
				// The demo move goes from gem 15 to gem 13, with the arrow on gem 14 in between.
				setTargetGem(15, 13);
				Destroy(Tutorial.maskGO);
				Tutorial.maskGO = GUILib.DrawMask(0, 4f/9f + 0.1f/GUILibObject.height, 1f, 5f/9f, 0.1f).gameObject;
				CreateArrow(14, Arrow.direction.LEFT, 3);
				// Waits hintAppearTime before showing the animated finger in step 14.
				CoroutineControl.instance.StartCoroutine(NextStep(hintAppearTime));
				break;
			
			case 14:
				AddAnimationFinger(15);
				CoroutineControl.instance.StartCoroutine(NextStep(0.3f));
				break;
			
			case 15:
				// Simulates a press on the board. The fake gem is then kept one unit behind the
				// finger in z while FirstUpdate drags it.
				Puzzle.instance.FakeButtonDownFunctionFromTutorial();
				Puzzle.fakeCurrentGem.enabled = false;
				Puzzle.fakeCurrentGem.myT.position = fakeFingerT.position + new Vector3(0, 0, 1);
				
				UpdateControl.myEvent += FirstUpdate;
				// Plays the demo drag at 0.7 speed; step 16 puts timeScale back to 1.
				Time.timeScale = 1-0.3f;
				break;
			
			case 16:
				DestroyObjects(true);
				Tutorial.maskGO = GUILib.DrawMask(0, 4f/9f + 0.1f/GUILibObject.height, 1f, 5f/9f, 0.1f).gameObject;
				Time.timeScale = 1f;
				
				// Flashes gems 1, 7 and 13, one column in rows of six, to show the line the demo
				// drag produced.
				Flash3(new Renderer[]{Puzzle.protectedInstance.puzzleGems[1].myR, Puzzle.protectedInstance.puzzleGems[7].myR, Puzzle.protectedInstance.puzzleGems[13].myR}, true, 0.5f);
				CoroutineControl.instance.StartCoroutine(NextStep(1f));
				break;
				
			case 17:
				UnFlash3();
				// Turns off faked input, then puts every gem back to the element saved in
				// puzzleAniSaveElement, so the board returns to its state before the demo.
				fakingInput = false;
				for (int i = 0; i < 30; i++)
				{
					Puzzle.protectedInstance.puzzleGems[i].myR.sharedMaterial = MaterialLib.puzzleMat;
					
					Puzzle.protectedInstance.puzzleGems[i].changeElement(puzzleAniSaveElement[i]);
				}
				ShowDialog();
				break;
			
			case 18:
				// Removes the pulsing demo word, then asks the player to repeat the 15 to 13 move
				// themselves.
				Destroy(demoWordInstanceGO);
				setTargetGem(15, 13);
				CreateArrow(14, Arrow.direction.LEFT, 3);
				// Board input is enabled only on the steps where the player moves, here and in
				// steps 23, 25, 30, 33 and 44. The step after each one enables the block again.
				GUILibObject.blockControlMaskC.enabled = false;
				break;
			
			case 19:
				DestroyObjects(true);
				GUILibObject.blockControlMaskC.enabled = true;
				SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
				break;
			
			case 20:
				// Sets the enemy to attack in two rounds. Its attack is set to 80% of current HP,
				// truncated, so 503 HP gives (int)402.4 = 402.
				Labyrinth.BattleZoneEnemy[0].mData.mReadyRound = 2;
				Labyrinth.BattleZoneEnemy[0].UpdateRoundDisplay();
				Labyrinth.BattleZoneEnemy[0].mData.mAttackManager.ReInit((int)(PlayerData.mCurrentHP * 0.8f));
				ShowDialog();
				break;
			
			case 21:
				ShowDialog();
				Arrow roundLeftArrow = Arrow.Create(new Vector3(Labyrinth.BattleZoneEnemy[0].roundLeft_JText.myT.position.x + 0.05f, Labyrinth.BattleZoneEnemy[0].roundLeft_JText.myT.position.y - 0.12f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP, 0);
				// Small mask around the enemy's rounds-left counter, which the arrow above points
				// at.
				Tutorial.maskGO = GUILib.DrawMask(0.4380f, 0.1f, 0.2f*0.53f, 0.067f, 0.1f).gameObject;
				arrowT = roundLeftArrow.transform;
				arrowT.localScale = new Vector3(0.003125f, 0.003125f, 0.003125f);
				roundLeftArrow.sprite.color = Color.white;
				roundLeftArrow.PlaySmallAnimation();
				break;
			
			case 22:
				DestroyObjects(false);
				ShowDialog();
				break;
			
			case 23:
				setTargetGem(10, 11);
				CreateArrow(10, Arrow.direction.RIGHT, 2);
				GUILibObject.blockControlMaskC.enabled = false;
				break;
			
			case 24:
				DestroyObjects(true);
				GUILibObject.blockControlMaskC.enabled = true;
				ShowDialog();
				break;
			
			case 25:
				DestroyObjects(true);
				setTargetGem(10, 11);
				CreateArrow(10, Arrow.direction.RIGHT, 2);
				GUILibObject.blockControlMaskC.enabled = false;
				break;
		
			case 26:
				DestroyObjects(true);
				GUILibObject.blockControlMaskC.enabled = true;
				// Advances once the whole round ends. Step 27 removes the handler, otherwise every
				// later round end would advance the tutorial again.
				SkillInstance.endWholeRoundEvent += NextStep;
				break;
			
			
			case 27:
				SkillInstance.endWholeRoundEvent -= NextStep;
				CoroutineControl.instance.StartCoroutine(NextStep(flashAlpha));
				break;
			
			case 28:
				ShowDialog();
				break;
			
			case 29:
				ShowDialog();
				// New fixed drop sequence for the refills after the next guided move.
				Puzzle.protectedData.fixedDropArray.Set(new int[]{3, 1, 3, 4, 3, 1, 3, 4, 5, 1});
				Flash3(new Renderer[]{Puzzle.protectedInstance.puzzleGems[5].myR, Puzzle.protectedInstance.puzzleGems[6].myR,
					Puzzle.protectedInstance.puzzleGems[12].myR, Puzzle.protectedInstance.puzzleGems[20].myR, Puzzle.protectedInstance.puzzleGems[24].myR,
					Puzzle.protectedInstance.puzzleGems[27].myR}, true, 0.5f);
				break;
			
			case 30:
				UnFlash3();
				DestroyObjects(true);
				// Clears timeBarStarted before handing control back for the 20 to 18 move.
				Puzzle.protectedData.timeBarStarted = false;
				setTargetGem(20, 18);
				CreateArrow(19, Arrow.direction.LEFT, 3);
				GUILibObject.blockControlMaskC.enabled = false;
				break;
			
			case 31:
				GUILibObject.blockControlMaskC.enabled = true;
				DestroyObjects(true);
				CoroutineControl.instance.StartCoroutine(NextStep(1.2f));
				break;
			
			case 32:
				ShowDialog();
				break;
			
			case 33:
				DestroyObjects(true);
				setTargetGem(8, 6);
				CreateArrow(7, Arrow.direction.LEFT, 3);
				GUILibObject.blockControlMaskC.enabled = false;
				break;
			
			
			case 34:
				GUILibObject.blockControlMaskC.enabled = true;
				DestroyObjects(true);
				SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
				break;
			
			case 35:
				ShowDialog();
				break;
			
			case 36:
				ShowDialog();
				break;
			
			case 37:
				AddDemoWord();
				setTargetGem(9, 23);
				Destroy(Tutorial.maskGO);
				Tutorial.maskGO = GUILib.DrawMask(0, 4f/9f + 0.1f/GUILibObject.height, 1f, 5f/9f, 0.1f).gameObject;
				CreateArrow(16, Arrow.direction.UP, 7);
				// Flips the sprite vertically and turns the arrow 180 degrees.
				arrowT.GetComponent<Arrow>().sprite.scale = new Vector3(1, -1, 1);
				arrowT.eulerAngles = new Vector3(0, 0, 180);
				CoroutineControl.instance.StartCoroutine(NextStep(hintAppearTime));
				break;
			
			case 38:
				AddAnimationFinger(9);
				CoroutineControl.instance.StartCoroutine(NextStep(0.3f));
				break;
			
			case 39:
				Puzzle.instance.FakeButtonDownFunctionFromTutorial();
				Puzzle.fakeCurrentGem.enabled = false;
				Puzzle.fakeCurrentGem.myT.position = fakeFingerT.position + new Vector3(0, 0, 1);
				
				UpdateControl.myEvent += SecondUpdate;
				// Slows the two-part drag to 0.8 speed; step 40 puts it back to 1.
				Time.timeScale = 1-0.2f;
				break;
			
			case 40:
				DestroyObjects(true);
				Tutorial.maskGO = GUILib.DrawMask(0, 4f/9f + 0.1f/GUILibObject.height, 1f, 5f/9f, 0.1f).gameObject;
				Time.timeScale = 1f;
				
				// Highlights in three beats, 0.8, 0.8 and 1 second apart: first column 3 (gems 3,
				// 9, 15, 21), then columns 4 and 5 (gems 10 to 22 and 11 to 23).
				Flash3(new Renderer[]{Puzzle.protectedInstance.puzzleGems[3].myR, Puzzle.protectedInstance.puzzleGems[9].myR,
					Puzzle.protectedInstance.puzzleGems[15].myR, Puzzle.protectedInstance.puzzleGems[21].myR}, true, 0.5f);
				CoroutineControl.instance.StartCoroutine(NextStep(time: 0.8f));
				break;
			
			case 41:
				UnFlash3();
				Flash3(new Renderer[]{Puzzle.protectedInstance.puzzleGems[10].myR, Puzzle.protectedInstance.puzzleGems[16].myR,
					Puzzle.protectedInstance.puzzleGems[22].myR}, true, 0.5f);
				CoroutineControl.instance.StartCoroutine(NextStep(time: 0.8f));
				break;
			
			case 42:
				UnFlash3();
				Flash3(new Renderer[]{Puzzle.protectedInstance.puzzleGems[11].myR, Puzzle.protectedInstance.puzzleGems[17].myR,
					Puzzle.protectedInstance.puzzleGems[23].myR}, true, 0.5f);
				CoroutineControl.instance.StartCoroutine(NextStep(time: 1f));
				break;
			
			case 43:
				UnFlash3();
				for (int i = 0; i < 30; i++)
				{
					Puzzle.protectedInstance.puzzleGems[i].myR.sharedMaterial = MaterialLib.puzzleMat;
					
					Puzzle.protectedInstance.puzzleGems[i].changeElement(puzzleAniSaveElement[i]);
				}
				fakingInput = false;
				ShowDialog();
				break;
			
			case 44:
				Destroy(demoWordInstanceGO);
				Puzzle.protectedData.timeBarStarted = false;
				setTargetGem(9, 23);
				
				// Sets the region values to the whole 6 by 5 board and drops the full-screen mask.
				// Instead, concave and convex puzzle masks are drawn that leave open only the path
				// the player must trace.
				startX = 0;
				startY = 0;
				xWidth = 6;
				yWidth = 5;
				Destroy(Tutorial.maskGO);
				Tutorial.maskGO = null;
				
				CreateArrow(16, Arrow.direction.UP, 7);
				arrowT.GetComponent<Arrow>().sprite.scale = new Vector3(1, -1, 1);
				arrowT.eulerAngles = new Vector3(0, 0, 180);
				
				DrawNewPuzzleMaskConcave(0, 1, 6, 5, 3, 1, 3, 3);
				DrawNewPuzzleMaskConvex(4, 1, 2, 2, 6);
				DrawNewPuzzleMaskConvex(3, 0, 1, 1, 2);
				DrawNewPuzzleMaskConvex(0, 0, 3, 1, 0);
				DrawNewPuzzleMaskConvex(4, 0, 2, 1, 0);
				
				// The only movable gems are 9, 15 and 21 down one column, then 22 and 23 to the
				// right. That L shape matches setTargetGem(9, 23) and the two phases of
				// SecondUpdate.
				canOnlyMoveThisGem = new int[]{9, 15, 21, 22, 23};
				
				GUILibObject.blockControlMaskC.enabled = false;
				break;

			case 45:
				DestroyObjects(true);
				// _AfterBoss cancels the normal battle-zone end and moves to step 46. Step 50
				// later calls EndBattleZone(false) itself.
				SkillInstance.endBattleZoneEvent += _AfterBoss;
				SkillInstance.exitGameplayEvent += passControlToPuzzle;
				break;
			
			case 46:
				StartCoroutine(NextStep(flashAlpha));
				break;
				
			case 47:
				Tutorial.maskGO = GUILib.DrawMask(0, 0, 0.275f, 0.095f, 0.1f).gameObject;
				StartCoroutine(NextStep(0.35f));
				break;
			
			case 48:
				ShowDialog();
				arrow = Arrow.Create(new Vector3(Labyrinth.money_JText.myT.position.x + 0.046f, Labyrinth.money_JText.myT.position.y - 0.12f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP, 0);
				arrowT = arrow.transform;
				arrowT.localScale = new Vector3(0.003125f, 0.003125f, 0.003125f);
				arrow.sprite.color = Color.white;
				arrow.PlaySmallAnimation();
				
				Arrow arrow2 = Arrow.Create(new Vector3(Labyrinth.itemAmount_JText.myT.position.x + 0.046f, Labyrinth.itemAmount_JText.myT.position.y - 0.12f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP, 0);
				arrowT2 = arrow2.transform;
				arrowT2.localScale = new Vector3(0.003125f, 0.003125f, 0.003125f);
				arrow2.sprite.color = Color.white;
				arrow2.PlaySmallAnimation();
				
				GUILibObject.currentGUILayer = 11;
				
				// Assigning each text its own material instance lets Flash and Flash2 change them
				// without altering the shared gamePlayMat; step 49 puts that shared material back.
				Labyrinth.itemAmount_JText.myR.material = Labyrinth.itemAmount_JText.myR.material;
				Labyrinth.money_JText.myR.material = Labyrinth.money_JText.myR.material;
				
				Flash(Labyrinth.itemAmount_JText.myR);
				Flash2(Labyrinth.money_JText.myR);
				
				break;
			
			case 49:
				DestroyObjects(false);
				UnFlash();
				UnFlash2();
				Labyrinth.itemAmount_JText.myR.sharedMaterial = MaterialLib.gamePlayMat;
				Labyrinth.money_JText.myR.sharedMaterial = MaterialLib.gamePlayMat;
				ShowDialog();
				arrow = Arrow.Create(new Vector3(Labyrinth.menuT.position.x - 0.3f, Labyrinth.menuT.position.y - 0.16f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP, 0);
				arrowT = arrow.transform;
				arrow.sprite.color = Color.white;
				arrow.PlaySmallAnimation();
				arrowT.localScale = new Vector3(0.003125f, 0.003125f, 0.003125f);
				GUILibObject.currentGUILayer = 11;
				
				// Mask over the menu corner that the arrow points at.
				Tutorial.maskGO = GUILib.DrawMask(0.79f, 0, 0.21f, 0.097f, 0.1f).gameObject;
				
				Renderer menuRenderer = Labyrinth.menuT.gameObject.GetComponentInChildren<Renderer>();
				Flash(menuRenderer);
				
				break;
			
			case 50:
				UnFlash();
				DestroyObjects(true);
				// Ends the battle zone that _AfterBoss held open.
				Labyrinth.instance.EndBattleZone(false);
				break;
		}
	}

	
	/// <summary>
	/// Adds frame time. Once more than 0.5 s has passed, it resets the count and swaps between the
	/// hourglass-counter sprites and the heart-HP sprites. Because _isHPBar starts false, the first
	/// swap shows the heart.
	/// </summary>
	private void _ChangeHPBar()
	{
		_timePassed += Time.deltaTime;
		if (_timePassed > 0.5f)
		{
			_timePassed = 0;
			if (_isHPBar)
			{
				Labyrinth.newHPBar.ChangeDecorSprite("HpBar-Decor-HourGlass");
				Labyrinth.newHPBar.ChangeHpSprite("HpBar-Counter-Full");
			}
			else
			{
				Labyrinth.newHPBar.ChangeDecorSprite("HpBar-Decor-Heart");
				Labyrinth.newHPBar.ChangeHpSprite("HpBar-SelfHp-Full");
			}
			_isHPBar = !_isHPBar;
		}
	}
	
	
	/// <summary>
	/// Runs each frame from step 15. The finger moves left at 2 world units per second, with the
	/// fake gem following, until x reaches left plus puzzleWorldWidth times hintAppearTime. Then
	/// the fake visuals are hidden, the real gems are restored, timing and hints end, the handler
	/// removes itself and the tutorial advances.
	/// </summary>
	void FirstUpdate()
	{
		if (fakeFingerT.position.x > GUILibObject.left + Puzzle.puzzleWorldWidth * hintAppearTime)
		{
			fakeFingerT.position += new Vector3(-2f * Time.deltaTime, 0, 0);
			
			Puzzle.fakeCurrentGem.myT.position = fakeFingerT.position + new Vector3(0, 0, 1);
		}
		else
		{
			Puzzle.fakeCurrentGem.myR.enabled = false;
			fakeFingerT.GetComponent<Renderer>().enabled = false;
			Puzzle.gemAnimationFake1.myR.enabled = false;
			this.enabled = false;
			// Puts all 30 gems back at their grid positions and shows them, since the drag moved
			// or hid them.
			for (int i = 0; i < 30; i++)
			{
				Puzzle.protectedInstance.puzzleGems[i].myT.position = PuzzleGem.positions[i];
				Puzzle.protectedInstance.puzzleGems[i].myR.enabled = true;
			}
			Puzzle.timeBar.end();
			Puzzle.EndNewTimeBar();
			Labyrinth.instance.UnDisplayAttackHint();
			// Removed before NextStep, so this frame handler cannot fire again for the next step.
			UpdateControl.myEvent -= FirstUpdate;
			
			NextStep();
		}
	}

	/// <summary>
	/// Two-phase drag for step 39. firstPart moves the finger down at 2 units per second to bottom
	/// plus puzzleWorldWidth times hintAppearTime, snaps it to exactly that height and resets
	/// numGemMoved. The second phase moves right until x reaches rightPos, then tears down the same
	/// way FirstUpdate does.
	/// </summary>
	void SecondUpdate()
	{
		if (firstPart)
		{
			if (fakeFingerT.position.y > GUILibObject.bottom + Puzzle.puzzleWorldWidth * hintAppearTime)
			{
				fakeFingerT.position += new Vector3(0, -2f * Time.deltaTime, 0);
				
				Puzzle.fakeCurrentGem.myT.position = fakeFingerT.position + new Vector3(0, 0, 1);
			}
			else
			{
				firstPart = false;
				// Snapping removes the overshoot of the last frame's step, so the horizontal leg
				// starts on the row line.
				fakeFingerT.position = new Vector3(fakeFingerT.position.x, GUILibObject.bottom + Puzzle.puzzleWorldWidth * hintAppearTime, fakeFingerT.position.z);
				
				Puzzle.fakeCurrentGem.myT.position = fakeFingerT.position + new Vector3(0, 0, 1);
				
				numGemMoved = 0;
			}
		}
		else
		{
			if (fakeFingerT.position.x < rightPos)
			{
				fakeFingerT.position += new Vector3(2f * Time.deltaTime, 0, 0);
				
				Puzzle.fakeCurrentGem.myT.position = fakeFingerT.position + new Vector3(0, 0, 1);
			}
			else
			{
				Puzzle.fakeCurrentGem.myR.enabled = false;
				fakeFingerT.GetComponent<Renderer>().enabled = false;
				Puzzle.gemAnimationFake1.myR.enabled = false;
				this.enabled = false;
				for (int i = 0; i < 30; i++)
				{
					Puzzle.protectedInstance.puzzleGems[i].myT.position = PuzzleGem.positions[i];
					Puzzle.protectedInstance.puzzleGems[i].myR.enabled = true;
				}
				Puzzle.EndNewTimeBar();
				Labyrinth.instance.UnDisplayAttackHint();
				Puzzle.timeBar.end();
				UpdateControl.myEvent -= SecondUpdate;
				
				NextStep();
			}
		}
	}

	/// <summary>
	/// Replaces the incoming damage with 80% of max HP, whatever was passed in; max 1000 gives 800.
	/// </summary>
	void ReduceTo20Percent(ref float damage, MagicBall magicBall)
	{
		damage = PlayerData.mMaxHP * 0.8f;
	}

	/// <summary>
	/// Endless loop that flashes the board one row of six at a time, 0.15 s apart, then waits 1.2 s
	/// and starts over. Only the StopAllCoroutines in step 7 ends it.
	/// </summary>
	IEnumerator FlashPuzzle()
	{
		while (true)
		{
			Flash3(new Renderer[] {
				Puzzle.protectedInstance.puzzleGems[0].myR, Puzzle.protectedInstance.puzzleGems[1].myR, Puzzle.protectedInstance.puzzleGems[2].myR,
				Puzzle.protectedInstance.puzzleGems[3].myR,Puzzle.protectedInstance.puzzleGems[4].myR,Puzzle.protectedInstance.puzzleGems[5].myR
			}, false, 0.35f);
			yield return new WaitForSeconds(0.15f);
			Flash3(new Renderer[] {
				Puzzle.protectedInstance.puzzleGems[6].myR, Puzzle.protectedInstance.puzzleGems[7].myR, Puzzle.protectedInstance.puzzleGems[8].myR,
				Puzzle.protectedInstance.puzzleGems[9].myR,Puzzle.protectedInstance.puzzleGems[10].myR,Puzzle.protectedInstance.puzzleGems[11].myR
			}, false, 0.35f);
			yield return new WaitForSeconds(0.15f);
			Flash3(new Renderer[] {
				Puzzle.protectedInstance.puzzleGems[12].myR, Puzzle.protectedInstance.puzzleGems[13].myR, Puzzle.protectedInstance.puzzleGems[14].myR,
				Puzzle.protectedInstance.puzzleGems[15].myR,Puzzle.protectedInstance.puzzleGems[16].myR,Puzzle.protectedInstance.puzzleGems[17].myR
			}, false, 0.35f);
			yield return new WaitForSeconds(0.15f);
			Flash3(new Renderer[] {
				Puzzle.protectedInstance.puzzleGems[18].myR, Puzzle.protectedInstance.puzzleGems[19].myR, Puzzle.protectedInstance.puzzleGems[20].myR,
				Puzzle.protectedInstance.puzzleGems[21].myR,Puzzle.protectedInstance.puzzleGems[22].myR,Puzzle.protectedInstance.puzzleGems[23].myR
			}, false, 0.35f);
			yield return new WaitForSeconds(0.15f);
			Flash3(new Renderer[] {
				Puzzle.protectedInstance.puzzleGems[24].myR, Puzzle.protectedInstance.puzzleGems[25].myR, Puzzle.protectedInstance.puzzleGems[26].myR,
				Puzzle.protectedInstance.puzzleGems[27].myR,Puzzle.protectedInstance.puzzleGems[28].myR,Puzzle.protectedInstance.puzzleGems[29].myR
			}, false, 0.35f);
			yield return new WaitForSeconds(1.0f + 0.2f);
		}
	}
	
	/// <summary>
	/// Places the demo word at half the right edge and two ninths of the height below centre, at
	/// the helper-icon depth. It is destroyed in step 18 or step 44.
	/// </summary>
	void AddDemoWord()
	{
		demoWordInstanceGO = Instantiate(demoWordGO, new Vector3(GUILibObject.right/2, -2f/9*GUILibObject.height, GUILib.getLayerZPos(GUIDepthLayer.additionalHelperIcon)), Quaternion.identity) as GameObject;
		
		Material tempMaterial = demoWordInstanceGO.GetComponent<Renderer>().material;
		// The texture is read before the shader change, then stored under the property name that
		// the new shader uses.
		Texture alphaTex = tempMaterial.GetTexture("_AlphaTex");
		tempMaterial.shader = Shader.Find("Sam/alphaChannel");
		tempMaterial.SetTexture("_Alpha", alphaTex);
		
		// Pulses the alpha between 1 and 0.3 over one second, in ping-pong mode.
		demoWordInstanceGO.AddComponent<Animate_Color>().init(
			new Color[]{
				new Color(1, 1, 1, 1), new Color(1, 1, 1, 0.3f)
			}, 1f, CurveMode.PingPong, -1, AniEndAction.DestoryScript);
	}
	
	/// <summary>
	/// Sets the ref flag so the normal end of the battle zone is skipped, then goes straight to the
	/// next step.
	/// </summary>
	protected void _AfterBoss(ref bool skipEndBattleZone)
	{
		skipEndBattleZone = true;
		step++;
		showTutorial();
	}
}
