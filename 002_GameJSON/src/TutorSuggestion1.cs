/*
 * Runs a hint in steps: step -1 loads a fixed 5-wide board and waits for the battle-zone event,
 * step 0 draws the arrow, and step 1 removes it.
 */
using UnityEngine;

// hint1: Di chuyển khối Xanh đến ngã rẽ và nổ khối đỏ
public class TutorSuggestion1 : TutorSuggestParent {
	public override void showTutorial()
	{
		switch (step)
		{
			case -1:
				SetPuzzleElement(new int[] { 
					1, 5, 4, 3, 3, 
					1, 1, 1, 4, 6, 
					3, 1, 3, 5, 6, 
					6, 1, 4, 5, 3, 
					5, 2, 3, 4, 5, 
					2, 5, 4, 3, 5});
                SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
				break;
			case 0:
				// Whichever of the three events fires first calls NextStep and ends the hint.
				DrawArrow (new int[] { 17, 16, 4, 3, 15, 12, 6, 7, 25, 26, 14}, 0.1f, false);
				SkillInstance.startProcessPlayerRoundEvent += NextStep;
				SkillInstance.eventCalledBeforeNewGemMoveDown += NextStep;
				SkillInstance.eatComboEvent += NextStep;
				break;
			case 1:
				// Unsubscribing before Destroy stops these events from calling into the destroyed
				// object.
				SkillInstance.startProcessPlayerRoundEvent -= NextStep;
				SkillInstance.eventCalledBeforeNewGemMoveDown -= NextStep;
				SkillInstance.eatComboEvent -= NextStep;
				GameObject.Destroy (snakeArrowT.gameObject);
				GameObject.Destroy (this.gameObject);
				break;
		}
	}
}
