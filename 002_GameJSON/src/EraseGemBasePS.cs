/*
 * Base class for passive skills that choose board gems to erase and play their removal.
 * GenEraseGemIndice refills _eraseGemIndice from the board according to _eraseType, and most modes
 * filter gems through CanErase. DestoryPuzzle hides one gem by index after a short delay, and
 * SetPuzzleGemChildrenActive reverses its child hiding. LoadEffect must run before puzzleEffect is
 * read, and StartMoveGemDown is left to subclasses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class EraseGemBasePS : PassiveSkill2
{
    /// <summary>
    /// _eraseType is held in an OBDEZA.MIntParam and reached through the property below. A value of
    /// 0 or less, or one above 6, makes GenEraseGemIndice leave the list empty.
    /// </summary>
    private OBDEZA.MIntParam _e_eraseType = new OBDEZA.MIntParam();
    protected bool _isRecover;
    protected bool _doNothing;
    protected GameObject[] puzzleEffect;
    /// <summary>
    /// Board indices chosen by the latest GenEraseGemIndice call. The list is cleared at the start
    /// of every call.
    /// </summary>
    protected List<int> _eraseGemIndice = new List<int>();


    protected EraseGemBasePS()
    {

    }


    protected int _eraseType
    {
        get { return this._e_eraseType.Value; }
        set { this._e_eraseType.Value = value; }
    }

    /// <summary>
    /// Slots 1–6 each get one prefab by resource name and slot 0 stays null. A name that
    /// Resources.Load cannot find leaves its slot null.
    /// </summary>
    protected void LoadEffect()
    {
        // effect ref
        puzzleEffect = new GameObject[7];
        puzzleEffect[1] = Resources.Load("WaterBreakSkillEffect") as GameObject;
        puzzleEffect[2] = Resources.Load("FireBreakSkillEffect") as GameObject;
        puzzleEffect[3] = Resources.Load("EarthBreakSkillEffect") as GameObject;
        puzzleEffect[4] = Resources.Load("LightBreakSkillEffect") as GameObject;
        puzzleEffect[5] = Resources.Load("DarkBreakSkillEffect") as GameObject;
        puzzleEffect[6] = Resources.Load("LifeBreakSkillEffect") as GameObject;
    }

    /// <summary>
    /// Coroutine that waits 0.2 s, then hides gem i's renderer, sets markedForRemoval and
    /// deactivates every child object. Append icons and statuses are cleared only when the gem has
    /// an icon or at least one status. The gem object itself stays active.
    /// </summary>
    protected IEnumerator DestoryPuzzle(int i)
    {
        yield return new WaitForSeconds(0.2f);
        Puzzle.protectedInstance.puzzleGems[i].myR.enabled = false;
        Puzzle.protectedInstance.puzzleGems[i].markedForRemoval = true;
        foreach (Transform t in Puzzle.protectedInstance.puzzleGems[i].myGO.transform)
        {
            if (t != null)
                t.gameObject.SetActive(false);
        }
        if (Puzzle.protectedInstance.puzzleGems[i].HaveAppendIcon() ||
            Puzzle.protectedInstance.puzzleGems[i].gemStatus.Count > 0)
        {
            Puzzle.protectedInstance.puzzleGems[i].DestroyAllAppendIcon();
            Puzzle.protectedInstance.puzzleGems[i].RemoveAllStatus();
        }
    }

    /// <summary>
    /// Reactivates every child of the gem's object, undoing the child hiding in DestoryPuzzle. It
    /// does not touch the renderer or markedForRemoval.
    /// </summary>
    protected void SetPuzzleGemChildrenActive(PuzzleGem puzzleGem)
    {
        foreach (Transform t in puzzleGem.myGO.transform)
        {
            if (t != null)
                t.gameObject.SetActive(true);
        }
    }

    public abstract IEnumerator StartMoveGemDown();


    protected void GenEraseGemIndice()
    {
        this._eraseGemIndice.Clear();
        if (this._eraseType > 0)
        {
            switch (this._eraseType)
            {
                // Types 1–4 scan the whole board in index order and keep every gem that CanErase
                // accepts.
                case 1:
                case 2:
                case 3:
                case 4:
                    for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++)
                    {
                        if (this.CanErase(Puzzle.protectedInstance.puzzleGems[i]))
                        {
                            this._eraseGemIndice.Add(i);
                        }
                    }
                    break;
                case 5:
                    // Type 5 checks only a fixed list of ten indices, swapped for a second list
                    // when Puzzle.vertLineCount exceeds 6. A listed gem is kept unless it is
                    // flagged cannotBeErased.
                    int[] indexs = new int[] { 0, 5, 7, 10, 14, 15, 19, 22, 24, 29 };
                    if(Puzzle.vertLineCount > 6)
                    {
                        indexs = new int[] { 42, 47, 37, 40, 32, 33, 25, 28, 18, 23 };
                    }
                    for (int i = 0; i < indexs.Length; i++)
                    {
                        if (this.CanErase(Puzzle.protectedInstance.puzzleGems[indexs[i]]))
                        {
                            this._eraseGemIndice.Add(indexs[i]);
                        }
                    }
                    break;
                // Type 6 never calls CanErase, so cannotBeErased is not consulted. It tallies gems
                // per element value with elements 3 and 6 left at zero, then sorts the tallies
                // ascending while moving elementSort in step.
                case 6:
                    this._eraseGemIndice.Clear();
                    int[] elements = new int[7] { 0,0,0,0,0,0,0 };
                    int[] elementSort = new int[] {0,1,2,3,4,5,6};
                    for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++)
                    {
                        if (Puzzle.protectedInstance.puzzleGems[i].element != 3 && Puzzle.protectedInstance.puzzleGems[i].element != 6)
                        {
                            elements[Puzzle.protectedInstance.puzzleGems[i].element]++;
                        }
                    }
                    int temp = 0;
                    for(int i=0;i< elements.Length; i++)
                    {
                        for(int j = 0; j < elements.Length - 1; j++)
                        {
                            // Swapping only on a strict greater-than keeps equal tallies in their
                            // original element order. For example, tallies 1:8, 2:5, 4:9, 5:3 with
                            // the rest 0 leave elementSort as {0,3,6,5,2,1,4}.
                            if(elements[j] > elements[j + 1])
                            {
                                temp = elements[j + 1];
                                elements[j + 1] = elements[j];
                                elements[j] = temp;
                                temp = elementSort[j + 1];
                                elementSort[j + 1] = elementSort[j];
                                elementSort[j] = temp;
                            }
                        }
                    }
                    // Positions 6 down to 3 hold the four largest tallies, so every gem of those
                    // four element values is added, largest tally first. With the example above,
                    // that is all gems of elements 4, 1, 2 and 5.
                    for(int i= elementSort.Length-1; i > 2; i--)
                    {
                        for (int j = 0; j < Puzzle.protectedInstance.puzzleGems.Length; j++)
                        {
                            if (Puzzle.protectedInstance.puzzleGems[j].element == elementSort[i])
                            {
                                this._eraseGemIndice.Add(j);
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// A gem flagged cannotBeErased is rejected for every type before any type rule runs.
    /// </summary>
    private bool CanErase(PuzzleGem puzzleGem)
    {
        if (puzzleGem.cannotBeErased.isTrue)
            return false;

        PuzzleGem checkingGem = null;
        int element = puzzleGem.element;
        switch (this._eraseType)
        {
            // Types 1 and 4 accept a gem that has at least one orthogonal neighbour of the same
            // element which is itself erasable. Type 4 first rejects element 5.
            case 1:
            case 4:
                if (this._eraseType == 4)
                {
                    if (element == 5)
                        return false;
                }
                int x = puzzleGem.xPos;
                int y = puzzleGem.yPos;
                // The x bounds are fixed at 0 and 5, while the upper y bound follows
                // Puzzle.vertLineCount.
                if (x != 0)
                {
                    checkingGem = Puzzle.GetPuzzleGem(x - 1, y);
                    if (checkingGem.cannotBeErased.isFalse && checkingGem.element == element)
                        return true;
                }

                if (x != 5)
                {
                    checkingGem = Puzzle.GetPuzzleGem(x + 1, y);
                    if (checkingGem.cannotBeErased.isFalse && checkingGem.element == element)
                        return true;
                }

                if (puzzleGem.yPos != 0)
                {
                    checkingGem = Puzzle.GetPuzzleGem(x, y - 1);
                    if (checkingGem.cannotBeErased.isFalse && checkingGem.element == element)
                        return true;
                }

                if (puzzleGem.yPos != Puzzle.vertLineCount - 1)
                {
                    checkingGem = Puzzle.GetPuzzleGem(x, y + 1);
                    if (checkingGem.cannotBeErased.isFalse && checkingGem.element == element)
                        return true;
                }
                break;
            // Type 2 accepts elements 4 and 5, type 3 accepts elements 1 to 4, and type 5 accepts
            // any gem that passed the flag check.
            case 2:
                return element == 4 || element == 5;
            case 3:
                return element == 1 || element == 2 || element == 3 || element == 4;
            case 5:
                return true;
            case 6:
                return element != 3 && element != 6;
            default:
                return false;
        }
        return false;
    }
}
