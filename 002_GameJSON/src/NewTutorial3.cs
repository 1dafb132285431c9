/*
 * Drives a shorter scripted tutorial on the lead monster's skills, as a step machine starting at
 * -1 where showTutorial acts on the current step value. Step -1 builds a fixed board whose key
 * gems take LevelPlayerMonster[0]'s element, and sets each player monster's first skill cooldown
 * to 1. Later steps alternate dialogs, one guided gem move, and waits on
 * SkillInstance.enterBattleZoneEvent or SkillInstance.useSkillEvent. Steps 7 to 10 frame and point
 * at the lead monster's skill icon and advance when a skill is used, and step 12 hands control to
 * the puzzle.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class NewTutorial3 : NewTutorial
{
    private void Awake()
    {
        MyAwake();
        step = -1;
        // Six keys: five are read by ShowDialog calls and one by the inline dialog of step 3.
        helpStrings = new string[]{
        "TUTORIAL_52",
        "TUTORIAL_53",
        "TUTORIAL_54",
        "TUTORIAL_55",
        "TUTORIAL_56",
        "TUTORIAL_57"};
    }

    public override void showTutorial()
    {
        switch (step)
        {
            case -1: //set puzzle to specific predefined formation
                Puzzle.protectedData.canOnlyHaveThisElement.Set(new int[] { 1, 2, 3, 6 });
                Puzzle.protectedInstance.useFixedDrop = true;
                Puzzle.protectedData.fixedDropArray.Set(new int[]{1, 3, 2, 
                                                   3, 1, 2,
                                                   4, 5, 1});
                ArrangePuzzle();
                // Gems 1, 12 and 14 take the lead monster's element and gem 13 becomes 5; the
                // guided move in step 4 runs from gem 1 to gem 13.
                Puzzle.protectedInstance.puzzleGems[1].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
                Puzzle.protectedInstance.puzzleGems[12].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
                Puzzle.protectedInstance.puzzleGems[14].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
                Puzzle.protectedInstance.puzzleGems[13].element = 5;
                UpdatePuzzleAppearance();

                SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
                {
                    // Only the current cooldown is set to 1; the total cooldown is left untouched
                    // here.
                    Labyrinth.LevelPlayerMonster[i].mData.overrideActiveSkillCD[0] = 1;
                }
                break;
            case 0: //wait
                CoroutineControl.instance.StartCoroutine(NextStep(0.1f));
                break;
            case 1:
                ShowDialog();
                break;
            case 2:
                ShowDialog();
                break;
            case 3:
                // Built inline instead of through ShowDialog so the text can fill @name,
                // @skillname and @attribute from the lead monster. helpStringCounter++ consumes
                // one helpStrings entry, and OK advances the script through NextStepNextFrame.
                DialogBuilder db = new DialogBuilder();
                db.SetTitle(Locale.t(helpStrings[helpStringCounter++], "@name" ,Labyrinth.LevelPlayerMonster[0].mData.mData.name, "@skillname" , Labyrinth.LevelPlayerMonster[0].mData.mPassiveSkill.name,"@attribute",Locale.t(Element.ELEMENTNAME[Labyrinth.LevelPlayerMonster[0].mData.mElement])));
                db.AddButton(Locale.t("LABEL_OK"), NextStepNextFrame);
                db.Show();
                // Creates the owl only when none exists, since step 9 calls Owl.instance.Kill.
                if(Owl.instance == null)
                    Owl.Create();
                break;
            case 4:
                GUILibObject.blockControlMaskC.enabled = false;   
                setTargetGem(1, 13, true);
                CreateArrow(7, Arrow.direction.DOWN, 3);
                break;
            case 5:
                GUILibObject.blockControlMaskC.enabled = true;
                DestroyObjects(true);
                SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
                break;
            case 6:
                CoroutineControl.instance.StartCoroutine(NextStep(0.2f));
                break;
            case 7:
                ShowDialog();

                // A full-width mask band at 0.294 whose height is one sixth scaled by
                // widthToHeight.
                Tutorial.maskGO = GUILib.DrawMask(0, 0.294f, 1f, 0.16666666666f * GUILibObject.widthToHeight, 0.1f).gameObject;

                break;
            case 8://show skill icon
                ShowDialog();

                Destroy(Tutorial.maskGO);
                // Replaces step 7's mask with one a sixth of that width, where the arrow below
                // points at LevelPlayerMonster[0].
                Tutorial.maskGO = GUILib.DrawMask(0, 0.294f, 0.16666666666f, 0.16666666666f * GUILibObject.widthToHeight, 0.1f).gameObject;
                Arrow tempArrow = Arrow.Create(new Vector3(Labyrinth.LevelPlayerMonster[0].myT.position.x, Labyrinth.LevelPlayerMonster[0].myT.position.y - 0.15f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem) - 1), Arrow.direction.UP, 0);
                arrowT = tempArrow.transform;
                tempArrow.PlaySmallAnimation();
                arrowT.localScale = new Vector3(0.003125f, 0.003125f, 0.003125f);

                break;
            case 9://player tap skill icon
                Owl.instance.Kill();
                GUILibObject.blockControlMaskC.enabled = false;
                // Using a skill calls NextStep and moves to step 10, which removes this
                // subscription so later skill uses don't keep advancing.
                SkillInstance.useSkillEvent += NextStep;

                break;
            case 10:
                GUILibObject.blockControlMaskC.enabled = true;
                DestroyObjects(true);
                SkillInstance.useSkillEvent -= NextStep;
                // tutorNum becomes 3 before the script waits for the next battle zone.
                tutorNum = 3;
                SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
                break;
            case 11:
                ShowDialog();
                break;
            case 12:
                passControlToPuzzle();
                break;
        }
    }

}
