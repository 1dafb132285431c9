/*
 * Shows a hint in steps: step -1 sets a fixed 5-wide board and waits for battle entry, step 0
 * draws the arrow, and step 1 tears it down.
 */
using UnityEngine;


// hint2: Nhiều tổ hợp cho ăn combo. Đây là 1 ví dụ.
public class TutorSuggestion2 : TutorSuggestParent {
	public override void showTutorial()
	{
		switch (step)
		{
			case -1:
				SetPuzzleElement(new int[] { 
					5, 1, 2, 3, 4, 
					5, 1, 2, 3, 3, 
					5, 1, 1, 2, 3,
					4, 1, 1, 5, 5,
					6, 3, 5, 3, 6,
					6, 2, 2, 3, 2});
                SkillInstance.enterBattleZoneEvent += _ShowTutorialNextBattle;
				break;
			case 0:
				// The first of the three subscribed events to fire moves the hint to step 1.
				DrawArrow (new int[] { 0, 5, 17, 16, 28, 26, 20}, 0.1f, false);
				SkillInstance.startProcessPlayerRoundEvent += NextStep;
				SkillInstance.eventCalledBeforeNewGemMoveDown += NextStep;
				SkillInstance.eatComboEvent += NextStep;
				break;
			case 1:
				// Handlers are removed first so the events stop reaching this object once it is
				// destroyed.
				SkillInstance.startProcessPlayerRoundEvent -= NextStep;
				SkillInstance.eventCalledBeforeNewGemMoveDown -= NextStep;
				SkillInstance.eatComboEvent -= NextStep;
				GameObject.Destroy (snakeArrowT.gameObject);
				GameObject.Destroy (this.gameObject);
				break;
		}
	}
}
