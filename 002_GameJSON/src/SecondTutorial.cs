/*
 * Runs a scripted tutorial step machine from step -1, built on the Tutorial base rather than on
 * NewTutorial. Step -1 sets a fixed drop pattern and hand-places a row of gems. Later steps show
 * eleven dialogs, guide three single swaps with setTargetGem and an arrow, and wait either on a
 * delayed NextStep or on SkillInstance.enterBattleZoneEvent. Steps 14 and 15 point arrows and
 * masks at the money and item counters and then at the menu. Step 17 sets a new drop pattern
 * before passControlToPuzzle ends the script.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class SecondTutorial : Tutorial
{

    private void Awake()
    {
        MyAwake();
        step = -1;
        // Eleven keys, matching the eleven ShowDialog calls in showTutorial.
        helpStrings = new string[]{
        "TUTORIAL_12",
        "TUTORIAL_13",
        "TUTORIAL_14",
        "TUTORIAL_15",
        "TUTORIAL_16",
        "TUTORIAL_17",
        "TUTORIAL_18",
        "TUTORIAL_7",
        "TUTORIAL_44",
        "TUTORIAL_45",
			"TUTORIAL_19"};
    }

    public override void showTutorial()
    {
        switch (step)
        {
            case -1:
                // No element limit is set here, unlike the NewTutorial scripts; only the drop
                // pattern is fixed.
                Puzzle.protectedData.fixedDropArray.Set(new int[]{6, 2, 1,
                                                   3, 6, 2,
                                                   4, 5, 1});
                Puzzle.protectedInstance.useFixedDrop = true;
                ArrangePuzzle();

                // Gems 8 to 11 are hand-set for the guided swap of gems 8 and 9 in step 9.
                Puzzle.protectedInstance.puzzleGems[8].element = 6;
                Puzzle.protectedInstance.puzzleGems[9].element = 1;
                Puzzle.protectedInstance.puzzleGems[10].element = 6;
                Puzzle.protectedInstance.puzzleGems[11].element = 6;

                UpdatePuzzleAppearance();
                SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
                break;
            case 0:
                // UpdateRoundDisplay follows right away so the shown round count reflects the new
                // value of 1.
                Labyrinth.BattleZoneEnemy[0].mData.mReadyRound=1;
                Labyrinth.BattleZoneEnemy[0].UpdateRoundDisplay();
                ShowDialog();
                break;
            case 1:
                ShowDialog();
                break;
            case 2:
                ShowDialog();
                break;
            case 3:
                ShowDialog();
                break;
            case 4:
                Owl.instance.Kill();
                // Guided swap of gems 0 and 1, passing false where the NewTutorial scripts pass
                // true; steps 9 and 12 repeat this for 8 to 9 and 18 to 19.
                setTargetGem(0, 1, false);
                CreateArrow(0, Arrow.direction.RIGHT, 2);
                GUILibObject.blockControlMaskC.enabled = false;
                break;
            case 5:
                DestroyObjects(true);
                GUILibObject.blockControlMaskC.enabled = true;
                // Waits 1.6 seconds before the next dialog; the same wait in step 10 is 1.3
                // seconds.
                CoroutineControl.instance.StartCoroutine(NextStep(1.6f));
                break;
            case 6:
                ShowDialog();

                break;
            case 7:
                ShowDialog();
                break;
            case 8:
                ShowDialog();
                break;
            case 9:

                Owl.instance.Kill();
                setTargetGem(8, 9, false);
                CreateArrow(8, Arrow.direction.RIGHT, 2);
                GUILibObject.blockControlMaskC.enabled = false;
                break;
            case 10:
                DestroyObjects(true);
                GUILibObject.blockControlMaskC.enabled = true;
                CoroutineControl.instance.StartCoroutine(NextStep(1.3f));
                break;
            case 11:
                ShowDialog();
                break;
			case 12:

				Owl.instance.Kill();
				setTargetGem(18, 19, false);
				CreateArrow(18, Arrow.direction.RIGHT, 2);
				GUILibObject.blockControlMaskC.enabled = false;
				break;
            case 13:
                GUILibObject.blockControlMaskC.enabled = true;
                DestroyObjects(true);
                SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
                break;
			case 14: //show how much gold and item gained
				
				// The arrow sits 0.046 right of and 0.12 below the money text; the second arrow
				// uses the same offsets on the item count.
				Arrow tempArrow = Arrow.Create(new Vector3(Labyrinth.money_JText.myT.position.x + 0.046f, Labyrinth.money_JText.myT.position.y - 0.12f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP, 0);
				arrowT = tempArrow.transform;
				arrowT.localScale = new Vector3(0.003125f, 0.003125f, 0.003125f);
				tempArrow.sprite.color = Color.white;
				tempArrow.PlaySmallAnimation();
				
				tempArrow = Arrow.Create(new Vector3(Labyrinth.itemAmount_JText.myT.position.x + 0.046f, Labyrinth.itemAmount_JText.myT.position.y - 0.12f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP, 0);
				// The second arrow's transform goes into arrowT2 because arrowT already holds the
				// first.
				arrowT2 = tempArrow.transform;
				arrowT2.localScale = new Vector3(0.003125f, 0.003125f, 0.003125f);
				tempArrow.sprite.color = Color.white;
				tempArrow.PlaySmallAnimation();

				// Layer 11 is set before the mask is drawn, as in step 15.
				GUILibObject.currentGUILayer = 11;
				Tutorial.maskGO = GUILib.DrawMask(0, 0f, 0.275f, 0.095f, 0.1f).gameObject;
				
				ShowDialog(); 
				
				break;
			case 15:
				// DestroyObjects(false) runs before the new arrow and mask are made for the menu
				// button.
				DestroyObjects(false);
				tempArrow = Arrow.Create(new Vector3(Labyrinth.menuT.position.x, Labyrinth.menuT.position.y - 0.16f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP, 0);
				arrowT = tempArrow.transform;
				tempArrow.sprite.color = Color.white;
				tempArrow.PlaySmallAnimation();
				arrowT.localScale = new Vector3(0.003125f, 0.003125f, 0.003125f);

				GUILibObject.currentGUILayer = 11;
				
				Tutorial.maskGO = GUILib.DrawMask(0.79f, 0.0f, 0.21f, 0.097f, 0.1f).gameObject;
				
				ShowDialog(); 
				
				break;
			case 16:
				DestroyObjects(false);
				ShowDialog(); 
			break;
			case 17:
				// The new drop pattern is set just before passControlToPuzzle, while useFixedDrop
				// is still the true value from step -1, since no step here changes it.
				Puzzle.protectedData.fixedDropArray.Set(new int[]{2, 6, 1,
                                                               3, 6, 2,
                                                               4, 5, 1});
				passControlToPuzzle();
                break;
        }
    }
}
