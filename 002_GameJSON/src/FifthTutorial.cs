/*
 * Scripts a tutorial stage. It sets a fixed six-gem opening, guides one swipe, then points at the
 * second party monster until a skill is used. Each step value selects one stage. Later stages are
 * entered through the _ShowTutorialNextBattle and NextStep hooks, and each hook is removed again.
 */
using UnityEngine;

public class FifthTutorial : Tutorial {
	private void Awake() {
		MyAwake();
		step = -1;
		helpStrings = new string[]{"TUTORIAL_36", "TUTORIAL_37", "TUTORIAL_38", "TUTORIAL_39"};
	}
	
	public override void showTutorial () {
		switch(step) {
		case -1:
			// Sets the second party monster's first active-skill cooldown override to 1; that
			// skill is prompted at step 6.
			Labyrinth.LevelPlayerMonster[1].mData.overrideActiveSkillCD[0] = 1;
			ArrangePuzzle();
			// Gems 0, 3 and 4 take the leader's element; gems 1 and 5 are dark and gem 2 is light.
			Puzzle.protectedInstance.puzzleGems[0].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
			Puzzle.protectedInstance.puzzleGems[1].element = Element.DARK;
			Puzzle.protectedInstance.puzzleGems[2].element = Element.LIGHT;
			Puzzle.protectedInstance.puzzleGems[3].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
			Puzzle.protectedInstance.puzzleGems[4].element = Labyrinth.LevelPlayerMonster[0].mData.mElement;
			Puzzle.protectedInstance.puzzleGems[5].element = Element.DARK;
			UpdatePuzzleAppearance();
			SkillInstance.enterBattleZoneEvent+=_ShowTutorialNextBattle;
			break;
		case 0:
			ShowDialog();
			break;
		case 1:
			ShowDialog();
			break;
		case 2:
			Owl.instance.Kill();
			setTargetGem(0,2,false);
			GUILibObject.currentGUILayer = (int)GUIDepthLayer.FakePuzzleGem;
			CreateArrow(1, Arrow.direction.RIGHT, 3);
			// Controls are opened only for the guided swipe. Step 3 blocks them again.
			GUILibObject.blockControlMaskC.enabled = false;
			break;
		case 3:
			GUILibObject.blockControlMaskC.enabled = true;
			DestroyObjects(true);
			SkillInstance.enterBattleZoneEvent+=_ShowTutorialNextBattle;
			break;
		case 4:
			ShowDialog();
			break;
		case 5:
			ShowDialog();
			break;
		case 6:
			Owl.instance.Kill();
			GUILibObject.blockControlMaskC.enabled = false;
			GUILibObject.currentGUILayer = (int)GUIDepthLayer.GUILayer;
			maskGO = GUILib.DrawMask(5/30f, 0.294f, 1/6f, 1/6f*GUILibObject.widthToHeight, alpha: 0.1f).gameObject;
			
			Arrow arrow = Arrow.Create(new Vector3(
				Labyrinth.LevelPlayerMonster[1].myT.position.x
				, Labyrinth.LevelPlayerMonster[0].myT.position.y -0.15f, GUILib.getLayerZPos(GUIDepthLayer.fakePuzzleGem)-1), Arrow.direction.UP, 0);
			
			arrowT = arrow.transform;
			arrow.PlaySmallAnimation();
			arrowT.localScale=new Vector3(0.003125f, 0.003125f, 0.003125f);
			// The next skill use advances the step. Step 7 unsubscribes before handing the puzzle
			// back.
			SkillInstance.useSkillEvent+=NextStep;
			break;
		case 7:
			DestroyObjects(true);
			SkillInstance.useSkillEvent-=NextStep;
			passControlToPuzzle();
			break;
		}
	}
}
