/*
 * Runs a drag-to-chain gem board. Pressing a gem starts a chain, and each frame the pointer's grid
 * cell is tracked, with every cell crossed since the last frame offered to the chain. The chain
 * grows only with unvisited gems of the pressed type. Releasing the button, reaching a
 * non-matching cell or running out of time ends the drag and hands the chain to Detect. Detect
 * clears chains of three or more, adds bonus clears, scores them through the owning mini game and
 * queues the refilled gems on the mover. Button detection stays off from the press until the
 * computer phase ends, and GetFlashIndex separately searches the board for the longest same-type
 * path to show as a hint.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#endregion

public partial class JellyFish_MiniGame
{
    public class PuzzleM : MiniGamePuzzleParent
    {
        /// <summary>
        /// Holds the chain in drag order. Detect reads the gem type of its first entry and the
        /// position of its last, and later appends bonus blocks after the dragged ones.
        /// </summary>
        private List<PuzzleBlockM> touchedBlock = new List<PuzzleBlockM>(); // Queue for touched block
        /// <summary>
        /// Template for the line particle, loaded once in the constructor and cloned for each chain
        /// link.
        /// </summary>
        private Transform lineT;
        private ParticleSystem linePS;
        /// <summary>
        /// Parent of the current drag's line particles. Destroying it on release removes them all
        /// at once, and a fresh empty one takes its place.
        /// </summary>
        private Transform destroyEachMouseUpT;
        /// <summary>
        /// Gem type of the pressed block; every later block must match it to join the chain.
        /// </summary>
        private int buttonDownGemType;


        /// <summary>
        /// Cell the pointer was last seen on. ButtonOverFunc also uses it as the start of each line
        /// particle, then moves it to the accepted cell.
        /// </summary>
        private int lastTouchedIndex;
        private int score;

        /// <summary>
        /// Step between consecutive chain cells, used only to pick the line particle's orientation.
        /// </summary>
        private int lineDirectionY;
        private int lineDirectionX;

        public PuzzleM(MiniGame miniGameInstance, int puzzleWidth, int puzzleHeight) : base(miniGameInstance,
            puzzleWidth, puzzleHeight)
        {
            // The loaded prefab's ParticleSystem is kept so its start rotation can be set before
            // each clone.
            lineT = ((GameObject) Resources.Load("MiniGame/JellyFishLineParticle")).transform;
            linePS = lineT.GetComponent<ParticleSystem>();
        }


        /// <summary>
        /// Destroys the round and drag containers, runs the shared cleanup and unsubscribes the
        /// frame and mouse-up handlers, so no event still calls into the dropped board.
        /// </summary>
        public void Destroy()
        {
            if (destroyEachRoundT != null)
                GameObject.Destroy(destroyEachRoundT.gameObject);
            if (destroyEachMouseUpT != null)
                GameObject.Destroy(destroyEachMouseUpT.gameObject);
            CommonDestroy();

            UpdateControl.myEvent -= CheckTimeUp;
            _camControl.buttonDetection.globalMouseUpEvent -= ButtonUpFunc;
            UpdateControl.myEvent -= UpdateCheckMove;
            touchedBlock = null;
            lineT = null;
            linePS = null;

        }

        public void Create(bool[] emptyBlock = null)
        {
            // CommonCreate receives the empty-cell mask by ref, and the value it leaves there is
            // the one CreatePuzzleBoard builds from.
            CommonCreate(ref emptyBlock);

            if (destroyEachMouseUpT != null)
                GameObject.Destroy(destroyEachMouseUpT.gameObject);
            destroyEachMouseUpT = new GameObject().transform;

            // Subscribed for the board's lifetime; ButtonUpFunc ignores the event outside a drag.
            _camControl.buttonDetection.globalMouseUpEvent += ButtonUpFunc;

            Transform[] transArray = new Transform[puzzleWidth*puzzleHeight];

            // Each cell gets a random gem type from the full type list, and ButtonDownFunc is
            // passed as the press callback for the cells.
            CreatePuzzleBoard(emptyBlock, NewPuzzleUtil.RandomElement(GemType.ALL_GEMTYPE, puzzleWidth, puzzleHeight),
                transArray, ButtonDownFunc);

            // The mover gets one slot per cell, enough for Detect to queue every gem on the board
            // in one pass.
            movePuzzleGem = new GameObject().AddComponent<MovePuzzleGemM>();
            movePuzzleGem.Init(null, puzzleWidth*puzzleHeight);
        }

        /// <summary>
        /// Starts a drag from a pressed cell. It is refused after time-up, on an empty cell, or
        /// while that cell's gem is still listed in the mover's active slots.
        /// </summary>
        private void ButtonDownFunc(int index)
        {
           
            if (isTimeUped)
                return;

            if (puzzleBlock[index] == null)
                return;

            //Gem can't be touched if it's moving
            for (int i = 0; i < movePuzzleGem.posCounter; i++)
            {
                if (movePuzzleGem.gem[i] == puzzleBlock[index].puzzleGemM.myT)
                    return;
            }
            puzzleBlock[index].puzzleGemM.EnableHightLight();

            currentPhase = Phase.MovingPhase;
            lastTouchedIndex = index;
            buttonDownGemType = puzzleBlock[index].puzzleGemM.gemType;
            touchedBlock.Add(puzzleBlock[index]);
            // From here UpdateCheckMove runs each frame, and disabling button detection stops
            // further presses until EndComputerPhase re-enables it.
            UpdateControl.myEvent += UpdateCheckMove;
            _camControl.buttonDetection.Disable(this);
        }

        /// <summary>
        /// Per-frame drag tracking; ends the drag on time-up or on mouse release.
        /// </summary>
        private void UpdateCheckMove()
        {
            if (isTimeUped)
            {
                ButtonUpFunc();
                return;
            }
            int touchedGrid = NewPuzzleUtil.GetTouchedGrid(gridLeft, gridBottom, gridWidth, gridHeight, _camControl,
                puzzleWidth, puzzleHeight, 0.083f, lastTouchedIndex);



            // When the pointer jumps several cells in one frame, the cells between are walked
            // along the longer axis so none are skipped. The shorter axis steps by one each time
            // until it reaches its target, then stays there. For example, from (0,0) to (3,1) the
            // cells offered are (1,1), (2,1) and (3,1).
            if (touchedGrid != -1 && touchedGrid != lastTouchedIndex)
            {
                int xOld = lastTouchedIndex % puzzleWidth;
                int yOld = lastTouchedIndex / puzzleWidth;
                int xNew = touchedGrid % puzzleWidth;
                int yNew = touchedGrid / puzzleWidth;

                if (xOld != xNew || yOld != yNew)
                {
                    int distanceX = xNew - xOld;
                    int distanceY = yNew - yOld;
                    int distanceXp;
                    int distanceYp;

                    if (distanceX == 0)
                        distanceXp = 0;
                    else
                    {
                        // Reduces the offset to a unit step of -1 or 1 and keeps its size in
                        // distanceXp.
                        distanceXp = (distanceX > 0) ? distanceX : -distanceX;
                        distanceX = distanceX / distanceXp;
                    }

                    if (distanceY == 0)
                        distanceYp = 0;
                    else
                    {
                        distanceYp = (distanceY > 0) ? distanceY : -distanceY;
                        distanceY = distanceY / distanceYp;
                    }

                    if (distanceXp >= distanceYp)
                    {
                        // The pre-decrement makes the loop cover all but the last step, which is
                        // taken after the loop.
                        while ((distanceXp = distanceXp - 1) > 0)
                        {
                            xOld += distanceX;
                            yOld += distanceY;

                            if (distanceY > 0 && yOld > yNew)
                                yOld = yNew;
                            else if (distanceY < 0 && yOld < yNew)
                                yOld = yNew;

                            // Any call here may end the drag, after which the remaining calls in
                            // this walk return at the phase check.
                            ButtonOverFunc(xOld + yOld*puzzleWidth);
                        }
                        xOld += distanceX;
                        yOld += distanceY;

                        if (distanceY > 0 && yOld > yNew)
                            yOld = yNew;
                        else if (distanceY < 0 && yOld < yNew)
                            yOld = yNew;
                        ButtonOverFunc(xOld + yOld*puzzleWidth);
                    }
                    else
                    {
                        while ((distanceYp = distanceYp - 1) > 0)
                        {
                            xOld += distanceX;
                            yOld += distanceY;

                            if (distanceX > 0 && xOld > xNew)
                                xOld = xNew;
                            else if (distanceX < 0 && xOld < xNew)
                                xOld = xNew;
                            ButtonOverFunc(xOld + yOld*puzzleWidth);
                        }
                        xOld += distanceX;
                        yOld += distanceY;

                        if (distanceX > 0 && xOld > xNew)
                            xOld = xNew;
                        else if (distanceX < 0 && xOld < xNew)
                            xOld = xNew;
                        ButtonOverFunc(xOld + yOld*puzzleWidth);
                    }
                }
                // Set after the walk even when the drag ended partway through it.
                lastTouchedIndex = touchedGrid;
            }

            if (InputHandler.GetMouseButtonUp())
                ButtonUpFunc();
        }


        /// <summary>
        /// Offers one cell to the chain. An empty cell, a different gem type or a cell already in
        /// the chain ends the drag through ButtonUpFunc.
        /// </summary>
        private void ButtonOverFunc(int index)
        {
            if (currentPhase != Phase.MovingPhase)
                return;

            if (puzzleBlock[index] != null && buttonDownGemType == puzzleBlock[index].puzzleGemM.gemType &&
                !touchedBlock.Contains(puzzleBlock[index]))
            {
                touchedBlock.Add(puzzleBlock[index]);
                puzzleBlock[index].puzzleGemM.EnableHightLight();
                lineDirectionX = index%puzzleWidth - lastTouchedIndex%puzzleWidth;
                lineDirectionY = index/puzzleWidth - lastTouchedIndex/puzzleWidth; // -1~1 : btm ~ top
                float rotation = 0f;
                Vector3 lineParticlePos = Vector3.zero;
                // Each of the eight steps maps to a fixed particle orientation and a start
                // rotation in degrees; a straight-up step keeps a start rotation of 0.
                if (lineDirectionX == -1)
                {
                    if (lineDirectionY == -1)
                    {
                        lineParticlePos = new Vector3(45f, 270f, 90f);
                        rotation = 225;
                    }
                    if (lineDirectionY == 0)
                    {
                        lineParticlePos = new Vector3(0f, 270f, 0f);
                        rotation = 270f;
                    }
                    if (lineDirectionY == 1)
                    {
                        lineParticlePos = new Vector3(315f, 270f, 90f);
                        rotation = 315f;
                    }
                }
                else if (lineDirectionX == 0)
                {
                    if (lineDirectionY == -1)
                    {
                        rotation = 180f;
                        lineParticlePos = new Vector3(90f, 0f, 0f);
                    }
                    if (lineDirectionY == 1)
                    {
                        lineParticlePos = new Vector3(270f, 0f, 0f);
                    }
                }
                else if (lineDirectionX == 1)
                {
                    if (lineDirectionY == -1)
                    {
                        lineParticlePos = new Vector3(45f, 90f, 270f);
                        rotation = 135F;
                    }
                    if (lineDirectionY == 0)

                    {
                        lineParticlePos = new Vector3(0f, 90f, 0f);
                        rotation = 90f;
                    }
                    if (lineDirectionY == 1)
                    {
                        lineParticlePos = new Vector3(315f, 90f, 90f);
                        rotation = 45f;
                    }
                }

                // Set on the loaded template just before Instantiate, so the spawned copy starts
                // with this rotation.
                linePS.startRotation = rotation*Mathf.Deg2Rad;
                // The line starts at the previous chain cell's resting gem position, at z -5.
                Transform effect =
                    (Transform) Transform.Instantiate(lineT,
                        new Vector3(puzzleBlock[lastTouchedIndex].oriGemPos.x,
                            puzzleBlock[lastTouchedIndex].oriGemPos.y, -5), Quaternion.Euler(lineParticlePos));
                effect.parent = destroyEachMouseUpT;

                // The next link will start from this cell.
                lastTouchedIndex = index;
            }
            else
                ButtonUpFunc();
        }

        /// <summary>
        /// Runs once per drag. The phase switch makes repeat calls from the frame check, the
        /// mouse-up event or ButtonOverFunc return at once.
        /// </summary>
        private void ButtonUpFunc()
        {
            if (currentPhase != Phase.MovingPhase)
                return;
            currentPhase = Phase.ComputerPhase;
            UpdateControl.myEvent -= UpdateCheckMove;

            // Clears the drawn line and prepares an empty parent for the next drag.
            if (destroyEachMouseUpT != null)
                GameObject.Destroy(destroyEachMouseUpT.gameObject);
            destroyEachMouseUpT = new GameObject().transform;


            for (int i = 0; i < touchedBlock.Count; i++)
                touchedBlock[i].puzzleGemM.DisableHightLight();

            Detect();
        }

        /// <summary>
        /// True when any block in the list holds a gem of level 2.
        /// </summary>
        private bool HaveLv2Gem(List<PuzzleBlockM> inBlock)
        {
            for (int i = 0; i < inBlock.Count; i++)
            {
                if (inBlock[i].puzzleGemM.lv == 2)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Adds every non-empty block on the straight line through oriPos, stepping by the given
        /// offsets in both directions until the board edge. oriPos itself and blocks already in the
        /// list (matched by index) are skipped. For example, offsets (1,0) add every other cell of
        /// that row.
        /// </summary>
        private void AddLineToBlockList(List<PuzzleBlockM> inBlock, int oriPos, int directionX, int directionY)
        {
            int x = oriPos%puzzleWidth;
            int y = oriPos/puzzleWidth;
            int tmpX;
            int tmpY;
            int tmpIndex;
            tmpX = x + directionX;
            tmpY = y + directionY;

            while (tmpX >= 0 && tmpX < puzzleWidth && tmpY >= 0 && tmpY < puzzleHeight)
            {
                tmpIndex = tmpX + tmpY*puzzleWidth;

                if (!inBlock.Exists(v => v.index == tmpIndex) && puzzleBlock[tmpIndex] != null)
                    inBlock.Add(puzzleBlock[tmpIndex]);
                tmpX += directionX;
                tmpY += directionY;
            }

            tmpX = x - directionX;
            tmpY = y - directionY;

            while (tmpX >= 0 && tmpX < puzzleWidth && tmpY >= 0 && tmpY < puzzleHeight)
            {
                tmpIndex = tmpX + tmpY*puzzleWidth;

                if (!inBlock.Exists(v => v.index == tmpIndex) && puzzleBlock[tmpIndex] != null)
                    inBlock.Add(puzzleBlock[tmpIndex]);
                tmpX -= directionX;
                tmpY -= directionY;
            }
        }

        /// <summary>
        /// Clears a finished chain of three or more. Shorter chains just end the computer phase
        /// with nothing removed.
        /// </summary>
        private void Detect()
        {
            if (touchedBlock.Count < 3)
            {
                EndComputerPhase();
                return;
            }
            UnFlash();

            int[] heightCounter = new int[puzzleWidth];
            bool haveShownText = false;
            bool haveDoGoodEffect = false;
            // Counts only the dragged blocks, taken before bonus blocks are appended; scoring and
            // the value shown on each block use it.
            int touchedCount = touchedBlock.Count;
            Vector3 erasedPos = touchedBlock[touchedBlock.Count - 1].myT.position;
            int gemType = touchedBlock[touchedBlock.Count - 1].puzzleGemM.gemType;

            // A chain of five or more triggers the weaker-element bonus and the yellow effects
            // below.
            if (touchedBlock.Count >= 5)
                haveShownText = true;

            // The running per-type tally counts only dragged blocks and feeds spell creation
            // below.
            eachElementErased[touchedBlock[0].puzzleGemM.gemType] += touchedBlock.Count;

            // A level 2 gem in the chain adds every other block of the same type on the board.
            if (HaveLv2Gem(touchedBlock))
            {
                int tmpGemType = touchedBlock[0].puzzleGemM.gemType;
                for (int i = 0; i < puzzleBlock.Length; i++)
                {
                    if (puzzleBlock[i] != null && puzzleBlock[i].puzzleGemM.gemType == tmpGemType && !touchedBlock.Contains(puzzleBlock[i]))
                    {
                        touchedBlock.Add(puzzleBlock[i]);
                        if (!haveShownText)
                        {
                            puzzleBlock[i].PlayWhiteBallEffect();
                            haveDoGoodEffect = true;
                        }
                    }
                }
            }

            // Adds all blocks of the type that Element.GetWorseElement returns for the chain's
            // type.
            if (haveShownText)
            {
                int worseEle = Element.GetWorseElement(touchedBlock[0].puzzleGemM.gemType);
                for (int i = 0; i < puzzleBlock.Length; i++)
                {
                    if (puzzleBlock[i] != null && puzzleBlock[i].puzzleGemM.gemType == worseEle)
                    {
                        touchedBlock.Add(puzzleBlock[i]);
                    }
                }
            }

            List<int> SpellIndex = new List<int>(10);
            List<int> SpellType = new List<int>(10);

            // Each full five in a type's tally turns one randomly chosen cleared block into a
            // spell of that type, and the remainder carries over; index 0 is skipped. For example,
            // a tally of 12 yields two spells and leaves 2. The chosen block indices are distinct.
            for (int i = 1; i < eachElementErased.Length; i++)
            {
                while ((eachElementErased[i] - 5) >= 0)
                {
                    eachElementErased[i] -= 5;
                    while (true)
                    {
                        int randomIndex = RandLib.Range(0, touchedBlock.Count, 4);
                        if (!SpellIndex.Contains(touchedBlock[randomIndex].index))
                        {
                            SpellIndex.Add(touchedBlock[randomIndex].index);
                            SpellType.Add(i);
                            break;
                        }
                    }
                }
            }


            for (int i = 0; i < touchedBlock.Count; i++)
            {
                // Every cleared block shows the same value, (1 + 0.1 × dragged count) × 10
                // truncated; a 5-block chain shows 15.
                touchedBlock[i].DisplayText((int) ((1 + touchedCount*0.1f)*10));
            }

            for (int i = 0; i < touchedBlock.Count; i++)
            {
                if (haveShownText)
                {
                    haveDoGoodEffect = true;
                    touchedBlock[i].PlayYellowBallEffect();
                }

                // Cleared gems are lifted above the camera top and stacked per column, the k-th
                // cleared gem of a column placed k gem widths higher, so they come back in as new
                // gems.
                touchedBlock[i].puzzleGemM.myT.position =
                    new Vector3(touchedBlock[i].puzzleGemM.myT.position.x,
                        _camControl.top + heightCounter[touchedBlock[i].xIndex]*widthOfGemBlock + widthOfGemBlock/2,
                        touchedBlock[i].puzzleGemM.myT.position.z);
                heightCounter[touchedBlock[i].xIndex]++;
                touchedBlock[i].Split();

                // Moving the gem to the end of its column list puts reused gems after the
                // remaining ones. The reassignment loop below maps this list order onto block
                // slots.
                puzzleGemsByCol[touchedBlock[i].xIndex].Remove(touchedBlock[i].puzzleGemM);
                puzzleGemsByCol[touchedBlock[i].xIndex].Add(touchedBlock[i].puzzleGemM);

                //Spell 설정
                int spellSlot = SpellIndex.IndexOf(touchedBlock[i].index);
                if (spellSlot != -1)
                {
                    // Selected blocks become spells of the chosen type; the rest get a random
                    // regular gem.
                    touchedBlock[i].puzzleGemM.ChangeGem(SpellType[spellSlot], true);
                }
                else
                    touchedBlock[i].puzzleGemM.ChangeGem(GemType.RandomVal, false);
            }

            bool isComboRecalc = false;
            // If more than four seconds have passed since the last clear, the combo resets to 0,
            // this clear scores with 0, and the combo is not raised. Otherwise the clear scores
            // with the current combo, which is then raised by one.
            if (Time.time - lastTime > 4f)
            {
                combo = 0;
                isComboRecalc = true;
            }

            // The extras passed to scoring are the bonus blocks appended past the dragged count.
            int addScore =
                _miniGameInstance.UpdateScore(touchedCount, touchedBlock.Count - touchedCount, combo);
            DisplayText(addScore, erasedPos, gemType);


            if (!isComboRecalc)
            {
                combo++;
            }
            lastTime = Time.time;

            // Rebuilds the mover list. In each column the j-th gem is paired with the j-th block,
            // and gems not already at that block's resting position are queued to move there.
            movePuzzleGem.posCounter = 0;
            for (int i = 0; i < puzzleGemsByCol.Length; i++)
            {
                for (int j = 0; j < puzzleGemsByCol[i].Count; j++)
                {
                    if (puzzleGemsByCol[i][j].myT.position != puzzleBlocksByCol[i][j].oriGemPos)
                    {
                        movePuzzleGem.gem[movePuzzleGem.posCounter] = puzzleGemsByCol[i][j].myT;
                        movePuzzleGem.targetPos[movePuzzleGem.posCounter] = puzzleBlocksByCol[i][j].oriGemPos;
                        movePuzzleGem.posCounter++;
                    }
                    //Change the Index when shifting the array. It's used when movePuzzle is end.
                    puzzleBlocksByCol[i][j].puzzleGemM = puzzleGemsByCol[i][j];
                }
            }
            movePuzzleGem.Enable(5f);

            if (haveDoGoodEffect)
            {
                AudioController.sfx.Play((Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.eat5Gem)));
            }
            // The combo clip is picked by the total cleared count, capped at index 9 for ten or
            // more.
            AudioController.sfx.Play(Sound1.instance.combo[touchedBlock.Count >= 10 ? 9 : touchedBlock.Count]);

            EndComputerPhase();

        }

        /// <summary>
        /// Returns to waiting for a press, and ends the game if time ran out during the drag or the
        /// clear.
        /// </summary>
        private void EndComputerPhase()
        {
            touchedBlock.Clear();
            _camControl.buttonDetection.Enable(this);
            currentPhase = Phase.WaitForMouseDownPhase;
            if (isTimeUped)
                End();
        }

        /// <summary>
        /// Hint search. From each cell not yet covered, GetConsecurtiveBlock gives a same-type
        /// path, whose cells are then marked so they seed no new search, and the longest path is
        /// kept (the earliest wins ties). Paths of two cells or fewer give empty results; otherwise
        /// the path is returned both as flash cells and as arrow cells.
        /// </summary>
        protected override int[] GetFlashIndex(out int[] arrowIndex)
        {
            bool[] isChecked = new bool[puzzleBlock.Length];
            int[] maxArray = new int[0];

            for (int i = 0; i < puzzleBlock.Length; i++)
            {
                if (isChecked[i])
                    continue;

                int[] chain = GetConsecurtiveBlock(new int[] {i});

                for (int j = 0; j < chain.Length; j++)
                    isChecked[chain[j]] = true;

                if (chain.Length > maxArray.Length)
                    maxArray = chain;
            }

            if (maxArray.Length <= 2)
            {
                arrowIndex = new int[0];
                return new int[0];
            }

            arrowIndex = maxArray;
            return maxArray;
        }

        /// <summary>
        /// Depth-first path growth. startPos is the path so far; it extends from its last cell,
        /// matches the gem type of its first cell, and the longest path found is returned. Matching
        /// unvisited neighbours are counted orthogonally first, then diagonally while the count is
        /// at most 3, and only the first two are stored.
        /// </summary>
        private int[] GetConsecurtiveBlock(int[] startPos)
        {
            int xIndex = startPos[startPos.Length - 1]%puzzleWidth;
            int yIndex = startPos[startPos.Length - 1]/puzzleWidth;
            if (puzzleBlock[startPos[0]] == null)
                return startPos;
            int gemType = puzzleBlock[startPos[0]].puzzleGemM.gemType;

            int[] nextIndex = new int[2];
            int tmpIndex;
            int cnt = 0;

            // there are four grids around me that can be fused

            if (xIndex > 0)
            {
                tmpIndex = xIndex - 1 + yIndex*puzzleWidth;
                if (puzzleBlock[tmpIndex] != null && puzzleBlock[tmpIndex].puzzleGemM.gemType == gemType && Array.IndexOf(startPos, tmpIndex) == -1)
                {
                    if (cnt < 2)
                        nextIndex[cnt] = tmpIndex;
                    cnt++;
                }
            }

            if (xIndex < puzzleWidth - 1)
            {
                tmpIndex = xIndex + 1 + yIndex*puzzleWidth;
                if (puzzleBlock[tmpIndex] != null && puzzleBlock[tmpIndex].puzzleGemM.gemType == gemType && Array.IndexOf(startPos, tmpIndex) == -1)
                {
                    if (cnt < 2)
                        nextIndex[cnt] = tmpIndex;
                    cnt++;
                }
            }

            if (yIndex > 0)
            {
                tmpIndex = xIndex + yIndex*puzzleWidth - puzzleWidth;
                if (puzzleBlock[tmpIndex] != null && puzzleBlock[tmpIndex].puzzleGemM.gemType == gemType && Array.IndexOf(startPos, tmpIndex) == -1)
                {
                    if (cnt < 2)
                        nextIndex[cnt] = tmpIndex;
                    cnt++;
                }
            }

            if (yIndex < puzzleHeight - 1)
            {
                tmpIndex = xIndex + yIndex*puzzleWidth + puzzleWidth;
                if (puzzleBlock[tmpIndex] != null && puzzleBlock[tmpIndex].puzzleGemM.gemType == gemType && Array.IndexOf(startPos, tmpIndex) == -1)
                {
                    if (cnt < 2)
                        nextIndex[cnt] = tmpIndex;
                    cnt++;
                }
            }


            if (xIndex > 0)
            {
                if (cnt <= 3 && yIndex > 0)
                {
                    tmpIndex = xIndex - 1 + yIndex*puzzleWidth - puzzleWidth;
                    if (puzzleBlock[tmpIndex] != null && puzzleBlock[tmpIndex].puzzleGemM.gemType == gemType && Array.IndexOf(startPos, tmpIndex) == -1)
                    {
                        if (cnt < 2)
                            nextIndex[cnt] = tmpIndex;
                        cnt++;
                    }
                }
                if (cnt <= 3 && yIndex < puzzleHeight - 1)
                {
                    tmpIndex = xIndex - 1 + yIndex*puzzleWidth + puzzleWidth;
                    if (puzzleBlock[tmpIndex] != null && puzzleBlock[tmpIndex].puzzleGemM.gemType == gemType && Array.IndexOf(startPos, tmpIndex) == -1)
                    {
                        if (cnt < 2)
                            nextIndex[cnt] = tmpIndex;
                        cnt++;
                    }
                }
            }
            if (xIndex < puzzleWidth - 1)
            {
                if (cnt <= 3 && yIndex > 0)
                {
                    tmpIndex = xIndex + 1 + yIndex*puzzleWidth - puzzleWidth;
                    if (puzzleBlock[tmpIndex] != null && puzzleBlock[tmpIndex].puzzleGemM.gemType == gemType && Array.IndexOf(startPos, tmpIndex) == -1)
                    {
                        if (cnt < 2)
                            nextIndex[cnt] = tmpIndex;
                        cnt++;
                    }
                }
                if (cnt <= 3 && yIndex < puzzleHeight - 1)
                {
                    tmpIndex = xIndex + 1 + yIndex*puzzleWidth + puzzleWidth;
                    if (puzzleBlock[tmpIndex] != null && puzzleBlock[tmpIndex].puzzleGemM.gemType == gemType && Array.IndexOf(startPos, tmpIndex) == -1)
                    {
                        if (cnt < 2)
                            nextIndex[cnt] = tmpIndex;
                        cnt++;
                    }
                }
            }

            // Three matches follow two branches and four or more follow only the first, so each
            // step makes at most two recursive calls; zero matches return the path as it stands.
            if (cnt > 3)
                cnt = 1;
            else if (cnt > 2)
                cnt = 2;
            if (cnt == 0)
                return startPos;
            if (cnt == 1)
                return GetConsecurtiveBlock(ArrayLib.Add(startPos, nextIndex[0]));

            int[][] candidateChains = new int[2][];

            candidateChains[0] = GetConsecurtiveBlock(ArrayLib.Add(startPos, nextIndex[0]));
            candidateChains[1] = GetConsecurtiveBlock(ArrayLib.Add(startPos, nextIndex[1]));

            // On equal lengths the second branch's path is returned.
            return (candidateChains[0].Length > candidateChains[1].Length) ? candidateChains[0] : candidateChains[1];
        }
    }
}
