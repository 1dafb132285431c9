/*
 * Marks gem cells with a gravity effect; while the timer runs, each move event on a marked cell
 * takes _timeReduce off the time bar. ActualActive fixes the cell list the first time, spawns one
 * effect per cell and subscribes to movingGemEvent; _DeActivate unsubscribes and destroys the
 * effects. Save and Load carry the cell indexes, so a restored game reuses the same cells.
 */
using System.Collections.Generic;
using UnityEngine;

//필드 위에 중력을 추가한다.
public class Gravity_EA : NewEnemyAttribute
{
    GetPuzzleGemIndex _getPuzzleGemIndex;
    float _timeReduce;
    int[] gemIndex;

    List<GameObject> goList = new List<GameObject>();
    List<int> posList = new List<int>();

    GameObject gravityObject = Resources.Load("BossSkillEffect/Skill_Gravity") as GameObject;
    public Gravity_EA(GetPuzzleGemIndex getPuzzleGemIndex, float timeReduce = 1f)
    {
        _getPuzzleGemIndex = getPuzzleGemIndex;
        // Floored at 0.1, so a zero or negative value still costs time per step.
        _timeReduce = Mathf.Max(timeReduce, 0.1f);
    }

    protected override void _Activate()
    {
        // Skipped while restoring or merging; Load calls ActualActive itself with the saved cells.
        if (RestoreGameplay.isRestoring || RestoreGameplay.isIntegratingOrMergingMonster || RestoreGameplay.isMergingMonster)
        {
            return;
        }

        ActualActive();
    }

    private void ActualActive()
    {
        // Cells are picked only when none are stored, so indexes set by Load are kept.
        if (gemIndex == null || 0 == gemIndex.Length)
        {
            gemIndex = _getPuzzleGemIndex.Value;
        }

        for (int i = 0; i < gemIndex.Length; i++)
        {
            posList.Add(gemIndex[i]);
            goList.Add(GameObject.Instantiate(gravityObject, PuzzleGem.positions[gemIndex[i]], Quaternion.identity) as GameObject);
        }

        SkillInstance.movingGemEvent += MoveGemFunc;
    }

    protected override void _DeActivate()
    {
        SkillInstance.movingGemEvent -= MoveGemFunc;
        for (int i = 0; i < goList.Count; i++)
        {
            GameObject.Destroy(goList[i]);
        }
        // New empty lists, so a later activation starts without stale cells or objects.
        goList = new List<GameObject>();
        posList = new List<int>();
    }





    #region 저장/로드
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Writes the count first, followed by one index per cell.
        saveArray[saveArrayCounter++] = gemIndex.Length;
        for (int i = 0; i < gemIndex.Length; i++)
        {
            saveArray[saveArrayCounter++] = gemIndex[i];
        }
    }
    public override void Load(int[] saveArray)
    {
        // Every entry is taken as a cell index, so the array passed in must not include the count
        // that Save writes first.
        gemIndex = new int[saveArray.Length];
        for (int i = 0; i < saveArray.Length; i++)
        {
            gemIndex[i] = saveArray[i];
        }

        ActualActive();
    }
    #endregion

    void MoveGemFunc(int xIndex, int yIndex, ref bool instantStop)
    {
        if (Puzzle.timeBar.enabled == false) return;

        // The cell index is x + y*6, which assumes 6 columns; for example, x 2 and y 3 give 20.
        if (System.Array.IndexOf(posList.ToArray(), xIndex + yIndex * 6) != -1)
        {
            Puzzle.timeBar.timeLeft -= _timeReduce;
            // Shows the remaining fraction on the HP bar; for example, 3 left of 6 gives 0.5.
            Labyrinth.newHPBar._finalValue = Puzzle.timeBar.timeLeft / Puzzle.protectedData.timeBarCountDownTime;
        }
    }

}
