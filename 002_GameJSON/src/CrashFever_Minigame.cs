/*
 * Runs a timed gem-clearing minigame. While a finger is down, all gem physics is frozen, and the
 * gem under the finger starts a chain. CrashFever_Runestone fills the shared destroyRunestone list
 * with that chain through the static instance. On release, the DestroyRunestone coroutine scores
 * the chain and shatters it gem by gem. When the chain is long enough, it turns the last gem into
 * a big one, then unfreezes physics. Per-frame handlers registered in _Start refill the board to a
 * fixed count, track combo idle time and end the round. At the end, elements that produced a big
 * gem strengthen the matching puzzle gems.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class CrashFever_Minigame : CommonSpecialMiniGame
{
    /// <summary>
    /// Set in _PreInitResources and cleared in _DestroyAll; gems reach the pools, the chain list
    /// and the ray tuning through the instance property.
    /// </summary>
    private static CrashFever_Minigame _instance;

    //===============Time===============
    const float gameTime = 20.0f;
    /// <summary>
    /// Accumulated by TimeCount and compared with allowedTime, which is set from gameTime.
    /// </summary>
    float timePassed = 0;

    //===============Score===============
    const int score_eachDestroyedSmallRunestone = 14;
    const int score_eachDestroyedBigRunestone = 50;
    public static Color[] canDestroyDisplayNumberColor = { new Color(1.0f, 1.0f, 1.0f), new Color(0.0f, 192 / 255.0f, 1.0f), new Color(1.0f, 71 / 255.0f, 71 / 255.0f), new Color(140 / 255.0f, 1.0f, 75 / 255.0f), new Color(1.0f, 1.0f, 0.0f), new Color(196 / 255.0f, 103 / 255.0f, 1.0f) };
    
    //===============Runestone===============
    public static Vector3 smallRunestoneScale = new Vector3(0.5f, 0.5f, 0.5f);
    public static Vector3 largeRunestoneScale = new Vector3(0.8f, 0.8f, 0.8f);
    
    public static GameObject runestoneLinePathT;
    /// <summary>
    /// Indexed by (int)element in CreateLinks; entry 0 is fully transparent, the rest use 0.75
    /// alpha.
    /// </summary>
    public static Color[] pathColor =   { new Color(255 / 255.0f, 255 / 255.0f, 255 / 255.0f, 0 / 255.0f),
                                          new Color(0   / 255.0f, 192 / 255.0f, 1.0f,         0.75f) ,
                                          new Color(1.0f, 71  / 255.0f, 71  / 255.0f, 0.75f),
                                          new Color(140 / 255.0f, 255 / 255.0f,  75 / 255.0f, 0.75f),
                                          new Color(1.0f, 1.0f, 0.0f, 0.75f),
                                          new Color(196 / 255.0f, 103 / 255.0f, 1.0f,  0.75f) };
    

    const int minimumLinksRequiredToDestory = 1;
    /// <summary>
    /// A chain of 6 small gems shatters the first five and turns the sixth into a big gem.
    /// </summary>
    const int minimumRunestoneToCreateBigRunestone = 6;
    /// <summary>
    /// DropRunestone tops the board back up to this count every frame.
    /// </summary>
    const int maxNumofRunestoneInBoard = 80;
    /// <summary>
    /// With 12 rays, the spacing is 360 / 12 = 30 degrees, so rays go out at 0, 30, ... 330.
    /// </summary>
    public int numofRaysForRaycast = 12;
    /// <summary>
    /// Ray length is this factor times the gem collider's bounds width.
    /// </summary>
    public float raycastDistanceMultiplierForSmallRunestone = 1.3f;
    public float raycastDistanceMultiplierForBigRunestone = 1.1f;
    /// <summary>
    /// Count of clears in a row; it scales the score and drops back to 0 after 3 seconds without a
    /// clear.
    /// </summary>
    int combo = 0;
    

    /// <summary>
    /// The gem the current chain was built from; if a different gem comes under the finger, the
    /// chain is rebuilt from it.
    /// </summary>
    Collider2D currentPressedRunestoneCollider = null;
    Color noDestroyDisplayNumberColor = new Color(170 / 255.0f, 0, 0);

    /// <summary>
    /// Every live gem, by element; a gem must leave its list before being destroyed, because
    /// ChangeAllPhysics and DestroyAllRunestones touch each listed gameObject.
    /// </summary>
    public Dictionary<Element.ID, List<CrashFever_Runestone>> runestonePoolList;
    /// <summary>
    /// The current chain in discovery order, with the tapped gem at index 0; gems append to it in
    /// SetNextRaycastedRunestoneEffect.
    /// </summary>
    public List<CrashFever_Runestone> destroyRunestone;
    public Material runestoneMaterial;
    public PhysicsMaterial2D runestonePhyMat;
    //Destroy
    bool isDestroying;

    float lastDestroyTime;
    /// <summary>
    /// Indexed by (int)element; set when a big gem is made and read in _End against each puzzle
    /// gem's element.
    /// </summary>
    bool[] changePuzzleToStrengthened = new bool[7];
    //==============================PreInit===================================
    CrashFever_Minigame_PrefabManager cf_prefab;

    public static bool GetFirstTouchForMultiTouch()
    {
        // Only touch 0 is read; a finger held still reports Stationary, so neither branch in
        // InputCheck runs that frame.
        return Input.touchCount >= 1 && (Input.touches[0].phase == TouchPhase.Began || Input.touches[0].phase == TouchPhase.Moved);
    }
    public static bool CheckReleaseTouch()
    {
        return Input.touchCount >= 1 && Input.touches[0].phase == TouchPhase.Ended;
    }

    void InputCheck()
    {
        if (GetFirstTouchForMultiTouch())
        {
            if (isDestroying)
                return;
            // Re-freezing every gem each frame while touching keeps chain members where the rays
            // found them until DestroyRunestone unfreezes them.
            ChangeAllPhysics(false);
            CheckTappedRunestone();
        }
        else if (CheckReleaseTouch())
        {
            // A release during the shatter coroutine is ignored so the same chain is not shattered twice.
            if (isDestroying)
                return;
            currentPressedRunestoneCollider = null;
            // Runs on every other release, even with an empty chain, because DestroyRunestone is
            // also what unfreezes the physics.
            CoroutineControl.instance.StartCoroutine(DestroyRunestone());
        }
    }

    void CheckTappedRunestone()
    {
        // Converts the pointer's pixel position to world space; top minus height gives the
        // screen's bottom edge, so pixel y counts up from the bottom.
        float wposX = (float)InputHandler.mousePosition.x * camControl.pixelToWorldPos + camControl.wholeScreenLeft;
        float wposY = (float)InputHandler.mousePosition.y * camControl.pixelToWorldPos + camControl.wholeScreenTop - camControl.wholeScreenHeight;

        int IgnoreRayLayer = ~(1 << 8);
        // No layer mask is passed, so gems already on layer 8 (chain members) can still be picked
        // up here.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(wposX, wposY), new Vector3(0, 0, 1), 10.0f);

        if (hit.collider != null && hit.collider.gameObject.GetComponent<CrashFever_Runestone>() != null)
        {
            // Rebuilds when the gem under the finger is not in the chain or is not the gem the
            // chain started from; staying on the same tapped gem keeps the chain.
            if(hit.collider.gameObject.GetComponent<CrashFever_Runestone>().isRaycasted == false ||
                currentPressedRunestoneCollider != hit.collider)
            {
                currentPressedRunestoneCollider = hit.collider;
                ResetRaycast();
                StartRaycast(hit.collider);
            }
        }
        else
        {
            // Moving onto empty space clears the chain, so releasing there shatters nothing.
            ResetRaycast();
        }
    }
    
    void CheckIfIdleTimeForResetCombo()
    {
        // For example, a clear at 5.0 s keeps the combo until 8.0 s.
        if (Time.timeSinceLevelLoad >= lastDestroyTime + 3.0f)
        {
            combo = 0;
            miniGameUI.SetScore(score, combo, gear);
        }
    }


    protected override void _PreInitResources()
    {
        _instance = this;

        MiniGame.ZLayer.InitSlicingMiniGame();
        MiniGame.ZLayer.backgroundUIEffect = 15.0f;

        miniGameUI.SwitchBackground(MiniGameUI.Background.Slice);
        base._PreInitResources();
        //time Init
        allowedTime = gameTime;
        InitialiseMinigame();
    }

    void InitialiseMinigame()
    {
        runestonePhyMat = (PhysicsMaterial2D)Resources.Load("Materials/RunestonePhyMat");
        runestoneMaterial = MaterialLib.puzzleMat;
        destroyRunestone = new List<CrashFever_Runestone>();
        runestonePoolList = new Dictionary<Element.ID, List<CrashFever_Runestone>>()
        {
            {Element.ID.WATER, new List<CrashFever_Runestone>()},
            {Element.ID.FIRE, new List<CrashFever_Runestone>()},
            {Element.ID.GRASS, new List<CrashFever_Runestone>()},
            {Element.ID.LIGHT, new List<CrashFever_Runestone>()},
            {Element.ID.DARK, new List<CrashFever_Runestone>()}
        };

        isDestroying = false;

        runestoneLinePathT = (GameObject)Resources.Load("Prefab/CF_PathLine");

        // Made once per minigame; its runestonePoolT parents gems and split pieces, and it is
        // destroyed in _DestroyAll.
        cf_prefab = ((GameObject)Instantiate(Resources.Load("Prefab/CF_Prefab"))).GetComponent<CrashFever_Minigame_PrefabManager>();
    }

    IEnumerator GenerateStartBoard()
    {
        // Fills the board before _Start adds DropRunestone as a per-frame handler.
        DropRunestone();
        yield break;
    }

    protected override void _PreStart()
    {
        base._PreStart();
        CoroutineControl.instance.StartCoroutine(GenerateStartBoard());

    }

    protected override void _Start()
    {
        score = 0;
        combo = 0;
        gear = 0;

        timePassed = 0;

        // Clears last round's strengthening flags.
        for (int i = 0; i < changePuzzleToStrengthened.Length; i++)
        {
            changePuzzleToStrengthened[i] = false;
        }

        base._Start();
        // Starting the idle clock here makes the first combo reset count from round start.
        lastDestroyTime = Time.timeSinceLevelLoad;

        // These four handlers run every frame through UpdateControl and must each be removed, as
        // TimeCount and _DestroyForEachMiniGame do.
        UpdateControl.myEvent += InputCheck;
        UpdateControl.myEvent += DropRunestone;
        UpdateControl.myEvent += CheckIfIdleTimeForResetCombo;
        UpdateControl.myEvent += TimeCount;
        
    }

    void TimeCount()
    {
        timePassed += Time.deltaTime;
        // The round cannot end mid-shatter, so a chain released near the limit finishes scoring
        // and the round may run past gameTime.
        if (timePassed >= allowedTime && isDestroying == false)
        {
            UpdateControl.myEvent -= InputCheck;
            UpdateControl.myEvent -= CheckIfIdleTimeForResetCombo;
            UpdateControl.myEvent -= DropRunestone;
            UpdateControl.myEvent -= TimeCount;
            StartEndMiniGame();
        }
    }


    protected override void _End()
    {
        base._End();
        // Each puzzle gem whose element produced a big gem this round becomes level 2.
        for (int i = 0; i < Puzzle.instance.puzzleGems.Length; i++)
        {
            if(changePuzzleToStrengthened[Puzzle.instance.puzzleGems[i].element])
            {
                Puzzle.instance.puzzleGems[i].gemLv = 2;
                Puzzle.instance.puzzleGems[i].changeElement(Puzzle.instance.puzzleGems[i].element);
            }
        }
        // runestoneMaterial is the shared MaterialLib.puzzleMat, so its colour is put back to
        // opaque white.
        runestoneMaterial.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    protected override void _DestroyForEachMiniGame()
    {
        DestroyAllRunestones();

        UpdateControl.myEvent -= InputCheck;
        UpdateControl.myEvent -= CheckIfIdleTimeForResetCombo;
        UpdateControl.myEvent -= DropRunestone;
        UpdateControl.myEvent -= TimeCount;
        base._DestroyForEachMiniGame();
    }
    protected override void _DestroyAll()
    {
        DestroyAllRunestones();

        Destroy(cf_prefab.gameObject);
        _instance = null;
        base._DestroyAll();
    }

    void DestroyAllRunestones()
    {
        destroyRunestone.Clear();
        // Steps the enum from WATER to DARK; each value in that range must be a pool key, or the
        // dictionary indexer throws.
        for (Element.ID i = Element.ID.WATER; i <= Element.ID.DARK; i++)
        {
            foreach (var runestone in runestonePoolList[i])
            {
                Destroy(runestone.gameObject);
            }
            runestonePoolList[i].Clear();
        }
    }

    int CountTotalRunestone()
    {
        int count = 0;
        for (Element.ID i = Element.ID.WATER; i <= Element.ID.DARK; i++)
        {
            count += runestonePoolList[i].Count;
        }
        return count;
    }
    void DropRunestone()
    {
        // Can create many gems in one frame: a 10-gem clear leaves 70, and 10 new gems drop next
        // frame.
        while (CountTotalRunestone() < maxNumofRunestoneInBoard)
        {
            DropOneRunestone();
        }
    }

    void DropOneRunestone()
    {
        // Integer Random.Range excludes the upper bound, so the index is 1 to 5.
        Element.ID element = (Element.ID)UnityEngine.Random.Range(1, 6);
        float dropXPos = UnityEngine.Random.Range(0.5f, 3.5f);
        float dropYPos = UnityEngine.Random.Range(2.0f, 3.0f);

        // Reset before Create reads the shared material for the new gem.
        runestoneMaterial.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        CrashFever_Runestone runestone = CrashFever_Runestone.Create(element, runestoneMaterial, runestonePhyMat, cf_prefab.runestonePoolT);
        runestonePoolList[element].Add(runestone);
        runestone.gameObject.transform.localPosition = new Vector3(dropXPos, dropYPos, 0);
        runestone.gameObject.transform.localScale = smallRunestoneScale;
    }

    void StartRaycast(Collider2D hitRunestone)
    {
        if (hitRunestone.gameObject.GetComponent<CrashFever_Runestone>() != null)
        {
            CrashFever_Runestone hitRunestoneScript = hitRunestone.gameObject.GetComponent<CrashFever_Runestone>();
            // The tapped gem enters the chain first, at index 0; a big tapped gem gets no order
            // number or link.
            hitRunestoneScript.SetNextRaycastedRunestoneEffect(hitRunestoneScript, !hitRunestoneScript.isBig);
            // Passing true lets a big tapped gem use the big-gem search; the chain then grows
            // through the gems' own raycasts.
            hitRunestone.gameObject.GetComponent<CrashFever_Runestone>().RaycastFromThis(true);
            
            ShowLastRunestoneNumberWhenHover();
        }
    }

    void ShowLastRunestoneNumberWhenHover()
    {
        if (destroyRunestone.Count > 0)
        {
            // Commits the order number of the most recently added gem so its text is shown.
            CrashFever_Runestone lastCheckedRunestone = destroyRunestone[destroyRunestone.Count - 1];

            if (destroyRunestone.Count == 0)
                return;
            else if (2 <= destroyRunestone.Count && destroyRunestone.Count <= 0)
            {
                lastCheckedRunestone.destroyNumberOrder.color = noDestroyDisplayNumberColor;
                lastCheckedRunestone.destroyNumberOrder.Commit();
            }
            else if (destroyRunestone.Count == 1 || destroyRunestone.Count >= 1)
            {
                lastCheckedRunestone.destroyNumberOrder.Commit();
            }
        }
    }

    void ResetRaycast()
    {
        if (destroyRunestone.Count == 0)
            return;

        // Walks backwards so RemoveAt keeps the lower indices valid; an entry whose object was
        // destroyed compares equal to null under Unity's equality and is only removed.
        for (int i = destroyRunestone.Count - 1; i >= 0; i--)
        {
            if (destroyRunestone[i] != null)
            {
                destroyRunestone[i].ResetRaycastOnThisRunestone();
            }
            destroyRunestone.RemoveAt(i);
        }
    }

    IEnumerator DestroyRunestone()
    {
        // An empty chain only needs physics released.
        if (destroyRunestone.Count == 0)
        {
            ChangeAllPhysics(true);
            yield break;
        }
       
        if (destroyRunestone.Count == 1 || destroyRunestone.Count >= 1)
        {
            // Scores the whole chain up front, including a gem that will become big.
            CalculateScore();
            
            // Read before the loop, because index 0 is destroyed on the first pass.
            bool isfirstRunestoneBig = destroyRunestone[0].isBig;

            lastDestroyTime = Time.timeSinceLevelLoad;

            // Set before the first yield, so input and the timeout wait for the whole shatter.
            isDestroying = true;
            ShowWholeRunestoneNumber();

            yield return new WaitForSeconds(0.1f);

            for (int i = 0; i < destroyRunestone.Count; i++)
            {
                // Example: a chain of 6 small gems shatters i = 0..4, and i = 5 becomes big,
                // staying in its pool with its physics; a chain started on a big gem is all
                // shattered.
                if (i == destroyRunestone.Count - 1 && destroyRunestone.Count >= minimumRunestoneToCreateBigRunestone && isfirstRunestoneBig == false)
                {
                    destroyRunestone[i].ChangeToBigRunestone();
                    // Read by _End to strengthen puzzle gems of this element.
                    changePuzzleToStrengthened[(int)destroyRunestone[i].element] = true;
                    break;
                }

                // Removed from the pool before Destroy, so later pool walks never reach a
                // destroyed object.
                runestonePoolList[destroyRunestone[i].element].Remove(destroyRunestone[i]);
                destroyRunestone[i].initSplitEffect(cf_prefab.runestonePoolT);
                destroyRunestone[i].Split();
                // Sound on even indices only: i = 0, 2, 4 give clip indices 9, 1, 3.
                if (i % 2 == 0)
                {
                    PlayDestroySFX(i);
                }
                Destroy(destroyRunestone[i].gameObject);

                // A chain from a big gem disappears in a single frame.
                if (isfirstRunestoneBig == false) //No Delay when initial runestone was large runestone 
                    yield return new WaitForSeconds(0.03f);
            }
        }
        else
        {
            foreach (var runestone in destroyRunestone)
            {
                runestone.ResetRaycastOnThisRunestone();
            }
        }
        // Clearing, unfreezing and dropping the flag together re-enable input for the next chain.
        destroyRunestone.Clear();
        ChangeAllPhysics(true);
        isDestroying = false;
        yield break;
    }

    void ShowWholeRunestoneNumber()
    {
        foreach (var runestone in destroyRunestone)
        {
            if (runestone.destroyNumberOrder != null)
                runestone.destroyNumberOrder.Commit();
        }
    }

    /// <summary>
    /// Example: 5 small gems and 1 big gem give 5 × 14 + 50 = 120; at combo 2, this becomes 120 ×
    /// 1.2² = 172.8, stored as 172. The exponent caps at 11 (about × 7.43), and combo rises after
    /// scoring, so the first clear is unscaled.
    /// </summary>
    void CalculateScore()
    {
        float runestoneScore = 0f;
        int numBigRunestone = 0, numSmallRunestone = 0;
        foreach (var runestone in destroyRunestone)
        {
            if (runestone.isBig == true)
            {
                numBigRunestone++;
            }
            else
            {
                numSmallRunestone++;
            }
            runestoneScore += runestone.isBig ? score_eachDestroyedBigRunestone : score_eachDestroyedSmallRunestone;
        }

        if (combo != 0)
        { 
            runestoneScore *= Mathf.Pow(1.2f, Mathf.Min(combo, 11));
        }

        score += (int)runestoneScore;

        int[] requiredScoreToActivateSkills = MiniGame_FloorAttribute.instance.requiredScoresToActivateSkills;

        // Thresholds are checked from index 2 down; gear is only raised here, and since score only
        // grows, it never falls within a round.
        if (score >= requiredScoreToActivateSkills[2])
        {
            gear = 3;
        }
        else if (score >= requiredScoreToActivateSkills[1])
        {
            gear = 2;
        }
        else if (score >= requiredScoreToActivateSkills[0])
        {
            gear = 1;
        }

        combo++;

        miniGameUI.SetScore(score, combo, gear);
    }


    /// <summary>
    /// True clears all constraints; false sets FreezeAll on every pooled gem's Rigidbody2D.
    /// </summary>
    void ChangeAllPhysics(bool onOff)
    {
        for (Element.ID i = Element.ID.WATER; i <= Element.ID.DARK; i++)
        {
            foreach (var runestone in runestonePoolList[i])
            {
                if (onOff)
                    runestone.gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                else
                    runestone.gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
            }
        }
    }

    #region SFX_Control
    void PlayDestroySFX(int index)
    {
        // Shifts the chain index down by one; -1 and anything above 9 use clip 9.
        index -= 1;
        if (index < 0 || index > 9)
            index = 9;

        AudioController.sfx.Play(Sound1.instance.combo[index]);
    }
    #endregion
    #region GetSet
    public static CrashFever_Minigame instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }
            return null;
        }
    }
    #endregion
}
