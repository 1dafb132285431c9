/*
 * Runs an active skill that drops three extra rows of gems (puzzle indices 0 to 17), together with
 * matching board tiles, in ahead of the board for one move, and moves the HP bar and party icons
 * aside while the player drags. Activate sets the shared puzzle counters and flags, then the
 * Activate2 coroutine builds the tiles, rolls the gem elements, animates everything into place and
 * subscribes to SkillInstance events. FingerUpFunc, StartProcessPlayerRoundFunc or
 * EndWholeRoundFunc later call EnableBackground, which fades the tiles and extra gems out and
 * moves the HP bar back. EndWholeRoundFunc and EndWholeRoundFunc2 then release the counters and
 * event subscriptions taken at the start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Extra3LineAS : ActiveSkill {
    /// <summary>
    /// Set only when Activate2 raised Puzzle.instance.isFakeFreeToMoveWithinTime, so
    /// EndWholeRoundFunc lowers that shared counter once, and only for this instance.
    /// </summary>
    private bool isAddedFakeFreeToMoveWithinTime = false;

    private GameObject blockGO;

    /// <summary>
    /// The 18 extra gems (six columns by three rows). DropHPBarDown switches their renderers to
    /// tmpPuzzleGemMat, and FadeOutGem restores the shared material and hides them when the fade
    /// ends.
    /// </summary>
    private PuzzleGem[] tmpPuzzleGem = new PuzzleGem[6 * 3];
    private readonly float _time;

    private PlayerMonsterInstance playerMonsterInstance;
    private Vector3 hpBarOriPos;
    private AnimationClip hpBarAniClip;
    private Animation hpBarAni;

    /// <summary>
    /// Parent of every board tile and decoration made in Activate2, so FadeOut removes them all by
    /// destroying this one object.
    /// </summary>
    private Transform toBeDestroyT;


    /// <summary>
    /// puzzleBoardMat is a new copy of the board's material, so its alpha can fade without touching
    /// the live board; puzzleBoardDecorMat is loaded from Resources.
    /// </summary>
    private Material puzzleBoardMat, puzzleBoardDecorMat;

    private Material tmpPuzzleGemMat;

    private const float fadeInTime = 0.2f;
    private const float fadeOutTime = 0.2f;

    /// <summary>
    /// True from Activate until EndWholeRoundFunc. Activate2 checks it after each wait and stops if
    /// the round has already been cleaned up.
    /// </summary>
    private bool duringSkillRound = false;

    private readonly bool _addAtack;

    /// <summary>
    /// The constructor setting. _isFreeToMoveWithinTime is recomputed on each Activate and is also
    /// true when the puzzle already has free movement.
    /// </summary>
    private readonly bool _oriIsFreeToMoveWithinTime;
    private bool _isFreeToMoveWithinTime;

    private readonly bool _dropLv2Gem;

    /// <summary>
    /// Set by DropHPBarDown. It tells EndWholeRoundFunc that the fade and the HP bar return have
    /// already started, so EnableBackground is not started a second time from there.
    /// </summary>
    private bool fadeOuted = false;

    private GetPlayersObj _getPlayersObj;
    protected PlayerMonsterInstance[] availablePlayerMonsterInstance;
    protected PlayerMonsterInstance[] oriAvailablePlayerMonsterInstance;

    private int[] _onlyContainElements;
    private OBDEZA.MFloatParam _e_attackRate = new OBDEZA.MFloatParam();
    /// <summary>
    /// Added to Puzzle.extra3Line_EndWholeRoundDelay in Activate and taken off again in
    /// EndWholeRoundFunc2, so overlapping activations stack their delays.
    /// </summary>
    private float otherEndWholeRoundDelay = 0.3f;

    /// <summary>
    /// Collider from Puzzle.CreateBlockSmallerWorldAreaCollider. It is destroyed only after the HP
    /// bar has moved back down.
    /// </summary>
    private GameObject UpperPartBlock;

    /// <summary>
    /// Copied from EnableBackground's argument. When true, FuncCalledAfterHPBarMovedDown releases
    /// the blockPerformPlayerAttackCounter hold taken in StartProcessPlayerRoundFunc.
    /// </summary>
    private bool reduceBlockPlayerCounter = false;

    /// <summary>
    /// Six party monster slots plus the damage display, the healing display and the HP text.
    /// ParentObjectsToHPBar stores them in that order, and DeParentObjectsToHPBar reads them back
    /// in the same order.
    /// </summary>
    private Transform[] oriParents = new Transform[6 + 3];
    private Vector3[] originalLocalPositionForIcons = new Vector3[6];



    /// <summary>
    /// Only stores settings; every change to game state waits for Activate. attackRate is kept
    /// through the _attackRate property.
    /// </summary>
    public Extra3LineAS(float time, bool addAttack = true, bool isFreeToMoveWithinTime = false, bool dropLv2Gem = false, GetPlayersObj getPlayersObj = null, float attackRate = 1f, int[] onlyContainElements = null) {
        this._time = time;
        this._addAtack = addAttack;
        this._oriIsFreeToMoveWithinTime = isFreeToMoveWithinTime;
        this._dropLv2Gem = dropLv2Gem;
        this._getPlayersObj = getPlayersObj;
        this._attackRate = attackRate;
        this._onlyContainElements = onlyContainElements;
    }
        
    /// <summary>
    /// Reads and writes through the OBDEZA.MFloatParam field rather than a plain float.
    /// </summary>
    private float _attackRate {
        get { return this._e_attackRate.Value; }
        set { this._e_attackRate.Value = value; }
    }

    /// <summary>
    /// Unity runs Activate2 up to its first yield inside StartCoroutine, which happens before
    /// duringSkillRound becomes true here. The coroutine reads that flag only after its 0.3 second
    /// wait.
    /// </summary>
    public override void Activate(PlayerMonsterInstance playerMonsterInstance) {
        this.fadeOuted = false;
        FloorAttribute.blockForceGameOver = true;

        // Free movement holds if the puzzle already has it or the skill was built with it.
        // Otherwise Activate2 fakes it and polls for the first move.
        if (Puzzle.protectedData.isFreeToMoveWithinTime) {
            this._isFreeToMoveWithinTime = true;
        } else if (this._oriIsFreeToMoveWithinTime) {
            this._isFreeToMoveWithinTime = true;
        } else {
            this._isFreeToMoveWithinTime = false;
        }
        this.playerMonsterInstance = playerMonsterInstance;
        Puzzle.blockExtraRound++;
        Puzzle.extra3Line_EndWholeRoundDelay += this.otherEndWholeRoundDelay;
        Puzzle.isExtra3Line = true;
            
        CoroutineControl.instance.StartCoroutine(this.Activate2());
        this.duringSkillRound = true;
    }

    /// <summary>
    /// Builds 18 board tiles, rerolls the 18 extra gems, drops both in from above and then starts
    /// the player's timer. The events subscribed here are removed in EndWholeRoundFunc.
    /// </summary>
    private IEnumerator Activate2() {
        if (SpecialSkill_FloorAttribute.instance != null) {
            SpecialSkill_FloorAttribute.instance.DisableIcon();
        }
        
        this.UpperPartBlock = Puzzle.CreateBlockSmallerWorldAreaCollider();
        Puzzle.blockGameOverAniCounter++;

        this.toBeDestroyT = new GameObject().transform;

        if (this._addAtack) {
            SkillInstance.eatComboEvent += this.EatComboFunc;
        }
        SkillInstance.fingerUpEvent += this.FingerUpFunc;
        SkillInstance.startProcessPlayerRoundEvent += this.StartProcessPlayerRoundFunc;
        SkillInstance.performPlayerAttack1Event += this.HideGem;
        SkillInstance.endWholeRoundEvent += this.EndWholeRoundFunc;

        // Without real free movement, the shared fake counter is raised, and CheckIfPlayerHasMoved
        // runs each update until the first move.
        if (!this._isFreeToMoveWithinTime) {
            Puzzle.instance.isFakeFreeToMoveWithinTime++;
            this.isAddedFakeFreeToMoveWithinTime = true;
            UpdateControl.myEvent += this.CheckIfPlayerHasMoved;
        }
        if (this._getPlayersObj != null) {
            this._getPlayersObj.SetPlayerMonsterInstance(playerMonsterInstance);
            this.availablePlayerMonsterInstance = this._getPlayersObj.Value;
            this.oriAvailablePlayerMonsterInstance = this.availablePlayerMonsterInstance;
        }

        // The attack hook is added only when the rate changes something; a rate of 1 leaves aim
        // power as it is.
        if (this._attackRate != 1f) {
            SkillInstance.performPlayerAttackEvent += this.PerformPlayerAttackFunc;
        }

        if (Game.runtimeData.isCoopMode) {
            CoopModeController.instance.StartMoveGemAndComboCount();
        }

        if (Labyrinth.instance.hadMainEnemy) {
            EnemyPartUIController.instance.Leave();
        }

        // The HP bar gets a temporary Animation component holding the jump clip, and
        // EndWholeRoundFunc destroys that component. Its start position is kept so DropHPBarDown
        // can move the bar back.
        this.hpBarAniClip = (AnimationClip)Resources.Load("BossResources/extra3line_hpBar");
        this.hpBarOriPos = Labyrinth.newHPBarT.position;
        this.hpBarAni = Labyrinth.newHPBarT.gameObject.AddComponent<Animation>();
        this.hpBarAni.AddClip(this.hpBarAniClip, "jump");

        GUILibObject.currentGUILayer = 1;
        // tmpBoard holds three rows of six tiles in creation order: indices 0-5 at vertical
        // argument 0.1509434, 6-11 at 2/6 and 12-17 at 3/6. targetPos keeps each spawn position as
        // the spot the tile slides back to.
        Transform[] tmpBoard = new Transform[6 + 6 + 6];
        Vector3[] targetPos = new Vector3[6 + 6 + 6];
        int counter = 0;
        this.puzzleBoardMat = new Material(Puzzle.boardT_Renderer.sharedMaterial);
        this.puzzleBoardMat.shader = ShaderLib.instance.tex_noA_Shader;
        for (int x = 0; x < 6; x++) {
            // Even x uses texture column 1/6 to 2/6 and odd x uses 2/6 to 3/6, so the two pieces
            // alternate along the row.
            if (x % 2 == 0) {
                tmpBoard[counter] = GUILib.addPicRelateToWidth(x / ((float)6), 0.1509434f, 1f/6f, 0.18238993f, this.puzzleBoardMat, new Vector2[] {
                    new Vector2(1f/6f, 0.7625f),
                    new Vector2(1f/6f, 0.94375f),
                    new Vector2(2f/6f, 0.94375f),
                    new Vector2(2f/6f, 0.7625f)
                });
            } else {
                tmpBoard[counter] = GUILib.addPicRelateToWidth(x / ((float)6), 0.1509434f, 1f/6f, 0.18238993f, this.puzzleBoardMat, new Vector2[] {
                    new Vector2(2f/6f, 0.7625f),
                    new Vector2(2f/6f, 0.94375f),
                    new Vector2(3f/6f, 0.94375f),
                    new Vector2(3f/6f, 0.7625f)
                });
            }
            targetPos[counter] = tmpBoard[counter].position;
            tmpBoard[counter++].transform.parent = this.toBeDestroyT;
        }
        for (int x = 0; x < 6; x++) {
            tmpBoard[counter] = GUILib.addPicRelateToWidth(x / ((float)6), 2f/6f, 1f/6f, this.puzzleBoardMat, new Vector2[] {
                new Vector2(x/6f, 0.43125f),
                new Vector2(x/6f, 0.596875f),
                new Vector2((x + 1f) / 6f, 0.596875f),
                new Vector2((x + 1f) / 6f, 0.43125f)
            });
            targetPos[counter] = tmpBoard[counter].position;
            tmpBoard[counter++].transform.parent = this.toBeDestroyT;
        }
        for (int x = 0; x < 6; x++) {
            tmpBoard[counter] = GUILib.addPicRelateToWidth(((float)x) / 6f, 3.0f/6.0f, 1f/6f, this.puzzleBoardMat, new Vector2[] {
                new Vector2(x/6f, 0.596875f),
                new Vector2(x/6f, 0.7625f),
                new Vector2((x + 1f) / 6f, 0.7625f),
                new Vector2((x + 1f) / 6f, 0.596875f)
            });
            targetPos[counter] = tmpBoard[counter].position;
            tmpBoard[counter++].transform.parent = this.toBeDestroyT;
            // The leftmost and rightmost columns get one more tile at 4/6. It is not in tmpBoard,
            // so it stays in place instead of dropping in.
            if (x == 0 || x == 5) {
                GUILib.addPicRelateToWidth(x / 6f, (4f/6f), 1f/6f, this.puzzleBoardMat, new Vector2[] {
                    new Vector2(x/6f, 0.43125f),
                    new Vector2(x/6f, 0.596875f),
                    new Vector2((x + 1f) / 6f, 0.596875f),
                    new Vector2((x + 1f) / 6f, 0.43125f)
                }).parent = this.toBeDestroyT;   
            }
        }

        this.puzzleBoardDecorMat = (Material)Resources.Load("BossResources/puzzleBoardDecorationMat");
        GUILib.addPicRelateToWidth(0f, 0f, 0.1f, 0.2f, puzzleBoardDecorMat, new Float4(0, 0, 0.5f, 1));
        GUILibObject.tmpT.position = new Vector3(0.08471792f, -0.7009063f, GUILibObject.tmpT.position.z - 0.1f);
        GUILibObject.tmpT.parent = this.toBeDestroyT;
        GUILib.addPicRelateToWidth(0f, 0f, 0.1f, 0.2f, puzzleBoardDecorMat, new Float4(0.5f, 0, 0.5f, 1));
        GUILibObject.tmpT.position = new Vector3(3.842921f, -0.7296138f, GUILibObject.tmpT.position.z - 0.1f);
        GUILibObject.tmpT.parent = this.toBeDestroyT;
        // The decoration starts invisible and becomes opaque after the coroutine's first wait.
        Color col = puzzleBoardDecorMat.color;
        col.a = 0;
        puzzleBoardDecorMat.color = col;

        RestoreGameplay.SaveGame(false);

        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill), true, false);

        GUILibObject.DisableGUIButton();
        Labyrinth.instance.SetFreeToMoveWithinTime(this, true);
        Puzzle.haveUsedGodFinger = true;

        // Turns the allowed elements into an exclusion list over elements 1 to 6, so {2, 5} gives
        // {1, 3, 4, 6}. If all six are allowed the list is empty, and the match-avoiding roll
        // below is used instead.
        int[] randomElementsExcept = null;
        if (this._onlyContainElements != null && this._onlyContainElements.Length > 0) {
            List<int> tmpRandomElementsExcept = new List<int>();
            for (int x = 1; x <= 6; x++) {
                if (System.Array.IndexOf(this._onlyContainElements, x) == -1) {
                    tmpRandomElementsExcept.Add(x);       
                }
            }
            randomElementsExcept = tmpRandomElementsExcept.ToArray();
        }
        this.tmpPuzzleGemMat = new Material(MaterialLib.puzzleMat);
        Puzzle.protectedData.timeBarCountDownTime = this._time;
        Puzzle.DisplayExtraGem();
        bool sameTwoElementVertical = false;
        bool sameTwoElementHorizontal = false;
        PuzzleGem[] puzzleGems = Puzzle.protectedInstance.puzzleGems;
        // Rows run from j = 2 down to 0, so the gems at x + 6 and x + 12 are already set when a
        // gem is rolled. For j = 2 those are board gems from index 18 on.
        for (int j = 2; j >= 0; j--) {
            for (int k = 0; k < 6; k++) {
                int x = j * 6 + k;
                int tmpInt;
                if (randomElementsExcept != null && randomElementsExcept.Length > 0) {
                    tmpInt = Puzzle.randomElementExcept(randomElementsExcept, true);
                } else {
                    // Avoids ready-made lines of three. For example, j = 2 and k = 3 give x = 15,
                    // which compares gems 14 and 13 in its row and gems 21 and 27 in its column,
                    // then excludes the element of any pair that matches.
                    sameTwoElementVertical = false;
                    sameTwoElementHorizontal = false;
                    if (k > 1 && puzzleGems[x - 1].element == puzzleGems[x - 2].element) {
                        sameTwoElementHorizontal = true;
                    }
                    if (puzzleGems[x + 6].element == puzzleGems[x + 12].element) {
                        sameTwoElementVertical = true;
                    }
                    if (sameTwoElementHorizontal && sameTwoElementVertical) {
                        tmpInt = Puzzle.randomElementExcept(puzzleGems[x - 1].element, puzzleGems[x + 6].element, false);
                    } else if (sameTwoElementHorizontal) {
                        tmpInt = Puzzle.randomElementExcept(puzzleGems[x - 1].element, false);
                    } else if (sameTwoElementVertical) {
                        tmpInt = Puzzle.randomElementExcept(puzzleGems[x + 6].element, false);
                    } else {
                        tmpInt = Puzzle.randomElement(false);
                    }
                }
                if (this._dropLv2Gem) {
                    Puzzle.protectedInstance.puzzleGems[x].gemLv = 2;
                } else {
                    Puzzle.protectedInstance.puzzleGems[x].gemLv = 1;
                }
                Puzzle.protectedInstance.puzzleGems[x].changeElement(tmpInt, 32);
                Labyrinth.AmendDropGem(Puzzle.protectedInstance.puzzleGems[x]);
            }
        }

        // Each column is stacked upward. Row 2 starts 2.7 plus up to 4 above its slot, and rows 1
        // and 0 each sit one gem width plus 1 to 4 above the row before. Gems and tiles draw
        // separate random offsets, so they fall out of step.
        int minDistance = 1;
        int maxDistance = 4;
        for (int x = 0; x < 6; x++) {
            for (int j = 2; j >= 0; j--) {
                if (j == 2) {
                    Puzzle.protectedInstance.puzzleGems[j * 6 + x].myT.position += new Vector3(0, 2.7f + RandLib.Range(0f, maxDistance, 4));
                    tmpBoard[j * 6 + x].position += new Vector3(0, 2.7f + RandLib.Range(0f, maxDistance, 4));
                } else {
                    Puzzle.protectedInstance.puzzleGems[j * 6 + x].myT.position = Puzzle.protectedInstance.puzzleGems[(j + 1) * 6 + x].myT.position + new Vector3(0, RandLib.Range(minDistance, maxDistance, 4) + Puzzle.puzzleWorldWidth);
                    tmpBoard[j * 6 + x].position = tmpBoard[(j + 1) * 6 + x].position + new Vector3(0, RandLib.Range(minDistance, maxDistance, 4) + Puzzle.puzzleWorldWidth);
                }
            }
        }
        // Gems fall without match detection. Gem movement stays off until the first wait is over
        // and the background has been changed.
        MovePuzzleGem.checkDetectWhenFinish = false;
        MovePuzzleGem.enableGUIButtonWhenEnd = true;
        Puzzle.MoveGemDown();
        Puzzle.movePuzzleGem.enabled = false;

        // Slides the tiles back to targetPos; the mover destroys itself when it finishes.
        MoveToTargetPos moveToTargetPos = MoveToTargetPos.CreateInstance();
        moveToTargetPos.Init(tmpBoard, targetPos, 6 * 3);
        moveToTargetPos.enabled = true;
        moveToTargetPos.eventCalledWhenEnd += moveToTargetPos.MyDestroy;

        // Status icons stay hidden until EnableBackground shows them again.
        for (int x = 0; x < Labyrinth.statusCounter; x++) {
            Labyrinth._statusIconGO[x].SetActive(false);
        }
        

        yield return new WaitForSeconds(0.3f);
        SkillInstance.DisplayExtraGemEvent();
        // EndWholeRoundFunc may run during any wait. After it has run, the coroutine stops instead
        // of touching the restored state.
        if (!this.duringSkillRound) {
            yield break;
        }

        this.DisableBackground();
        // Places the HP bar at a fixed height, 0.5 in front of the puzzleGemBottom layer, before
        // it plays the jump.
        Labyrinth.newHPBarT.position = new Vector3(Labyrinth.newHPBarT.position.x, -0.8040445f, GUILib.getLayerZPos(GUIDepthLayer.puzzleGemBottom) - 0.5f);
        this.hpBarAni.Play("jump");
        if (!this.duringSkillRound) {
            yield break;
        }

        col = puzzleBoardDecorMat.color;
        col.a = 1;
        puzzleBoardDecorMat.color = col;
        if (!this.duringSkillRound) {
            yield break;
        }
        Puzzle.movePuzzleGem.enabled = true;
        yield return new WaitForSeconds(0.6f);
        if (!this.duringSkillRound) {
            yield break;
        }

        // After 0.6 seconds the drag is started for the player. With no puzzle round yet, gem 0
        // becomes the current gem; in a round with no move yet, only the timer restarts. If the
        // player has already moved, nothing is forced.
        if (!Puzzle.duringPuzzleRound) {
            Puzzle.currentGem = Puzzle.protectedInstance.puzzleGems[0];
            Puzzle.lastPos = 0;
            Puzzle.ForceMouseButtonDowm();
            Puzzle.StartNewTimeBar(this._time);
        } else if (Puzzle.duringPuzzleRound && !Puzzle.protectedData.haveMoved) {
            Puzzle.ForceMouseButtonDowm();
            Puzzle.StartNewTimeBar(this._time);   
        }
    }
    /// <summary>
    /// EnableBackground runs here only if neither FingerUpFunc nor StartProcessPlayerRoundFunc has
    /// started the fade. EndWholeRoundFunc2 releases the remaining counters one frame later.
    /// Removing PerformPlayerAttackFunc has no effect if it was never added, because C# ignores the
    /// removal of a handler that is not subscribed.
    /// </summary>
    public void EndWholeRoundFunc() {
        Puzzle.blockExtraRound--;
        if (!this.fadeOuted) {
            this.EnableBackground();
        }
        UpdateControl.myEvent -= this.CheckIfPlayerHasMoved;

        CoroutineControl.instance.StartCoroutine(this.EndWholeRoundFunc2());
        

        SkillInstance.performPlayerAttack1Event -= this.HideGem;
        SkillInstance.endWholeRoundEvent -= this.EndWholeRoundFunc;

        if (this._addAtack) {
            SkillInstance.eatComboEvent -= this.EatComboFunc;
        }
        SkillInstance.fingerUpEvent -= this.FingerUpFunc;
        SkillInstance.startProcessPlayerRoundEvent -= this.StartProcessPlayerRoundFunc;
        SkillInstance.performPlayerAttackEvent -= this.PerformPlayerAttackFunc;

        UnityEngine.Object.Destroy(this.hpBarAni);

        this.duringSkillRound = false;

        UnityEngine.Object.Destroy(this.blockGO);

        if (this.isAddedFakeFreeToMoveWithinTime) {
            Puzzle.instance.isFakeFreeToMoveWithinTime--;
            this.isAddedFakeFreeToMoveWithinTime = false;
        }
        FloorAttribute.blockForceGameOver = false;
    }
    /// <summary>
    /// Holds both end-of-round and player attack. FadeOutGem releases the first once the gems have
    /// faded, and FuncCalledAfterHPBarMovedDown releases the second once the HP bar is back.
    /// </summary>
    private void StartProcessPlayerRoundFunc() {
        Labyrinth.blockEndWholeRoundCounter++;
        Labyrinth.blockPerformPlayerAttackCounter++;
        this.EnableBackground(true);
    }
    /// <summary>
    /// Runs each update. Alpha falls by 5 per second, so from 1 it reaches 0 in about 0.2 s (12
    /// frames at 60 fps). When the board material is at or below 0, or has no _Color, the method
    /// unsubscribes and destroys every tile and decoration.
    /// </summary>
    public void FadeOut() {
        if (this.puzzleBoardDecorMat.HasProperty("_Color")) {
            this.puzzleBoardDecorMat.color += new Color(0, 0, 0, -5f * Time.deltaTime);
        }
        if (this.puzzleBoardMat.HasProperty("_Color")) {
            this.puzzleBoardMat.color += new Color(0, 0, 0, -5f * Time.deltaTime);
        }
        if (!this.puzzleBoardMat.HasProperty("_Color") || this.puzzleBoardMat.color.a <= 0) {
            UpdateControl.myEvent -= this.FadeOut;
            if (this.toBeDestroyT != null) {
                UnityEngine.Object.Destroy(this.toBeDestroyT.gameObject);   
            }
        }
    }
    /// <summary>
    /// Fades the copy shared by the 18 extra gems at the same rate. At the end it puts
    /// MaterialLib.puzzleMat back, hides those gems and releases one blockEndWholeRoundCounter
    /// hold.
    /// </summary>
    private void FadeOutGem() {
        if (this.tmpPuzzleGemMat.HasProperty("_Color")) {
            this.tmpPuzzleGemMat.color += new Color(0, 0, 0, -5f * Time.deltaTime);
        }
        if (!this.tmpPuzzleGemMat.HasProperty("_Color") || this.tmpPuzzleGemMat.color.a <= 0) {
            UpdateControl.myEvent -= this.FadeOutGem;
            for (int x = 0; x < 18; x++) {
                this.tmpPuzzleGem[x].myR.sharedMaterial = MaterialLib.puzzleMat;
                this.tmpPuzzleGem[x].myR.enabled = false;
            }
            Labyrinth.blockEndWholeRoundCounter--;
        }
    }
    private void HideGem() {
        Puzzle.HideExtraGem();
    }

    /// <summary>
    /// A rate of 0 cancels each target's attack. Any other rate scales aim power above 0.1, so 2 at
    /// a rate of 1.5 becomes 3. If any target changed, the player attack is delayed.
    /// </summary>
    private void PerformPlayerAttackFunc() {
        bool performAttack = false;
        for (int i = 0; i < this.availablePlayerMonsterInstance.Length; i++) {
            if (this._attackRate == 0) {
                this.availablePlayerMonsterInstance[i].blockAttackThisRound = true;
                this.availablePlayerMonsterInstance[i].mData.mAimPower = 0;
                this.availablePlayerMonsterInstance[i].JumpDigital();
                performAttack = true;
            } else if (this.availablePlayerMonsterInstance[i].mData.mAimPower > 0.1f) {
                this.availablePlayerMonsterInstance[i].mData.mAimPower *= this._attackRate;
                this.availablePlayerMonsterInstance[i].JumpDigital();
                performAttack = true;
            }
        }
        if (performAttack) {
            Labyrinth.delayPlayerAttack = true;
        }
    }

    /// <summary>
    /// Adds 0.05 to the magnitude bonus for each eaten combo whose element matches the caster's
    /// element.
    /// </summary>
    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
        if (element == this.playerMonsterInstance.mData.mElement) {
            additonalPercentToMagnitude += 0.05f;
        }
    }

    /// <summary>
    /// If the finger lifts without any move, the background comes back at once, and one
    /// end-of-round hold is taken for FadeOutGem to release. The block object is made only once and
    /// is destroyed in EndWholeRoundFunc.
    /// </summary>
    private void FingerUpFunc() {
        if (Labyrinth.instance.hadMainEnemy) {
            EnemyPartUIController.instance.Come(false);
        }
        if (!Puzzle.protectedData.haveMoved) {
            Labyrinth.blockEndWholeRoundCounter++;
            this.EnableBackground();
            Puzzle.HideExtraGem();
        }
        if (this.blockGO == null) {
            this.blockGO = SkillInstance.AddBlock();
        }
    }

    /// <summary>
    /// Runs at the end of the frame after EndWholeRoundFunc and undoes the counter, delay and flag
    /// set in Activate and Activate2. The extra gems are hidden again here only when
    /// Puzzle.vertLineCount exceeds 5.
    /// </summary>
    private IEnumerator EndWholeRoundFunc2() {
        yield return new WaitForEndOfFrame();
        if (Puzzle.vertLineCount > 5) {
            Puzzle.HideExtraGem();
        }
        Puzzle.blockGameOverAniCounter--;
        Puzzle.extra3Line_EndWholeRoundDelay -= this.otherEndWholeRoundDelay;
        Puzzle.isExtra3Line = false;
    }

    /// <summary>
    /// Polled each update while free movement is faked. On the first move it ends the free movement
    /// this skill turned on in Activate2 and stops polling.
    /// </summary>
    private void CheckIfPlayerHasMoved() {
        if (Puzzle.protectedData.haveMoved) {
            Labyrinth.instance.SetFreeToMoveWithinTime(this, false);
            UpdateControl.myEvent -= this.CheckIfPlayerHasMoved;
        }
    }

    /// <summary>
    /// Attaching the party icons and displays to the HP bar makes them move with it during the
    /// jump.
    /// </summary>
    private void DisableBackground()
    {
        Labyrinth.menuT.gameObject.SetActive(false);
        if (!Labyrinth.instance.hadMainEnemy)
        {
            Labyrinth.instance.DeActivateTopLeftIcons(this);
        }
        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
            Labyrinth.BattleZoneEnemy[i].rd_JText.myR.enabled = false;
            Labyrinth.BattleZoneEnemy[i].roundLeft_JText.myR.enabled = false;
        }
        this.ParentObjectsToHPBar();
    }
    /// <summary>
    /// Reverses DisableBackground and starts DropHPBarDown. The flag is kept until the HP bar
    /// finishes moving.
    /// </summary>
    private void EnableBackground(bool reduceBlockPlayerCounter = false) {
        this.reduceBlockPlayerCounter = reduceBlockPlayerCounter;
        for (int x = 0; x < Labyrinth.statusCounter; x++) {
            Labyrinth._statusIconGO[x].SetActive(true);
        }
        if (!Labyrinth.instance.hadMainEnemy) {
            Labyrinth.instance.ActivateTopLeftIcons(this);
        }
        Labyrinth.menuT.gameObject.SetActive(true);
        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
            Labyrinth.BattleZoneEnemy[i].rd_JText.myR.enabled = true;
            Labyrinth.BattleZoneEnemy[i].roundLeft_JText.myR.enabled = true;
        }
        this.DropHPBarDown();
    }

    /// <summary>
    /// Unity keeps world position when a parent changes, so the local positions saved here let
    /// DeParentObjectsToHPBar put the monster icons back exactly. aimFaceHeight is raised by three
    /// gem widths while the icons are attached. The slot arrays allow at most six monsters.
    /// </summary>
    private void ParentObjectsToHPBar() {
        int counter = 0;
        for (int x = 0; x < Labyrinth.LevelPlayerMonster.Count; x++) {
            this.oriParents[counter++] = Labyrinth.LevelPlayerMonster[x].myT.parent;
            this.originalLocalPositionForIcons[x] = Labyrinth.LevelPlayerMonster[x].myT.localPosition;
            Labyrinth.LevelPlayerMonster[x].myT.parent = Labyrinth.newHPBarT;
            Labyrinth.LevelPlayerMonster[x].aimFaceHeight += Puzzle.puzzleWorldWidth * 3;
        }
        this.oriParents[counter++] = Labyrinth.playerDamageDisplayHandler.myT.parent;
        Labyrinth.playerDamageDisplayHandler.myT.parent = Labyrinth.newHPBarT;
        this.oriParents[counter++] = Labyrinth.playerHealingDisplayHandler.myT.parent;
        Labyrinth.playerHealingDisplayHandler.myT.parent = Labyrinth.newHPBarT;
        this.oriParents[counter++] = Labyrinth.playerHP_JText.myT.parent;
        Labyrinth.playerHP_JText.myT.parent = Labyrinth.newHPBarT;

    }
    /// <summary>
    /// Must read oriParents in the same order ParentObjectsToHPBar wrote it; aimFaceHeight drops by
    /// the same three gem widths.
    /// </summary>
    private void DeParentObjectsToHPBar() {
        int counter = 0;
        for (int x = 0; x < Labyrinth.LevelPlayerMonster.Count; x++) {
            Labyrinth.LevelPlayerMonster[x].myT.parent = this.oriParents[counter++];
            Labyrinth.LevelPlayerMonster[x].aimFaceHeight -= Puzzle.puzzleWorldWidth * 3;
            Labyrinth.LevelPlayerMonster[x].myT.localPosition = this.originalLocalPositionForIcons[x];
        }
        Labyrinth.playerDamageDisplayHandler.myT.parent = this.oriParents[counter++];
        Labyrinth.playerHealingDisplayHandler.myT.parent = this.oriParents[counter++];
        Labyrinth.playerHP_JText.myT.parent = this.oriParents[counter++];
    }
    /// <summary>
    /// Called by the HP bar mover once the bar reaches its saved position.
    /// </summary>
    private void FuncCalledAfterHPBarMovedDown() {
        this.DeParentObjectsToHPBar();
        UnityEngine.Object.Destroy(this.UpperPartBlock);
        if (this.reduceBlockPlayerCounter) {
            Labyrinth.blockPerformPlayerAttackCounter--;
        }
    }
    private void DropHPBarDown() {
        // The fade copy starts from the current colour of gem 0's material. Only the 18 extra gems
        // switch to it, so the other gems keep the shared material while these fade.
        this.tmpPuzzleGemMat.color = Puzzle.protectedInstance.puzzleGems[0].myR.sharedMaterial.color;
        for (int x = 0; x < 18; x++) {
            Puzzle.protectedInstance.puzzleGems[x].myR.sharedMaterial = this.tmpPuzzleGemMat;
            Puzzle.protectedInstance.puzzleGems[x].RemoveAppendIcon();
            this.tmpPuzzleGem[x] = Puzzle.protectedInstance.puzzleGems[x];
        }

        UpdateControl.myEvent += this.FadeOutGem;
        UpdateControl.myEvent += this.FadeOut;
        this.fadeOuted = true;

        MoveToTargetPos moveToTargetPos = MoveToTargetPos.CreateInstance();
        moveToTargetPos.Init(new Transform[] { Labyrinth.newHPBarT }, new Vector3[] { this.hpBarOriPos }, 1);
        moveToTargetPos.enabled = true;
        moveToTargetPos.eventCalledWhenEnd += moveToTargetPos.MyDestroy;
        moveToTargetPos.eventCalledWhenEnd += this.FuncCalledAfterHPBarMovedDown;
        if (SpecialSkill_FloorAttribute.instance != null) {
            SpecialSkill_FloorAttribute.instance.EnableIcon();
        }
        SkillInstance.HideExtraGemEvent();
    }
}
