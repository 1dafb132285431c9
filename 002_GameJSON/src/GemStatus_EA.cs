//강화 저하 젬을 추가한다.




/// <summary>
/// 필드 위에 젬 상태를 추가하는 행동(GemStatus 참조바람)
/// </summary>
public class GemStatus_EA : NewEnemyAttribute
{
    /// <summary>
    /// Template status; each chosen gem receives its own clone.
    /// </summary>
    GemStatus _gemStatus;
    GetPuzzleGemIndex _getPuzzleGemIndex;
    public GemStatus_EA(GemStatus gemStatus, GetPuzzleGemIndex getPuzzleGemIndex)
    {
        _gemStatus = gemStatus;
        _getPuzzleGemIndex = getPuzzleGemIndex;
    }

    /// <summary>
    /// Gems are only changed on a live activation; while restoring or merging monsters, nothing is
    /// added.
    /// </summary>
    protected override void _Activate()
    {
        if (!RestoreGameplay.isRestoring && !RestoreGameplay.isMergingMonster && !RestoreGameplay.isIntegratingOrMergingMonster)
        {
            ActualActive();
        }
    }

    private void ActualActive()
    {
        // With no index source, no status is added and no save happens.
        if (_getPuzzleGemIndex == null)
        {
            return;
        }

        int[] gemIndexArray = _getPuzzleGemIndex.Value;

        for (int i = 0; i < gemIndexArray.Length; i++)
        {
            // Gems for which CanAddStatus returns false are skipped.
            if (GemStatus.CanAddStatus(Puzzle.instance.puzzleGems[gemIndexArray[i]], _gemStatus))
            {
                GemStatus clone = _gemStatus.MyClone();
                Puzzle.instance.puzzleGems[gemIndexArray[i]].AddStatus(clone, _enemyInstance);
            }
        }

        // The game is saved once the statuses have been placed, so the changed board is in the
        // saved state.
        RestoreGameplay.SaveGame(false);
    }

    protected override void _DeActivate()
    {
    }
}
