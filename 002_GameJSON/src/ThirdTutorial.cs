/*
 * Scripts a tutorial as numbered steps: Awake starts at step -1 with three help keys, and
 * showTutorial runs the action for the current step, from seeding the board through dialogs to
 * handing control back to the puzzle.
 */
using UnityEngine;

public class ThirdTutorial : Tutorial {
	
	// Use this for initialization
	void Awake () {
		MyAwake();
		step = -1;
		helpStrings = new string[]{
			"TUTORIAL_23",
			"TUTORIAL_24",
			"TUTORIAL_25"
		};
	}
	
	public override void showTutorial() {
		switch (step) {
		case -1:
            // Gems 12–16 get elements 2–6 and gem 17 gets 1; the loop below fills indices 18–29 so
            // each column j holds element j+1 twice.
            for (int i = 0; i < 5; i++) Puzzle.protectedInstance.puzzleGems[12 + i].element = i + 2;
            Puzzle.protectedInstance.puzzleGems[17].element = 1;
			for (int j=0; j<6; ++j)
            for (int i = 0; i < 2; ++i) Puzzle.protectedInstance.puzzleGems[(3+i)*6+j].element = j+1;
				
			UpdatePuzzleAppearance();
			SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
			break;
		case 0:
			ShowDialog();
			break;
		case 1:
			ShowDialog();
			break;
		case 2:
			ShowDialog();
			break;
		case 3:
			Owl.instance.Kill();
			GUILibObject.currentGUILayer = 10;
			setTargetGem(17, 12);
			CreateArrow (14, Arrow.direction.LEFT, 6);
			// Disabled only for this step; case 4 turns the mask back on.
			GUILibObject.blockControlMaskC.enabled = false;
			break;
		case 4:
			DestroyObjects();
			GUILibObject.blockControlMaskC.enabled = true;
			SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
			break;
        case 5:
            passControlToPuzzle();
            break;
		}
	}
}
