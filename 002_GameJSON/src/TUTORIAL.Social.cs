/// <summary>
/// Tutorial milestones the menu bar compares with: the first tutorial battle ends at the step
/// that shows its result.
/// </summary>
public static class TUTORIAL
{
	public static class DIRECTION_STEP
	{
		public const TutorialController.Step TUTORIAL_BATTLE_END = TutorialController.Step.PHASE1_PLAY_RESULT;
	}
}
