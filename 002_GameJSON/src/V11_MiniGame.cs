/*
 * Runs a 20-second tapping mini-game in which groups of runestones fall down one of three columns
 * and a tap on any stone clears its whole group. _PreInitResources builds the lists, parent
 * objects and object pools, and the shared piece UV tables. _PreStart resets the counters. _Start
 * hooks per-frame handlers onto UpdateControl.myEvent and starts the spawning coroutine. Touches
 * start KillRunestone coroutines, which add score, split the stone into pieces and return it to
 * the pool. Runestones, ice overlays and touch particles are moved between idle and on-screen
 * lists instead of being destroyed. _End turns the counted group hits into upgraded puzzle gems.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class V11_MiniGame : CommonSpecialMiniGame
{
    #region Gameplay Variables
    /// <summary>
    /// Starting size of the runestone pool, filled in CreateAllObjectPools. GetOneFromRunestonePool
    /// creates a new runestone when the pool is empty, so this is not a cap.
    /// </summary>
    private const int numOfInitialRunestones = 100; // the initial number of pooled runestones.

    /// <summary>
    /// Idle runestones wait here. GetOneFromRunestonePool moves one to runestoneOnScreenList, and
    /// PutBackToRunestonePool moves it back.
    /// </summary>
    private List<Runestone> runestonePoolList;
    private List<Runestone> runestoneOnScreenList;

    /// <summary>
    /// Idle ice-overlay quads. A frozen runestone borrows one in GetOneFromRunestonePool, and
    /// PutBackToRunestonePool returns it here.
    /// </summary>
    private List<GameObject> frozenLayerGOPoolList;

    /// <summary>
    /// Idle touch particle effects. Effects that are playing sit in onTouchEffectOnScreenList until
    /// PutBackToOnShowEffectPool returns them.
    /// </summary>
    private List<ParticleSystem> onTouchEffectList;
    private List<ParticleSystem> onTouchEffectOnScreenList;

    /// <summary>
    /// Covers the elemental types WATER to DARK (1 to 5). It sizes groupsOfRunestonesHit to 6
    /// entries and bounds the 1-based loops over that array.
    /// </summary>
    private const int numOfRunestoneTypes = 5;

    /// <summary>
    /// The int values are used as array indexes. They select the gem UVs from MaterialLib, the
    /// piece UV tables in Runestone and the counters in groupsOfRunestonesHit. The generator only
    /// produces 1 to 5 and 8. NULL marks a runestone that is back in the pool.
    /// </summary>
    public enum RunestoneType
    {
        NULL = 0,
        WATER = 1,
        FIRE = 2,
        EARTH = 3,
        LIGHT = 4,
        DARK = 5,
        WEATHERED = 8,
    }

    private GameObject runestonePoolParentGO;
    private GameObject runestoneOnScreenParentGO;

    private GameObject onTouchEffectParentGO;

    private const float centerXPos = 0f;
    /// <summary>
    /// The play area is placed around this y. Stones spawn at centerYPos + 2 plus their group
    /// offset, and CleanUpFallenRunestones recycles them below centerYPos - 6.5.
    /// </summary>
    private const float centerYPos = -10000f;

    private const float runestoneZLayer = -1f;

    /// <summary>
    /// World units per second, passed to iTween as the falling speed. The generator also divides
    /// its wait by it, so the gap between groups stays a fixed distance.
    /// </summary>
    private const float speedOfFalling = 6f;
    private const float timeOfFalling = 2f;

    private const float smallRunestoneSize = 0.4f;

    /// <summary>
    /// distanceInBetweenRunestones is twice this radius. It serves as the spacing between stones
    /// and as the hit radius for touches.
    /// </summary>
    private const float runestoneRadius = 0.228f;
    private const float distanceInBetweenRunestones = 0.456f;

    /// <summary>
    /// The three column x positions. The generator picks one of them at random for each group.
    /// </summary>
    private const float columnOneXPos = 0.66f;
    private const float columnTwoXPos = 2.0f;
    private const float columnThreeXPos = 3.33f;

    private const float touchRadius = 0.228f;

    /// <summary>
    /// The ice overlay and the particle effects get their own z values, separate from
    /// runestoneZLayer, so they are not drawn at the same depth as the stones.
    /// </summary>
    private const float frozenRunestoneZLayer = -2f;
    private const float particleEffectZLayer = -4f;

    /// <summary>
    /// Goes up by 1 for each touch on a plain unfrozen stone. A weathered stone resets it, and so
    /// does one second without a hit. It picks the score multiplier in KillRunestone and unlocks
    /// the paired strengthened groups in the generator.
    /// </summary>
    private int combo;

    /// <summary>
    /// Updated only when a touch hits a runestone. Touches that miss do not keep the combo alive.
    /// </summary>
    private float lastTouchTime;
    #endregion
    #region Gameplay Info
    private GameObject touchEffectGO;
    #endregion
    #region Gameplay Methods
    /// <summary>
    /// The order matters. InitializeGame must create the lists, parent objects, prefab and
    /// materials before CreateAllObjectPools uses them. One runestone is then borrowed from the
    /// pool only to hand its nine piece meshes to Runestone.StaticInit, which builds the shared UV
    /// tables, and is returned straight away.
    /// </summary>
    protected override void _PreInitResources()
    {
        MiniGame.ZLayer.InitSlicingMiniGame();

        miniGameUI.SwitchBackground(MiniGameUI.Background.Slice);

        base._PreInitResources();

        // Length of the round in seconds. TimeCount compares the accumulated timePassed against
        // it.
        allowedTime = 20f;

        InitializeGame();

        CreateAllObjectPools();
        Runestone tempRunestone = GetOneFromRunestonePool(RunestoneType.WATER, false, false);
        Runestone.StaticInit(tempRunestone.splittedPieces_Mesh);

        PutBackToRunestonePool(tempRunestone);
    }

    protected override void _Create()
    {
        base._Create();
    }

    protected override void _PreStart()
    {
        base._PreStart();

        ResetAtPreStart();

        // Hooked here and removed only in _DestroyForEachMiniGame. Fallen stones therefore keep
        // being recycled after TimeCount ends play.
        UpdateControl.myEvent += CleanUpFallenRunestones;
    }

    protected override void _Start()
    {
        base._Start();

        // The round timer and the idle check both start counting from this moment.
        timePassed = 0;
        lastTouchTime = Time.timeSinceLevelLoad;
        UpdateControl.myEvent += InputCheck;
        UpdateControl.myEvent += TimeCount;

        UpdateControl.myEvent += CheckIfPlayerIsIdleForMoreThanOneSecond;

        // Runs on the shared CoroutineControl instance. The handle is kept so that TimeCount and
        // _DestroyForEachMiniGame can stop the generator.
        runestonesGenerator =
            CoroutineControl.instance.StartCoroutine(OneColumnRunestonesGenerator());
    }

    /// <summary>
    /// Unhooks all four per-frame handlers. Removing a handler that TimeCount has already removed
    /// does nothing. It then stops the generator and returns every on-screen runestone and effect
    /// to its pool.
    /// </summary>
    protected override void _DestroyForEachMiniGame()
    {
        base._DestroyForEachMiniGame();
        UpdateControl.myEvent -= TimeCount;
        UpdateControl.myEvent -= CleanUpFallenRunestones;
        UpdateControl.myEvent -= InputCheck;
        UpdateControl.myEvent -= CheckIfPlayerIsIdleForMoreThanOneSecond;
        if (runestonesGenerator != null)
        {
            CoroutineControl.instance.StopCoroutine(runestonesGenerator);
            runestonesGenerator = null;
        }

        GarbageCollectionForEachMiniGame();
    }

    /// <summary>
    /// Destroying the three parent objects also destroys their children. This includes the pooled
    /// runestones, ice quads and effects, and the split pieces, which are parented under
    /// runestoneOnScreenParentGO.
    /// </summary>
    protected override void _DestroyAll()
    {
        base._DestroyAll();

        DestroyAllObjects();
    }

    /// <summary>
    /// Set true in ResetAtPreStart. The generator loop is actually ended through StopCoroutine.
    /// </summary>
    private bool isGenerateRunestone = true;

    /// <summary>
    /// Group id for the next spawn. Every stone made in one generator pass shares it, so one touch
    /// clears the whole group. Pooled stones carry -1, which never matches a group.
    /// </summary>
    private int currentIndex = 0;

    /// <summary>
    /// Each pass picks a column, an element and a layout, spawns that group, then waits long enough
    /// to leave a gap before the next one.
    /// </summary>
    private IEnumerator OneColumnRunestonesGenerator()
    {
        while (isGenerateRunestone)
        {
            float additionalWaitingTime = 0f;

            int tempIndex = currentIndex;
            currentIndex++;

            // The integer Random.Range excludes its upper bound, so this yields 0, 1 or 2, one for
            // each column.
            int randInt = Random.Range(0, 3);
            float midPos;
            if (randInt == 0)
            {
                midPos = columnOneXPos;
            } else if (randInt == 1)
            {
                midPos = columnTwoXPos;
            } else
            {
                midPos = columnThreeXPos;
            }

            // Yields 1 to 5, that is WATER to DARK. Only LIGHT (4) widens the horizontal spacing,
            // from 0.228 to 0.2508 per side.
            randInt = Random.Range(1, 6);

            float additionalDistanceMultiplier = 1f;

            if (randInt == 4)
            {
                additionalDistanceMultiplier = 1.1f;
            }

            float randFloat = Random.Range(0f, 1f);
            // With a combo of 5 or more, about 40% of groups become a pair of strengthened stones.
            // Each such stone scores 40 instead of 10 per multiplier step.
            if (combo >= 5 && randFloat >= 0.6f)
            {
                int randInt2 = Random.Range(0, 2);
                if (randInt2 == 0)
                {
                    // Vertical pair, one stone at offset 0 and one at -0.5016 (2 × 0.228 × 1.1).
                    // The wait is shortened by 0.15.
                    DistributeRunestone(midPos, 0f, (RunestoneType)randInt, tempIndex, true, false);
                    DistributeRunestone(midPos, -2 * runestoneRadius * 1.1f, (RunestoneType)randInt, tempIndex, true, false);

                    additionalWaitingTime -= 0.15f;
                }
                else
                {
                    // Side-by-side pair at the column x plus or minus the radius, 0.456 down. The
                    // wait is shortened by 0.5.
                    DistributeRunestone(
                                        midPos - runestoneRadius * additionalDistanceMultiplier,
                                        -distanceInBetweenRunestones,
                                        (RunestoneType)randInt, tempIndex, true, false);
                    DistributeRunestone(
                                        midPos + runestoneRadius * additionalDistanceMultiplier,
                                        -distanceInBetweenRunestones,
                                        (RunestoneType)randInt, tempIndex, true, false);

                    additionalWaitingTime -= 0.5f;
                }
            }
            else
            {
                // Ordinary groups. About 10% are frozen, which also makes them strengthened. About
                // 16% become WEATHERED, but only while fewer than two weathered groups have come
                // in a row. Any other outcome resets that run counter.
                randFloat = Random.Range(0f, 1f);
                bool isFrozenRunestone = false;
                if (randFloat <= 0.1f)
                {
                    isFrozenRunestone = true;
                    accumulatedNoOfGroupsOfWeatheredRunestones = 0;
                }
                else if (randFloat <= 0.26f && accumulatedNoOfGroupsOfWeatheredRunestones < 2)
                {
                    randInt = 8;
                    ++accumulatedNoOfGroupsOfWeatheredRunestones;
                }
                else
                {
                    accumulatedNoOfGroupsOfWeatheredRunestones = 0;
                }

                // The float Random.Range splits [0, 3] into three layouts of roughly equal chance.
                randFloat = Random.Range(0f, 3f);
                if (randFloat < 1)
                {
                    // X shape: a centre stone plus four diagonals at plus or minus 0.3876 (2 ×
                    // 0.228 × 0.85) on both axes.
                    DistributeRunestone(midPos, 0, (RunestoneType)randInt, tempIndex, isFrozenRunestone, isFrozenRunestone); //a
                    DistributeRunestone(midPos - 2 * runestoneRadius * 0.85f, 2 * runestoneRadius * 0.85f, (RunestoneType)randInt, tempIndex, isFrozenRunestone, isFrozenRunestone); // b
                    DistributeRunestone(midPos - 2 * runestoneRadius * 0.85f, -2 * runestoneRadius * 0.85f, (RunestoneType)randInt, tempIndex, isFrozenRunestone, isFrozenRunestone); // c
                    DistributeRunestone(midPos + 2 * runestoneRadius * 0.85f, 2 * runestoneRadius * 0.85f, (RunestoneType)randInt, tempIndex, isFrozenRunestone, isFrozenRunestone); // d
                    DistributeRunestone(midPos + 2 * runestoneRadius * 0.85f, -2 * runestoneRadius * 0.85f, (RunestoneType)randInt, tempIndex, isFrozenRunestone, isFrozenRunestone); //e

                    additionalWaitingTime += 0.25f;
                }
                else if (randFloat < 2)
                {
                    // A 2×2 square with columns at plus or minus the radius (0.228, or 0.2508 for
                    // LIGHT) and rows at 0 and -0.5016.
                    DistributeRunestone(midPos - runestoneRadius * additionalDistanceMultiplier, 0, (RunestoneType)randInt, tempIndex, isFrozenRunestone, isFrozenRunestone);
                    DistributeRunestone(midPos + runestoneRadius * additionalDistanceMultiplier, 0, (RunestoneType)randInt, tempIndex, isFrozenRunestone, isFrozenRunestone);
                    DistributeRunestone(
                                        midPos - runestoneRadius * additionalDistanceMultiplier,
                                        -2 * runestoneRadius * 1.1f,
                                        (RunestoneType)randInt, tempIndex, isFrozenRunestone, isFrozenRunestone);
                    DistributeRunestone(
                                        midPos + runestoneRadius * additionalDistanceMultiplier,
                                        -2 * runestoneRadius * 1.1f,
                                        (RunestoneType)randInt, tempIndex, isFrozenRunestone, isFrozenRunestone);

                    additionalWaitingTime -= 0.1f;
                }
                else
                {
                    // Five stones: two stacked in the column at -0.5016 and 0, two upper diagonals
                    // at plus or minus 0.3876, and one on top at 0.7752 (4 × 0.228 × 0.85).
                    DistributeRunestone(midPos, -2 * runestoneRadius * 1.1f, (RunestoneType)randInt, tempIndex, isFrozenRunestone, isFrozenRunestone);
                    DistributeRunestone(midPos, 0, (RunestoneType)randInt, tempIndex, isFrozenRunestone, isFrozenRunestone);
                    DistributeRunestone(midPos - 2 * runestoneRadius * 0.85f, 2 * runestoneRadius * 0.85f, (RunestoneType)randInt, tempIndex, isFrozenRunestone, isFrozenRunestone);
                    DistributeRunestone(midPos + 2 * runestoneRadius * 0.85f, 2 * runestoneRadius * 0.85f, (RunestoneType)randInt, tempIndex, isFrozenRunestone, isFrozenRunestone);
                    DistributeRunestone(midPos, 4 * runestoneRadius * 0.85f, (RunestoneType)randInt, tempIndex, isFrozenRunestone, isFrozenRunestone);

                    additionalWaitingTime += 0.6f;
                }
            }

            randFloat = Random.Range(0f, 0.1f);
            // Because stones fall at speedOfFalling, the numerator is the vertical gap between
            // groups in world units. Example: an X group with randFloat 0.05 waits (1.2 + 0.05 +
            // 0.25) / 6 = 0.25 s, which is a 1.5-unit gap.
            yield return new WaitForSeconds((1.2f + randFloat + additionalWaitingTime) / speedOfFalling);
        }
        yield break;
    }

    /// <summary>
    /// Counts weathered groups spawned back to back. The generator allows at most two in a row.
    /// </summary>
    private int accumulatedNoOfGroupsOfWeatheredRunestones = 0;

    /// <summary>
    /// Hit counts for each element, indexed 1 to 5; index 0 stays 0. A touch adds at most one here
    /// and then clears the whole group, so these are effectively counts of groups hit. _End reads
    /// them.
    /// </summary>
    private int[] groupsOfRunestonesHit;

    private float timePassed;

    /// <summary>
    /// A frozen stone takes two touches. The first touch clears isLinkingFrozenLayer before its
    /// first yield, and StartCoroutine runs the coroutine up to that yield. It then fades out the
    /// ice while the stone stays touchable. The second touch takes the other branch, which scores
    /// the stone, splits it and pools it.
    /// </summary>
    private IEnumerator KillRunestone(Runestone runestone)
    {
        if (runestone.isLinkingFrozenLayer)
        {
            runestone.isLinkingFrozenLayer = false;
            // Fades the ice alpha through 1, 0.75, 0.5 and 0.25, then 0. The null checks matter
            // because PutBackToRunestonePool, for example from CleanUpFallenRunestones, clears
            // frozenLayerGO while this is running.
            for (int k = 0; k < 4; ++k)
            {
                if (runestone.frozenLayerGO != null)
                {
                    runestone.frozenLayerGO.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 1 - (k / 4f));
                    yield return new WaitForSeconds(0.0001f);
                }
            }
            if (runestone.frozenLayerGO != null)
            {
                runestone.frozenLayerGO.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0f);

                yield return new WaitForSeconds(0.1f);
            }
        }
        else
        {
            // Stops the falling tween so the stone stays where it was hit. Split then places the
            // pieces at that spot.
            if (iTween.Count(runestone.myGO) > 0)
            {
                iTween.Stop(runestone.myGO);
            }

            // Combo 0–10 gives ×1, 11–20 ×2, 21–30 ×4, 31–35 ×6, 36–40 ×8, and 41 or more ×10.
            // Every stone of a group uses the same combo, since the touch raised it once before
            // the group was cleared. Example: combo 15 on a strengthened pair gives 40 × 2 × 2 =
            // 160.
            int multiplier = 0;
            if (combo <= 10)
                multiplier = 1;
            else
            if (combo >= 11 && combo <= 20)
                multiplier = 2;
            else
            if (combo >= 21 && combo <= 30)
                multiplier = 4;
            else
            if (combo >= 31 && combo <= 35)
                multiplier = 6;
            else
            if (combo >= 36 && combo <= 40)
                multiplier = 8;
            else
                multiplier = 10;

            if (runestone.isStrengthened)
            {
                // Weathered stones add nothing. The touch that hit one has already set combo to 0.
                score += 40 * multiplier;
            }
            else
            if (runestone.myRunestoneType != RunestoneType.WEATHERED)
            {
                score += 10 * multiplier;
            }

            // The thresholds are checked from the highest one down, so gear becomes the highest
            // level whose required score has been reached.
            int[] gearRange = MiniGame_FloorAttribute.instance.requiredScoresToActivateSkills;
            if (score >= gearRange[2]) gear = 3;
            else
            if (score >= gearRange[1]) gear = 2;
            else
            if (score >= gearRange[0]) gear = 1;

            miniGameUI.SetScore(score, combo, gear);

            // Set before the first yield, so later touches and CheckAllRunestonesIndex skip this
            // stone.
            runestone.isFadingAway = true;
            // Weathered stones vanish without pieces. The piece UV tables only cover indexes up to
            // 6.
            if (runestone.myRunestoneType != RunestoneType.WEATHERED)
                runestone.Split();

            yield return new WaitForSeconds(0.01f);
            // The stone goes back to the pool here. The split pieces are separate objects under
            // the on-screen parent and finish their explode animation on their own.
            PutBackToRunestonePool(runestone);
            yield return new WaitForSeconds(0.2f);
        }
        yield return null;
    }

    /// <summary>
    /// Runs on every touch, hit or miss. It shows a pooled particle effect at the touch point for
    /// 0.6 s, then returns it.
    /// </summary>
    private IEnumerator ShowOnTouchArea(float posX, float posY)
    {
        ParticleSystem onShowEffect = GetOneFromOnShowEffectPool(posX, posY);
        onShowEffect.Play();
        yield return new WaitForSeconds(0.6f);
        PutBackToOnShowEffectPool(onShowEffect);
        yield return null;
    }

    /// <summary>
    /// When the round ends it stops spawning, stops reading input and idle resets, and starts the
    /// base class end sequence. It then unhooks itself so this runs only once.
    /// </summary>
    private void TimeCount()
    {
        timePassed += Time.deltaTime;
        if (timePassed >= allowedTime)
        {
            CoroutineControl.instance.StopCoroutine(runestonesGenerator);
            UpdateControl.myEvent -= InputCheck;
            UpdateControl.myEvent -= CheckIfPlayerIsIdleForMoreThanOneSecond;
            StartEndMiniGame();
            UpdateControl.myEvent -= TimeCount;
        }
    }

    Coroutine runestonesGenerator;

    private GameObject bombEffect;

    #endregion
    #region For Gameplay Utility

    private void DestroyAllObjects()
    {
        Object.Destroy(runestoneOnScreenParentGO);
        Object.Destroy(runestonePoolParentGO);
        Object.Destroy(onTouchEffectParentGO);
    }

    /// <summary>
    /// The count is read first and element 0 is always taken, because each PutBack call removes
    /// that entry from the on-screen list.
    /// </summary>
    private void GarbageCollectionForEachMiniGame()
    {
        int t = runestoneOnScreenList.Count;
        for (int i = 0; i < t; i ++)
        {
            PutBackToRunestonePool(runestoneOnScreenList[0]);
        }
        t = onTouchEffectOnScreenList.Count;
        for (int i = 0; i < t; i++)
        {
            PutBackToOnShowEffectPool(onTouchEffectOnScreenList[0]);
        }
    }

    /// <summary>
    /// type is fixed to 1, which selects the gem-level branch. Case 0 would instead take the
    /// element hit most often, choosing at random among ties, and recolour up to 20 gems to it.
    /// </summary>
    protected override void _End()
    {
        base._End();
        int type = 1;
        int maxHits = 0;
        int maxAllowedObtainedGems = 20;
        List<int> maxElementTypes = new List<int>();

        switch (type)
        {
            case 0:
                #region for monster's element
                // Find the max hit rate.
                for (int i = 1; i <= numOfRunestoneTypes; ++i)
                {
                    if (groupsOfRunestonesHit[i] > maxHits)
                    {
                        maxHits = groupsOfRunestonesHit[i];
                    }
                }

                // Find the corresponding element type.
                for (int i = 1; i <= numOfRunestoneTypes; ++i)
                {
                    if (groupsOfRunestonesHit[i] == maxHits)
                    {
                        maxElementTypes.Add(i);
                    }

                }
                string strTest = string.Empty;
                for (int i = 1; i <= numOfRunestoneTypes; ++i)
                {
                    strTest += groupsOfRunestonesHit[i] + ",";
                }
                string strTest2 = string.Empty;
                for (int i = 0; i < maxElementTypes.Count; ++i)
                {
                    strTest2 += maxElementTypes[i] + ",";
                }

                if (maxElementTypes.Count > 0)
                {
                    int maxElementType = maxElementTypes[Random.Range(0, maxElementTypes.Count)];
                    int actualHits = groupsOfRunestonesHit[maxElementType];

                    // Hit rate can't exceed maxAllowedObtainedGems
                    if (actualHits > maxAllowedObtainedGems)
                    {
                        actualHits = maxAllowedObtainedGems;
                    }

                    // RandLib.Shuffle picks the gems that receive the reward from the puzzle's gem
                    // list. It is given the capped hit count.
                    PuzzleGem[] gems =
                        RandLib.Shuffle(Puzzle.instance.puzzleGems, 30, actualHits, 4);
                    for (int i = 0; i < gems.Length; ++i)
                    {
                        gems[i].changeElement(maxElementType);
                    }
                }
                #endregion
                break;
            case 1:
                #region for monster's gem lv
                // Adds up the group hits over all five elements. Example: 12 hits request 12 gems,
                // while 45 hits are capped at 30.
                int totalNumberOfRunestones = 0;
                for (int i = 1; i <= numOfRunestoneTypes; ++i)
                {
                    totalNumberOfRunestones += groupsOfRunestonesHit[i];
                }

                maxAllowedObtainedGems = 30;

                if (totalNumberOfRunestones > 0)
                {
                    // Hit rate can't exceed maxAllowedObtainedGems
                    if (totalNumberOfRunestones > maxAllowedObtainedGems)
                    {
                        totalNumberOfRunestones = maxAllowedObtainedGems;
                    }

                    PuzzleGem[] gems =
                        RandLib.Shuffle(Puzzle.instance.puzzleGems, 30, totalNumberOfRunestones, 4);
                    for (int i = 0; i < gems.Length; ++i)
                    {
                        // Raises each chosen gem to level 2, then reapplies its current element
                        // through changeElement.
                        gems[i].gemLv = 2;
                        gems[i].changeElement(gems[i].element);
                    }
                }
                #endregion

                break;
        }
    }
    #endregion
    #region Common Tools
    /// <summary>
    /// One pooled stone: its quad, state flags, group index, and nine split-piece objects with
    /// their meshes. The UV tables for the pieces are static and shared by all stones.
    /// </summary>
    public class Runestone
    {
        public GameObject[] splittedPieces_GO = new GameObject[9];
        public Mesh[] splittedPieces_Mesh = new Mesh[9];

        public Animate_Vibrate animateVibrate;

        public Transform[] splittedPieces_T;

        /// <summary>
        /// Indexed [type][piece]. Each entry is a V2Array with one UV per piece corner. Lv1 is used
        /// for normal stones and Lv2 for strengthened ones. Index 0 is never filled.
        /// </summary>
        public static DataItemArray[] uvByPiecesLv1;
        public static DataItemArray[] uvByPiecesLv2;

        AnimateOnce_ConstVelocitys spitAnimate;

        public Runestone(RunestoneType myType = RunestoneType.WATER)
        {
            myRunestoneType = myType;
            isStrengthened = false;
            isLinkingFrozenLayer = false;
            isFadingAway = false;
        }
        
        public RunestoneType myRunestoneType { get; set; }
        public GameObject myGO { get; set; }
        public bool isFadingAway { get; set; }
        public bool isStrengthened { get; set; }
        public bool isLinkingFrozenLayer { get; set; }
        public GameObject frozenLayerGO { get; set; }
        public int index { get; set; }

        /// <summary>
        /// m must be the nine piece meshes produced by initSplitEffect, each with at least four
        /// UVs. Types 1 to 4 shift the piece UVs right by 0.25 per type; for example FIRE (2) is
        /// shifted by 0.25. Lv2 sits 0.5 lower. Indexes 5 and 6 use x shifts of 0 and 0.25, at 0.25
        /// lower for Lv1 and 0.75 lower for Lv2.
        /// </summary>
        public static void StaticInit(Mesh[] m)
        {
            {
                uvByPiecesLv1 = new DataItemArray[7];
                uvByPiecesLv2 = new DataItemArray[7];
                for (int t = 1; t < 7; ++t)
                {
                    uvByPiecesLv1[t] = new DataItemArray(9);
                    uvByPiecesLv2[t] = new DataItemArray(9);
                    for (int i = 0; i < 9; i++)
                    {
                        uvByPiecesLv1[t][i] = new V2Array(4);
                        uvByPiecesLv2[t][i] = new V2Array(4);
                    }
                }

                for (int t = 1; t < 5; ++t)
                {
                    for (int i = 0; i < 9; i++)
                    {
                        for (int b = 0; b < 4; b++)
                        {
                            V2Array lv1UVItem = (V2Array)uvByPiecesLv1[t][i];
                            V2Array lv2UVItem = (V2Array)uvByPiecesLv2[t][i];
                            lv1UVItem[b] = m[i].uv[b] + new Vector2(0.25f * (t - 1), 0);
                            lv2UVItem[b] = m[i].uv[b] + new Vector2(0.25f * (t - 1), -0.5f);
                        }
                    }
                }
                for (int t = 5; t < 7; ++t) // weathered
                {
                    for (int i = 0; i < 9; i++)
                    {
                        for (int b = 0; b < 4; b++)
                        {
                            V2Array lv1UVItem = (V2Array)uvByPiecesLv1[t][i];
                            V2Array lv2UVItem = (V2Array)uvByPiecesLv2[t][i];
                            lv1UVItem[b] = new Vector2(m[i].uv[b].x, m[i].uv[b].y) + new Vector2(0.25f * (t - 5), -0.25f);
                            lv2UVItem[b] = new Vector2(m[i].uv[b].x, m[i].uv[b].y) + new Vector2(0.25f * (t - 5), -0.75f);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Cuts the stone quad into a 3×3 grid of nine pieces. Each piece is shrunk, given a random
        /// tilt of up to 30° per axis, parented under parentT and hidden. Reading MeshFilter.mesh
        /// gives each piece its own mesh instance, so setting UVs in Split only changes that piece.
        /// </summary>
        public void initSplitEffect(Transform parentT)
        {
            animateVibrate = myGO.AddComponent<Animate_Vibrate>().
            init(GUILibObject.width * 0.03f, 4, 0.2f, -1, AniEndAction.DISABLE_GAMEOBJECT);

            splittedPieces_T = ModifyMesh.Split(myGO.transform, 3, 3, MaterialLib.puzzleAlpha35Mat, MathLib.TransformUV(MaterialLib.lv1GemUV[1]), -1);
            for (int i = 0; i < 9; i++)
            {
                splittedPieces_T[i].localScale = new Vector3(smallRunestoneSize, smallRunestoneSize, smallRunestoneSize);
                splittedPieces_T[i].eulerAngles = new Vector3(30 * Random.value, 30 * Random.value, 30 * Random.value);
                splittedPieces_T[i].parent = parentT;
                splittedPieces_GO[i] = splittedPieces_T[i].gameObject;
                splittedPieces_GO[i].active = false;
                splittedPieces_Mesh[i] = splittedPieces_GO[i].GetComponent<MeshFilter>().mesh;
            }
            spitAnimate = AniLib.
                Animate2DExplodeInit(splittedPieces_T, 2f, 0.33f);
        }

        /// <summary>
        /// Requires StaticInit to have run and a type from 1 to 6. It moves all nine pieces to the
        /// stone, applies the normal or strengthened UVs, shows them, and drives the explode
        /// animation through UpdateControl for 0.33 s before the pieces are disabled.
        /// </summary>
        public void Split()
        {
            int type = (int)myRunestoneType;
            for (int i = 0; i < 9; i++)
            {
                splittedPieces_T[i].position = myGO.transform.position;
                if (!isStrengthened)
                {
                    V2Array tempArray = (V2Array)uvByPiecesLv1[type][i];
                    splittedPieces_Mesh[i].uv = tempArray.x;
                }
                else
                {
                    V2Array tempArray = (V2Array)uvByPiecesLv2[type][i];
                    splittedPieces_Mesh[i].uv = tempArray.x;
                }
                splittedPieces_GO[i].active = true;
            }

            UpdateControl.myEvent += spitAnimate.UpdatePosition;
            spitAnimate.updateFunction = spitAnimate.UpdatePosition;
            spitAnimate.CreateEnd(0.33f, AniEndAction.DISABLE_GAMEOBJECT);
        }
    }
    #endregion
    #region Player Touching Methods
    /// <summary>
    /// True only in the frame when the first touch begins, so holding or dragging a finger does not
    /// hit more stones.
    /// </summary>
    public static bool GetFirstTouchForMultiTouch()
    {
        return Input.touchCount >= 1 && Input.touches[0].phase == TouchPhase.Began;
    }

    private void InputCheck()
    {
         if (GetFirstTouchForMultiTouch())
         {
             CheckRunestonePositionAfterPlayerTouch();
         }
    }
    #endregion

    /// <summary>
    /// Converts InputHandler.mousePosition from pixels to world space. x is measured from the
    /// screen's left edge; y is measured from the top minus the height, which is the bottom edge.
    /// </summary>
    private void CheckRunestonePositionAfterPlayerTouch()
    {
        float posX = InputHandler.mousePosition.x * camControl.pixelToWorldPos + camControl.wholeScreenLeft;
        float posY = InputHandler.mousePosition.y * camControl.pixelToWorldPos + camControl.wholeScreenTop - camControl.wholeScreenHeight;

        bool touchRunestone = false;

        CoroutineControl.instance.StartCoroutine(ShowOnTouchArea(posX, posY));

        // Only the first non-fading stone in list order within 0.456 of the touch is taken, so one
        // touch clears at most one group.
        for (int i = 0; i < runestoneOnScreenList.Count; ++i)
        {
            Runestone tempRunestone = runestoneOnScreenList[i];
            if (!tempRunestone.isFadingAway)
            {
                float distanceX = tempRunestone.myGO.transform.position.x - posX;
                float distanceY = tempRunestone.myGO.transform.position.y - posY;

                float radius = distanceInBetweenRunestones;
                int indexOfCheckingRunestone = tempRunestone.index;
                if (distanceX * distanceX + distanceY * distanceY <= radius * radius)
                {
                    lastTouchTime = Time.timeSinceLevelLoad;
                    // Plain stones raise the combo and play its sound. Weathered stones zero the
                    // combo and spawn the bomb effect at the touch point. A frozen stone changes
                    // neither.
                    if (tempRunestone.myRunestoneType != RunestoneType.WEATHERED && !tempRunestone.isLinkingFrozenLayer)
                    {
                        combo += 1;
                        PlayComboSfx(combo);
                    } else if (tempRunestone.myRunestoneType == RunestoneType.WEATHERED)
                    {
                        // Play a bomb effect
                        combo = 0;
                        if (bombEffect != null)
                        {
                            Object.Instantiate(
                                    bombEffect,
                                    new Vector3(posX , posY, tempRunestone.myGO.transform.position.z + runestoneZLayer),
                                    Quaternion.identity);
                        }
                    }

                    // Only unfrozen elemental stones are counted. Clearing the ice alone does not
                    // count as a hit.
                    if (!tempRunestone.isLinkingFrozenLayer && tempRunestone.myRunestoneType != RunestoneType.WEATHERED && tempRunestone.myRunestoneType != RunestoneType.NULL)
                    {
                        ++groupsOfRunestonesHit[(int)tempRunestone.myRunestoneType];
                    }

                    CheckAllRunestonesIndex(indexOfCheckingRunestone);
                    miniGameUI.SetScore(score, combo, gear);
                    touchRunestone = true;
                    break;
                }
            }
            
        }
    }

    /// <summary>
    /// Starts KillRunestone for every member of the group that is not already fading. KillRunestone
    /// only returns a stone to the pool after a yield, so this list is not changed while the loop
    /// walks it.
    /// </summary>
    private void CheckAllRunestonesIndex(int index)
    {
        for (int i = 0; i < runestoneOnScreenList.Count; ++i)
        {
            Runestone tempRunestone = runestoneOnScreenList[i];
            if (tempRunestone.index == index)
            {
                if (!tempRunestone.isFadingAway)
                {
                    CoroutineControl.instance.StartCoroutine(KillRunestone(tempRunestone));
                }
            }
        }
    }

    /// <summary>
    /// Runs every frame. From one second after the last hit onward, it zeroes the combo and
    /// refreshes the UI each frame.
    /// </summary>
    private void CheckIfPlayerIsIdleForMoreThanOneSecond()
    {
        if (Time.timeSinceLevelLoad >= lastTouchTime + 1f)
        {
                combo = 0;
                miniGameUI.SetScore(score, combo, gear);
        }
    }

    #region Object Pool System
    /// <summary>
    /// Builds the stone quad and its nine split pieces. With isAttachedToPool false, the caller
    /// must place the new stone in a list itself, as GetOneFromRunestonePool does.
    /// </summary>
    private Runestone CreateOneRunestone(bool isAttachedToPool = false)
    {
        Runestone tempRunestone = new Runestone(RunestoneType.WATER);

        tempRunestone.myGO = CreateGameObject();

        tempRunestone.initSplitEffect(runestoneOnScreenParentGO.transform);

        if (isAttachedToPool)
        {
            tempRunestone.myGO.transform.parent = runestonePoolParentGO.transform;
            runestonePoolList.Add(tempRunestone);
        }

        return tempRunestone;
    }

    /// <summary>
    /// Makes a quad, either a runestone or an ice overlay. It is scaled to smallRunestoneSize,
    /// hidden and parked far from the play area until it is used.
    /// </summary>
    private GameObject CreateGameObject(bool isToCreateFrozenLayer = false, bool isAttachedToFrozenLayerPool = false)
    {
        GameObject tempGO;
        if (isToCreateFrozenLayer)
        {
            tempGO = CreateRect.Create(columnOneXPos, frozenLayerMat, new Float4(1f, 1f, 1f, 1f));
        }
        else
        {
            tempGO = CreateRect.Create(columnOneXPos, runestoneMaterial, MaterialLib.lv1GemUV[0]);
        }
            tempGO.transform.localScale = new Vector3(smallRunestoneSize, smallRunestoneSize, smallRunestoneSize);
            tempGO.SetActive(false);
            tempGO.transform.position = new Vector3(9999, 9999, 9999);
        if (isAttachedToFrozenLayerPool)
        {
            frozenLayerGOPoolList.Add(tempGO);
            tempGO.transform.parent = runestonePoolParentGO.transform;
        }
        return tempGO;
    }

    /// <summary>
    /// Prebuilds 100 runestones, 10 touch effects and 30 ice overlays. It needs the lists, parent
    /// objects, prefab and materials set up by InitializeGame.
    /// </summary>
    private void CreateAllObjectPools()
    {
        for (int i = 0; i < numOfInitialRunestones; ++i)
        {
            CreateOneRunestone(isAttachedToPool: true);
        }

        const int numOfInitialTouchEffect = 10;
        for (int i = 0; i < numOfInitialTouchEffect; ++i)
        {
            ParticleSystem tempOnShowEffect = (Object.Instantiate(touchEffectGO,
                new Vector3(99999 , 99999, 99999), Quaternion.identity) as GameObject).GetComponent<ParticleSystem>();
            tempOnShowEffect.Stop();
            onTouchEffectList.Add(tempOnShowEffect);

            tempOnShowEffect.transform.parent = onTouchEffectParentGO.transform;
            tempOnShowEffect.gameObject.SetActive(false);
        }
        const int numOfInitialFrozenLayer = 30;
        for (int i = 0; i < numOfInitialFrozenLayer; ++i)
        {
            CreateGameObject(isToCreateFrozenLayer: true, isAttachedToFrozenLayerPool: true);
        }
    }

    /// <summary>
    /// Takes the first idle effect and puts it at the touch point with z set to
    /// particleEffectZLayer. When the idle list is empty, a new instance is created under the
    /// effects parent and tracked as on screen.
    /// </summary>
    private ParticleSystem GetOneFromOnShowEffectPool(float posX, float posY)
    {
        if (onTouchEffectList.Count != 0)
        {
            ParticleSystem tempEffect = onTouchEffectList[0];
            tempEffect.transform.position = new Vector3(posX, posY, particleEffectZLayer);
            onTouchEffectList.RemoveAt(0);
            tempEffect.gameObject.SetActive(true);
            onTouchEffectOnScreenList.Add(tempEffect);
            return tempEffect;
        } else
        {
            ParticleSystem tempEffect = (Object.Instantiate(touchEffectGO,
                new Vector3(99999, 99999, 99999), Quaternion.identity) as GameObject).GetComponent<ParticleSystem>();
            tempEffect.Stop();
            tempEffect.transform.parent = onTouchEffectParentGO.transform;
            tempEffect.gameObject.SetActive(true);
            onTouchEffectOnScreenList.Add(tempEffect);
            return tempEffect;
        }
    }

    /// <summary>
    /// An ice overlay is attached only when both isStrengthened and isFrozen are set; the generator
    /// passes them together. The stone's quad is rebuilt with half size 0.65 and the lv1 or lv2 gem
    /// UV for its type.
    /// </summary>
    private Runestone GetOneFromRunestonePool(RunestoneType runestoneType = RunestoneType.WATER, bool isStrengthened = false, bool isFrozen = false)
    {
        Runestone tempRunestone;
        if (runestonePoolList.Count > 0)
        {
            tempRunestone = runestonePoolList[0];
            runestonePoolList.RemoveAt(0);
        }
        else
        {
            tempRunestone = CreateOneRunestone();
        }
        runestoneOnScreenList.Add(tempRunestone);

        tempRunestone.myGO.transform.parent = runestoneOnScreenParentGO.transform;
        tempRunestone.myGO.SetActive(true);
        tempRunestone.myRunestoneType = runestoneType;

        if (isStrengthened)
        {
            ChangeUV(tempRunestone.myGO, 0.65f, runestoneMaterial,
                MaterialLib.lv2GemUV[(int)runestoneType]);
            tempRunestone.isStrengthened = true;

            if (isFrozen)
            {
                tempRunestone.isLinkingFrozenLayer = true;
                if (frozenLayerGOPoolList.Count > 0)
                {
                    tempRunestone.frozenLayerGO = frozenLayerGOPoolList[0];
                    frozenLayerGOPoolList.RemoveAt(0);
                }
                else
                {
                    tempRunestone.frozenLayerGO = CreateGameObject(isToCreateFrozenLayer: true, isAttachedToFrozenLayerPool: false);
                }

                tempRunestone.frozenLayerGO.SetActive(true);
                tempRunestone.frozenLayerGO.transform.parent = runestoneOnScreenParentGO.transform;
            }
        }
        else
        {
            ChangeUV(tempRunestone.myGO, 0.65f, runestoneMaterial,
                 MaterialLib.lv1GemUV[(int)runestoneType]);
        }
        tempRunestone.myGO.transform.parent = runestoneOnScreenParentGO.transform;
        return tempRunestone;
    }

    private void PutBackToOnShowEffectPool(ParticleSystem particle)
    {
        onTouchEffectOnScreenList.Remove(particle);
        particle.Stop();
        particle.transform.position = new Vector3(99999, 99999, 99999);
        particle.gameObject.SetActive(false);
        onTouchEffectList.Add(particle);
    }

    /// <summary>
    /// Returns the stone and any ice overlay to their pools and clears all flags. The index becomes
    /// -1 so no group matches it, and the type becomes NULL. List.Remove does nothing if the stone
    /// is not on screen.
    /// </summary>
    public void PutBackToRunestonePool(Runestone runestone)
    {
        ResetGO(runestone.myGO);
        if (runestone.frozenLayerGO != null)
        {
            ResetGO(runestone.frozenLayerGO, isFrozenLayer: true);
            frozenLayerGOPoolList.Add(runestone.frozenLayerGO);
            runestone.frozenLayerGO = null;
        }
        runestone.isFadingAway = false;
        runestone.isLinkingFrozenLayer = false;
        runestone.index = -1;
        runestone.isStrengthened = false;
        runestone.myRunestoneType = RunestoneType.NULL;
        runestoneOnScreenList.Remove(runestone);
        runestonePoolList.Add(runestone);
    }
    #endregion

    /// <summary>
    /// Parks the object, stops its tweens, hides it and reparents it under the pool. An ice overlay
    /// gets full alpha back and the shared frozenLayerMat in place of the instance the fade
    /// created. A runestone gets the default gem UV.
    /// </summary>
    public void ResetGO(GameObject GO, bool isFrozenLayer = false)
    {
        GO.transform.position = new Vector3(99999, 99999, 99999);
        if (iTween.Count(GO) > 0)
        {
            iTween.Stop(GO);
        }

        if (isFrozenLayer)
        {
            GO.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 1f);
            GO.GetComponent<MeshRenderer>().material = frozenLayerMat;
        }

        if (!isFrozenLayer)
        {
            ChangeUV(GO, columnOneXPos, runestoneMaterial, MaterialLib.lv1GemUV[0]);
        }

        GO.SetActive(false);
        GO.transform.parent = runestonePoolParentGO.transform;
    }

    private Material frozenLayerMat;
    private Material runestoneMaterial;

    /// <summary>
    /// A stone spawned at offset 0 starts at y -9998 and is recycled below -10006.5. That is 8.5
    /// units, about 1.4 s at speed 6, well before its 50-unit tween ends.
    /// </summary>
    public void CleanUpFallenRunestones() //Cleans UP stones every frame
    {
        for (int i = 0 ; i < runestoneOnScreenList.Count; i ++)
        {
            if (runestoneOnScreenList[i].myGO.transform.position.y < (centerYPos - 6.5f))
            {
                PutBackToRunestonePool(runestoneOnScreenList[i]);
            }
        }
    }

    /// <summary>
    /// Rebuilds the quad as a square centred on the origin, 2 × halfSize wide, with corners
    /// bottom-left, top-left, top-right, bottom-right and triangles (0,1,2) and (0,2,3). uvRect
    /// must therefore hold four UVs in that corner order.
    /// </summary>
    public void ChangeUV(GameObject GO, float halfSize = 1, Material material = null, Vector2[] uvRect = null)
    {
        // Initial Vertices
        Vector3[] newVertices = new Vector3[4];
        newVertices[0] = new Vector3(-halfSize, -halfSize, 0);
        newVertices[1] = new Vector3(-halfSize, halfSize, 0);
        newVertices[2] = new Vector3(halfSize, halfSize, 0);
        newVertices[3] = new Vector3(halfSize, -halfSize, 0);

        Mesh mesh = GO.GetComponent<MeshFilter>().mesh;
        mesh.vertices = newVertices;
        mesh.uv = uvRect;
        mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
        GO.GetComponent<MeshRenderer>().material = material;
    }

    /// <summary>
    /// Clears the score, combo, gear, group id, weathered run and every hit counter, including
    /// index 0, before each round.
    /// </summary>
    private void ResetAtPreStart()
    {
        score = 0;
        combo = 0;
        gear = 0;
        currentIndex = 0;
        accumulatedNoOfGroupsOfWeatheredRunestones = 0;

        isGenerateRunestone = true;

        lastTouchTime = Time.timeSinceLevelLoad;

        for (int i = 0; i <= numOfRunestoneTypes; ++i)
        {
            groupsOfRunestonesHit[i] = 0;
        }
    }

    /// <summary>
    /// Everything set up here must exist before CreateAllObjectPools runs. The ice texture is set
    /// on the loaded material asset itself, which the ice quads then share.
    /// </summary>
    private void InitializeGame()
    {
        onTouchEffectList = new List<ParticleSystem>();
        onTouchEffectOnScreenList = new List<ParticleSystem>();

        runestonePoolList = new List<Runestone>();
        frozenLayerGOPoolList = new List<GameObject>();
        runestoneOnScreenList = new List<Runestone>();

        runestonePoolParentGO = new GameObject();
        runestonePoolParentGO.name = "Runestone Pool";
        runestoneOnScreenParentGO = new GameObject();
        runestoneOnScreenParentGO.name = "Runestone On Screen";
        onTouchEffectParentGO = new GameObject();
        onTouchEffectParentGO.name = "On Touch Effects";

        groupsOfRunestonesHit = new int[numOfRunestoneTypes + 1]; // Index starts from 1

        touchEffectGO = (GameObject)Resources.Load("Prefabs/PlayerTouchEffect");

        frozenLayerMat = (Material)Resources.Load("Materials/FreezebombGemMat");        
        frozenLayerMat.mainTexture = ResourcesManager.TextureLoader.LoadMiscTexture("stone_lock_lv3_T128_RGBA16");

        runestoneMaterial = (Material)Resources.Load("Materials/PuzzleMaterial");

        bombEffect = GameplayResourcesLoader.LoadPrefab(GameplayResourcesLoader.PrefabID.Death02_BombGemBossEffect);

    }

    /// <summary>
    /// The stone and its ice overlay start at the same x and y, on different z layers. Each gets
    /// the same linear 50-unit tween at speedOfFalling, so they fall together.
    /// </summary>
    private void DistributeRunestone(float xPosOffset, float yPosOffset, RunestoneType runestoneType, int index, bool isStrengthenedRunestone = false, bool isFrozen = false)
    {

        Runestone tempRunestone = GetOneFromRunestonePool(runestoneType, isStrengthenedRunestone, isFrozen);
        tempRunestone.myGO.transform.position = new Vector3(xPosOffset, centerYPos + 2f + yPosOffset, runestoneZLayer);
        if (isFrozen)
        {
            tempRunestone.frozenLayerGO.transform.position = new Vector3(xPosOffset, centerYPos + 2f + yPosOffset, frozenRunestoneZLayer);
            tempRunestone.frozenLayerGO.transform.parent = runestoneOnScreenParentGO.transform;
            iTween.MoveBy(tempRunestone.frozenLayerGO, iTween.Hash(
                "y", -50f, "speed", speedOfFalling, "easetype", iTween.EaseType.linear
                ));
        }

        tempRunestone.index = index;
        iTween.MoveBy(tempRunestone.myGO, iTween.Hash(
                "y", -50f, "speed", speedOfFalling, "easetype", iTween.EaseType.linear
            ));
    }

    /// <summary>
    /// Maps a combo of 1 to 10 onto sound indexes 0 to 9. Example: combo 3 plays index 2. A combo
    /// of 0 or above 10 plays index 9. The parameter hides the field, so the combo field itself is
    /// not changed.
    /// </summary>
    private void PlayComboSfx(int combo)
    {
        combo--;
        if (combo < 0 || combo > 9)
        {
            combo = 9;
        }
        AudioController.sfx.Play(Sound1.instance.combo[combo]);
    }
}
