/*
 * Runs a tutorial by step: -1 loads a fixed puzzle layout and waits for the battle zone, 0 shows
 * an arrow hint, and 1 tears everything down.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorSuggestion3 : TutorSuggestParent {

	public override void showTutorial(){
		switch(step){
		case -1:
			SetPuzzleElement(new int[]{ 1, 1, 2, 3, 2, 1, 2, 2, 3, 3, 2, 2, 3, 3, 4, 2, 3, 1, 4, 4, 5, 3, 6, 1, 5, 5, 6, 6, 2, 6});
			SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
			break;
		case 0:
			// NextStep is hooked to three events at once, so whichever fires first ends the arrow
			// hint.
			DrawArrow (new int[] {28, 22, 21, 9, 10, 4}, 0.1f, false);
			SkillInstance.startProcessPlayerRoundEvent += NextStep;
			SkillInstance.eventCalledBeforeNewGemMoveDown += NextStep;
			SkillInstance.eatComboEvent += NextStep;
			break;
		case 1:
			// Detaches the same three handlers before destroying, so the events hold no reference
			// to this object.
			SkillInstance.startProcessPlayerRoundEvent -= NextStep;
			SkillInstance.eventCalledBeforeNewGemMoveDown -= NextStep;
			SkillInstance.eatComboEvent -= NextStep;
			Destroy (snakeArrowT.gameObject);
			Destroy (this.gameObject);
			break;
		}
	}
}
