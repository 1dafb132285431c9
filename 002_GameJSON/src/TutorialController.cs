using UnityEngine;

/// <summary>
/// Where the new player's guided tutorial is: a step index that each screen advances with
/// Continue when the player does what the step asks (the same scheme as RuneTutorialController).
/// The tutorial is on while the index is a step below PHASE_OVER. 0 is no step: RespondChecker
/// sets it on a general error or a system update before signing in again, which does not start the
/// tutorial (so the steps are numbered from 1).
/// </summary>
public class TutorialController
{
	/// <summary>
	/// The steps in the order they are played. The phases are numbered apart; a screen may jump
	/// to a step by its number (the shop step is followed by 45).
	/// </summary>
	public enum Step
	{
		// phase 1: the first battle's result
		PHASE1_PLAY_RESULT = 1,

		// phase 2: the second battle with a helper and a new member
		PHASE2_SELECT_FLOOR = 10,
		PHASE2_SELECT_HELPER,
		PHASE2_CONFIRM_HELPER,
		PHASE2_SELECT_MEMBER,
		PHASE2_CONFIRM_MEMBER,
		PHASE2_PLAY_CONFIRM,

		// phase 3: upgrading and evolving in the inventory
		PHASE3_INVENTORY = 20,
		PHASE3_INVENTORY_AFTER_ANIM,
		PHASE3_CONFIRM_BASE_MONSTER,
		PHASE3_CONFIRM_ADD_MONSTER,
		PHASE3_UPGRADE_RESULT,
		PHASE3_EVOLVE,

		// phase 4: a battle with a chosen helper
		PHASE4_SELECT_FLOOR = 30,
		PHASE4_SELECT_HELPER,
		PHASE4_CONFIRM_HELPER,
		PHASE4_PLAY_CONFIRM,

		// phase 5: the shop's lucky draw
		PHASE5_SELECT_SHOP = 44,
		PHASE5_LUCKYDRAW_MENU_AFTER_ANIM = 45,

		// phase 6: choosing a helper
		PHASE6_SELECT_HELPER = 50,
		PHASE6_CONFIRM_SELECTION,

		TUTORIAL_END = 60,

		/// <summary>
		/// Must stay last: isTutorialMode compares against it.
		/// </summary>
		PHASE_OVER = 61,
	}

	/// <summary>
	/// Starts at PHASE_OVER: no tutorial until the index is set back.
	/// </summary>
	private static int _currentStepIndex = (int)Step.PHASE_OVER;

	public static int currentStepIndex
	{
		get { return _currentStepIndex; }
		set { _currentStepIndex = value; }
	}

	public static Step currentStep
	{
		get { return (Step)_currentStepIndex; }
	}

	public static bool isTutorialMode
	{
		get { return _currentStepIndex > 0 && _currentStepIndex < (int)Step.PHASE_OVER; }
	}

	/// <summary>
	/// stepCount steps on, skipping the numbers no step has (so Continue from the last step of
	/// a phase reaches the first of the next).
	/// </summary>
	public static void Continue(int stepCount = 1)
	{
		for (int i = 0; i < stepCount && _currentStepIndex < (int)Step.PHASE_OVER; i++)
		{
			do
			{
				_currentStepIndex++;
			}
			while (_currentStepIndex < (int)Step.PHASE_OVER && !System.Enum.IsDefined(typeof(Step), _currentStepIndex));
		}
		Debug.Log(currentStep);
	}
}

/// <summary>
/// Tutorial steps other screens compare with: the menu bar uses its own art from the step at
/// which the home icon is introduced (the first visit to the world map after the first battle).
/// </summary>
public static class TutorialStep
{
	public const TutorialController.Step HOME_ICON = TutorialController.Step.PHASE2_SELECT_FLOOR;
}
