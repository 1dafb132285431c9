/*
 * Hides random gems at the end of each whole round in which the player has moved, until a cap of
 * hidden gems on the board is reached. Gems are revealed again when they are eaten in a combo. A
 * static counter on HidedGemEA tracks how many such attributes are active, so the board is
 * unhidden only when the last of them deactivates. Save and Load carry the hidden state of each
 * gem and the pattern-2 stop flag.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



public class HideGem_EA_V16 : HidedGemEA
{
    #region private
    private int _hideGemNoPerRound { get { return _e_hideGemNoPerRound.Value; } set { _e_hideGemNoPerRound.Value = value; } } 
    private readonly bool _isRecoverHiddenGemAtDeActivate;
    private readonly int _specialPattern;

    private OBDEZA.MIntParam _e_hideGemNoPerRound = new OBDEZA.MIntParam();
    #endregion
    
    /// <summary>
    /// Set after the first hiding round when _specialPattern is 2, and restored by Load.
    /// </summary>
    bool _stopProduceHideGem = false;
    
    protected override void _Activate()
    {
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.retrySuccessEvent += RetrySuccessFunc;
        ++HidedGemEA.numActivated;
        
        if (_enemyInstance != null)
        {
                _enemyInstance.DisplayBossIcon(IconIndex.ICON090);            
        }
    }
    protected override void _DeActivate()
    {
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.retrySuccessEvent -= RetrySuccessFunc;
        --HidedGemEA.numActivated;
        // The count is clamped at zero so that an extra deactivation cannot leave it negative and
        // block the final unhide, which also needs the recover option and no monster merge in
        // progress.
        if (HidedGemEA.numActivated < 0) { HidedGemEA.numActivated = 0; }
        if (_isRecoverHiddenGemAtDeActivate && HidedGemEA.numActivated == 0 && !RestoreGameplay.isMergingMonster) { 
            Puzzle.UnHide(Puzzle.protectedInstance.puzzleGems); 
        }
    }

    #region Override Virtual
    public HideGem_EA_V16(int hideGemNoPerRound, int maxNumHided, bool isRecoverHiddenGemAtDeActivate = true, int specialPattern = 0) : base(0f, maxNumHided)
    {        
        _hideGemNoPerRound = hideGemNoPerRound;        
        _maxNumHided = maxNumHided;

        _isRecoverHiddenGemAtDeActivate = isRecoverHiddenGemAtDeActivate;
        _specialPattern = specialPattern;
    }
    /// <summary>
    /// The semi-active state keeps only the end-of-round hiding; eating a combo reveals gems only
    /// after full activation.
    /// </summary>
    public override void _SemiActivate()
    {
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }
    public override void _SemiDeActivate()
    {
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }
    #endregion

    #region private
    private void EndWholeRoundFunc()
    {
        if (!Puzzle.protectedData.haveMoved) return;
        //do nothing if the player havnt moved yet

        HideGem();
    }
    private void HideGem()
    {
        //---- Count Hidden Gems

        int numHidden = 0;
        List<int> unhiddenGemIndex = new List<int> ();

        // Scans only the last 30 entries of allPuzzleGems, counting the hidden ones and collecting
        // the indices of visible gems that can be erased as candidates.
        for (int i = Puzzle.allPuzzleGems.Length - 30; i < Puzzle.allPuzzleGems.Length; i++)
        {
            if (Puzzle.allPuzzleGems[i].IsAppearanceHided()) { numHidden++; }
            else if (Puzzle.allPuzzleGems[i].cannotBeErased.isFalse)
            {
                unhiddenGemIndex.Add(i);
            }
        }

        //------------------------

        if (numHidden < _maxNumHided)
        {
            // Pattern 0 hides gems every round, and pattern 2 hides them only until the stop flag
            // is set; any other pattern value hides nothing.
            if (_specialPattern == 0 ||
                (_specialPattern == 2 && !_stopProduceHideGem))
            {
                int usePerhideGemNo = _hideGemNoPerRound;
                // Caps this round's count so the total never passes the limit; for example, with a
                // limit of 5, 3 gems already hidden and 4 per round, only 2 more are hidden.
                if (usePerhideGemNo + numHidden > _maxNumHided)
                {
                    usePerhideGemNo = _maxNumHided - numHidden;
                }
                int[] randIndex = RandLib.RandArray(unhiddenGemIndex.ToArray(), usePerhideGemNo, 1);
                PuzzleGem[] gemToBeHided = new PuzzleGem[randIndex.Length];
                for (int i = 0; i < randIndex.Length; i++)
                {
                    // The random picks are values taken from unhiddenGemIndex, so they index
                    // allPuzzleGems directly.
                    gemToBeHided[i] = Puzzle.allPuzzleGems[randIndex[i]];
                }
                Puzzle.ChangeToHide(gemToBeHided, false);                
            }
        }
        
    unhiddenGemIndex.Clear();        

        // Pattern 2 sets the stop flag after its first hiding round, so later rounds hide no more
        // gems.
        if (_specialPattern == 2)
        {
            _stopProduceHideGem = true;
        }
    }
    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // Only the first numEaten entries of eatenGem are revealed.
        for (int i = 0; i < numEaten; i++)
        {
            Puzzle.UnHide(eatenGem[i]);
        }
    }
    #endregion

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {        
        // Writes a length prefix that counts the gem flags plus the stop flag, so an enclosing
        // save such as SequentialEA can step over this block; with 30 gems the block is 32 ints.
        saveArray[saveArrayCounter++] = Puzzle.numOfPuzzleGem + 1;
        for (int i = 0; i < Puzzle.numOfPuzzleGem; i++)
        {
            saveArray[saveArrayCounter++] = Puzzle.protectedInstance.puzzleGems[i].IsAppearanceHided()? 1:0;
        }        
        saveArray[saveArrayCounter++] = _stopProduceHideGem?1:0;
    }

    public override void Load(int[] saveArray)
    {
        if (saveArray == null) { return; }

        // The array comes without its length prefix, so the gem flags start at index 0 and the
        // stop flag is the last element; each flagged gem gets the hidden mesh directly.
        for (int i = 0; i < Puzzle.numOfPuzzleGem; i++)
        {
            if (saveArray[i] != 0)
            {
                Puzzle.protectedInstance.puzzleGems[i].ChangeMesh(MaterialLib.lv1GemUV[7]);
            }
        }             
        _stopProduceHideGem = saveArray[saveArray.Length-1] == 1;
    }
}
