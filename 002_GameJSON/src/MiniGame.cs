/*
 * Runs a mini-game's life cycle and builds the puzzle board it is played on. MiniGame moves
 * through Ended, Prestarted and Started: each public step checks the current state, calls a
 * protected hook for the subclass, then drives miniGameUI. MiniGamePuzzleParent lays out a grid of
 * PuzzleBlockM cells, each holding a PuzzleGemM quad. It fills the grid from Puzzle.instance with
 * the rows flipped, runs the mask animations, the countdown and the tutor flashes, and writes the
 * gems back when it ends before calling MiniGame.End. PuzzleGemM keeps static materials shared by
 * every gem, and ZLayer holds the shared z depths.
 */
using System.Collections;
using System.Collections.Generic;
using OBDEZA;
using UnityEngine;

public abstract partial class MiniGame {
    #region
    /// <summary>
    /// Stored by PreInitResources; the MiniGamePuzzleParent constructor reads it, so
    /// PreInitResources must run before a puzzle parent is built for this game.
    /// </summary>
    public Cam2DControl camControl;

    public MiniGameUI miniGameUI;

    /// <summary>
    /// Round length in seconds. PreInitResources resets it to 15, Start hands it to the UI time
    /// bar, and CheckTimeUp compares timePassed against it; a subclass can change it through the
    /// protected setter, for example in _PreInitResources.
    /// </summary>
    private float _allowedTime;
    /// <summary>
    /// Score, gear and state are held in MIntParam wrappers and only reached through the properties
    /// below, never as plain fields.
    /// </summary>
    private MIntParam _score = new MIntParam();
    private MIntParam _gear = new MIntParam();
    private MIntParam _gameState = new MIntParam();

    public float allowedTime {
        get { return _allowedTime; }
        protected set { _allowedTime = value; }
    }

    public int score {
        get { return _score.Value; }
        protected set { _score.Value = value; }
    }

    public int gear {
        get { return _gear.Value; }
        protected set { _gear.Value = value; }
    }

    /// <summary>
    /// Stored as an int inside the MIntParam and cast to and from the enum on each access.
    /// </summary>
    protected GameState gameState {
        get { return (GameState) _gameState.Value; }
        set { _gameState.Value = (int) value; }
    }

    /// <summary>
    /// PreStart needs Ended, Start needs Prestarted and End needs Started, and End returns to
    /// Ended, so each step acts at most once per cycle and out-of-order calls are silently ignored.
    /// </summary>
    protected enum GameState {
        Prestarted, Started, Ended
    }
    protected abstract void _Create();
    
    public void Create() {
        _Create();
    }
    
    /// <summary>
    /// Resets the shared ZLayer depths to the normal set, which undoes InitSlicingMiniGame, sets
    /// the round to 15 seconds and forces Ended so that the next PreStart is accepted. The subclass
    /// hook runs after these defaults, so it can override allowedTime or the ZLayer values;
    /// miniGameUI.Init runs last.
    /// </summary>
    public void PreInitResources(Cam2DControl camControl, MiniGameUI miniGameUI) {
        MiniGame.ZLayer.InitNormal();
        allowedTime = 15.0f;

        gameState = GameState.Ended;
        this.camControl = camControl;
        this.miniGameUI = miniGameUI;

        // The background texture is requested with this instance as owner; DestroyAll releases it
        // with the same asset type and owner.
        TexManager.GetTexture(AssetManager.AssetType.MiniGame_BG, this);
        _PreInitResources();

        miniGameUI.Init();
    }
    
    protected virtual void _PreInitResources() {
    }

    /// <summary>
    /// Accepted only from Ended. The state changes before the hook, so _PreStart already sees
    /// Prestarted.
    /// </summary>
    public void PreStart() {
        if (gameState != GameState.Ended) return;
        gameState = GameState.Prestarted;

        _PreStart();

        miniGameUI.Enable();
    }

    protected virtual void _PreStart() {
    }

    /// <summary>
    /// Accepted only from Prestarted. The time bar starts after _Start, so it uses any allowedTime
    /// the hook sets.
    /// </summary>
    public void Start() {
        if (gameState != GameState.Prestarted) return;
        gameState = GameState.Started;
        _Start();

        miniGameUI.StartTimeBar(allowedTime);
    }

    protected abstract void _Start();

    /// <summary>
    /// Cleanup between rounds: hides the UI, runs the per-round hook and zeroes score and gear, but
    /// leaves gameState as it is.
    /// </summary>
    public void DestroyForEachGame() {
        miniGameUI.Disable();
        _DestroyForEachMiniGame();

        score = 0;
        gear = 0;
    }

    protected virtual void _DestroyForEachMiniGame() {
    }

    /// <summary>
    /// Full teardown. It also runs the per-round hook, then _DestroyAll, then releases the
    /// background texture and drops PuzzleGemM's static materials, so the next CreateGem builds
    /// fresh ones.
    /// </summary>
    public void DestroyAll() {
        _DestroyForEachMiniGame();
        _DestroyAll();

        TexManager.Release(AssetManager.AssetType.MiniGame_BG, this);
        MiniGame.PuzzleGemM.ReleaseAll();
    }

    protected virtual void _DestroyAll() {
    }

    /// <summary>
    /// Acts only while Started. _End runs while the state is still Started. The state turns Ended
    /// before MiniGameHandler.EndMiniGame receives score, gear and the delay time (0.5 by default),
    /// so a nested End call made from there returns at once.
    /// </summary>
    protected void End(float time = 0.5f) {
        if (gameState != GameState.Started) return;
        
        #region
        _End();
        miniGameUI.StartDropPuzzleMask();

        gameState = GameState.Ended;

        #endregion
        
        MiniGameHandler.EndMiniGame(score, gear, time);
    }

    protected virtual void _End() {
    }
    #endregion

    /// <summary>
    /// Z depths for board layers. The const values never change; the five static fields switch
    /// between two sets, so readers get whichever set was applied last. For example,
    /// puzzleGemScoreText is -15 after InitNormal and -40 after InitSlicingMiniGame.
    /// </summary>
    public static class ZLayer {
        public const float detection = 50;
        public const float transitionMask = 10;
        public const float puzzleBoard = 5;
        public const float maskedUI = 0;

        public static float behindBackgrounUI = 25.0f;
        public static float backgrounUI = 20.0f;
        public static float backgroundUIEffect = 15.0f;
        public static float puzzleGemScoreText = -15.0f;
        public static float tutorArrow = -20.0f;

        /// <summary>
        /// Restores the default set. PreInitResources calls this, so a game that needs the slicing
        /// set must apply InitSlicingMiniGame after PreInitResources.
        /// </summary>
        public static void InitNormal() {
            behindBackgrounUI = 25.0f;
            backgrounUI = 20.0f;
            backgroundUIEffect = 15.0f;
            puzzleGemScoreText = -15.0f;
            tutorArrow = -20.0f;
        }
        /// <summary>
        /// Moves all five adjustable layers to depths below puzzleGemLine (-5) and puzzleGem (-10).
        /// The normal set keeps the three background layers above puzzleBoard (5).
        /// </summary>
        public static void InitSlicingMiniGame() {
            behindBackgrounUI = -25.0f;
            backgrounUI = -30.0f;
            backgroundUIEffect = -35.0f;
            puzzleGemScoreText = -40.0f;
            tutorArrow = -45.0f;
        }

        public const float puzzleGemLine = -5;
        public const float puzzleGem = -10;
        public const float gemEffect = -12.5f;
        public const float notMasked = -100;
    }
    
    /// <summary>
    /// One board cell. The constructor turns the given board quad into a tappable button, creates
    /// the cell's gem, and creates its effect objects as children of the cell, so they follow it
    /// and go away with it; it can also create two number text slots.
    /// </summary>
    public class PuzzleBlockM {
        #region
        /// <summary>
        /// The caller CreatePuzzleBlock supplies xIndex = index % width and yIndex = index / width.
        /// The gem is placed at the cell's x and y but at ZLayer.puzzleGem depth, and the start
        /// positions of gem and cell are saved in oriGemPos and oriPos.
        /// </summary>
        public PuzzleBlockM(int xIndex, int yIndex, int index, Transform boardT, int gemType, MiniGamePuzzleParent puzzleM, bool createText = false) {
            this.xIndex = xIndex;
            this.yIndex = yIndex;
            this.index = index;

            myT = boardT;
            myC = myT.gameObject.AddComponent<BoxCollider>();
            myR = myT.GetComponent<Renderer>();
            guiButton = myT.gameObject.AddComponent<GUI_Button>();
            myT.gameObject.layer = 8;
            _puzzleM = puzzleM;

            puzzleGemM = MiniGame.PuzzleGemM.CreateGem(gemType, puzzleM);
            puzzleGemM.myT.position = new Vector3(myT.position.x, myT.position.y, ZLayer.puzzleGem);
            oriGemPos = puzzleGemM.myT.position;
            oriPos = myT.position;

            {
                // Each effect object starts hidden or stopped and is offset 2 or 3 units toward
                // lower z from the gem.
                yellowBallExtraGO = (GameObject) Object.Instantiate(Resources.Load("MiniGame/Eleball_For_MiniGame"), puzzleGemM.myT.position + new Vector3(0, 0, -2), Quaternion.identity);
                yellowBallExtraGO.transform.parent = myT;
                yellowBallExtraGO.SetActive(false);
            
                GameObject tempO = (GameObject) Object.Instantiate(Resources.Load("MiniGame/combo5PS"), puzzleGemM.myT.position + new Vector3(0, 0, -3), Quaternion.identity);
                tempO.transform.parent = myT;
                yellowSparkPS = tempO.GetComponent<ParticleEmitter>();
                yellowSparkPS.emit = false;
            }

            {
                whiteBallExtraGO = Object.Instantiate(BriviriaParticleBank.instance.EleBAll_GO, puzzleGemM.myT.position + new Vector3(0, 0, -2), Quaternion.identity);
                // The copy loses its DestroyThisTimed component, so the effect object stays alive
                // and can be shown again on each play.
                Object.Destroy(whiteBallExtraGO.GetComponent<DestroyThisTimed>());
                whiteBallExtraGO.transform.parent = myT;
                whiteBallExtraGO.SetActive(false);
            }
            {
                GameObject tempO = Object.Instantiate(AssetBank.comboParticle, puzzleGemM.myT.position + new Vector3(0, 0, -3), Quaternion.identity);
                tempO.transform.parent = myT;
                comboPS = tempO.GetComponentInChildren<ParticleSystem>();
                comboPS.Stop();
            }

            // The explode animation gets the cell, the gem and the shared splittedMat; CreateGem
            // has just made sure splittedMat exists.
            _explodeGemAni = new ExplodeGemAni();
            _explodeGemAni.Init(myT, puzzleGemM.myT, MiniGame.PuzzleGemM.splittedMat);

            #region
            // With createText, two TextMesh slots are built. Slot i sits i*0.1 above
            // puzzleGemScoreText (for example -15 and -14.9 in the normal set), so the two numbers
            // never share a depth. Character size is scaled by 0.009, and the renderers start
            // hidden until DisplayText uses them.
            _createdText = createText;
            if (createText) {
                for (int i = 0; i < textT.Length; i++) {
                    GameObject newText = Object.Instantiate(GUILibObject.textPrefab) as GameObject;
                    newText.SetActive(true);

                    textT[i] = newText.transform;
                    textT[i].parent = myT;
                    textOriPos[i] = new Vector3(myT.position.x, myT.position.y, ZLayer.puzzleGemScoreText + i * 0.1f);
                    textT[i].position = textOriPos[i];
                    textMesh[i] = textT[i].GetComponent<TextMesh>();
                    textMesh[i].anchor = TextAnchor.MiddleCenter;
                    textMesh[i].alignment = TextAlignment.Center;
                    textMesh[i].characterSize *= 0.009f;
                    textR[i] = textT[i].GetComponent<Renderer>();
                    textR[i].enabled = false;
                }
            }
            #endregion
        }

        /// <summary>
        /// The gem now in this cell; ChangeGem changes its type in place rather than swapping in a
        /// new object.
        /// </summary>
        public MiniGame.PuzzleGemM puzzleGemM;

        public int xIndex { get; protected set; }
        public int yIndex { get; protected set; }
        public int index { get; protected set; }
        public Vector3 oriGemPos { get; protected set; }
        public Vector3 oriPos { get; protected set; }
        
        public GUI_Button guiButton { get; protected set; }
        public Transform myT { get; protected set; }
        public Collider myC { get; protected set; }
        public Renderer myR { get; protected set; }

        protected MiniGamePuzzleParent _puzzleM;

        protected ExplodeGemAni _explodeGemAni;

        protected GameObject whiteBallExtraGO;

        protected GameObject yellowBallExtraGO;
        protected ParticleEmitter yellowSparkPS;

        protected ParticleSystem comboPS;

        #region
        /// <summary>
        /// Sets a stop time 0.397 s ahead and starts a coroutine that may hide the effect. A replay
        /// pushes the stop time later: play at t=1.0 (stop 1.397) and again at 1.2 (stop 1.597).
        /// The first coroutine wakes near 1.4, sees 1.4 &lt; 1.597 and leaves the effect on; the
        /// second one hides it.
        /// </summary>
        public void PlayWhiteBallEffect() {
            whiteEffectStopTime = Time.time + 0.397f;
            whiteBallExtraGO.SetActive(true);
            CoroutineControl.instance.StartCoroutine(StopWhiteBallEffect());
        }

        public void PlayYellowBallEffect() {
            yellowEffectStopTime = Time.time + 0.397f;
            yellowBallExtraGO.SetActive(true);
            CoroutineControl.instance.StartCoroutine(StopYellowBallEffect());
        }

        public void PlayYellowSparkEffect() {
            yellowSparkPS.Emit();
        }

        /// <summary>
        /// Comparing Time.time with the newest yellowEffectStopTime, rather than hiding outright,
        /// lets overlapping plays extend the effect.
        /// </summary>
        private IEnumerator StopYellowBallEffect() {
            yield return new WaitForSeconds(0.397f);
            yield return CoroutineControl.wait0;

            if (Time.time >= yellowEffectStopTime) {
                yellowBallExtraGO.SetActive(false);
            }
        }

        private IEnumerator StopWhiteBallEffect() {
            yield return new WaitForSeconds(0.397f);
            yield return CoroutineControl.wait0;

            if (Time.time >= whiteEffectStopTime) {
                whiteBallExtraGO.SetActive(false);
            }
        }

        /// <summary>
        /// When false, DisplayText returns at once, because the text slots were never created.
        /// </summary>
        private bool _createdText;
        private float lastDisplayTextTime;
        private float yellowEffectStopTime;
        private float whiteEffectStopTime;
        /// <summary>
        /// Stop time for comboPS, kept with the same extend-on-replay check as the ball effects but
        /// with 0.3 s.
        /// </summary>
        private float comboStopTime;

        /// <summary>
        /// Two-slot pools indexed by text id; textDisplaying marks a slot busy until its
        /// DisplayingText coroutine finishes.
        /// </summary>
        private Vector3[] textOriPos = new Vector3[2];
        private Transform[] textT = new Transform[2];
        private Renderer[] textR = new Renderer[2];
        private TextMesh[] textMesh = new TextMesh[2];
        private bool[] textDisplaying = new bool[2];

        private IEnumerator StopComboPS() {
            yield return new WaitForSeconds(0.3f);
            yield return CoroutineControl.wait0;

            if (Time.time >= comboStopTime) {
                comboPS.Stop();
            }
        }

        /// <summary>
        /// Tints the combo particles with Element.ELEMENTCOLOR for the gem's type and plays them
        /// for 0.3 s, using the extend-on-replay stop. It adds the yellow spark when the puzzle
        /// combo is 6 or more. The gem mesh is then split with its current uv, so the pieces show
        /// the same gem face.
        /// </summary>
        public void Split() {
            comboPS.startColor = Element.ELEMENTCOLOR[puzzleGemM.gemType];
            comboStopTime = Time.time + 0.3f;

            comboPS.Play();
            CoroutineControl.instance.StartCoroutine(StopComboPS());
            if(_puzzleM.combo > 5) {
                PlayYellowSparkEffect();
            }
            _explodeGemAni.Split(puzzleGemM.mesh.uv);
        }

        /// <summary>
        /// A second call at the same Time.time value, within the same frame, is dropped. Slot 0 is
        /// used if free, otherwise slot 1; if both are busy the number is discarded, not queued.
        /// </summary>
        public void DisplayText(int text) {
            if (!_createdText) return;

            if (Time.time == lastDisplayTextTime) return;
            lastDisplayTextTime = Time.time;

            int textID = -1;
            if (!textDisplaying[0]) {
                textID = 0;
            }
            else if (!textDisplaying[1]) {
                textID = 1;
            }

            if (textID != -1) {
                textMesh[textID].text = text.ToString();
                CoroutineControl.instance.StartCoroutine(DisplayingText(textID));
            }
        }

        /// <summary>
        /// Shows a slot for about 0.8 s. A scale pop (1 to 1.1 to 1.05) plays over the first 0.5 s.
        /// Over the next 0.3 s alpha falls as 1 - v while the text rises v/10 units, reaching 0.1
        /// at v=1. The slot's position is then reset, it is hidden and marked free.
        /// </summary>
        private IEnumerator DisplayingText(int textID) {
            textDisplaying[textID] = true;
            textMesh[textID].color = Element.ELEMENTCOLOR[puzzleGemM.gemType];
            textR[textID].enabled = true;

            AniLib.Self_AniCurve(
                (float v, ref bool isEnd) => {
                    textT[textID].localScale = new Vector3(v, v, v);
                }, new Keyframe(0, 1), new Keyframe(0.25f, 1.1f), new Keyframe(0.5f, 1.05f));

            yield return new WaitForSeconds(0.5f);
            #region
            AniLib.Self_AniCurve((float v, ref bool isEnd) => {
                Color ori = textMesh[textID].color;
                ori.a = 1 - v;
                textMesh[textID].color = ori;
                textT[textID].position = textOriPos[textID] + new Vector3(0, v / 10, 0);
            }, new Keyframe(0, 0), new Keyframe(0.3f, 1));

            yield return new WaitForSeconds(0.3f);
            #endregion

            textT[textID].position = textOriPos[textID];
            textR[textID].enabled = false;
            textDisplaying[textID] = false;
        }

        #endregion
        #endregion
    }
    
    /// <summary>
    /// Gem quad component. Its three static materials are shared by every gem, so changing
    /// mat.color, as PreStartGame2 does, dims or restores all gems at once.
    /// </summary>
    public class PuzzleGemM : Gem {
        #region
        public static Material mat;
        public static Material hightLightMat;
        public static Material splittedMat;

        /// <summary>
        /// The first call, or the first after ReleaseAll, builds the materials: mat white,
        /// splittedMat at alpha 0.35, and hightLightMat with the flash shader at alpha 0. The quad
        /// size argument is half the block width in GUI units, the same half-width rule
        /// CreatePuzzleBlock uses. Gems are parented to destroyEachRoundT, so CommonCreate must
        /// already have run.
        /// </summary>
        public static PuzzleGemM CreateGem(int gemType, MiniGamePuzzleParent puzzle) {
            #region
            if (mat == null) {
                mat = new Material(MaterialLib.puzzleMat);
                mat.color = Color.white;

                splittedMat = new Material(mat);
                splittedMat.color = new Color(1, 1, 1, 0.35f);

                hightLightMat = new Material(mat);
                hightLightMat.shader = ShaderLib.monsterFlashShader;
                hightLightMat.color = new Color(1, 1, 1, 0);
            }
            #endregion

            PuzzleGemM newgem = CreateRect.Create(MiniGamePuzzleParent.widthOfGemBlockNormalised * GUILibObject.width / 2, mat, MaterialLib.lv1GemUV[gemType]).AddComponent<PuzzleGemM>();
            newgem.transform.parent = puzzle.destroyEachRoundT;
            newgem.Init(gemType);
            return newgem;
        }

        /// <summary>
        /// Only drops the static references; the next CreateGem rebuilds all three.
        /// </summary>
        public static void ReleaseAll() {
            mat = null;
            hightLightMat = null;
            splittedMat = null;
        }
        #endregion

        /// <summary>
        /// gemType indexes the uv tables and Element.ELEMENTCOLOR; lv is 1 or 2, as set by
        /// ChangeGem.
        /// </summary>
        public int gemType { get; private set; }
        public int lv { get; private set; }

        #region
        public bool markedForRemoval;
        public Ani ani;

        private Renderer hightLightR;
        public void EnableHightLight() {
            hightLightR.enabled = true;
        }

        public void DisableHightLight() {
            hightLightR.enabled = false;
        }
        #endregion

        /// <summary>
        /// Sets the type and level and replaces the uv of the MeshFilter's sharedMesh from the lv1
        /// or lv2 table. The highlight child draws the same mesh, so it changes along with the gem.
        /// </summary>
        public void ChangeGem(int gemType, bool toLv2 = false) {
            this.gemType = gemType;

            if (toLv2) {
                lv = 2;
                mesh.uv = MaterialLib.lv2GemUV[gemType];
            }
            else {
                lv = 1;
                mesh.uv = MaterialLib.lv1GemUV[gemType];
            }
        }

        #region
        /// <summary>
        /// Caches components, applies the first type, then adds a highlight child. The child draws
        /// the same mesh with hightLightMat, scaled by 1.06 and placed 1 unit higher in local z,
        /// and stays hidden until EnableHightLight.
        /// </summary>
        private void Init(int gemType) {
            myGO = gameObject;
            myT = transform;
            myR = renderer;
            mesh = myGO.GetComponent<MeshFilter>().sharedMesh;

            this.gemType = gemType;
            ChangeGem(gemType);

            #region
            {
                GameObject hightLightGO = new GameObject();
                Transform hightLightT = hightLightGO.transform;
                Renderer hightLightR1 = hightLightGO.AddComponent<MeshRenderer>();
                MeshFilter hightLightMF = hightLightGO.AddComponent<MeshFilter>();

                hightLightR1.sharedMaterial = hightLightMat;
                hightLightMF.sharedMesh = mesh;
                hightLightT.parent = myT;
                hightLightT.localScale *= 1.06f;
                hightLightT.localPosition = new Vector3(0, 0, 1);
                hightLightR = hightLightT.GetComponent<Renderer>();
                hightLightR.enabled = false;
            }
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// Gem types as ints: 0 is NONE and the elements run 1 to 5, matching the range PreStartGame
    /// accepts from the main puzzle (anything above DARK is replaced).
    /// </summary>
    public static class GemType
    {
        #region
        public const int NONE = 0;
        public const int WATER = 1;
        public const int FIRE = 2;
        public const int GRASS = 3;
        public const int LIGHT = 4;
        public const int DARK = 5;

        public const int NUM_ELEMENT = 5;

        /// <summary>
        /// Builds a new array on each read, so a caller can change the result without touching
        /// later reads.
        /// </summary>
        public static int[] ALL_GEMTYPE {
            get {
                return new[] { WATER, FIRE, GRASS, LIGHT, DARK };
            }
            private set {
            }
        }

        /// <summary>
        /// Draws from RandLib.Range with bounds WATER and DARK + 1 (1 and 6).
        /// </summary>
        public static int RandomVal {
            get {
                return RandLib.Range(MiniGame.GemType.WATER, MiniGame.GemType.DARK + 1, RandLib.Purpose.Show);
            }
        }
        #endregion
    }

    /// <summary>
    /// Base for puzzle mini-games. The constructor fixes the grid geometry from the camera.
    /// CommonCreate and CreatePuzzleBoard build each round's objects, and PreStartGame fills gem
    /// types and plays the opening masks. StartGame hooks CheckTimeUp onto UpdateControl.myEvent
    /// and starts the tutor flash loop, and End writes the board back and ends the MiniGame.
    /// </summary>
    public abstract class MiniGamePuzzleParent {
        #region
        #region
        /// <summary>
        /// A block is one sixth of the camera width, so a 6-wide puzzle spans the full camera
        /// width; normPuzzleYOffSet is a fraction of camera height added to the grid's vertical
        /// centre.
        /// </summary>
        public const float widthOfGemBlockNormalised = 1f / 6f;
        public const float normPuzzleYOffSet = -0.05555554f;
        #endregion

        /// <summary>
        /// Example: camera width 6 gives blocks of 1 unit, so a 6x5 grid is 6 by 5 units, gridLeft
        /// is camPos.x - 3 and gridBottom is camPos.y - 2.5 plus normPuzzleYOffSet times camera
        /// height.
        /// </summary>
        public readonly float widthOfGemBlock;

        public readonly int puzzleWidth;
        public readonly int puzzleHeight;

        public readonly float gridLeft;
        public readonly float gridBottom;
        public readonly float gridWidth;
        public readonly float gridHeight;

        public Transform destroyEachRoundT { get; protected set; }

        private const float rotateMaskYOffSet = 0.008f;

        private MIntParam _combo = new MIntParam();
        public int combo {
            get { return _combo.Value; }
            protected set { _combo.Value = value; }
        }
        #region
        private MIntParam _currentPahse = new MIntParam();
        private MFloatParam _lastTime = new MFloatParam();
        /// <summary>
        /// isTimeUped starts at 0 and isEnded at 1, so StartGame is accepted on a fresh instance.
        /// </summary>
        private MIntParam _isTimeUped = new MIntParam(0);
        private MFloatParam _timePassed = new MFloatParam();
        private MIntParam _isEnded = new MIntParam(1);

        protected Phase currentPhase {
            get { return (Phase) _currentPahse.Value; }
            set { _currentPahse.Value = (int) value; }
        }

        protected float lastTime {
            get { return _lastTime.Value; }
            set { _lastTime.Value = value; }
        }

        protected bool isTimeUped {
            get { return _isTimeUped.Value != 0; }
            set { _isTimeUped.Value = value ? 1 : 0; }
        }

        protected float timePassed {
            get { return _timePassed.Value; }
            set { _timePassed.Value = value; }
        }

        protected bool isEnded {
            get { return _isEnded.Value != 0; }
            set { _isEnded.Value = value ? 1 : 0; }
        }
        #endregion
        
        /// <summary>
        /// CheckTimeUp only ends the round itself in WaitForMouseDownPhase; in the other phases
        /// time-up just sets isTimeUped.
        /// </summary>
        public enum Phase {
            WaitForMouseDownPhase, MovingPhase, ComputerPhase
        }
        #endregion

        protected MiniGame _miniGameInstance;
        protected Cam2DControl _camControl;
        protected MovePuzzleGemM movePuzzleGem;

        protected MiniGame.PuzzleBlockM[] puzzleBlock;
        /// <summary>
        /// Cell indices for rows 5 to 7, each row in shuffled column order; filled once in the
        /// constructor.
        /// </summary>
        private readonly int[] startDropPriority;

        /// <summary>
        /// Six counters, one slot each for NONE through DARK; ResetEachMiniGame replaces the array
        /// each round.
        /// </summary>
        protected int[] eachElementErased = new int[6];
        /// <summary>
        /// Per-column lists filled by CreatePuzzleBoard in rising index order, so each column runs
        /// from row 0 upward and skips empty cells.
        /// </summary>
        protected List<MiniGame.PuzzleGemM>[] puzzleGemsByCol;
        protected List<MiniGame.PuzzleBlockM>[] puzzleBlocksByCol;
        private Vector3 targetPos;
        protected Transform puzzleBlockMaskT;
        protected Transform puzzleBlockMaskT2;
        private Transform maskT, maskT1, maskT2, maskT3;
        private Transform leftMaskT, rightMaskT;
        private Transform arrowT;

        /// <summary>
        /// When true, CheckingFlash counts each tutor flash, and the loop stops once the count
        /// passes 2, after the third flash. When false, the loop stops only when the count is
        /// raised elsewhere or time runs out.
        /// </summary>
        protected bool autoHandleTutorDisplayTime = true;
        protected int tutorDisplayedTime;

        #region
        /// <summary>
        /// State of the current Flash3 call, which UnFlash3 later undoes.
        /// </summary>
        private Shader beforeFlashShader3;
        private Renderer[] flashingR3;
        private Animate_Color[] flashingAni3;
        private bool isFlashing;
        #endregion

        /// <summary>
        /// Reads camControl from the MiniGame, so that game's PreInitResources must have run first.
        /// The grid is centred on the camera horizontally and shifted by normPuzzleYOffSet
        /// vertically.
        /// </summary>
        protected MiniGamePuzzleParent(MiniGame miniGameInstance, int puzzleWidth, int puzzleHeight) {
            #region
            _miniGameInstance = miniGameInstance;
            _camControl = _miniGameInstance.camControl;

            widthOfGemBlock = _camControl.width * widthOfGemBlockNormalised;
            this.puzzleWidth = puzzleWidth;
            this.puzzleHeight = puzzleHeight;
            gridWidth = puzzleWidth * widthOfGemBlock;
            gridHeight = puzzleHeight * widthOfGemBlock;

            gridLeft = _camControl.camPos.x - gridWidth / 2;
            gridBottom = _camControl.camPos.y - gridHeight / 2 + normPuzzleYOffSet * _camControl.height;
            #endregion

            {
                // Rows 5, 6 and 7 are fixed here. For each row the columns 0..width-1 are shuffled
                // and row*width is added. With width 6, entries 0-5 are a permutation of 30..35,
                // then 36..41, then 42..47, giving 3*width entries in all.
                int tempIndex = 0;
                startDropPriority = new int[puzzleWidth * 3];
                for (int startYIndex = 5; startYIndex < (5 + 3); startYIndex++) {
                    var tempIndexArray = new int[puzzleWidth];
                    for (int i = 0; i < puzzleWidth; i++) {
                        tempIndexArray[i] = i;
                    }
                    tempIndexArray = RandLib.Shuffle(tempIndexArray, tempIndexArray.Length, tempIndexArray.Length, RandLib.Purpose.Show);
                    for (int i = 0; i < puzzleWidth; i++) {
                        startDropPriority[tempIndex++] = tempIndexArray[i] + startYIndex * puzzleWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Ten text slots for board-level score numbers, created by CreateScoreText and parented to
        /// destroyEachRoundT.
        /// </summary>
        private MText[] mText = new MText[10];
        private bool[] textDisplaying = new bool[10];

        /// <summary>
        /// Destroying the previous destroyEachRoundT removes last round's cells, gems, block masks
        /// with their child masks, and score texts together. If emptyBlock is null it is replaced,
        /// through ref, with an all-false array, so the caller then sees every cell as filled.
        /// </summary>
        protected void CommonCreate(ref bool[] emptyBlock) {
            if (destroyEachRoundT != null) {
                UnityEngine.Object.Destroy(destroyEachRoundT.gameObject);
            }

            #region
            destroyEachRoundT = new GameObject().transform;
            puzzleBlockMaskT = ((GameObject) Object.Instantiate(Resources.Load("MiniGame/puzzleMask"))).transform;
            puzzleBlockMaskT.parent = destroyEachRoundT;
            puzzleBlockMaskT.position = new Vector3(_camControl.camPos.x, _camControl.camPos.y, MiniGame.ZLayer.transitionMask);
            puzzleBlockMaskT2 = ((GameObject) Object.Instantiate(Resources.Load("MiniGame/puzzleMask"))).transform;
            puzzleBlockMaskT2.parent = destroyEachRoundT;
            puzzleBlockMaskT2.position = new Vector3(_camControl.camPos.x, _camControl.camPos.y, MiniGame.ZLayer.transitionMask);
            // Same prefab as the first mask, rotated 180 degrees about z; PreStartGame2 moves the
            // two masks apart in opposite directions.
            puzzleBlockMaskT2.eulerAngles = new Vector3(0, 0, 180);

            if (emptyBlock == null) {
                emptyBlock = new bool[puzzleWidth * puzzleHeight];
            }
            #endregion

            #region
            puzzleBlock = new MiniGame.PuzzleBlockM[puzzleWidth * puzzleHeight];
            puzzleGemsByCol = new List<MiniGame.PuzzleGemM>[puzzleWidth];
            puzzleBlocksByCol = new List<MiniGame.PuzzleBlockM>[puzzleWidth];
            #endregion

            #region
            {
                Material whiteShadeDecoMat = new Material((Material) Resources.Load("BossResources/puzzleBoardDecorationMat"));
                whiteShadeDecoMat.color = Color.white;

                // Two halves of one decoration texture (u 0 to 0.5 and 0.5 to 1), each placed by
                // setting GUILibObject.tmpT right after the picture is added. The second one sits
                // 0.1 lower in z than the first.
                GUILib.addPicRelateToWidth(0, 0, 0.1f, 0.2f, whiteShadeDecoMat, new Float4(0, 0, 0.5f, 1));
                GUILibObject.tmpT.position = new Vector3(0.08471792f, -0.7009063f, 4.9f) + MiniGameHandler.miniGameCameraOffset;

                GUILib.addPicRelateToWidth(0, 0, 0.1f, 0.2f, whiteShadeDecoMat, new Float4(0.5f, 0, 0.5f, 1));
                GUILibObject.tmpT.position = new Vector3(3.842921f, -0.7296138f, GUILibObject.tmpT.position.z - 0.1f) + MiniGameHandler.miniGameCameraOffset;
            }

            //----초기화

            for (int i = 0; i < puzzleWidth; i++) {
                puzzleGemsByCol[i] = new List<MiniGame.PuzzleGemM>(puzzleHeight);
                puzzleBlocksByCol[i] = new List<MiniGame.PuzzleBlockM>(puzzleHeight);
            }
            #endregion

            #region
            // targetPos is the floor button position plus the camera offset. Both block masks
            // start at its y, and every corner and side mask is placed relative to it.
            targetPos = MiniGame_FloorAttribute.instance.buttonT.position + MiniGameHandler.miniGameCameraOffset;
            puzzleBlockMaskT2.position = new Vector3(puzzleBlockMaskT2.position.x, targetPos.y, puzzleBlockMaskT2.position.z);
            puzzleBlockMaskT.position = new Vector3(puzzleBlockMaskT.position.x, (targetPos.y), puzzleBlockMaskT.position.z);
            #endregion
            GameObject objMaskPrefab = (GameObject) Resources.Load("MiniGame/objMask");

            #region
            // Four corner masks, anchored at different corners, sit 5 units left or right of
            // targetPos, rotateMaskYOffSet above or below it, and 99 below the block mask in z.
            // The two just below targetPos (maskT, maskT3) go under puzzleBlockMaskT2, and the two
            // just above under puzzleBlockMaskT, so each pair moves with its block mask.
            maskT = ((GameObject) Object.Instantiate(objMaskPrefab)).transform;
            maskT1 = ((GameObject) Object.Instantiate(objMaskPrefab)).transform;
            maskT2 = ((GameObject) Object.Instantiate(objMaskPrefab)).transform;
            maskT3 = ((GameObject) Object.Instantiate(objMaskPrefab)).transform;
            tk2dUIMask maskT_UIMask;

            maskT_UIMask = maskT.gameObject.GetComponent<tk2dUIMask>();
            maskT_UIMask.anchor = tk2dBaseSprite.Anchor.UpperLeft;
            maskT_UIMask.Build();
            maskT_UIMask = maskT1.gameObject.GetComponent<tk2dUIMask>();
            maskT_UIMask.anchor = tk2dBaseSprite.Anchor.LowerLeft;
            maskT_UIMask.Build();
            maskT_UIMask = maskT2.gameObject.GetComponent<tk2dUIMask>();
            maskT_UIMask.anchor = tk2dBaseSprite.Anchor.LowerRight;
            maskT_UIMask.Build();
            maskT_UIMask = maskT3.gameObject.GetComponent<tk2dUIMask>();
            maskT_UIMask.anchor = tk2dBaseSprite.Anchor.UpperRight;
            maskT_UIMask.Build();
            
            maskT.position = new Vector3(targetPos.x - 5, targetPos.y - rotateMaskYOffSet, puzzleBlockMaskT.position.z - 99);
            maskT1.position = new Vector3(targetPos.x - 5, targetPos.y + rotateMaskYOffSet, puzzleBlockMaskT.position.z - 99);
            maskT2.position = new Vector3(targetPos.x + 5, targetPos.y + rotateMaskYOffSet, puzzleBlockMaskT.position.z - 99);
            maskT3.position = new Vector3(targetPos.x + 5, targetPos.y - rotateMaskYOffSet, puzzleBlockMaskT.position.z - 99);
            maskT.parent = puzzleBlockMaskT2;
            maskT3.parent = puzzleBlockMaskT2;
            maskT1.parent = puzzleBlockMaskT;
            maskT2.parent = puzzleBlockMaskT;
            #endregion

            #region
            // Both side masks sit on targetPos, anchored on opposite sides (middle-right and
            // middle-left), so each extends away from the centre until PreStartGame2 slides them
            // apart.
            rightMaskT = ((GameObject) Object.Instantiate(objMaskPrefab)).transform;
            leftMaskT = ((GameObject) Object.Instantiate(objMaskPrefab)).transform;

            maskT_UIMask = leftMaskT.gameObject.GetComponent<tk2dUIMask>();
            maskT_UIMask.anchor = tk2dBaseSprite.Anchor.MiddleRight;
            maskT_UIMask.Build();
            maskT_UIMask = rightMaskT.gameObject.GetComponent<tk2dUIMask>();
            maskT_UIMask.anchor = tk2dBaseSprite.Anchor.MiddleLeft;
            maskT_UIMask.Build();
            
            rightMaskT.position = new Vector3(targetPos.x, targetPos.y, puzzleBlockMaskT.position.z - 99);
            leftMaskT.position = new Vector3(targetPos.x, targetPos.y, puzzleBlockMaskT.position.z - 99);
            rightMaskT.parent = puzzleBlockMaskT;
            leftMaskT.parent = puzzleBlockMaskT;
            #endregion
            // Built last, once this round's destroyEachRoundT exists to be their parent.
            CreateScoreText();
        }

        /// <summary>
        /// Runs every frame while hooked. It adds the frame time, and once timePassed reaches
        /// allowedTime it sets isTimeUped. It ends the round only while waiting for input, turning
        /// off button detection first. With allowedTime 15, a move still running at 15 s delays End
        /// to the first later frame in WaitForMouseDownPhase.
        /// </summary>
        public void CheckTimeUp() {
            timePassed += Time.deltaTime;
            if (timePassed >= _miniGameInstance.allowedTime) {
                isTimeUped = true;
                if (currentPhase == Phase.WaitForMouseDownPhase) {
                    _camControl.buttonDetection.Disable(this);
                    End();
                }
            }
        }
        #region
        /// <summary>
        /// Accepted only while isEnded is set; _Start runs before the flag clears, and the
        /// CheckTimeUp hook is added each time so End can remove it.
        /// </summary>
        public void StartGame() {
            if (!isEnded) return;
            _Start();
            isEnded = false;
            UpdateControl.myEvent += CheckTimeUp;
            CoroutineControl.instance.StartCoroutine(CheckingFlash());
        }

        /// <summary>
        /// Resets the round counters and puts every mask back in its build-time layout: block masks
        /// at targetPos.y, corner rotations at zero, corner and side masks at their first
        /// positions. PreStartGame2 reads the corner masks' localPositions as its start values, so
        /// this must come first.
        /// </summary>
        public void SetStartUpGemPos() {
            ResetEachMiniGame();
            puzzleBlockMaskT2.position = new Vector3(puzzleBlockMaskT2.position.x, targetPos.y, puzzleBlockMaskT2.position.z);
            puzzleBlockMaskT.position = new Vector3(puzzleBlockMaskT.position.x, targetPos.y, puzzleBlockMaskT.position.z);

            maskT.eulerAngles = new Vector3(0, 0, 0);
            maskT1.eulerAngles = new Vector3(0, 0, 0);
            maskT2.eulerAngles = new Vector3(0, 0, 0);
            maskT3.eulerAngles = new Vector3(0, 0, 0);

            maskT.position = new Vector3(targetPos.x - 5, targetPos.y - rotateMaskYOffSet, puzzleBlockMaskT.position.z - 99);
            maskT1.position = new Vector3(targetPos.x - 5, targetPos.y + rotateMaskYOffSet, puzzleBlockMaskT.position.z - 99);
            maskT2.position = new Vector3(targetPos.x + 5, targetPos.y + rotateMaskYOffSet, puzzleBlockMaskT.position.z - 99);
            maskT3.position = new Vector3(targetPos.x + 5, targetPos.y - rotateMaskYOffSet, puzzleBlockMaskT.position.z - 99);
            rightMaskT.position = new Vector3(targetPos.x, targetPos.y, puzzleBlockMaskT.position.z - 99);
            leftMaskT.position = new Vector3(targetPos.x, targetPos.y, puzzleBlockMaskT.position.z - 99);
        }

        /// <summary>
        /// Loads the board and regenerates until IsValidPuzzle accepts it. posCounter is reset so
        /// CheckingFlash sees no move in progress.
        /// </summary>
        public void PreStartGame(bool useNo3GemRandom = false) {
            movePuzzleGem.posCounter = 0;

            while (true) {
                #region
                int[] newPuzzle = new int[puzzleWidth * puzzleHeight];

                #region
                // Copies the main puzzle's 6x5 area with the rows flipped: source row y goes to
                // row 4-y, so with width 6 source index 0 lands at index 24. Any value above DARK
                // is replaced with a random element.
                for (int yIndex = 0; yIndex < 5; yIndex++) {
                    for (int xIndex = 0; xIndex < 6; xIndex++) {
                        int oriIndex = yIndex * puzzleWidth + xIndex;
                        int newIndex = (4 - yIndex) * puzzleWidth + xIndex;
                        newPuzzle[newIndex] = Puzzle.instance.puzzleGems[oriIndex].element;
                        if (newPuzzle[newIndex] > GemType.DARK) newPuzzle[newIndex] = GemType.RandomVal;
                    }
                }
                #endregion

                // Fills rows 5 to 7 left to right, bottom row first. Each cell avoids the type
                // that would make three in a row with the two cells already placed to its left or
                // below; for row 5 the cells below come from the copied rows 4 and 3.
                if (useNo3GemRandom) {
                    #region
                    int newOpt;
                    bool pairBelow, pairLeft;
                    for (int i = 5; i < 8; i++) {
                        for (int j = 0; j < puzzleWidth; j++) {
                            pairBelow = false; pairLeft = false;
                            // pairLeft is set when the two cells to the left match, so this gem must not
                            // take their type.
                            if (j > 1 && newPuzzle[i * puzzleWidth + j - 1] == newPuzzle[i * puzzleWidth + j - 2]) {
                                pairLeft = true;
                            }
                            // pairBelow is set when the two cells below in the column match. For i of 5
                            // or more, j - width*2 never goes below index 0.
                            if (newPuzzle[i * puzzleWidth + j - puzzleWidth] == newPuzzle[i * puzzleWidth + j - (puzzleWidth * 2)]) {
                                pairBelow = true;
                            }

                            if (pairLeft && pairBelow) {
                                newOpt = NewPuzzleUtil.RandomElementExcept(MiniGame.GemType.ALL_GEMTYPE, newPuzzle[i * puzzleWidth + j - 1],
                                    newPuzzle[i * puzzleWidth + j - puzzleWidth]);
                            }
                            else if (pairLeft) {
                                newOpt = NewPuzzleUtil.RandomElementExcept(MiniGame.GemType.ALL_GEMTYPE, newPuzzle[i * puzzleWidth + j - 1]);
                            }
                            else if (pairBelow) {
                                newOpt = NewPuzzleUtil.RandomElementExcept(MiniGame.GemType.ALL_GEMTYPE,
                                    newPuzzle[i * puzzleWidth + j - puzzleWidth]);
                            }
                            else {
                                newOpt = MiniGame.GemType.RandomVal;
                            }
                            newPuzzle[i * puzzleWidth + j] = newOpt;
                        }
                    }
                    #endregion
                }
                else {
                    #region
                    // Every cell from index 30 on gets a random type; with width 6 that is row 5
                    // and above.
                    for (int i = 30; i < newPuzzle.Length; i++) {
                        newPuzzle[i] = MiniGame.GemType.RandomVal;
                    }
                    #endregion
                }

                // Applies the types to every cell, so every puzzleBlock entry must exist here.
                for (int i = 0; i < puzzleBlock.Length; i++) {
                    puzzleBlock[i].puzzleGemM.ChangeGem(newPuzzle[i]);
                }
                #endregion

                #region
                // The default accepts every board; a subclass override that rejects one makes the
                // loop copy the main puzzle again and redraw all random cells.
                if (IsValidPuzzle()) {
                    break;
                }
                #endregion
            }

            CoroutineControl.instance.StartCoroutine(PreStartGame2());
        }

        /// <summary>
        /// Opening animation. Over 0.25 s the side masks slide apart: with targetPos.x = 2 the
        /// right one goes from 2 to 4 and the left from 2 to 0. After a 0.15 s hold, each corner
        /// mask moves 0.1 away from the centre line and turns 30 degrees by 0.75 s.
        /// </summary>
        public IEnumerator PreStartGame2() {
            float y1 = maskT.localPosition.y;
            float y2 = maskT1.localPosition.y;
            float y3 = maskT2.localPosition.y;
            float y4 = maskT3.localPosition.y;

            AniLib.Self_AniCurve((float v, ref bool isEnd) => {
                rightMaskT.position = new Vector3(targetPos.x + targetPos.x * v, targetPos.y, rightMaskT.position.z);
                leftMaskT.position = new Vector3(targetPos.x - targetPos.x * v, targetPos.y, leftMaskT.position.z);
            }, new Keyframe(0, 0), new Keyframe(0.25f, 1));
            AniLib.Self_AniCurve((float v, ref bool isEnd) => {
                maskT.localPosition = new Vector3(maskT.localPosition.x, y1 - v * 0.1f, maskT.localPosition.z);
                maskT3.localPosition = new Vector3(maskT3.localPosition.x, y4 - v * 0.1f, maskT3.localPosition.z);

                maskT1.localPosition = new Vector3(maskT1.localPosition.x, y2 + v * 0.1f, maskT1.localPosition.z);
                maskT2.localPosition = new Vector3(maskT2.localPosition.x, y3 + v * 0.1f, maskT2.localPosition.z);

                v *= 30;
                maskT.eulerAngles = new Vector3(0, 0, -v);
                maskT1.eulerAngles = new Vector3(0, 0, v);
                maskT2.eulerAngles = new Vector3(0, 0, -v);
                maskT3.eulerAngles = new Vector3(0, 0, v);
            }, new Keyframe(0, 0), new Keyframe(0.15f, 0), new Keyframe(0.75f, 1));
            // After 0.35 s every gem is dimmed to about 0.3 alpha through the shared material.
            // puzzleBlockMaskT2 then moves from floor y to camera bottom - 0.4 over 0.9 s, and
            // puzzleBlockMaskT mirrors it about floor y (2*floor - v): with floor 1 and bottom -3,
            // one goes 1 to -3.4 and the other 1 to 5.4. At the end, alpha returns to 1 over 0.3 s
            // and the time bar animation plays.
            yield return new WaitForSeconds(0.35f);

            MiniGame.PuzzleGemM.mat.color = new Color(1, 1, 1, 0.29803923f);
            AniLib.Self_AniCurve((float v, ref bool isEnd) => {
                Vector3 ori = puzzleBlockMaskT2.position;
                ori.y = v;
                puzzleBlockMaskT2.position = ori;
                ori = puzzleBlockMaskT.position;
                ori.y = (MiniGame_FloorAttribute.instance.buttonT.position.y + MiniGameHandler.miniGameCameraOffset.y) * 2 - v;
                puzzleBlockMaskT.position = ori;
            }, new Keyframe(0, (MiniGame_FloorAttribute.instance.buttonT.position.y + MiniGameHandler.miniGameCameraOffset.y)),
                new Keyframe(0.9f, _camControl.bottom - 0.4f)).CreateEnd(AniEndAction.DestroySelf, t => {
                    AniLib.Self_AniCurve((float v, ref bool isEnd) => {
                        MiniGame.PuzzleGemM.mat.color = new Color(1, 1, 1, v);
                    }, new Keyframe(0, 0.29803923f), new Keyframe(0.3f, 1));
                    _miniGameInstance.miniGameUI.PlayTimeBarAni();
                });
        }

        /// <summary>
        /// Per-round counter reset, called by SetStartUpGemPos; isEnded and currentPhase are left
        /// as they are.
        /// </summary>
        public void ResetEachMiniGame() {
            combo = 0;
            isTimeUped = false;
            timePassed = 0;
            lastTime = 0;
            eachElementErased = new int[6];
            tutorDisplayedTime = 0;
            isFlashing = false;
        }
        #endregion

        /// <summary>
        /// Only boardT.Length is used, so emptyBlock and gemType need at least that many entries.
        /// All cells share one copy of the main board material with the normal shader. tmp holds a
        /// per-iteration copy of i, so each button reports its own index rather than the loop's
        /// final value.
        /// </summary>
        protected void CreatePuzzleBoard(bool[] emptyBlock, int[] gemType, Transform[] boardT, VoidDelegateInt buttonDownFunc) {
            Material newMat = new Material(Puzzle.boardT_Renderer.sharedMaterial);
            newMat.shader = ShaderLib.normalShader;

            #region
            for (int i = 0; i < boardT.Length; i++) {
                if (!emptyBlock[i]) {
                    int tmp = i;
                    puzzleBlock[i] = CreatePuzzleBlock(i, newMat, gemType[i]);
                    puzzleBlock[i].guiButton.buttonDownEvent += t => { buttonDownFunc(tmp); };

                    puzzleGemsByCol[puzzleBlock[i].xIndex].Add(puzzleBlock[i].puzzleGemM);
                    puzzleBlocksByCol[puzzleBlock[i].xIndex].Add(puzzleBlock[i]);
                }
            }
            #endregion
        }

        /// <summary>
        /// Checkerboard: a cell whose x and y have the same parity takes uv column 1/6 to 2/6, any
        /// other cell 2/6 to 3/6, both over v 0.43125 to 0.596875. Cells (0,0) and (1,1) share a
        /// look, and (1,0) differs. Cell centres are offset from the camera centre; with width 6,
        /// x=0 sits 2.5 blocks left of camPos.x.
        /// </summary>
        private MiniGame.PuzzleBlockM CreatePuzzleBlock(int index, Material mat, int gemType) {
            int xIndex = index % puzzleWidth;
            int yIndex = index / puzzleWidth;

            Transform newBoardT;
            if ((yIndex % 2 == 0) == (xIndex % 2 == 0)) {
                int uvSetting = 1;
                newBoardT = CreateRect.Create(widthOfGemBlock / 2, mat, new[] {
                    new Vector2(uvSetting / 6.0f, 0.43125f),
                    new Vector2(uvSetting / 6.0f, 0.596875f),
                    new Vector2((uvSetting + 1) / 6.0f, 0.596875f),
                    new Vector2((uvSetting + 1) / 6.0f, 0.43125f)
                }).transform;
            }
            else {
                int uvSetting = 2;
                newBoardT = CreateRect.Create(widthOfGemBlock / 2, mat, new[] {
                    new Vector2(uvSetting / 6.0f, 0.43125f),
                    new Vector2(uvSetting / 6.0f, 0.596875f),
                    new Vector2((uvSetting + 1) / 6.0f, 0.596875f),
                    new Vector2((uvSetting + 1) / 6.0f, 0.43125f)
                }).transform;
            }

            var posX = _camControl.camPos.x + ((-puzzleWidth / 2.0f) + xIndex + 0.5f) * widthOfGemBlock;
            var posY = _camControl.camPos.y + _camControl.height * normPuzzleYOffSet + ((-puzzleHeight / 2.0f) + yIndex + 0.5f) * widthOfGemBlock;

            newBoardT.position = new Vector3(posX, posY, MiniGame.ZLayer.puzzleBoard);
            newBoardT.parent = destroyEachRoundT;

            return new MiniGame.PuzzleBlockM(xIndex, yIndex, index, newBoardT, gemType, this);
        }

        /// <summary>
        /// Runs once per round because of the isEnded guard. It does subclass cleanup, clears the
        /// flash and hides score texts. It then writes each gem back to the main puzzle by undoing
        /// the row flip, ends the MiniGame and unhooks the timer. Finally puzzleBlockMaskT slides
        /// from above the top to below the bottom over 0.6 s.
        /// </summary>
        protected virtual void End() {
            if (isEnded) return;
            isEnded = true;
            DestroyEachTime();
            UnFlash();

            #region
            for (int i = 0; i < mText.Length; i++) {
                mText[i].myGO.SetActive(false);
            }
            #endregion

            #region
            for (int yIndex = 0; yIndex < 5; yIndex++) {
                for (int xIndex = 0; xIndex < 6; xIndex++) {
                    int oriIndex = yIndex * puzzleWidth + xIndex;
                    int newIndex = (4 - yIndex) * puzzleWidth + xIndex;

                    // For gems whose appearance is hidden, isHided is forced true for the element
                    // change and then restored, so the change happens in the hidden state while
                    // the flag keeps its value.
                    if (Puzzle.instance.puzzleGems[oriIndex].IsAppearanceHided()) {
                        bool oriValue = Puzzle.instance.puzzleGems[oriIndex].isHided;
                        Puzzle.instance.puzzleGems[oriIndex].isHided = true;
                        Puzzle.instance.puzzleGems[oriIndex].changeElement(puzzleBlock[newIndex].puzzleGemM.gemType, 32);
                        Puzzle.instance.puzzleGems[oriIndex].isHided = oriValue;
                    }
                    else {
                        Puzzle.instance.puzzleGems[oriIndex].changeElement(puzzleBlock[newIndex].puzzleGemM.gemType, 32);
                    }
                }
            }
            #endregion
            
            #region
            // MiniGame.End only acts while that game is Started, and it reports score and gear.
            _miniGameInstance.End();
            UpdateControl.myEvent -= CheckTimeUp;
            #endregion
            #region
            AniLib.Self_AniCurve((float v, ref bool isEnd) => {
                Vector3 ori = puzzleBlockMaskT.position;
                ori.y = v;
                puzzleBlockMaskT.position = ori;
            }, new Keyframe(0, _camControl.bottom + _camControl.height + 0.4f), new Keyframe(0.6f, _camControl.bottom - 0.4f));
            #endregion
        }

        protected virtual void _Start() {
        }
        #region

        /// <summary>
        /// The default returns empty arrays, so Flash shows neither a highlight nor an arrow.
        /// </summary>
        protected virtual int[] GetFlashIndex(out int[] arrowIndex) {
            arrowIndex = new int[0];
            return new int[0];
        }

        protected virtual void DestroyEachTime() {
        }
        #endregion
        protected virtual bool IsValidPuzzle() {
            return true;
        }

        #region
        /// <summary>
        /// Polls every 0.05 s until time is up or more than two tutor flashes have shown. It
        /// flashes only while waiting for input with no move started and nothing already flashing;
        /// isFlashing stays set until UnFlash, so it flashes once per idle stretch.
        /// </summary>
        private IEnumerator CheckingFlash() {
            while (true) {
                if (isTimeUped) {
                    break;
                }
                if (tutorDisplayedTime > 2) {
                    break;
                }

                if (currentPhase == Phase.WaitForMouseDownPhase && movePuzzleGem.posCounter == 0 && !isFlashing) {
                    if (autoHandleTutorDisplayTime) {
                        tutorDisplayedTime++;
                    }
                    Flash();
                }
                yield return new WaitForSeconds(0.05f);
            }
        }

        /// <summary>
        /// The colour comes from the first flashed gem's type: 1 gives blue at alpha 0.5, 3 green,
        /// 2, 4 and 5 red, 6 red at 0.4, and anything else white at 0.2. Any previous arrow is
        /// destroyed even when there is no new one.
        /// </summary>
        protected void Flash() {
            if (isFlashing) return;
            isFlashing = true;

            #region
            int[] arrowIndex = null;
            int[] flashIndex = GetFlashIndex(out arrowIndex);

            {
                if (flashIndex.Length != 0) {
                    Renderer[] flashingRenderer = new Renderer[flashIndex.Length];
                    for (int i = 0; i < flashingRenderer.Length; i++) {
                        flashingRenderer[i] = puzzleBlock[flashIndex[i]].puzzleGemM.myR;
                    }

                    Color color = Color.white;
                    float alpha = 0.2f;
                    switch (puzzleBlock[flashIndex[0]].puzzleGemM.gemType) {
                        case 1:
                            color = new Color(0, 0, 1);
                            alpha = 0.5f;
                            break;
                        case 2:
                            color = new Color(1, 0, 0);
                            break;
                        case 3:
                            color = new Color(0, 1, 0);
                            break;
                        case 4:
                            color = new Color(1, 0, 0);
                            break;
                        case 5:
                            color = new Color(1, 0, 0);
                            break;
                        case 6:
                            color = new Color(1, 0, 0);
                            alpha = 0.4f;
                            break;
                    }
                    Flash3(flashingRenderer, true, 1, Shader.Find("Eltator/Flash"), color, alpha);
                }
            }

            if (arrowT != null) {
                Object.Destroy(arrowT.gameObject);
            }
            #endregion

            #region
            // Drops each inner arrow point that lies in line with both of its neighbours, either
            // all in one row or with equal dx/dy slopes; the end points are always kept. With
            // width 6, the path 0,1,2,8 loses 1 (all in row 0) and becomes 0,2,8.
            if (arrowIndex == null || arrowIndex.Length == 0) return;

            bool[] needRemove = new bool[arrowIndex.Length];
            {
                for (int i = 1; i < arrowIndex.Length - 1; i++) {
                    int oldIx = arrowIndex[i - 1] % puzzleWidth;
                    int oldIy = arrowIndex[i - 1] / puzzleWidth;
                    int nowIx = arrowIndex[i] % puzzleWidth;
                    int nowIy = arrowIndex[i] / puzzleWidth;
                    int newIx = arrowIndex[i + 1] % puzzleWidth;
                    int newIy = arrowIndex[i + 1] / puzzleWidth;

                    if ((oldIy == nowIy && oldIy == newIy) ||
                        Mathf.Approximately((float) (oldIx - nowIx) / (float) (oldIy - nowIy), (float) (nowIx - newIx) / (float) (nowIy - newIy))) {
                        needRemove[i] = true;
                    }
                }
            }

            for (int i = 0; i < arrowIndex.Length; i++) {
                if (needRemove[i]) {
                    arrowIndex[i] = -1;
                }
            }
            arrowIndex = ArrayLib.RemoveAll(arrowIndex, -1);

            // Arrow points are the cell centres, moved to tutorArrow depth.
            Vector3[] arrowPos = new Vector3[arrowIndex.Length];
            {
                for (int i = 0; i < arrowPos.Length; i++) {
                    arrowPos[i] = puzzleBlock[arrowIndex[i]].myT.position;
                    arrowPos[i].z = MiniGame.ZLayer.tutorArrow;
                }
            }

            arrowT = NewPuzzleUtil.DrawArrow2(arrowPos, 0.1f, false);
            #endregion
        }

        /// <summary>
        /// UnFlash3 runs even when isFlashing is false, so a leftover Flash3 is always undone; the
        /// arrow is removed only when isFlashing was set.
        /// </summary>
        protected void UnFlash() {
            UnFlash3();
            if (!isFlashing) return;
            isFlashing = false;

            if (arrowT != null) {
                Object.Destroy(arrowT.gameObject);
            }
        }

        /// <summary>
        /// r must not be empty, since r[0] is read. Each renderer's own material gets the shader
        /// and an Animate_Color moving from alpha 1 to flashAlpha. With unFlash set, any earlier
        /// flash is cleared first and -1 is passed in place of aniLoopTime * 2, with the end action
        /// then switched to Stop.
        /// </summary>
        protected void Flash3(Renderer[] r, bool unFlash, float aniLoopTime, Shader overrideShader, Color rgbColor, float flashAlpha) {
            if (flashingR3 != null && unFlash) UnFlash3();
            flashingR3 = new Renderer[r.Length];
            beforeFlashShader3 = r[0].sharedMaterial.shader;

            flashingR3 = new Renderer[r.Length];
            flashingAni3 = new Animate_Color[r.Length];

            for (int i = 0; i < r.Length; i++) {
                flashingR3[i] = r[i];
                if (overrideShader != null) {
                    r[i].material.shader = overrideShader;
                }
                else {
                    r[i].material.shader = ShaderLib.monsterFlashShader;
                }

                if (unFlash) {
                    var progress = new Color[2];
                    progress[0] = new Color(rgbColor.r, rgbColor.g, rgbColor.b, 1.0f);
                    progress[1] = new Color(rgbColor.r, rgbColor.g, rgbColor.b, flashAlpha);

                    flashingAni3[i] = r[i].gameObject.AddComponent<Animate_Color>()
                        .init(progress, aniLoopTime, CurveMode.SlowInSlowOut, -1, AniEndAction.Reset);
                    flashingAni3[i].aniEndAction = AniEndAction.Stop;
                }
                else {
                    var progress = new Color[2];
                    progress[0] = new Color(rgbColor.r, rgbColor.g, rgbColor.b, 1.0f);
                    progress[1] = new Color(rgbColor.r, rgbColor.g, rgbColor.b, flashAlpha);

                    flashingAni3[i] = r[i].gameObject.AddComponent<Animate_Color>()
                        .init(progress, aniLoopTime, CurveMode.SlowInSlowOut, aniLoopTime * 2, AniEndAction.Stop);
                }
            }
        }

        /// <summary>
        /// Puts the shared PuzzleGemM.mat back on every flashed renderer, ends its animator and
        /// clears the list, so a second call returns at once.
        /// </summary>
        protected void UnFlash3() {
            if (flashingR3 == null) return;

            for (int i = 0; i < flashingR3.Length; i++) {
                flashingR3[i].sharedMaterial = MiniGame.PuzzleGemM.mat;
                if (flashingAni3[i] != null) {
                    flashingAni3[i].endBehaviour();
                }
                flashingR3[i] = null;
            }
            flashingR3 = null;
        }
        #endregion

        protected void CommonDestroy() {
        }

        #region
        /// <summary>
        /// Each of the ten texts gets its own copy of the font material, so fading one number does
        /// not fade the others.
        /// </summary>
        private void CreateScoreText() {
            MFont font = MFont.GetFont(MFont.FontName.DefaultColorFont);

            for (int i = 0; i < mText.Length; i++) {
                mText[i] = new GameObject().AddComponent<MText>();
                mText[i].ReInit(0.2f, 10, font, new Material(font.GetMat()));
                mText[i].lineSpacingY = 0.02f;
                mText[i].myT.parent = destroyEachRoundT;
            }
        }
        
        /// <summary>
        /// The counter advances before use, so the first call takes slot 1 and the slots go round
        /// in a ring. If the chosen slot is still showing, the number is skipped rather than held
        /// back.
        /// </summary>
        protected void DisplayText(int text, Vector3 pos, int element) {
            pos.z = MiniGame.ZLayer.puzzleGemScoreText;
            textCounter++;
            if (textCounter >= mText.Length) textCounter = 0;

            if (!textDisplaying[textCounter]) {
                mText[textCounter].text = "#\n" + text;
                CoroutineControl.instance.StartCoroutine(DisplayingText(textCounter, pos, element));
            }
        }

        /// <summary>
        /// Shows a number for about 1.7 s. A scale pop plays over the first 0.6 s and the text
        /// holds until 1.2 s. Over the next 0.5 s it rises 0.25 units, and in the second half alpha
        /// = 1 - 2(v - 0.5), so v = 0.75 gives 0.5. It is then hidden and the slot freed.
        /// </summary>
        private IEnumerator DisplayingText(int textID, Vector3 pos, int element) {
            textDisplaying[textID] = true;
            mText[textID].myT.position = pos;
            mText[textID].myGO.SetActive(true);

            mText[textID].mat.color = Color.white;

            AniLib.Self_AniCurve((float v, ref bool isEnd) => {
                mText[textID].myT.localScale = new Vector3(v, v, v);
            }, new Keyframe(0, 1), new Keyframe(0.3f, 1.1f), new Keyframe(0.6f, 1.05f));

            yield return new WaitForSeconds(1.2f);
            #region
            AniLib.Self_AniCurve((float v, ref bool isEnd) => {
                if (v > 0.5f) {
                    Color ori = mText[textID].mat.color;
                    ori.a = 1 - 2 * (v - 0.5f);
                    mText[textID].mat.color = ori;
                }
                mText[textID].myT.position = pos + new Vector3(0, v / 4, 0);
            }, new Keyframe(0, 0), new Keyframe(0.5f, 1));

            yield return new WaitForSeconds(0.5f);
            #endregion
            mText[textID].myGO.SetActive(false);
            textDisplaying[textID] = false;
        }

        /// <summary>
        /// Index of the slot used last; DisplayText advances it before each use.
        /// </summary>
        private int textCounter;
        #endregion
    }

    /// <summary>
    /// The base version scores nothing and returns 0.
    /// </summary>
    public virtual int UpdateScore(int numErased, int numExtraErased, int combo) { return 0; }
}
