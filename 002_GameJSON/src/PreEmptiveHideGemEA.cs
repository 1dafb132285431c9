/*
 * Hides a set of puzzle gems picked by a pattern number, either from fixed board positions or by a
 * random draw of visible, erasable gems. Activation shows a boss icon and then hides at one of
 * three moments: on the enemy's death for die-triggered instances; at once in new-enemy mode or
 * with the immediate flag; or, during a restore, when the puzzle appears. Pattern 3 waits for
 * afterOriPuzzleSizeEvent while the board holds more than 30 gems, and the hide then runs in
 * AfterOriPuzzleSizeFunc. Counted instances share HidedGemEA.numActivated, and the board is
 * unhidden when the last of them deactivates.
 */
using UnityEngine;

using System.Collections
;
using System.Collections
.Generic;
using System.Linq;

public class PreEmptiveHideGemEA : HidedGemEA
{
    OBDEZA.MIntParam _e_patternNo = new OBDEZA.MIntParam();

    /// <summary>
    /// When true, the hide runs on the enemy's death instead of at activation, and the instance
    /// stays out of the shared count.
    /// </summary>
    bool _isDieActive;
    /// <summary>
    /// When true, the hide runs at activation even outside new-enemy mode; while restoring, such an
    /// instance neither hides nor waits for the puzzle.
    /// </summary>
    bool _immidiateActive;

    /// <summary>
    /// Pattern numbers outside 0 to 15 fall to the default case and hide nothing.
    /// </summary>
    public PreEmptiveHideGemEA(int patternNo, bool isDieActive = false, bool immidiateActive = false)
        : base (0, 0)
    {
        _patternNo = patternNo;
        _isDieActive = isDieActive;
        _immidiateActive = immidiateActive;
    }

    int _patternNo
    {
        get { return _e_patternNo.Value; }
        set { _e_patternNo.Value = value; }
    }

    protected override void _Activate()
    {
        if (_enemyInstance != null)
        {
            _enemyInstance.DisplayBossIcon(IconIndex.ICON090);
        }

        // Shared count of active hide effects; gems are unhidden only when the last one
        // deactivates. Die-triggered instances hide as their enemy dies and are not counted.
        if (!_isDieActive)
            HidedGemEA.numActivated++;

        // Here _enemyInstance is used without the null check the icon display above makes.
        if (_isDieActive)
        {
            _enemyInstance.dieEvent += DieFunc;
        }
        else if (RestoreGameplay.useNewEnemy || _immidiateActive)
        {
            // A restore moves the hide to puzzleAppearedEvent instead of running it now.
            if (!RestoreGameplay.isRestoring)
                ActualActivate();
            else if (!_immidiateActive)
                SkillInstance.puzzleAppearedEvent += ActualActivate;
        }

        SkillInstance.retrySuccessEvent += RetrySuccessFunc;
    }

    void DieFunc(EnemyInstance ei)
    {
        if (ei == _enemyInstance)
        {
            ActualActivate();
            // Unsubscribing after the first matching death keeps the hide to a single run.
            _enemyInstance.dieEvent -= DieFunc;
        }
    }

    protected override void _DeActivate()
    {
        SkillInstance.retrySuccessEvent -= RetrySuccessFunc;
        // Removed whether or not it was added; removing a handler that was never added leaves a C#
        // event unchanged.
        SkillInstance.puzzleAppearedEvent -= ActualActivate;

        if (_isDieActive && _enemyInstance != null)
        {
            _enemyInstance.dieEvent -= DieFunc;
        }

        // Drops a pattern-3 wait that never fired.
        SkillInstance.afterOriPuzzleSizeEvent -= AfterOriPuzzleSizeFunc;

        // Die-triggered instances added nothing to the count in _Activate, and leave the gems
        // their enemy's death hid.
        if (!_isDieActive)
        {
            HidedGemEA.numActivated--;
            // The clamp keeps the count from going below zero.
            HidedGemEA.numActivated = Mathf.Max(0, HidedGemEA.numActivated);
            if (HidedGemEA.numActivated == 0)
            {
                Puzzle.UnHide(Puzzle.protectedInstance.puzzleGems);
            }
        }
    }

    void ActualActivate()
    {
        PuzzleGem[] hidingGems = null;
        int[] eaGemIndices = null;

        List<PuzzleGem> gemsList = new List<PuzzleGem>();
        List<int> indicesList = new List<int>();

        // Fixed patterns (0, 10, 11, 12, 13, 15) index protectedInstance.puzzleGems directly and
        // only skip gems whose cannotBeErased is set, so they include gems that are already
        // hidden; random patterns draw from the last 30 entries of allPuzzleGems.
        switch (_patternNo)
        {
            case 0:
                {
                    eaGemIndices = new int[]{
                        0, 1, 2,
                        8,
                        13,
                        25
                    };

                    if (Puzzle.vertLineCount == 8)
                    {
                        for (int i = 0; i < eaGemIndices.Length; i++)
                        {
                            // Adding 18 moves the shape down three rows of 6, the row width that
                            // patterns 10 and 12 step by, on an 8-line board.
                            eaGemIndices[i] += 18;
                        }
                    }

                    // The whole shape is then shifted by the value returned here; for example, a
                    // shift of 2 turns 0, 1, 2, 8, 13, 25 into 2, 3, 4, 10, 15, 27.
                    int choice = RandLib.Range(0, 4);

                    for (int i = 0; i < eaGemIndices.Length; i++)
                    {
                        eaGemIndices[i] += choice;

                        int curIndex = eaGemIndices[i];

                        // Gems marked as not erasable are dropped, so fewer than six gems may be
                        // hidden.
                        if (Puzzle.protectedInstance.puzzleGems[curIndex].cannotBeErased.isFalse)
                        {
                            gemsList.Add(Puzzle.protectedInstance.puzzleGems[curIndex]);
                        }
                    }

                    hidingGems = gemsList.ToArray();
                }
                break;
            case 1:
                // Collects the visible, erasable gems among the last 30 entries of allPuzzleGems;
                // RandLib.Shuffle then draws the requested count from them. The count is 3 here,
                // and 6, 9, 10, 5, 4, 8, 12 and 16 for patterns 2, 4 to 9 and 14.
                for (int i = (Puzzle.allPuzzleGems.Length - 30); i < Puzzle.allPuzzleGems.Length; i++)
                {
                    var gem = Puzzle.allPuzzleGems[i];

                    // Leaving out gems that are already hidden means the draw only picks gems not
                    // yet hidden.
                    if (!gem.IsAppearanceHided() && gem.cannotBeErased.isFalse)
                    {
                        indicesList.Add(i);
                    }
                }

                eaGemIndices = RandLib.Shuffle(indicesList, 3);

                for (int i = 0; i < eaGemIndices.Length; i++)
                {
                    gemsList.Add(Puzzle.allPuzzleGems[eaGemIndices[i]]);
                }

                hidingGems = gemsList.ToArray();
                break;
            case 2:
                for (int i = (Puzzle.allPuzzleGems.Length - 30); i < Puzzle.allPuzzleGems.Length; i++)
                {
                    var gem = Puzzle.allPuzzleGems[i];

                    if (!gem.IsAppearanceHided() && gem.cannotBeErased.isFalse)
                    {
                        indicesList.Add(i);
                    }
                }

                eaGemIndices = RandLib.Shuffle(indicesList, 6);

                for (int i = 0; i < eaGemIndices.Length; i++)
                {
                    gemsList.Add(Puzzle.allPuzzleGems[eaGemIndices[i]]);
                }

                hidingGems = gemsList.ToArray();
                break;
            case 3:
                {
                    // Removing the handler first keeps repeated calls from subscribing it twice.
                    SkillInstance.afterOriPuzzleSizeEvent -= AfterOriPuzzleSizeFunc;

                    int startI = 0;
                    int endI = 29;

                    // This branch reads Puzzle.instance rather than protectedInstance; above 30
                    // gems the hide waits for AfterOriPuzzleSizeFunc, and hidingGems stays null
                    // here.
                    if (Puzzle.instance.puzzleGems.Length > 30)
                    {
                        SkillInstance.afterOriPuzzleSizeEvent += AfterOriPuzzleSizeFunc;
                    }
                    else
                    {
                        // Otherwise every visible, erasable gem among indices 0 to 29 is hidden.
                        for (int i = startI; i <= endI; i++)
                        {
                            var gem = Puzzle.instance.puzzleGems[i];

                            if (!gem.IsAppearanceHided() && gem.cannotBeErased.isFalse)
                            {
                                gemsList.Add(gem);
                                indicesList.Add(i);
                            }
                        }

                        hidingGems = gemsList.ToArray();
                    }
                }
                break;
            case 4:
                for (int i = (Puzzle.allPuzzleGems.Length - 30); i < Puzzle.allPuzzleGems.Length; i++)
                {
                    var gem = Puzzle.allPuzzleGems[i];

                    if (!gem.IsAppearanceHided() && gem.cannotBeErased.isFalse)
                    {
                        indicesList.Add(i);
                    }
                }

                eaGemIndices = RandLib.Shuffle(indicesList, 9);

                for (int i = 0; i < eaGemIndices.Length; i++)
                {
                    gemsList.Add(Puzzle.allPuzzleGems[eaGemIndices[i]]);
                }

                hidingGems = gemsList.ToArray();
                break;
            case 5:
                for (int i = (Puzzle.allPuzzleGems.Length - 30); i < Puzzle.allPuzzleGems.Length; i++)
                {
                    var gem = Puzzle.allPuzzleGems[i];

                    if (!gem.IsAppearanceHided() && gem.cannotBeErased.isFalse)
                    {
                        indicesList.Add(i);
                    }
                }

                eaGemIndices = RandLib.Shuffle(indicesList, 10);

                for (int i = 0; i < eaGemIndices.Length; i++)
                {
                    gemsList.Add(Puzzle.allPuzzleGems[eaGemIndices[i]]);
                }

                hidingGems = gemsList.ToArray();
                break;
            case 6:
                for (int i = (Puzzle.allPuzzleGems.Length - 30); i < Puzzle.allPuzzleGems.Length; i++)
                {
                    var gem = Puzzle.allPuzzleGems[i];

                    if (!gem.IsAppearanceHided() && gem.cannotBeErased.isFalse)
                    {
                        indicesList.Add(i);
                    }
                }

                eaGemIndices = RandLib.Shuffle(indicesList, 5);

                for (int i = 0; i < eaGemIndices.Length; i++)
                {
                    gemsList.Add(Puzzle.allPuzzleGems[eaGemIndices[i]]);
                }

                hidingGems = gemsList.ToArray();
                break;
            case 7:
                for (int i = (Puzzle.allPuzzleGems.Length - 30); i < Puzzle.allPuzzleGems.Length; i++)
                {
                    var gem = Puzzle.allPuzzleGems[i];

                    if (!gem.IsAppearanceHided() && gem.cannotBeErased.isFalse)
                    {
                        indicesList.Add(i);
                    }
                }

                eaGemIndices = RandLib.Shuffle(indicesList, 4);

                for (int i = 0; i < eaGemIndices.Length; i++)
                {
                    gemsList.Add(Puzzle.allPuzzleGems[eaGemIndices[i]]);
                }

                hidingGems = gemsList.ToArray();
                break;
            case 8:
                for (int i = (Puzzle.allPuzzleGems.Length - 30); i < Puzzle.allPuzzleGems.Length; i++)
                {
                    var gem = Puzzle.allPuzzleGems[i];

                    if (!gem.IsAppearanceHided() && gem.cannotBeErased.isFalse)
                    {
                        indicesList.Add(i);
                    }
                }

                eaGemIndices = RandLib.Shuffle(indicesList, 8);

                for (int i = 0; i < eaGemIndices.Length; i++)
                {
                    gemsList.Add(Puzzle.allPuzzleGems[eaGemIndices[i]]);
                }

                hidingGems = gemsList.ToArray();
                break;
            case 9:
                for (int i = (Puzzle.allPuzzleGems.Length - 30); i < Puzzle.allPuzzleGems.Length; i++)
                {
                    var gem = Puzzle.allPuzzleGems[i];

                    if (!gem.IsAppearanceHided() && gem.cannotBeErased.isFalse)
                    {
                        indicesList.Add(i);
                    }
                }

                eaGemIndices = RandLib.Shuffle(indicesList, 12);

                for (int i = 0; i < eaGemIndices.Length; i++)
                {
                    gemsList.Add(Puzzle.allPuzzleGems[eaGemIndices[i]]);
                }

                hidingGems = gemsList.ToArray();
                break;
            case 10:
                {
                    int randomIndex = RandLib.Range(0, 6, 5);

                    List<int> candidates = new List<int>();
                    for (int i = 0; i < 5; i++)
                    {
                        candidates.Add(i);
                    }

                    eaGemIndices = candidates.ToArray();

                    // Picks an entry of candidates (0 to 4) with RandLib.Range as the starting
                    // column; the loop below walks down five rows at stride 6, so column 2 gives
                    // 2, 8, 14, 20, 26.
                    int firstGemIndex = eaGemIndices[RandLib.Range(0, eaGemIndices.Length, 5)];

                    for (int i = 0; i < 5; i++)
                    {
                        if (Puzzle.protectedInstance.puzzleGems[firstGemIndex + (i * 6)].cannotBeErased.isFalse)
                        {
                            gemsList.Add(Puzzle.protectedInstance.puzzleGems[firstGemIndex + (i * 6)]);
                        }
                    }

                    hidingGems = gemsList.ToArray();
                }
                break;
            case 11:
                {
                    // Two fixed columns at stride 6, one starting at 1 and one starting at 4.
                    eaGemIndices = new int[]{
                        1,
                        7,
                        13,
                        19,
                        25,
                        4,
                        10,
                        16,
                        22,
                        28
                    };

                    for (int i = 0; i < eaGemIndices.Length; i++)
                    {
                        int curIndex = eaGemIndices[i];

                        if (Puzzle.protectedInstance.puzzleGems[curIndex].cannotBeErased.isFalse)
                        {
                            gemsList.Add(Puzzle.protectedInstance.puzzleGems[curIndex]);
                        }
                    }

                    hidingGems = gemsList.ToArray();
                }
                break;
            case 12:
                {
                    // A random column and a random row form a cross: column 1 and row 2 give 1, 7,
                    // 13, 19, 25 and 12 to 17, with 13 added by both loops.
                    int vertIndex = RandLib.Range(0, 6, 5);
                    int horzIndex = RandLib.Range(0, 5, 5);
                    int addIndex = 0;

                    for (int i = 0; i < 5; i++)
                    {
                        if (Puzzle.protectedInstance.puzzleGems[vertIndex + (i * 6) + addIndex].cannotBeErased.isFalse)
                        {
                            gemsList.Add(Puzzle.protectedInstance.puzzleGems[vertIndex + (i * 6) + addIndex]);
                        }
                    }

                    for (int i = 0; i < 6; i++)
                    {
                        if (Puzzle.protectedInstance.puzzleGems[(horzIndex * 6) + i + addIndex].cannotBeErased.isFalse)
                        {
                            gemsList.Add(Puzzle.protectedInstance.puzzleGems[(horzIndex * 6) + i + addIndex]);
                        }
                    }

                    hidingGems = gemsList.ToArray();
                }
                break;
            case 13:
                {
                    eaGemIndices = new int[]{
                        1,
                        4,
                        6,   7,    8,    9,    10,    11,    12,
                          14,   15,
                        17,   18,   19,   20,   21,   22,   23,
                        25,   26,   27,   28
                    };

                    for (int i = 0; i < eaGemIndices.Length; i++)
                    {
                        // Boards with more than 5 vertical lines shift the shape down by 18, which
                        // is three rows of 6.
                        int curIndex = Puzzle.vertLineCount > 5 ?
                                       eaGemIndices[i] + 18 :
                                       eaGemIndices[i];

                        if (Puzzle.protectedInstance.puzzleGems[curIndex].cannotBeErased.isFalse)
                        {
                            gemsList.Add(Puzzle.protectedInstance.puzzleGems[curIndex]);
                        }
                    }

                    hidingGems = gemsList.ToArray();
                }
                break;
            case 14:
                for (int i = (Puzzle.allPuzzleGems.Length - 30); i < Puzzle.allPuzzleGems.Length; i++)
                {
                    var gem = Puzzle.allPuzzleGems[i];

                    if (!gem.IsAppearanceHided() && gem.cannotBeErased.isFalse)
                    {
                        indicesList.Add(i);
                    }
                }

                eaGemIndices = RandLib.Shuffle(indicesList, 16);

                for (int i = 0; i < eaGemIndices.Length; i++)
                {
                    gemsList.Add(Puzzle.allPuzzleGems[eaGemIndices[i]]);
                }

                hidingGems = gemsList.ToArray();
                break;
            case 15:
                {
                    // The first and last columns, 0 to 24 and 5 to 29, each at stride 6.
                    eaGemIndices = new int[]{
                        0, 6, 12, 18, 24,
                        5, 11, 17, 23, 29
                    };

                    for (int i = 0; i < eaGemIndices.Length; i++)
                    {
                        int curIndex = eaGemIndices[i];

                        if (Puzzle.protectedInstance.puzzleGems[curIndex].cannotBeErased.isFalse)
                        {
                            gemsList.Add(Puzzle.protectedInstance.puzzleGems[curIndex]);
                        }
                    }

                    hidingGems = gemsList.ToArray();
                }
                break;
            default:
                break;
        }

        // ToArray copied the lists, so clearing them leaves hidingGems intact.
        gemsList.Clear();
        indicesList.Clear();

        // Skips the call when a pattern found nothing or deferred its work, as pattern 3 does
        // above 30 gems.
        if (hidingGems != null && hidingGems.Length > 0)
            Puzzle.ChangeToHide(hidingGems, true);

        // Only die-triggered instances save the game after hiding.
        if (_isDieActive)
            RestoreGameplay.SaveGame(false);
    }

    /// <summary>
    /// Handles only pattern 3, after afterOriPuzzleSizeEvent fires. It unsubscribes itself, so it
    /// runs once per subscription, and unlike ActualActivate it always saves the game.
    /// </summary>
    void AfterOriPuzzleSizeFunc()
    {
        PuzzleGem[] hidingGems = null;
        int[] eaGemIndices = null;

        List<PuzzleGem> gemsList = new List<PuzzleGem>();
        List<int> indicesList = new List<int>();

        switch (_patternNo)
        {
            case 3:
                {
                    SkillInstance.afterOriPuzzleSizeEvent -= AfterOriPuzzleSizeFunc;

                    int startI = 0;
                    int endI = 29; 

                    for (int i = startI; i <= endI; i++)
                    {
                        // Reads protectedInstance here, where the pattern 3 branch of
                        // ActualActivate read Puzzle.instance.
                        var gem = Puzzle.protectedInstance.puzzleGems[i];

                        if (!gem.IsAppearanceHided() && gem.cannotBeErased.isFalse)
                        {
                            gemsList.Add(gem);
                            indicesList.Add(i);
                        }
                    }

                    hidingGems = gemsList.ToArray();
                }
                break;
        }

        gemsList.Clear();
        indicesList.Clear();

        if (hidingGems != null && hidingGems.Length > 0)
            Puzzle.ChangeToHide(hidingGems, true);

        RestoreGameplay.SaveGame(false);
    }
}
