/*
 * Searches a six-column puzzle board for a drag path that starts at a chosen gem and matches the
 * most gems, then shows that path as a hint. The controller copies the gem elements and uses the
 * nested GenPath to grow paths one cell per level, never revisiting a cell. It simulates each drag
 * by swapping gems along the path and scores the result with TmpDetect, keeping the best path, its
 * simulated board and its score in shared fields. If the best score is above zero, DrawArrow
 * builds the arrow and finger, and a second coroutine groups the matched cells with TmpDetect2 and
 * hands them, with per-cell travel directions, to AutoMoveGemShapeHandler to flash. Init must run
 * before CreateHint, and the teardown methods stop any running coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// MonoBehaviour holding the search state; its fields are shared by the search coroutine, the
/// follow-up coroutine and the teardown methods.
/// </summary>
public class AutoMoveGemController : MonoBehaviour
{
    /// <summary>
    /// Two-slot buffer that GemTmpElementMapFromPath refills with the last two cells of each path
    /// instead of allocating a new one per call.
    /// </summary>
    private int[] posSForGemTmpElementMapFromPath = new int[2];

    /// <summary>
    /// Set true only once the second stage has started flashing; DestroyAll, DestroyArrow and
    /// UnFlash clear it.
    /// </summary>
    public bool havePath;
    private Transform fakeFingerT;
    AutoMoveGemShapeHandler shapeHandler;
    GenPath genPath;
    /// <summary>
    /// Number of growth levels; paths start with two cells and gain one per level, so the deepest
    /// paths have 11 cells.
    /// </summary>
    const int numOfLevelToBeChecked = 9;

    /// <summary>
    /// Element of every gem, copied from Puzzle.instance when a search starts; every simulation
    /// clones this array, so the live gems are not changed by the search.
    /// </summary>
    int[] oriElementMap;
    /// <summary>
    /// Best candidate so far; the path and map are replaced only on a strictly higher score, so
    /// ties keep the candidate found first.
    /// </summary>
    int[] mostSuitablePath;
    int[] mostSuitableElementMap;
    int mostSuitableCombo;
    /// <summary>
    /// Scratch flags that TmpDetect clears and refills; they are allocated when a search starts, so
    /// TmpDetect cannot run before CreateHint.
    /// </summary>
    bool[] matchedMapForTmpDetect;

    /// <summary>
    /// Root of the drawn hint; the finger sprite is parented under it, so destroying this object
    /// removes both.
    /// </summary>
    Transform snakeArrowT;

    /// <summary>
    /// Creates the path generator and a new GameObject carrying the shape handler; CreateHint,
    /// DestroyArrow and UnFlash all rely on these.
    /// </summary>
    public void Init()
    {
        genPath = new GenPath();

        shapeHandler = new GameObject().AddComponent<AutoMoveGemShapeHandler>();
    }

    public void CreateHint(int startX, int startY)
    {
        // The search runs as a coroutine and yields between levels, so its work is spread over
        // several frames.
        StartCoroutine(CreateHint2(startX, startY, true));
    }
    IEnumerator CreateHint2(int startX, int startY, bool actualCreate = true)
    {
        // Cells are numbered row by row, six per row: column 2 of row 3 is 2 + 3 * 6 = 20.
        int pos = startX + startY * 6;


        // One two-cell path per neighbour on the board. The counter records how many slots were
        // filled, and the unfilled slots from startPathCounter to the end are passed to
        // ArrayLib.RemoveRange. Example: a corner gem at (0,0) gets only the right and the down
        // step.
        int[][] startPath = new int[4][];
        int startPathCounter = 0;
        if (startX > 0)                         startPath[startPathCounter++] = new int[2] { pos, pos - 1 };
        if (startX < 5)                         startPath[startPathCounter++] = new int[2] { pos, pos + 1 };
        if (startY > 0)                         startPath[startPathCounter++] = new int[2] { pos, pos - 6 };
        if (startY < Puzzle.vertLineCount - 1)  startPath[startPathCounter++] = new int[2] { pos, pos + 6 };
        startPath = ArrayLib.RemoveRange(startPath, startPathCounter, startPath.Length - startPathCounter);


        // The score bar is reset here, but the best path and map keep their old values; they are
        // read only when the final score is above zero.
        mostSuitableCombo = 0;


        oriElementMap = new int[Puzzle.numOfPuzzleGem];
        matchedMapForTmpDetect = new bool[Puzzle.numOfPuzzleGem];
        for (int i = 0; i < Puzzle.numOfPuzzleGem; i++) {
            oriElementMap[i] = Puzzle.instance.puzzleGems[i].element;
        }


        #region tmpdetect from the first point
        // One-step swaps use the simulation without pruning, so every first move is scored by
        // TmpDetect.
        for (int i = 0; i < startPath.Length; i++)
        {
            int combo = 0;

            var tmpElementMap = GemTmpElementMapFromPathWithoutSkip(startPath[i]);

            if (tmpElementMap != null)
            {
                combo = TmpDetect(tmpElementMap);

                if (combo > mostSuitableCombo)
                {
                    mostSuitableElementMap = tmpElementMap;
                    mostSuitablePath = startPath[i];
                    mostSuitableCombo = combo;
                }
            }
        }
        #endregion


        // Each level extends every path of the previous level, including paths that scored nothing
        // or were pruned, by one unvisited neighbour.
        genPath.Init(startPath);
        int numOfLevelToBeCheckedLocal = numOfLevelToBeChecked;
        for (int i = 0; i < numOfLevelToBeCheckedLocal; i++)
        {
            int currentLevelPathCounter;
            int[][] currentLevelPath = genPath.GetNextLevelPaths(out currentLevelPathCounter);

            // With numOfLevelToBeChecked at 9 this test always passes, so one frame is yielded per
            // level; the number of paths can triple at each level.
            if (numOfLevelToBeCheckedLocal > 6)
            {
                yield return CoroutineControl.wait0;
            }

            // A level with no paths means no path can grow any further, so every deeper level
            // would be empty as well.
            if (currentLevelPathCounter == 0) break;

            #region tmpdetect from the ondecision point
            for (int j = 0; j < currentLevelPathCounter; j++)
            {
                int combo = 0;

                // The pruned simulation returns null unless the final step forms a line through
                // one of the two cells it touched, so only those paths are scored.
                var tmpElementMap = GemTmpElementMapFromPath(currentLevelPath[j]);

                if (tmpElementMap != null)
                {
                    combo = TmpDetect(tmpElementMap);

                    if (combo > mostSuitableCombo)
                    {
                        mostSuitableElementMap = tmpElementMap;
                        mostSuitablePath = currentLevelPath[j];
                        mostSuitableCombo = combo;
                    }
                }

            }
            #endregion
        }

        yield return CoroutineControl.wait0;

        // A score of zero means no path within the depth makes a match, so no hint is drawn.
        if (mostSuitableCombo > 0)
        {
            // The static arrow is drawn first, without the moving arrow. Every candidate path has
            // at least two cells, which DrawArrow needs.
            DrawArrow(mostSuitablePath, 0.1f, true);
            StartCoroutine(CreateHint2());
        }
    }
    /// <summary>
    /// Second stage, started after the search: from the stored best path and board it builds travel
    /// directions and matched groups, then calls the shape handler in the order InitArrow,
    /// CreateArrow, StartFlash.
    /// </summary>
    IEnumerator CreateHint2()
    {
        yield return CoroutineControl.wait0;


        #region 3. create charge shape map with mostSuitablePath
        int[][] pathDirMap = CreatePathDirectionMap(mostSuitablePath);

        // Groups come from the simulated board after the drag, not from the live gems.
        int[][] comboArray = TmpDetect2(mostSuitableElementMap);

        yield return CoroutineControl.wait0;

        {
            shapeHandler.InitArrow(pathDirMap, comboArray, mostSuitablePath);
        }

        #endregion


        #region 4. draw charge effect and set gem elements to the mastSuitableElementMap
        shapeHandler.CreateArrow();

        yield return CoroutineControl.wait0;
        shapeHandler.StartFlash();

        // Set last, so havePath becomes true only after flashing has started.
        havePath = true;

        #endregion
    }

    /// <summary>
    /// Removes the arrow, the shape handler's object and this controller's own object, so the
    /// controller cannot be used again.
    /// </summary>
    public void DestroyAll()
    {
        DestroyArrow();

        Destroy(shapeHandler.gameObject);
        Destroy(gameObject);

        havePath = false;
    }

    /// <summary>
    /// Removes the arrow and the finger but keeps the controller. Stopping the coroutines also
    /// cancels a search or second stage still running, so no hint appears after this call.
    /// </summary>
    public void DestroyArrow()
    {
        if (snakeArrowT != null)
        {
            Destroy(snakeArrowT.gameObject);
            snakeArrowT = null;
        }

        StopAllCoroutines();
        shapeHandler.EndFlash();

        havePath = false;
    }

    /// <summary>
    /// Stops the flash and removes only the finger; the snake arrow stays. The fakeFingerT field is
    /// not set to null here.
    /// </summary>
    public void UnFlash()
    {
        StopAllCoroutines();
        if (fakeFingerT != null)
            Destroy(fakeFingerT.gameObject);
        shapeHandler.EndFlash();

        havePath = false;
    }

    #region tmpdetect
    /// <summary>
    /// Simulates dragging the gem at path[0] along the path. It returns the new board only if the
    /// last step forms a line of three or more through either cell it touched, and returns null
    /// otherwise.
    /// </summary>
    int[] GemTmpElementMapFromPath(int[] path)
    {
        /// check if next pos is same, then return null
        if (oriElementMap[path[path.Length - 2]] == oriElementMap[path[path.Length - 1]])
            return null;


        var tmpElementMap = (int[])oriElementMap.Clone();

        // Each swap carries the dragged gem one cell forward and moves the gem it passes one cell
        // back. Example: elements A,B,C on path [a,b,c] become B,A,C and then B,C,A, so A ends at
        // c.
        for (int i = 1; i < path.Length; i++)
        {
            int temp = tmpElementMap[path[i - 1]];
            tmpElementMap[path[i - 1]] = tmpElementMap[path[i]];
            tmpElementMap[path[i]] = temp;
        }

        // Only the two cells of the final swap are tested; lines made by earlier steps do not
        // count for this check.
        posSForGemTmpElementMapFromPath[0] = path[path.Length - 2];
        posSForGemTmpElementMapFromPath[1] = path[path.Length - 1];
        for (int i = 0; i < posSForGemTmpElementMapFromPath.Length; i++)
        {
            int currentPos = posSForGemTmpElementMapFromPath[i];

            int currentX = currentPos % 6, currentY = currentPos / 6;
            int currentElement = tmpElementMap[currentPos];

            // matchCounter counts equal gems in an unbroken run on both sides of the cell; a count
            // of two or more means a line of at least three. Example: cell at column 2 with equal
            // gems at columns 0, 1 and 3 gives 2 + 1 = 3.
            int matchCounter = 0;
            {
                // regular
                {
                    // Walks left until column 0 or an unequal gem, then right until column 5 or an
                    // unequal gem.
                    int k = 0;
                    while (k < currentX)                { k++;
                                                if (tmpElementMap[currentPos - k] == currentElement)  matchCounter++;
                                                else                                                  break; }

                    k = 0;
                    while (k < 6 - currentX - 1)        { k++;
                                                if (tmpElementMap[currentPos + k] == currentElement)  matchCounter++;
                                                else                                                  break; }
                    if (matchCounter >= 2) return tmpElementMap;


                    // The vertical count starts again from zero, so an L of one horizontal and one
                    // vertical neighbour does not pass.
                    matchCounter = 0;
                    k = 0;
                    while (k < currentY)                { k++;
                                                if (tmpElementMap[currentPos - k * 6] == currentElement)  matchCounter++;
                                                else                                                      break; }

                    k = 0;
                    while (k < Puzzle.vertLineCount - currentY - 1)   { k++;
                                                if (tmpElementMap[currentPos + k * 6] == currentElement)  matchCounter++;
                                                else                                                      break; }
                    if (matchCounter >= 2) return tmpElementMap;
                    // Goes on to test the second cell of the last step.
                    continue;
                }


            }
        }
        /// detectFail
        return null;
    }
    /// <summary>
    /// The same swap simulation with no check, so a one-step path always yields a board to score.
    /// </summary>
    int[] GemTmpElementMapFromPathWithoutSkip(int[] path)
    {
        var tmpElementMap = (int[])oriElementMap.Clone();

        for (int i = 1; i < path.Length; i++)
        {
            int temp = tmpElementMap[path[i - 1]];
            tmpElementMap[path[i - 1]] = tmpElementMap[path[i]];
            tmpElementMap[path[i]] = temp;
        }


        return tmpElementMap;
    }
    /// <summary>
    /// Returns how many distinct cells lie in a horizontal or vertical line of three or more.
    /// Crossing lines share a cell, so a row of three crossing a column of three scores 5.
    /// </summary>
    public int TmpDetect(int[] tmpPuzzleElement)
    {
        for (int x = 0; x < matchedMapForTmpDetect.Length; x++)
            matchedMapForTmpDetect[x] = false;

        // Vertical pass: in each column the first run of three, searched from row 0, is marked and
        // extended downward. The break then leaves the column, so a separate later run in the same
        // column is not marked.
        for (int x = 0; x < 6; x++)
        {
            for (int y = 0; y < Puzzle.vertLineCount - 2; y++)
            {
                int currentElement = tmpPuzzleElement[y * 6 + x];
                if (currentElement == tmpPuzzleElement[(y + 1) * 6 + x])
                    if (currentElement == tmpPuzzleElement[(y + 2) * 6 + x])
                    {
                        matchedMapForTmpDetect[(y + 0) * 6 + x] = true;
                        matchedMapForTmpDetect[(y + 1) * 6 + x] = true;
                        matchedMapForTmpDetect[(y + 2) * 6 + x] = true;


                        for (int k = 3; y + k < Puzzle.vertLineCount; k++)
                        {
                            if (currentElement == tmpPuzzleElement[(y + k) * 6 + x])
                            {
                                matchedMapForTmpDetect[(y + k) * 6 + x] = true;
                            }
                            else break;
                        }


                        break;
                    }
            }
        }
        for (int y = 0; y < Puzzle.vertLineCount; y++)
        {
            // Horizontal pass: starting columns 0 to 3 cover every run of three in a row of six.
            for (int x = 0; x < 4; x++)
            {
                int currentElement = tmpPuzzleElement[y * 6 + x];
                if (currentElement == tmpPuzzleElement[y * 6 + x + 1])
                    if (currentElement == tmpPuzzleElement[y * 6 + x + 2])
                    {
                        matchedMapForTmpDetect[y * 6 + (x + 0)] = true;
                        matchedMapForTmpDetect[y * 6 + (x + 1)] = true;
                        matchedMapForTmpDetect[y * 6 + (x + 2)] = true;


                        int k = 3;
                        for (; x + k < 6; k++)
                        {
                            if (currentElement == tmpPuzzleElement[y * 6 + (x + k)])
                            {
                                matchedMapForTmpDetect[y * 6 + (x + k)] = true;
                            }
                            else break;
                        }
                        // After the first run ends at column x+k, a second run of three may still
                        // fit in the row. Example: A A A B B B gives x=0 and k=3, and 3 + 2 < 6,
                        // so columns 3 to 5 are marked too.
                        if (x + k + 2 < 6)
                        {
                            if (tmpPuzzleElement[y * 6 + (x + k)] == tmpPuzzleElement[y * 6 + (x + k + 1)])
                                if (tmpPuzzleElement[y * 6 + (x + k)] == tmpPuzzleElement[y * 6 + (x + k + 2)])
                                {
                                    matchedMapForTmpDetect[y * 6 + (x + k + 0)] = true;
                                    matchedMapForTmpDetect[y * 6 + (x + k + 1)] = true;
                                    matchedMapForTmpDetect[y * 6 + (x + k + 2)] = true;
                                }
                        }


                        // A row of six holds at most these two runs, so the row is finished.
                        break;
                    }
            }
        }


        // The number of marked cells is the score.
        int counter = 0;
        for (int i = 0; i < matchedMapForTmpDetect.Length; i++)
        {
            if (matchedMapForTmpDetect[i])
                counter++;
        }

        return counter;
    }

    /// <summary>
    /// Runs the same scan as TmpDetect but stores each run as a list of cell indices, then merges
    /// runs of the same element that touch, so each result entry is one matched group.
    /// </summary>
    public int[][] TmpDetect2(int[] tmpPuzzleElement)
    {
        List<List<int>> comboList = new List<List<int>>(10);
        // Index of the list being filled; it starts at -1 because every Add is followed by an
        // increment.
        int comboListCounter = -1;

        for (int x = 0; x < 6; x++)
        {
            for (int y = 0; y < Puzzle.vertLineCount - 2; y++)
            {
                int currentElement = tmpPuzzleElement[y * 6 + x];
                if (currentElement == tmpPuzzleElement[(y + 1) * 6 + x])
                    if (currentElement == tmpPuzzleElement[(y + 2) * 6 + x])
                    {
                        comboList.Add(new List<int>(30));
                        comboListCounter++;

                        comboList[comboListCounter].Add(y * 6 + x);
                        comboList[comboListCounter].Add((y + 1) * 6 + x);
                        comboList[comboListCounter].Add((y + 2) * 6 + x);


                        for (int k = 3; y + k < Puzzle.vertLineCount; k++)
                        {
                            if (currentElement == tmpPuzzleElement[(y + k) * 6 + x])
                            {
                                comboList[comboListCounter].Add((y + k) * 6 + x);
                            }
                            else break;
                        }


                        break;
                    }
            }
        }
        for (int y = 0; y < Puzzle.vertLineCount; y++)
        {
            for (int x = 0; x < 4; x++)
            {
                int currentElement = tmpPuzzleElement[y * 6 + x];
                if (currentElement == tmpPuzzleElement[y * 6 + x + 1])
                    if (currentElement == tmpPuzzleElement[y * 6 + x + 2])
                    {
                        comboList.Add(new List<int>(30));
                        comboListCounter++;

                        comboList[comboListCounter].Add(y * 6 + x + 0);
                        comboList[comboListCounter].Add(y * 6 + x + 1);
                        comboList[comboListCounter].Add(y * 6 + x + 2);


                        int k = 3;
                        for (; x + k < 6; k++)
                        {
                            if (currentElement == tmpPuzzleElement[y * 6 + (x + k)])
                            {
                                comboList[comboListCounter].Add(y * 6 + (x + k));
                            }
                            else break;
                        }
                        if (x + k + 2 < 6)
                        {
                            if (tmpPuzzleElement[y * 6 + (x + k)] == tmpPuzzleElement[y * 6 + (x + k + 1)])
                                if (tmpPuzzleElement[y * 6 + (x + k)] == tmpPuzzleElement[y * 6 + (x + k + 2)])
                                {
                                    comboList.Add(new List<int>(30));
                                    comboListCounter++;

                                    comboList[comboListCounter].Add(y * 6 + (x + k));
                                    comboList[comboListCounter].Add(y * 6 + (x + k + 1));
                                    comboList[comboListCounter].Add(y * 6 + (x + k + 2));
                                }
                        }

                        break;
                    }
            }
        }


        // Union
        {
            bool unionOccured;
            // Whole passes repeat until a pass merges nothing. After RemoveAt(j) the next j++
            // steps past the list that moved into slot j, and a later pass picks it up.
            do
            {
                unionOccured = false;
                for (int i = 0; i < comboList.Count; i++)
                    for (int j = i + 1; j < comboList.Count; j++)
                    {
                        // Groups are compared by the element at their first cell, so only groups
                        // of the same element can merge.
                        if (tmpPuzzleElement[comboList[i][0]] == tmpPuzzleElement[comboList[j][0]])
                        {
                            if (HaveNextTo(comboList[i], comboList[j]))
                            {
                                unionOccured = true;
                                for (int k = 0; k < comboList[j].Count; k++)
                                    comboList[i].Add(comboList[j][k]);
                                comboList.RemoveAt(j);
                            }
                        }
                    }
            } while (unionOccured);
        }


        int[][] tmpArray = new int[comboList.Count][];
        for (int i = 0; i < comboList.Count; i++)
        {
            // Runs that cross both contain their shared cell, so duplicates are removed before
            // each list becomes an array.
            ArrayLib.RemoveDuplicate(comboList[i]);
            tmpArray[i] = comboList[i].ToArray();
        }

        return tmpArray;
    }

    /// <summary>
    /// True as soon as any cell of the first group and any cell of the second satisfy
    /// Puzzle._IsNextTo; it checks every pair.
    /// </summary>
    bool HaveNextTo(List<int> firstCombo, List<int> secondCombo)
    {
        for (int i = 0; i < firstCombo.Count; i++)
            for (int j = 0; j < secondCombo.Count; j++)
            {
                if (Puzzle._IsNextTo(firstCombo[i], secondCombo[j]))
                    return true;
            }
        return false;
    }
    #endregion

    #region graphics
    /// <summary>
    /// Builds the hint under one new root: a square on each path gem, a bar joining each pair of
    /// neighbours, a triangle on the last gem pointing along the final step, an optional moving
    /// arrow, and an animated finger on the first gem. gemPos needs at least two cells.
    /// </summary>
    public void DrawArrow(int[] gemPos, float arrowHalfWidth = 0.1f, bool skipMovingArrow = false)
    {
        Material material = new Material(ShaderLib.pureCoverShader);
        // Half-transparent black, shared by every piece.
        material.color = new Color(0, 0, 0, 0.5f);


        snakeArrowT = new GameObject().transform;
        snakeArrowT.name = "snake arrow";


        Transform childT;
        GameObject go;

        for (int i = 0; i < gemPos.Length; i++)
        {
            if (i < gemPos.Length - 1)
            {
                go = CreateRect.Create(arrowHalfWidth, material);
                go.layer = 8;
                childT = go.transform;
                childT.position = Puzzle.protectedInstance.puzzleGems[gemPos[i]].myT.position;
                childT.parent = snakeArrowT;

                // The bar's length argument is half the gap between the two gem centres minus
                // arrowHalfWidth, and the bar is centred between them. Example: centres 1.0 apart
                // with 0.1 give 0.4, reaching from 0.1 past one centre to 0.1 short of the other.
                if (PuzzleGem.findXPos(gemPos[i]) == PuzzleGem.findXPos(gemPos[i + 1]))
                    go = CreateRect.Create(arrowHalfWidth, Mathf.Abs(Puzzle.protectedInstance.puzzleGems[gemPos[i]].myT.position.y - Puzzle.protectedInstance.puzzleGems[gemPos[i + 1]].myT.position.y) / 2 - arrowHalfWidth, material);
                else
                    go = CreateRect.Create(Mathf.Abs(Puzzle.protectedInstance.puzzleGems[gemPos[i]].myT.position.x - Puzzle.protectedInstance.puzzleGems[gemPos[i + 1]].myT.position.x) / 2 - arrowHalfWidth, arrowHalfWidth, material);
                go.layer = 8;
                childT = go.transform;
                childT.position = (Puzzle.protectedInstance.puzzleGems[gemPos[i]].myT.position +
                    Puzzle.protectedInstance.puzzleGems[gemPos[i + 1]].myT.position) / 2;
                childT.parent = snakeArrowT;
            }
            else
            {
                // The triangle's tip is at (0, -arrowHalfWidth), so without rotation it points
                // toward -y.
                go = CreateMesh.CreatePoly(new Vector3[]{new Vector3(-arrowHalfWidth * 2, +arrowHalfWidth, 0),
 new Vector3(+arrowHalfWidth * 2, +arrowHalfWidth, 0),   new Vector3(0, -arrowHalfWidth, 0)}, material);
                go.layer = 8;
                childT = go.transform;
                // If the column increased, +90 about z turns the tip to +x; if it decreased, -90
                // turns it to -x. In the same column the triangle is turned 180 when the row index
                // decreased.
                if (PuzzleGem.findXPos(gemPos[i]) != PuzzleGem.findXPos(gemPos[i - 1]))
                {
                    if (PuzzleGem.findXPos(gemPos[i]) > PuzzleGem.findXPos(gemPos[i - 1]))
                        childT.eulerAngles = new Vector3(0, 0, 90);
                    else
                        childT.eulerAngles = new Vector3(0, 0, -90);
                }
                else
                {
                    if (PuzzleGem.findYPos(gemPos[i]) < PuzzleGem.findYPos(gemPos[i - 1]))
                        childT.eulerAngles = new Vector3(0, 0, 180);
                }
                childT.position = Puzzle.protectedInstance.puzzleGems[gemPos[i]].myT.position;
                childT.parent = snakeArrowT;
            }
        }

        if (!skipMovingArrow)
        {
            // This arrow lies in the x-z plane, and TutorSmallArrow receives the gem positions
            // from GetGemPos.
            go = CreateMesh.CreatePoly(new Vector3[]{new Vector3(-arrowHalfWidth * 2, +0, -arrowHalfWidth),
 new Vector3(0, +0, arrowHalfWidth),   new Vector3(+arrowHalfWidth * 2, +0, -arrowHalfWidth)}, material);
            go.layer = 8;
            childT = go.transform;
            childT.parent = snakeArrowT;
            go.AddComponent<TutorSmallArrow>().init(GetGemPos(gemPos),1);
        }


        // The finger is a new copy of the hand prefab, with its sprite chosen by name.
        fakeFingerT = Instantiate(Puzzle.instance.handTKPrefab);
        var tkSprite = fakeFingerT.GetComponent<tk2dSprite>();
        tkSprite.spriteId = tkSprite.GetSpriteIdByName("TutorialCursor");
        fakeFingerT = GUILib.addGO(0, 0, 1 * 0.063616075f, 1 * 0.0625f, fakeFingerT);
        // The scale that GUILib.addGO left on the transform is moved into the sprite's own scale,
        // and the transform is reset to one.
        var myScale = new Vector3(fakeFingerT.localScale.x, fakeFingerT.localScale.y, 1f);
        tkSprite.scale = myScale;
        fakeFingerT.localScale = Vector3.one;


        // Extents are half the rendered size, so the finger is shifted right and down by half its
        // size from the first gem, with small nudges, and placed at z -10.
        var renderingExtentX = fakeFingerT.GetComponent<Renderer>().bounds.extents.x;
        var renderingExtentY = fakeFingerT.GetComponent<Renderer>().bounds.extents.y;
        fakeFingerT.position = Puzzle.instance.puzzleGems[gemPos[0]].myT.position +
            new Vector3(renderingExtentX - 0.010f, -renderingExtentY + 0.015f, -10);
        fakeFingerT.name = "fakeFingerT";
        // Setting the parent after positioning keeps the world position, and the finger is
        // destroyed along with the arrow root.
        fakeFingerT.parent = snakeArrowT;


        // The rotation curves end at the value they start with (10 and -5), and the x curve stays
        // at zero.
        AniLib.Rotate_AniCurve(fakeFingerT,
            new Keyframe[] {    new Keyframe(0.0f, 10),
                        new Keyframe(0.5f, -40),
                        new Keyframe(1, 10)},
            x: new Keyframe[] { new Keyframe(0.0f, 0 * 0.1820285f), new Keyframe(1, 0 * 0.1820285f) },
            y: new Keyframe[]{    new Keyframe(0.0f, -5),
                        new Keyframe(0.5f, +5),
                        new Keyframe(1, -5)});

        // Moves the whole hint, finger included, 20 units further along -z.
        snakeArrowT.position += new Vector3(0, 0, - 20);
    }
    /// <summary>
    /// Returns the world position of each given cell, moved 10 units along -z.
    /// </summary>
    Vector3[] GetGemPos(int[] gemPos)
    {
        Vector3[] gemTPoses = new Vector3[gemPos.Length];
        for (int i = 0; i < gemPos.Length; i++)
            gemTPoses[i] = Puzzle.protectedInstance.puzzleGems[gemPos[i]].myT.position + new Vector3(0, 0, -10);
        return gemTPoses;
    }
    #endregion

    #region analysis gems
    /// <summary>
    /// Returns [enterMap, exitMap] over all cells, holding the direction of travel into and out of
    /// each path cell. Cells off the path keep 0, which is Dir.stable. Up means the row index
    /// decreases and down means it increases.
    /// </summary>
    int[][] CreatePathDirectionMap(int[] path)
    {
        int[] enterDirMap = new int[Puzzle.numOfPuzzleGem];
        int[] exitDirMap = new int[Puzzle.numOfPuzzleGem];


        // The start cell has no entry or exit, so both maps mark it blocked.
        enterDirMap[path[0]] = Dir.blocked;
        exitDirMap[path[0]] = Dir.blocked;
        for (int i = 1; i < path.Length - 1; i++)
        {
            int lastGemX, lastGemY, nextGemX, nextGemY, currentGemX, currentGemY;
            int enterDir, exitDir;

            lastGemX = path[i - 1] % 6;
            lastGemY = path[i - 1] / 6;
            nextGemX = path[i + 1] % 6;
            nextGemY = path[i + 1] / 6;
            currentGemX = path[i] % 6;
            currentGemY = path[i] / 6;

            #region 6 cases
            // Entry direction is the travel direction from the previous cell. Example: previous
            // cell 14 (row 2) and current cell 8 (row 1) share a column, and the previous row is
            // larger, so the entry is up.
            if (lastGemX == currentGemX)
            {
                if (lastGemY > currentGemY)
                    enterDir = Dir.up;
                else
                    enterDir = Dir.down;
            }
            else if (lastGemX > currentGemX)
                enterDir = Dir.left;
            else
                enterDir = Dir.right;

            // Exit direction is the travel direction to the next cell: a larger next row means
            // down, a larger next column means right.
            if (nextGemX == currentGemX)
            {
                if (nextGemY > currentGemY)
                    exitDir = Dir.down;
                else
                    exitDir = Dir.up;
            }
            else if (nextGemX > currentGemX)
                exitDir = Dir.right;
            else
                exitDir = Dir.left;
            #endregion

            enterDirMap[path[i]] = enterDir;
            exitDirMap[path[i]] = exitDir;
        }
        // The end cell only has an entry, and its exit is Dir.any; the path must have at least two
        // cells.
        int prevX = path[path.Length - 2] % 6;
        int prevY = path[path.Length - 2] / 6;
        int endX = path[path.Length - 1] % 6;
        int endY = path[path.Length - 1] / 6;
        if (prevX == endX)
        {
            if (prevY > endY)
                enterDirMap[path[path.Length - 1]] = Dir.up;
            else
                enterDirMap[path[path.Length - 1]] = Dir.down;
        }
        else if (prevX > endX)
            enterDirMap[path[path.Length - 1]] = Dir.left;
        else
            enterDirMap[path[path.Length - 1]] = Dir.right;
        exitDirMap[path[path.Length - 1]] = Dir.any;


        return new int[][] { enterDirMap, exitDirMap };
    }
    #endregion

    #region GenPath class
    /// <summary>
    /// Grows paths on a grid six cells wide and Puzzle.vertLineCount tall, one level at a time,
    /// never revisiting a cell; each GetNextLevelPaths call returns every one-cell extension of the
    /// previous level.
    /// </summary>
    public class GenPath
    {
        const int width = 6;
        /// <summary>
        /// Read from Puzzle.vertLineCount in each Init, so a change in board height takes effect at
        /// the next Init.
        /// </summary>
        int height;

        int[][] lastLevelPaths, paths;
        int lastLevelPathCounter;
        int pathCounter;

        public GenPath() { }

        /// <summary>
        /// The single path must have at least two cells, because extending a path reads its
        /// second-last cell.
        /// </summary>
        public void Init(int[] startPoint)
        {
            height = Puzzle.vertLineCount;
            paths = new int[1][] { startPoint };
            pathCounter = 1;
        }
        public void Init(int[][] startPaths)
        {
            height = Puzzle.vertLineCount;
            paths = startPaths;
            pathCounter = paths.Length;
        }

        /// <summary>
        /// The returned array holds three slots per previous path, since an end cell has at most
        /// four neighbours and one of them is the cell before it. Slots past pathCounter_out stay
        /// null, so callers must loop by the counter. Example: 4 start paths give 12 slots.
        /// </summary>
        public int[][] GetNextLevelPaths(out int pathCounter_out)
        {
            lastLevelPaths = paths;
            lastLevelPathCounter = pathCounter;
            pathCounter = 0;

            paths = new int[lastLevelPathCounter * (4-1)][];
            for (int i = 0; i < lastLevelPathCounter; i++)
            {
                AddNextLevelPath(lastLevelPaths[i]);
            }

            pathCounter_out = pathCounter;
            return paths;
        }
        /// <summary>
        /// Appends each neighbour of the last cell that lies on the grid and is not already on the
        /// path, in the order right, left, next row, previous row.
        /// </summary>
        void AddNextLevelPath(int[] path)
        {
            int lastPoint = path[path.Length - 1];
            int x = lastPoint % 6, y = lastPoint / 6;

            var lastLastPathNode = path[path.Length - 2];

            // +1 is the cell to the right; x < 5 stops the step from wrapping onto the next row.
            if (lastPoint + 1 != lastLastPathNode
                && x < 5
                && Array.IndexOf(path, lastPoint + 1) == -1)
            {
                paths[pathCounter++] = ArrayLib.Add(path, lastPoint + 1);
            }
            if (lastPoint - 1 != lastLastPathNode
                && x > 0
                && Array.IndexOf(path, lastPoint - 1) == -1)
            {
                paths[pathCounter++] = ArrayLib.Add(path, lastPoint - 1);
            }
            // +6 is the same column in the next row; y < height - 1 keeps the step on the board.
            if (lastPoint + 6 != lastLastPathNode
                && y < height - 1
                && Array.IndexOf(path, lastPoint + 6) == -1)
            {
                paths[pathCounter++] = ArrayLib.Add(path, lastPoint + 6);
            }
            if (lastPoint - 6 != lastLastPathNode
                && y > 0
                && Array.IndexOf(path, lastPoint - 6) == -1)
            {
                paths[pathCounter++] = ArrayLib.Add(path, lastPoint - 6);
            }
        }
        #endregion
    }

}

public partial class Dir
{
    /// <summary>
    /// A cell that travel may neither enter nor leave; the path start gets this value.
    /// </summary>
    public const int blocked = -10;

    /// <summary>
    /// 0 is also the value of every unset cell in the direction maps.
    /// </summary>
    public const int stable = 0;
    public const int up = 1;
    public const int right = 2;
    public const int down = 3;
    public const int left = 4;
    public const int any = 5;

    /// <summary>
    /// Two-step codes put the first direction in the low byte and the second from bit 8 upward.
    /// Example: upLeft = 4 &lt;&lt; 8 | 1 = 1025.
    /// </summary>
    public const int upUp = up << 8 | up;
    public const int upLeft = left << 8 | up;
    public const int upRight = right << 8 | up;
    public const int upAny = any << 8 | up;

    public const int downDown = down << 8 | down;
    public const int downLeft = left << 8 | down;
    public const int downRight = right << 8 | down;
    public const int downAny = any << 8 | down;

    public const int leftLeft = left << 8 | left;
    public const int leftUp = up << 8 | left;
    public const int leftDown = down << 8 | left;
    public const int leftAny = any << 8 | left;

    public const int rightRight = right << 8 | right;
    public const int rightUp = up << 8 | right;
    public const int rightDown = down << 8 | right;
    public const int rightAny = any << 8 | right;

    /// <summary>
    /// firstPartMask keeps the low seven bits and secondPartMask keeps every bit from bit 7 up:
    /// 1025 &amp; 0x7F = 1 (up), and 1025 &amp; -128 = 1024 (left &lt;&lt; 8).
    /// </summary>
    public const int firstPartMask = 0b0111_1111;
    public const int secondPartMask = -128;

    /// <summary>
    /// Takes a cell and the direction of travel into it, and returns the cell it came from.
    /// Entering left means coming from pos + 1, and entering up means coming from the next row, pos
    /// + 6. Any other code, packed ones included, returns pos unchanged.
    /// </summary>
    public static int GetLastPos(int pos, int inDir)
    {
        switch (inDir)
        {
            case left:
                return pos + 1;
            case right:
                return pos - 1;
            case up:
                return pos + 6;
            case down:
                return pos - 6;
            default:
                return pos;
        }
    }
}
