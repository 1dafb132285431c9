/*
 * An enemy attribute that hides puzzle gems while it is active. Activating it shows a boss icon
 * and subscribes to three SkillInstance events. Each eaten combo unhides the eaten gems, then
 * randomly re-hides some of them, capped by how many gems are already hidden. A static counter,
 * shared by every instance, lets the board be unhidden only when the last active attribute
 * deactivates.
 */
using UnityEngine;

public class HidedGemEA : NewEnemyAttribute {

    private OBDEZA.MFloatParam _e_chance = new OBDEZA.MFloatParam();
    private OBDEZA.MIntParam _e_maxNumHided = new OBDEZA.MIntParam();

    public HidedGemEA(float chance, int maxNumHided) {
        _chance = chance;
        _maxNumHided = maxNumHided;
    }

    private float _chance { get { return _e_chance.Value; } set { _e_chance.Value = value; } }

    protected int _maxNumHided { get { return _e_maxNumHided.Value; } set { _e_maxNumHided.Value = value; } }

    private static OBDEZA.MIntParam _enumActivated = new OBDEZA.MIntParam();

    protected static int numActivated { get { return _enumActivated.Value; } set { _enumActivated.Value = value; } }

    protected override void _Activate() {
        if (_enemyInstance != null)
            _enemyInstance.DisplayBossIcon(IconIndex.ICON090);

        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.startDropGemEvent += StartDropGemFunc;
        SkillInstance.retrySuccessEvent += RetrySuccessFunc;
        ++numActivated;
    }

    protected override void _DeActivate() {
        // The clamp keeps an unmatched deactivation from driving the shared count below zero,
        // where the unhide check below would never fire.
        --numActivated;
        if (numActivated < 0)
            numActivated = 0;

        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.startDropGemEvent -= StartDropGemFunc;
        SkillInstance.retrySuccessEvent -= RetrySuccessFunc;

        if (numActivated == 0)
            Puzzle.UnHide(Puzzle.protectedInstance.puzzleGems);

    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
        for (int i = 0; i < numEaten; ++i)
            Puzzle.UnHide(eatenGem[i]);

        //Also re-hide new gems, up to the maximum number of hidden gems
        int maxCanRehide = _maxNumHided - GetNumHided(); 


        for (int i = 0; i < numEaten; ++i)
            if(RandLib.Range(0f,1f) <_chance && maxCanRehide > 0) {
                maxCanRehide--;
                eatenGem[i].isHided = true;
                eatenGem[i].UpdateAppearance(512);
            }
    }

    /// <summary>
    /// This counts by appearance, not by the isHided flag.
    /// </summary>
    private int GetNumHided() {
        int res = 0;
        for(int i = 0; i < Puzzle.numOfPuzzleGem; ++i)
            if(Puzzle.protectedInstance.puzzleGems[i].IsAppearanceHided())
                res++;
        return res;
    }
        

    private void StartDropGemFunc() {
        // Only the flag is cleared here; appearances are left unchanged.
        for (int i = 0; i < Puzzle.numOfPuzzleGem; ++i)
            Puzzle.protectedInstance.puzzleGems[i].isHided = false;
    }

    protected void RetrySuccessFunc() {
        Puzzle.UnHide(Puzzle.protectedInstance.puzzleGems);
    }

    #region Save/Load
    public override void Save(int[] saveArray, ref int saveArrayCounter) {

        // The layout is the gem count, then one 0 or 1 per gem.
        saveArray[saveArrayCounter++] = Puzzle.numOfPuzzleGem;
        for (int i = 0; i < Puzzle.numOfPuzzleGem; ++i)
            saveArray[saveArrayCounter++] = Puzzle.protectedInstance.puzzleGems[i].IsAppearanceHided() ? 1 : 0;
    }

    public override void Load(int[] saveArray) {
        if (saveArray == null)
            return;

        // Each nonzero entry, read from index 0, swaps that gem's mesh.
        for (int i = 0; i < Puzzle.numOfPuzzleGem; ++i)
            if (saveArray[i] != 0)
                Puzzle.protectedInstance.puzzleGems[i].ChangeMesh(MaterialLib.lv1GemUV[7]);
    }

    #endregion
}
