/*
 * Base classes for active skills that act on a rectangle of the puzzle board. The area is held in
 * MIntParam wrappers behind int properties and defaults to columns 0 to 6 and rows 0 to 1000.
 * GetPuzzleGemIndex clamps it to a board of 6 columns and Puzzle.vertLineCount rows, and returns
 * index row * 6 + column for each cell. The change-element subclass then drops gems flagged as not
 * changeable by skill. Its _CheckCanUse reports whether any gem left in the area passes a caller's
 * test.
 */
using UnityEngine;
using OBDEZA;

public abstract class PartialPuzzleAreaActiveSkill : ActiveSkill {
    private MIntParam _e_areaStartX = new MIntParam(0);
    private MIntParam _e_areaStartY = new MIntParam(0);

    private MIntParam _e_areaEndX = new MIntParam(6);
    /// <summary>
    /// With a default of 1000 rows, the clamp to Puzzle.vertLineCount makes the default area cover
    /// the whole board height.
    /// </summary>
    private MIntParam _e_areaEndY = new MIntParam(1000);

    private MIntParam _erandomNum = new MIntParam(0);

    protected int _areaStartX {
        get { return _e_areaStartX.Value; }
        set { _e_areaStartX.Value = value; }
    }
    protected int _areaStartY {
        get { return _e_areaStartY.Value; }
        set { _e_areaStartY.Value = value; }
    }
    protected int _areaEndX {
        get { return _e_areaEndX.Value; }
        set { _e_areaEndX.Value = value; }
    }
    protected int _areaEndY {
        get { return _e_areaEndY.Value; }
        set { _e_areaEndY.Value = value; }
    }
    protected int randomNum {
        get { return _erandomNum.Value; }
        set { _erandomNum.Value = value; }
    }

    protected PartialPuzzleAreaActiveSkill() : base() { }

    /// <summary>
    /// Negative sizes become zero, which gives an empty area; starts are not clamped here but in
    /// GetPuzzleGemIndex. Example: SetUp(2, 1, 3, 2) gives columns 2 to 5 and rows 1 to 3, with the
    /// end excluded.
    /// </summary>
    public virtual void SetUp(int startX, int startY, int width, int height) {
        if (width < 0) {
            width = 0;
        }
        if (height < 0) {
            height = 0;
        }
        _areaStartX = startX;
        _areaStartY = startY;
        _areaEndX = startX + width;
        _areaEndY = startY + height;
    }

    //左閉右開
    protected virtual MIntArray GetPuzzleGemIndex() {
        int areaStartX = _areaStartX;
        int areaStartY = _areaStartY;
        int areaEndY = _areaEndY;
        int areaEndX = _areaEndX;
        if (areaStartX < 0) {
            areaStartX = 0;
        }
        if (areaStartY < 0) {
            areaStartY = 0;
        }
        // The column count is fixed at 6, which matches the j * 6 + i index formula below.
        if (areaEndX > 6) {
            areaEndX = 6;
        }
        if (areaEndY > Puzzle.vertLineCount) {
            areaEndY = Puzzle.vertLineCount;
        }

        // Pulling the start down to the end keeps the array size from going negative, so an area
        // lying fully off the board gives an empty result.
        if (areaStartX > areaEndX) {
            areaStartX = areaEndX;
        }
        if (areaStartY > areaEndY) {
            areaStartY = areaEndY;
        }

        // Example: columns 2 to 5 and rows 1 to 3 give 3 × 2 = 6 entries; columns form the outer
        // loop, so the order is 8, 14, 9, 15, 10, 16.
        MIntParam[] e = new MIntParam[(areaEndX - areaStartX) * (areaEndY - areaStartY)];
        int index = 0;
        for (int i = areaStartX; i < areaEndX; i++) {
            for (int j = areaStartY; j < areaEndY; j++) {
                e[index++] = new MIntParam(j * 6 + i);
            }
        }

        return new MIntArray(e);
    }

    /// <summary>
    /// Keeps only the indices found both in index_in and in the area.
    /// </summary>
    protected virtual MIntArray GetPuzzleGemIndex(MIntArray index_in) {
        return ArraySetLib.Intersection(index_in, GetPuzzleGemIndex());
    }
}

public abstract class ChangeGemElementActiveSkillParent : PartialPuzzleAreaActiveSkill {

    protected ChangeGemElementActiveSkillParent() : base() { }

    protected override MIntArray GetPuzzleGemIndex() {
        MIntArray tempResult = base.GetPuzzleGemIndex();
        // Two passes: the first counts excluded gems to size the result, and the second copies the
        // rest in their first order, using the same counter as the write position.
        int amountOfCannotBeChanged = 0;
        for (int i = 0; i < tempResult.Length; i++) {
            if (Puzzle.instance.puzzleGems[tempResult[i]].cannotBeChangedBySkill.isTrue) {
                amountOfCannotBeChanged++;
            }
        }

        MIntArray result = new MIntArray(tempResult.Length - amountOfCannotBeChanged);
        amountOfCannotBeChanged = 0;
        for (int i = 0; i < tempResult.Length; i++) {
            if (Puzzle.instance.puzzleGems[tempResult[i]].cannotBeChangedBySkill.isFalse) {
                result[amountOfCannotBeChanged++] = tempResult[i];
            }
        }

        return result;
    }

    /// <summary>
    /// Intersects index_in with the filtered area, so gems that cannot be changed by skills are
    /// never returned.
    /// </summary>
    protected override MIntArray GetPuzzleGemIndex(MIntArray index_in) {
        return ArraySetLib.Intersection(
            index_in, GetPuzzleGemIndex());
    }

    /// <summary>
    /// Returns true at the first gem in the filtered area that passes del; an empty area gives
    /// false.
    /// </summary>
    protected bool _CheckCanUse(BoolDelegateGem del) {
        MIntArray gemIndex = GetPuzzleGemIndex();
        for (int i = 0; i < gemIndex.Length; i++) {
            if (del(Puzzle.instance.puzzleGems[gemIndex[i]])) {
                return true;
            }
        }

        return false;
    }
}
