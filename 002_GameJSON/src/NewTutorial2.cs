/*
 * Runs a scripted tutorial battle as a step machine. Awake sets step to -6 and loads the dialog
 * keys, and each showTutorial call acts on the current step value. A step either arms a wait and
 * returns, or opens a guided gem move with setTargetGem, masks, an arrow and unblocked controls.
 * The waits are a delayed NextStep coroutine, a dialog, a subscription of _ShowTutorialNextBattle
 * to SkillInstance.enterBattleZoneEvent, or polling through _CheckIfEnemyTapped. The board starts
 * from a hand-set layout with fixed drops; step 13 swaps in a second drop pattern and step 15
 * turns fixed drops off. Cases read and change shared static state in Puzzle, Labyrinth and
 * GUILibObject, so steps depend on running in order.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class NewTutorial2 : NewTutorial
{
    private void Awake()
    {
        MyAwake();
        // MyAwake runs first, then step starts at -6, the lowest case that showTutorial handles.
        step = -6;

        // Nine keys, the same count as the ShowDialog calls in showTutorial; the final key is
        // listed twice.
        helpStrings = new string[]{
        "TUTORIAL_38",
        "TUTORIAL_39",
        "TUTORIAL_40",
        "TUTORIAL_41",
        "TUTORIAL_42",
        "TUTORIAL_43",
        "TUTORIAL_44",
        "TUTORIAL_45",
        "TUTORIAL_45"};
    }

    public override void showTutorial()
    {
        switch (step)
        {
            case -6: //set puzzle to specific predefined formation
                // The element limit and the fixed drop pattern are set before ArrangePuzzle, so
                // they are already in place when it runs; the direct element writes below then
                // hand-place the lesson's gems.
                Puzzle.protectedData.canOnlyHaveThisElement.Set(new int[] { 1, 2, 3, 6 });
                Puzzle.protectedInstance.useFixedDrop = true;
                Puzzle.protectedData.fixedDropArray.Set(new int[]{1, 3, 2, 
                                                   3, 1, 2,
                                                   4, 5, 1});
                ArrangePuzzle();
                Puzzle.protectedInstance.puzzleGems[1].element = 2;
                Puzzle.protectedInstance.puzzleGems[8].element = 2;
                Puzzle.protectedInstance.puzzleGems[2].element = 1;
                Puzzle.protectedInstance.puzzleGems[6].element = 1;

                // Gem 13 is written again a few lines below, and the later value 4 is the one that
                // remains.
                Puzzle.protectedInstance.puzzleGems[13].element = 2;
                Puzzle.protectedInstance.puzzleGems[21].element = 3;

                Puzzle.protectedInstance.puzzleGems[10].element = 5;
                Puzzle.protectedInstance.puzzleGems[12].element = 6;
                Puzzle.protectedInstance.puzzleGems[13].element = 4;

                Puzzle.protectedInstance.puzzleGems[5].element = 2;
                Puzzle.protectedInstance.puzzleGems[11].element = 2;
                Puzzle.protectedInstance.puzzleGems[17].element = 4;

                Puzzle.protectedInstance.puzzleGems[23].element = 2;
                Puzzle.protectedInstance.puzzleGems[29].element = 2;

                Puzzle.protectedInstance.puzzleGems[22].element = 1;

                // Called once, after all the direct element writes.
                UpdatePuzzleAppearance();

                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
                {
                    // The chained assignment sets both the current and the total cooldown of each
                    // player monster's first active skill to 30.
                    Labyrinth.LevelPlayerMonster[i].mData.overrideActiveSkillCD[0] = Labyrinth.LevelPlayerMonster[i].mData.overrideActiveSkillTotalCD[0] = 30;
                }
                // Nothing advances the step here; the next call comes through
                // _ShowTutorialNextBattle when a battle zone is entered.
                SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
                break;
            case -5:

                // Adds the first monster's attack minus the last monster's attack to the last
                // monster, with this as the source. For example, 120 and 80 give +40, which brings
                // the last monster to 120 if the manager sums additions; a negative difference is
                // passed on unchanged.
                Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count - 1].mData.mAttackManager.Add(
                    Labyrinth.LevelPlayerMonster[0].mData.mAttack - Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count - 1].mData.mAttack, this);
                CoroutineControl.instance.StartCoroutine(NextStep(0.1f));
                break;

            case -4:

                ShowDialog();
                break;
            case -3: //tap enemy
                Owl.instance.Kill();
                GUILibObject.blockControlMaskC.enabled = false;
                GUILibObject.currentGUILayer = 11;
                Tutorial.maskGO = GUILib.DrawMask(0.41f * 1, 0.1f, 0.18f * 1, 0.2f, 0.1f).gameObject;
                // Polling starts here, and _CheckIfEnemyTapped moves the script to step -2 once a
                // target is selected.
                UpdateControl.myEvent += _CheckIfEnemyTapped;

                // The arrow goes under the middle enemy button. FloorToInt(Count / 2f) gives index
                // 1 for three enemies, 2 for four and 0 for one; step -2 uses the same index.
                Arrow tempArrow = Arrow.Create(Labyrinth.enemyButtonT[Mathf.FloorToInt(Labyrinth.BattleZoneEnemy.Count / 2f)].position + new Vector3(0, -0.3f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem) - 1), Arrow.direction.UP, 0);
                tempArrow.PlaySmallAnimation();
                arrowT = tempArrow.transform;
                arrowT.localScale = new Vector3(0.004166667f, 0.004166667f, 0.004166667f);
                break;
            case -2:
                GUILibObject.blockControlMaskC.enabled = true;
                ShowDialog();
                // Order matters here: InitBattleZoneEnemyPredict runs while this enemy's HP is
                // 999999999, and the HP drops to 1 only afterwards.
                Labyrinth.BattleZoneEnemy[Mathf.FloorToInt(Labyrinth.BattleZoneEnemy.Count / 2f)].mData.mCurrentHP = 999999999;
                Labyrinth.InitBattleZoneEnemyPredict();
                Labyrinth.BattleZoneEnemy[Mathf.FloorToInt(Labyrinth.BattleZoneEnemy.Count / 2f)].mData.mCurrentHP = 1;
                // Disabling every enemy button collider keeps taps from changing the target chosen
                // in step -3; enemyButtonT must have at least BattleZoneEnemy.Count entries.
                for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
                {
                    Labyrinth.enemyButtonT[i].GetComponent<Collider>().enabled = false;
                }
                break;
            case -1:
                setTargetGem(2,12, true);
                Destroy(Tutorial.maskGO);
                Tutorial.maskGO = null;
                DrawNewPuzzleMaskConcave(0, 0,  6, 5, 0, 0, 3, 3);
                DrawNewPuzzleMaskConvex(0, 0, 2, 2, 5);

                // Only the gems on the guided path from 2 to 12 may move, and step 0 clears this
                // list.
                canOnlyMoveThisGem = new int[]{2,8,14,13,12};
                CreateArrow(7, Arrow.direction.LEFT, 7);
                GUILibObject.blockControlMaskC.enabled = false;
                break;
            case 0:
                canOnlyMoveThisGem = null;
                GUILibObject.blockControlMaskC.enabled = true;

                DestroyObjects(true);

                // Started on CoroutineControl.instance, so the 3-second wait does not depend on
                // this component staying active.
                CoroutineControl.instance.StartCoroutine(NextStep(3f));
                break;
            case 1:
                DestroyObjects(true);
                ShowDialog();
                break;
            case 2:
                ShowDialog();
                break;
            case 3:
                DestroyObjects(true);
                setTargetGem(12, 17, true);
                CreateArrow(14, Arrow.direction.RIGHT, 6);
                GUILibObject.blockControlMaskC.enabled = false;
                break;
            case 4:
                DestroyObjects(true);
                GUILibObject.blockControlMaskC.enabled = true;
                SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
                break;
            case 5:
                ShowDialog();


                // Scans all 30 gems for the first one with gemLv 2 and element 2. The inner break
                // leaves only the for loop, so the gem-5 pulse below still runs. If no gem
                // matches, no mask or arrow is drawn.
                for (int i = 0; i < 30; i++)
                {
                    if (Puzzle.protectedInstance.puzzleGems[i].gemLv == 2 && Puzzle.protectedInstance.puzzleGems[i].element == 2)
                    {
                        // The mask origin is findXPos(i)/6 and findYPos(i)/5, one sixth wide; for
                        // example, x 3 and y 2 give 0.5 and 0.4.
                        Tutorial.maskGO = GUILib.DrawPuzzleMask(PuzzleGem.findXPos(i) * 1f / 6f, PuzzleGem.findYPos(i) * 1f / 5f, 0.166666666666666f, 0.111112f, 0.1f).gameObject;
                        tempArrow = Arrow.Create(new Vector3(Puzzle.protectedInstance.puzzleGems[i].myT.position.x, Puzzle.protectedInstance.puzzleGems[i].myT.position.y - 0.15f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)), Arrow.direction.UP, 0);
                        arrowT = tempArrow.transform;
                        tempArrow.sprite.color = Color.white;
                        tempArrow.PlaySmallAnimation();
                        arrowT.localScale = new Vector3(0.004166667f, 0.004166667f, 0.004166667f);
                        break;
                    }
                }

                // Gem 5 pulses between full and 0.4 alpha in ping-pong, 0.5 per leg. Step 7 stops
                // it through endBehaviour, which needs this component to exist.
                Puzzle.protectedInstance.puzzleGems[5].myGO.AddComponent<Animate_Color>().init(new Color[2] { new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0.4f) }, 0.5f, CurveMode.Linear, -1f);
                Puzzle.protectedInstance.puzzleGems[5].myGO.GetComponent<Animate_Color>().aniEndAction = AniEndAction.PingPong;
                break;
            case 6:
                ShowDialog();
                break;
            case 7:
                Puzzle.protectedInstance.puzzleGems[5].myGO.GetComponent<Animate_Color>().endBehaviour();
                DestroyObjects(false);
                ShowDialog();
                break;
            case 8:
                DestroyObjects(true);
                setTargetGem(5, 3, true);
                CreateArrow(4, Arrow.direction.LEFT, 3);
                GUILibObject.blockControlMaskC.enabled = false;
                break;
            case 9:
                DestroyObjects(true);
                GUILibObject.blockControlMaskC.enabled = true;
                // tutorNum becomes 2 before the script waits for the next battle zone.
                tutorNum = 2;
                SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
                break;
            case 10:
                ShowDialog();
                break;
            case 11:
                DestroyObjects(true);
                setTargetGem(20, 21, true);
                CreateArrow(20, Arrow.direction.RIGHT, 2);
                GUILibObject.blockControlMaskC.enabled = false;
                break;
            case 12:
                DestroyObjects(true);
                GUILibObject.blockControlMaskC.enabled = true;
                // Unlike the other delays, this coroutine runs on this component, so Unity stops
                // it if this GameObject is disabled or destroyed; false is passed through to
                // NextStep.
                StartCoroutine(NextStep(2.2f, false));
                break;
            case 13:
                // Only gems 0, 6, 7 and 8, the path of the 8-to-0 move, may be dragged.
                canOnlyMoveThisGem = new int[] { 0, 6, 7, 8};
                setTargetGem(8, 0, true);
                GUILibObject.blockControlMaskC.enabled = false;
                Destroy(Tutorial.maskGO);
                Tutorial.maskGO = null;

                DrawNewPuzzleMaskConcave(0, 1, 6, 4, 0, 1, 3, 1);
                DrawNewPuzzleMaskConvex(1, 0, 2, 1, 6);
                DrawNewPuzzleMaskConvex(3, 0, 3, 1, 0);

                // This is the step -6 pattern with the second entry changed from 3 to 4, so later
                // fixed drops use 4 in that slot.
                Puzzle.protectedData.fixedDropArray.Set(new int[]{1, 4, 2, 
                                                   3, 1, 2,
                                                   4, 5, 1});
                CreateArrow(1, Arrow.direction.UP, 8);
                break;
            case 14:
                canOnlyMoveThisGem = null;
                DestroyObjects(true);
                GUILibObject.blockControlMaskC.enabled = true;
                StartCoroutine(NextStep(2.3f, false));
                break;

            case 15:
                // Fixed drops stop before the last dialog, while canOnlyHaveThisElement stays as
                // step -6 set it.
                Puzzle.protectedInstance.useFixedDrop = false;
                ShowDialog();

                break;
            case 16:
                // This is the last case; higher step values fall through the switch and do
                // nothing.
                passControlToPuzzle();


                break;
        }
    }

    /// <summary>
    /// Registered in step -3 and called each time UpdateControl.myEvent fires. It does nothing
    /// until Labyrinth.currentSelectedTarget is non-null, then runs step -2 and unsubscribes, so it
    /// advances once.
    /// </summary>
    void _CheckIfEnemyTapped()
    {
        if (Labyrinth.currentSelectedTarget != null)
        {
            step++;
            showTutorial();
            UpdateControl.myEvent -= _CheckIfEnemyTapped;
        }

    }
}
