/*
 * Keeps tutorial progress as one static index into Step, shared by every caller. StartTutorial
 * resets it to zero, Continue and StepBack shift it by a count, and isTutorialMode stays true
 * while the index is below PHASE_OVER.
 */
using UnityEngine;

public class RuneTutorialController
{
    private static bool _tutorialMode = true;

    public static bool isTutorialMode
    {
        get 
        {
            // Recomputed on each read, so the flag follows any direct write to currentStepIndex.
            _tutorialMode = currentStepIndex < (int)Step.PHASE_OVER;
            return _tutorialMode;
        }
    }

    public enum Step
    {
        //phase1 card operation
        PHASE1_CARD_VIEW,
        PHASE1_CARD_CLICK,
        PHASE1_PRECONDITION,
        PHASE1_CHARGE, 
        PHASE1_SKILL,

        //phase1 team building
        PHASE1_TEAM_TEAM,
        PHASE1_TEAM_RUNE,

        PHASE1_SET_LEADER,
        PHASE1_SET_LEADER_RUNE,
        PHASE1_SET_MEMBER_TEAM,
        PHASE1_SET_MEMBER_RUNE,
        PHASE1_TO_MEMBER_1,
        PHASE1_SET_MEMBER_1,
        PHASE1_SET_MEMBER_2,
        PHASE1_SET_MEMBER_3,
        PHASE1_SET_MEMBER_4,
        PHASE1_SET_MEMBER_DONE,

        //phase1 end
        PHASE1_TUT_DONE,

        PHASE_OVER,
    }

    /// <summary>
    /// Starts at PHASE_OVER, so tutorial mode is off until StartTutorial runs.
    /// </summary>
    private static int _currentStepIndex = (int)Step.PHASE_OVER;

    public static int currentStepIndex
    {
        get
        {
            return _currentStepIndex;
        }
        set
        {
            _currentStepIndex = value;
        }
    }

    public static Step currentStep
    {
        get
        {
            return (Step)currentStepIndex;
        }
    }

    public static void StartTutorial()
    {
        ChatBubbleController.DeactivateUnable(false);
        currentStepIndex = 0;
    }

    public static void Continue()
    {
        Continue(1);
    }

    public static void StepBack()
    {
        StepBack(1);
    }

    public static void Continue(int stepCount)
    {
        // No clamping: from PHASE1_TUT_DONE (17), Continue() reaches PHASE_OVER (18), which ends
        // tutorial mode.
        currentStepIndex += stepCount;

        Debug.Log((Step)currentStepIndex);
    }

    public static void StepBack(int stepCount)
    {
        // Going below zero makes currentStep a value with no named member.
        currentStepIndex -= stepCount;
    }


}
