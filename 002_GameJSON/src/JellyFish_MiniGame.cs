/*
 * Wires a 6 by 8 PuzzleM board into the mini game lifecycle, forwarding each stage to it, and
 * turns its clears into score, combo and gear level for the UI.
 */
#region

using UnityEngine;

#endregion

public partial class JellyFish_MiniGame : MiniGame
{
    private PuzzleM puzzle;

    protected override void _PreInitResources()
    {
        puzzle = new PuzzleM(this, 6, 8);
        puzzle.Create();
    }


    protected override void _Create()
    {
        puzzle.SetStartUpGemPos();
    }

    protected override void _PreStart()
    {
        puzzle.PreStartGame(false);
    }
    
    protected override void _Start(){
        
        puzzle.StartGame();
    }

    /// <summary>
    /// PuzzleM disables button detection during a drag, so it is re-enabled here when a round is
    /// torn down.
    /// </summary>
    protected override void _DestroyForEachMiniGame()
    {
        camControl.buttonDetection.Enable(puzzle);
    }

    protected override void _DestroyAll()
    {
        if (puzzle != null)
            puzzle.Destroy();
        puzzle = null;
    }

    /// <summary>
    /// Returns 0 without scoring once the game has ended. Each block is worth 30, times 1.2 to the
    /// combo power capped at 11; 3 blocks at combo 2 give 90 × 1.44 = 129 after truncation. Gear is
    /// set from the three thresholds and left as it is below the first.
    /// </summary>
    public override int UpdateScore(int numErased, int numExtraErased, int combo)
    {
        if (gameState == GameState.Ended)
            return 0;

        float addScore = 0;

        addScore = (numErased + numExtraErased)*30f;
        if (combo != 0)

            addScore *= Mathf.Pow(1.2f, Mathf.Min(combo, 11));

        score += (int) addScore;

        var reqScores = MiniGame_FloorAttribute.instance.requiredScoresToActivateSkills;
        if (score >= reqScores[2])
            gear = 3;
        else if (score >= reqScores[1])
            gear = 2;
        else if (score >= reqScores[0]) gear = 1;

        miniGameUI.SetScore(score, combo, gear);
        return (int) addScore;
    }

}
