/*
 * Keeps the board's gems flagged hidden while this attribute is active and unflags them only while
 * the player drags. Activation subscribes to move-start, finger-down and round-end events and
 * flags every gem hidden. Move start reveals and refreshes the board gems, and round end hides
 * them again. Save and Load carry the isDisabled flag between sessions.
 */
using UnityEngine;

public class HideAllGemWhenEndMoveGem : NewEnemyAttribute
{
    private GameObject blockGO;

    private int fingerDownGemIndex;

    /// <summary>
    /// Starts true and is cleared only when _Activate completes, so a save taken before activation
    /// records the attribute as disabled.
    /// </summary>
    private bool isDisabled = true;

    public HideAllGemWhenEndMoveGem()
    {
    }

    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON090);
        SkillInstance.startMoveGemEvent += StartMoveGemFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.fingerDownEvent += FingerDownFunc;
        for (int i = 0; i < Puzzle.allPuzzleGems.Length; i++)
        {
            Puzzle.allPuzzleGems[i].isHided = true;
        }

        // While restoring, the hide is deferred: a block object is added, and PuzzleAppearedFunc
        // swaps the gem meshes, flags the gems and destroys the block once the puzzle appears.
        if (RestoreGameplay.isRestoring)
        {
            blockGO = SkillInstance.AddBlock();
            SkillInstance.puzzleAppearedEvent += PuzzleAppearedFunc;
        }
        else
        {
            Puzzle.ChangeAllToHide(true);
            for (int index = 0; index < Puzzle.allPuzzleGems.Length; index++)
            {
                Puzzle.allPuzzleGems[index].isHided = true;
            }
        }
        isDisabled = false;
    }

    private void PuzzleAppearedFunc()
    {
        for (int i = 0; i < Puzzle.numOfPuzzleGem; i++)
        {
            Puzzle.protectedInstance.puzzleGems[i].ChangeMesh(MaterialLib.lv1GemUV[7]);
        }
        for (int i = 0; i < Puzzle.allPuzzleGems.Length; i++)
        {
            Puzzle.allPuzzleGems[i].isHided = true;
        }
        Object.Destroy(blockGO);
    }

    protected override void _DeActivate()
    {
        SkillInstance.startMoveGemEvent -= StartMoveGemFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.puzzleAppearedEvent -= PuzzleAppearedFunc;
        SkillInstance.fingerDownEvent -= FingerDownFunc;

        // Clears the flag on every gem and refreshes each one, so the board no longer shows hidden
        // gems after deactivation.
        for (int index = 0; index < Puzzle.allPuzzleGems.Length; index++)
        {
            Puzzle.allPuzzleGems[index].isHided = false;
            Puzzle.allPuzzleGems[index].UpdateAppearance();
        }
        isDisabled = true;
    }

    private void FingerDownFunc(int xIndex, int yIndex)
    {
        // Row-major index with six gems per row; for example, x 2 and y 1 give 8.
        fingerDownGemIndex = yIndex * 6 + xIndex;
    }

    private void StartMoveGemFunc()
    {
        for (int index = 0; index < Puzzle.numOfPuzzleGem; index++)
        {
            Puzzle.protectedInstance.puzzleGems[index].isHided = false;
            Puzzle.protectedInstance.puzzleGems[index].UpdateAppearance();
        }
        Puzzle.fakeCurrentGem.mesh.uv = Puzzle.currentGem.currentUV;
        Puzzle.gemAnimationFake1.mesh.uv = Puzzle.currentGem.currentUV;
    }

    private void EndWholeRoundFunc()
    {
        // Hides again only if this round had a move or a god finger; with HP at zero the gems are
        // only flagged, and ChangeAllToHide is not called.
        if (Puzzle.protectedData.haveMoved || Puzzle.haveUsedGodFinger)
        {
            if (PlayerData.mCurrentHP > 0f)
            {
                Puzzle.ChangeAllToHide(true);
                for (int i = 0; i < Puzzle.allPuzzleGems.Length; i++)
                {
                    Puzzle.allPuzzleGems[i].isHided = true;
                }
            }
            else
            {
                for (int i = 0; i < Puzzle.allPuzzleGems.Length; i++)
                {
                    Puzzle.allPuzzleGems[i].isHided = true;
                }
            }
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = 1;
        saveArray[saveArrayCounter++] = isDisabled ? 1 : 0;
    }

    public override void Load(int[] saveArray)
    {
        if (saveArray == null)
        {
            return;
        }

        // Reads the flag from the first slot; when it is set, the events are unsubscribed, the
        // gems are refreshed and any restore block is destroyed.
        isDisabled = (saveArray[0] == 1);
        if (isDisabled)
        {
            _DeActivate();
            Object.Destroy(blockGO);
        }
    }
}
