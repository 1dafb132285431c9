/*
 * Runs a three-column slot machine on the world map, from fetching a result to showing its reward
 * animation. Create builds the single instance from a prefab. Start wires the buttons, builds a
 * strip of nine icon sprites per column and slides the machine into view. A tap on the start
 * button spends an attempt through a server call. The returned pattern then goes through Activate:
 * SetMachine, SetSpeedLimit and ShuffleIconIndex, then Play. From then on Update drives each
 * column through its SlotState until all three reach End, and CheckEndSlotAnimation resets the
 * machine and opens the item animation, whose callback restores input.
 */
using UnityEngine;

#region Class impl
public class WorldMap_SlotMachineController : iMonoBehaviour
{
    #region Singleton:WorldMap_WorldMapTransitionLayer
    /// <summary>
    /// Holds the one live controller; Create returns it while set, and Destroy clears it so the
    /// next Create loads a fresh prefab.
    /// </summary>
    private static WorldMap_SlotMachineController _instance;

    #region ColumnMachineType
    /// <summary>
    /// Texture bundles loaded by _CheckAssets when the instance is created and unloaded again in
    /// Destroy.
    /// </summary>
    public ResourcesManager.TextureLoader.LiquidableAssets[]    bundleAssets;

    /// <summary>
    /// Chosen per column by MachineStatus. NORMAL ends right after Decelerate. The DROP types go on
    /// through MaintainSlowSpeed, Pause and DropWin or DropLose. The SLOW types go on through
    /// MaintainSlowSpeed and Slower.
    /// </summary>
    public enum ColumnMachineType
    {
        NORMAL = 0,
        DROP_W = 1, //descend finally
        DROP_L = 2, //descend finally
        SLOW_W = 3, //the win icon is the third icon
        SLOW_L = 4  //the win icon is not the third icon
    }
    #endregion ColumnMachineType

    /// <summary>
    /// Ordinals 0 to 8 match the icon IDs used everywhere else: the list index in slotMachineIcons,
    /// the number in the sprite name and the converted values in resultIconIndex.
    /// </summary>
    public enum Icons {
        ZENTATIX,                // 0
        WATER_SLIME,            // 1
        FIRE_SLIME,             // 2
        EARTH_SLIME,            // 3
        LIGHT_SLIME,            // 4
        DARK_SLIME,             // 5
        LOKI,                   // 6
        DAJI,                   // 7
        FREYJA                  // 8
    }

    /// <summary>
    /// Sprites built per column and the modulus used when wrapping icons to the top;
    /// IsApproachTarget and SetMachine use literal 9 and 8 that assume this value.
    /// </summary>
    public int numOfTotalIcons = 9;

    /// <summary>
    /// Per-column state read by CheckState and ChangeSpeed. Stop is the default value of a fresh
    /// array, and Update skips columns in Stop or End, so only StartMoveSlot sets a column going.
    /// </summary>
    public enum SlotState
    {
        Stop,
        StartMove,
        ReachMoveTime,
        Decelerate,
        MaintainSlowSpeed,
        Pause, //pause then drop to win/lose column on fourth icons
        DropWin,
        DropLose,
        Slower,
        End,
    }

    /// <summary>
    /// Key is the column index; each list holds that column's nine sprites, and the list index
    /// equals the icon ID, so resultIconIndex values index straight into it. SetIconColumns adds
    /// the keys, so calling it twice would throw on the duplicate key.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<tk2dSprite>> slotMachineIcons = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<tk2dSprite>>();
    public System.Collections.Generic.List<int[]> iconSlotIndex = new System.Collections.Generic.List<int[]>();
    /// <summary>
    /// Vertical spacing between icons. It also sets the visible window, from -iconSizeY/2 to
    /// iconSizeY/2, and the snap tolerance of iconSizeY/10.
    /// </summary>
    public float iconSizeY;
    /// <summary>
    /// Static, so it is read once when the class is first used; Create adds it to the machine's
    /// final Y position.
    /// </summary>
    static float buffer = Common.WORLDMAP_SLOTMACHINE_BUFFER_Y;

    /// <summary>
    /// Key ranges group the endings: 0 is all normal, 1 to 6 hold triples of icon 0, 50 to 55 hold
    /// triples of other icons, and 100 to 105 hold pairs. MachineStatus assigns the stored array
    /// itself to columnMachine, so the in-place swaps in ShuffleIconIndex also reorder the entry
    /// kept here.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, ColumnMachineType[]> columnMachinesOption = new System.Collections.Generic.Dictionary<int, ColumnMachineType[]>() {
        //All normal columns
        { 0,    new ColumnMachineType[] { ColumnMachineType.NORMAL, ColumnMachineType.NORMAL, ColumnMachineType.NORMAL } },
        //All same icons - column 1,2: normal column 3: slow win column
        { 1,    new ColumnMachineType[] { ColumnMachineType.NORMAL, ColumnMachineType.NORMAL, ColumnMachineType.SLOW_W } },
        //All same icons - column 1: normal column 2: slow win column 3: normal column
        { 2,    new ColumnMachineType[] { ColumnMachineType.NORMAL, ColumnMachineType.SLOW_W, ColumnMachineType.NORMAL } },
        //All same icons - column 1: slow win column 2,3: normal column
        { 3,    new ColumnMachineType[] { ColumnMachineType.SLOW_W, ColumnMachineType.NORMAL, ColumnMachineType.NORMAL } },
        //All same icons - column 1,2: normal column 3: drop win column
        { 4,    new ColumnMachineType[] { ColumnMachineType.NORMAL, ColumnMachineType.NORMAL, ColumnMachineType.DROP_W } },
        //All same icons - column 1: normal column 2: drop win column 3: normal column
        { 5,    new ColumnMachineType[] { ColumnMachineType.NORMAL, ColumnMachineType.DROP_W, ColumnMachineType.NORMAL } },
        //All same icons - column 1: drop win column 2,3: normal column
        { 6,    new ColumnMachineType[] { ColumnMachineType.DROP_W, ColumnMachineType.NORMAL, ColumnMachineType.NORMAL } },
        //All same icons - fire column 1,2: normal column 3: slow win column
        { 50,    new ColumnMachineType[] { ColumnMachineType.NORMAL, ColumnMachineType.NORMAL, ColumnMachineType.SLOW_W } },
        //All same icons - fire column 1,2: normal column 3: drop column
        { 51,    new ColumnMachineType[] { ColumnMachineType.NORMAL, ColumnMachineType.NORMAL, ColumnMachineType.DROP_W } },
        //All same icons - fire column 1: normal column 2: slow win column 3: normal column
        { 52,    new ColumnMachineType[] { ColumnMachineType.NORMAL, ColumnMachineType.SLOW_W, ColumnMachineType.NORMAL  } },
        //All same icons - fire column 1: normal column 2: drop column 3: normal column
        { 53,    new ColumnMachineType[] { ColumnMachineType.NORMAL, ColumnMachineType.DROP_W, ColumnMachineType.NORMAL  } },
        //All same icons - fire column 1: slow win 2,3: normal column
        { 54,    new ColumnMachineType[] { ColumnMachineType.SLOW_W, ColumnMachineType.NORMAL, ColumnMachineType.NORMAL  } },
        //All same icons - fire column 1: drop win column 2,3: normal column
        { 55,    new ColumnMachineType[] { ColumnMachineType.DROP_W, ColumnMachineType.NORMAL, ColumnMachineType.NORMAL  } },
        //2 same icons - column 1,2: normal column 3: slow lose column
        { 100,    new ColumnMachineType[] { ColumnMachineType.NORMAL, ColumnMachineType.NORMAL, ColumnMachineType.SLOW_L } },
        //2 same icons - column 1,2: normal column 3: lose column
        { 101,    new ColumnMachineType[] { ColumnMachineType.NORMAL, ColumnMachineType.NORMAL, ColumnMachineType.DROP_L } },
        //2 same icons - column 1: normal column 2: slow lose column 3: normal column
        { 102,    new ColumnMachineType[] { ColumnMachineType.NORMAL, ColumnMachineType.SLOW_L, ColumnMachineType.NORMAL } },
        //2 same icons - column 1: normal column 2: lose column 3: normal column
        { 103,    new ColumnMachineType[] { ColumnMachineType.NORMAL, ColumnMachineType.DROP_L, ColumnMachineType.NORMAL } },
        //2 same icons - column 1: slow lose column 2,3: normal column
        { 104,    new ColumnMachineType[] { ColumnMachineType.SLOW_L, ColumnMachineType.NORMAL, ColumnMachineType.NORMAL } },
        //2 same icons - column 1: lose column 2,3: normal column
        { 105,    new ColumnMachineType[] { ColumnMachineType.DROP_L, ColumnMachineType.NORMAL, ColumnMachineType.NORMAL } }
    };

    /// <summary>
    /// Maps a converted icon ID to the element sent to the item animation. SetMachine looks every
    /// result up here, so an ID that is not a key (0 to 9) throws KeyNotFoundException.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, Element.ID> iconsElementDict = new System.Collections.Generic.Dictionary<int, Element.ID> { 
        { 0, Element.ID.WATER }, //Zentatix: no element
        { 1, Element.ID.WATER },
        { 2, Element.ID.FIRE },
        { 3, Element.ID.GRASS },
        { 4, Element.ID.LIGHT },
        { 5, Element.ID.DARK },
        { 6, Element.ID.DARK }, //Loki
        { 7, Element.ID.DARK }, //Daji
        { 8, Element.ID.GRASS }, //Freyja
        { 9, Element.ID.WATER }
    };
    
    public GameObject slotMachine;
    public Button startButton;
    public Button clickDection_Btn;
    /// <summary>
    /// Three counter sprites, most significant first, filled by SetDigits.
    /// </summary>
    public tk2dSprite[] digits;
    /// <summary>
    /// One parent transform per column; its length decides how many sprite lists SetIconColumns
    /// builds.
    /// </summary>
    public Transform[] iconColumns;

    /// <summary>
    /// Off-screen offset: the machine slides from here down to 0 in Start and back up to here in
    /// OnExit.
    /// </summary>
    private float initSlotMachineY = 550f;

    /// <summary>
    /// Set by Activate; until then Update does nothing.
    /// </summary>
    private bool isActivated;
    /// <summary>
    /// True from Activate until every column reaches End. It also stops the end check from starting
    /// again on later frames and gates the start button in EnableButtonAction.
    /// </summary>
    private bool isAnimationPlaying;

    public ColumnMachineType[] columnMachine = new ColumnMachineType[3];

    /// <summary>
    /// Replaced with a new array of Stop values by ResetSlotMachine after each spin.
    /// </summary>
    public SlotState[] slotStatus = new SlotState[3];
    /// <summary>
    /// Time.time at which StartMoveSlot set each column moving.
    /// </summary>
    public float[] startMoveTime = new float[3];
 
    /// <summary>
    /// Downward speed in units per second; MoveIcons lowers each sprite's Y by ySpeed times
    /// deltaTime every frame.
    /// </summary>
    public float[] ySpeed = new float[3];
    public float minBaseYSpeed = 100;
    public float maxBaseYSpeed = 1500;
    public float yBaseAcceleration = 500;
    /// <summary>
    /// Per-spin limits randomised from the base values by SetSpeedLimit, so the columns spin
    /// slightly out of step.
    /// </summary>
    private float[] maxYSpeed = new float[3];
    private float[] minYSpeed = new float[3];
    private float[] yAcceleration = new float[3];

    /// <summary>
    /// Fraction of each base value used as random spread; with the defaults the maximum speed falls
    /// in 1500 to 1650, the minimum in 100 to 110 and the acceleration in 450 to 550.
    /// </summary>
    private float randomFactor = 0.1f;

    public int minDecreaseMoveStepDistance;

    /// <summary>
    /// Result icon per column. It arrives 1-based from the server, and SetMachine converts it to
    /// 0-based IDs before any column logic reads it.
    /// </summary>
    public int[] resultIconIndex = new int[3];
    public Element.ID[] iconsElement = new Element.ID[3] { Element.ID.WATER, Element.ID.WATER, Element.ID.WATER };

    public Animation coinIn_Anim;
    public GameObject coin;
    public AudioSource audioSource;

    #region Time interval of SlotStatus
    //index  : column index
    //content: timer of slot column at its current slot state
    public float[] columnStateTimer = new float[3];

    /// <summary>
    /// StartMove leaves its state only once this long has passed since StartMoveSlot and the column
    /// is at full speed. _Normal and _FastForward overwrite this value and state3_decelTime, so
    /// inspector values for these two do not survive Start.
    /// </summary>
    public float state1_maxTime = 3f;
    public float state2_moveTime = 2f;
    public float state3_decelTime = 0.5f;
    /// <summary>
    /// The DROP and SLOW paths compare this against the timer set on entering Decelerate, which is
    /// not reset on entering MaintainSlowSpeed. With the defaults of 0.5 and 0.5, that state
    /// therefore passes on its first check.
    /// </summary>
    public float state4_maintainSlowSpeedTime = 0.5f;
    public float state5_pauseTime = 0.3f;
    public float state6_dropTime = 1f;
    public float state8_slowerTime = 0.5f;
    #endregion

    /// <summary>
    /// Update skips all column work while this is true.
    /// </summary>
    private bool isApplicationPaused;

    /// <summary>
    /// Same as returning _instance directly: null until Create has run and again after Destroy.
    /// </summary>
    public static WorldMap_SlotMachineController instance
    {
        get{
            if (_instance != null)
                return _instance;
            return null;
        }
    }

    public static WorldMap_SlotMachineController Create(Transform parent)
    {
        // A second call reuses the live instance and ignores the new parent.
        if (_instance != null)
            return _instance;

        _instance = ResourcesManager.PrefabLoader.Load<WorldMap_SlotMachineController>(ResourcesManager.PrefabLoader.ID.WorldMap_SlotMachine_Prefab);
        if (parent != null)
        {
            _instance.transform.parent = parent;
            _instance.transform.localPosition = new Vector3(340f, -480f, 0f);
        }

        _instance.transform.localScale = new Vector3(1f, 1f, 1f);
        // This final position, with the buffer added to Y and depth 1250, applies whether or not a
        // parent was given.
        _instance.transform.localPosition = new Vector3(340.5f, -430f + buffer, 1250f);
        _instance._CheckAssets();

        return _instance;
    }
    #endregion Singleton:WorldMap_WorldMapTransitionLayer

    #region Method:Public
    /// <summary>
    /// Releases the textures and the singleton before destroying the object. The audio source is
    /// destroyed on its own, because PlaySound may have created it as a separate root GameObject
    /// that destroying this object would not remove.
    /// </summary>
    public void Destroy()
    {
        ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(bundleAssets, true);

        _instance = null;
        GameObject.Destroy(base.gameObject);

        if (audioSource != null)
        {
            audioSource.Stop();
            GameObject.Destroy(audioSource.gameObject);
        }
    }
    #endregion

    #region Method:Private
    #region Monobehaviour
    void Start()
    {
        // The full-screen detection button is hidden here and only shown by Activate, so a tap can
        // fast-forward only while a spin is running.
        clickDection_Btn.onFingerDown = (v2) =>
        {
            _FastForward();
        };
        clickDection_Btn.gameObject.SetActive(false);
        // Restores the default timings and a time scale of 1 before any spin.
        _Normal();

        startButton.onTap += delegate()
        {
            // Attempts are checked on the client first; with none left, the server is not called
            // and a dialog is shown instead.
            if (Game.runtimeData.user.worldmapSlotMachineData != null && Game.runtimeData.user.worldmapSlotMachineData.worldmapSlotMachineCount > 0) {

                // On success the spend is confirmed, so all navigation is locked at once; the
                // pattern and rewards are then read from the runtime data filled by this call.
                Game.GetWorldMapSlotMachineReward(delegate() {
                    startButton.enable = false;
                    startButton.enableHover = false;
                    startButton.enableLongTap = false;

                    ViewController.currentView.backBtn.enable = false;
                    ViewController.currentView.backBtn.enableLongTap = false;
                    ViewController.currentView.backBtn.enableHover = false;
                    InputListener.enabledback = false;

                    MenuLayer.GetHeader().prefBtn.GetComponent<Button>().enable = false;
                    MenuLayer.DisableHelperTouchAction();

                    //For testing
                    UnityEngine.Debug.Log("slotmachineAttemptRemaining: " + Game.runtimeData.user.worldmapSlotMachineData.worldmapSlotMachineCount);
                    currRewards = Game.runtimeData.slotmachineReward.rewards;
                    resultIconIndex = Game.runtimeData.slotmachineReward.resultPattern;
                    UnityEngine.Debug.Log("resultIconIndex: " + resultIconIndex[0] + ", resultIconIndex: " + resultIconIndex[1] + ", resultIconIndex: " + resultIconIndex[2]);

                    StartCoroutine(Activate());
                }, delegate() {
                    DialogBuilder pd = PresetDialog.Create.Network_Failed(delegate() {
                    }, null);
                    pd.Show();
                });
            } else
            {
                DialogBuilder db = new DialogBuilder();
                db.SetTitle(Locale.t("LABEL_1269"));
                db.SetMessage(Locale.t("LABEL_1270"));
                db.AddButton(Locale.t("LABEL_OK"), null);
                db.Show();
            }
        };

        // Sprites must exist before Update or SetMachine indexes slotMachineIcons.
        SetIconColumns();

        iTween.EaseType easeType = iTween.EaseType.easeInOutElastic;
        float duration = 1.5f;

        // Slides the machine from 550 down to 0 over 1.5 s with an elastic ease, then shows the
        // start button and fades its alpha from 0 to 1 over 0.2 s.
        slotMachine.transform.localPosition = new Vector3(0, initSlotMachineY, 0f);
        iTween.ValueTo(this.gameObject, iTween.Hash("from", initSlotMachineY, "to", 0f, "time", duration, "easetype", easeType,
            "onupdate", (System.Action<object>)((newVal) => {
                float v = (float)newVal;
                slotMachine.transform.localPosition = new Vector3(0, v, 0f);
            }),
            "oncomplete", (System.Action<object>)((newVal) => {
                startButton.SetActive(true);
                iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.2f,
                    "onupdate", (System.Action<object>)((newValue) => {
                        float tmp = (float)newValue;
                        startButton.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, tmp);
                    })
                ));
            })
        ));

        SetDigits(Game.runtimeData.user.worldmapSlotMachineData.worldmapSlotMachineCount);
    }

    /// <summary>
    /// Shows the coin, starts its Animation component and polls isPlaying once per frame. When the
    /// animation finishes, the counter is refreshed and the coin is hidden; Activate waits for this
    /// whole coroutine.
    /// </summary>
    System.Collections.IEnumerator PlayCoinAnimation() {
        yield return new WaitForSeconds(0.25f);
        coin.SetActive(true);
        coinIn_Anim.enabled = true;
        while (coinIn_Anim.isPlaying) {
            yield return null;
        }

        SetDigits(Game.runtimeData.user.worldmapSlotMachineData.worldmapSlotMachineCount);
        coin.SetActive(false);
    }

    /// <summary>
    /// Icons 0 to 7 stack upward from the window at 0, and icon 8 sits one slot below it. With
    /// iconSizeY 100 they are at 0, 100 and so on up to 700, with icon 8 at -100. Because the strip
    /// moves down, the icons pass the window in rising ID order, wrapping from 8 back to 0.
    /// </summary>
    void SetIconColumns() 
    {

        for (int i = 0; i < iconColumns.Length; i++)
        {
            System.Collections.Generic.List<tk2dSprite> icons = new System.Collections.Generic.List<tk2dSprite>();
            slotMachineIcons.Add(i, icons);
            for (int j = 0; j < numOfTotalIcons; j++)
            {
                tk2dSprite icon = ResourcesManager.PrefabLoader.Load<tk2dSprite>(ResourcesManager.PrefabLoader.ID.WorldMap_SlotMachine_Icon_Prefab, iconColumns[i]);
                icon.SetSprite(GetIconSpriteName(j));
                if (j != numOfTotalIcons - 1)
                {
                    icon.transform.localPosition = new Vector3(0, j * iconSizeY, 0f);
                }
                else 
                {
                    icon.transform.localPosition = new Vector3(0, -iconSizeY, 0f);
                }
                slotMachineIcons[i].Add(icon);
            }

        }
    }

    /// <summary>
    /// Values above 999 show 999 and negatives show 000. Otherwise digits are filled from the last
    /// sprite back; for 42 the sprites read 0, 4, 2.
    /// </summary>
    void SetDigits(int remaining) {
        

        if (remaining > 999)
        {
            digits[0].SetSprite("9");
            digits[1].SetSprite("9");
            digits[2].SetSprite("9");
        }
        else if (remaining < 0)
        {
            digits[0].SetSprite("0");
            digits[1].SetSprite("0");
            digits[2].SetSprite("0");
        }
        else {
            for (int i = digits.Length - 1; i >= 0; i--)
            {
                digits[i].SetSprite((remaining % 10).ToString());
                remaining /= 10;
            }
        }
    }

    /// <summary>
    /// Locks input again, because this also runs after the coin animation. It then shows the
    /// fast-forward detection button before the columns start.
    /// </summary>
    System.Collections.IEnumerator Activate() 
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.EASTER_2017_COIN));
        yield return StartCoroutine(PlayCoinAnimation());

        SetDigits(Game.runtimeData.user.worldmapSlotMachineData.worldmapSlotMachineCount);
        startButton.gameObject.GetComponent<tk2dSprite>().SetSprite("notpushed-red");
        startButton.enable = false;
        startButton.enableHover = false;
        startButton.enableLongTap = false;

        clickDection_Btn.gameObject.SetActive(true);

        ViewController.currentView.backBtn.enable = false;
        ViewController.currentView.backBtn.enableLongTap = false;
        ViewController.currentView.backBtn.enableHover = false;
        InputListener.enabledback = false;

        MenuLayer.GetHeader().prefBtn.GetComponent<Button>().enable = false;
        MenuLayer.DisableHelperTouchAction();

        // Order matters: SetMachine converts the pattern and chooses column types, SetSpeedLimit
        // randomises per-column speeds, and only then the shuffle permutes them in step.
        SetMachine();
        SetSpeedLimit();
        ShuffleIconIndex();
        Debug.Log(resultIconIndex[0].ToString() + " " + resultIconIndex[1].ToString() + " " + resultIconIndex[2].ToString() + " ");
        // Both flags must be set before Play, or Update would ignore the columns that Play has
        // just set moving.
        isActivated = true;
        isAnimationPlaying = true;
        Play();
    }

    /// <summary>
    /// The server uses 1-based icons, with 0 meaning no fixed icon for that column.
    /// </summary>
    void SetMachine()
    {   

        // Re-reads the pattern even though the start callback already stored it, so conversion
        // always starts from the server values.
        resultIconIndex = Game.runtimeData.slotmachineReward.resultPattern;

        iconsElement = new Element.ID[resultIconIndex.Length];

        for (int i = 0; i < resultIconIndex.Length; i++)
        {
            //#132
            int temp = 0;
            // A server value of 0 becomes -1 here and is replaced below by a random icon.
            resultIconIndex[i] = resultIconIndex[i] - 1;
            if (resultIconIndex[i] < 0)
            {
                System.Collections.Generic.List<int> newIconSlotIndex = new System.Collections.Generic.List<int>() { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
                // For column 0 the neighbour is column 1, which is still 1-based, hence the extra
                // minus 1; later columns use the already converted previous column. Pattern [0, 3,
                // 3] gives temp 2, so column 0 gets any ID but 2.
                temp = i == 0 ? resultIconIndex[i + 1] - 1 : resultIconIndex[i - 1];
                Debug.Log("i (position): " + i);
                Debug.Log("temp (the value used for game): " + temp);
                if (newIconSlotIndex.Contains(temp))
                {
                    newIconSlotIndex.Remove(temp);
                }
                // Random.Range with ints excludes its upper bound, so this picks one of the first
                // eight list entries. After a removal that covers every remaining ID; if temp was
                // not in the list, ID 8 cannot be chosen.
                resultIconIndex[i] = newIconSlotIndex[Random.Range(0, 8)];
            }
            iconsElement[i] = iconsElementDict[resultIconIndex[i]];
        }
        // MachineStatus needs the converted 0-based IDs, so it runs only after the loop.
        MachineStatus();
    }

    /// <summary>
    /// Each column gets its own top speed, bottom speed and acceleration, using the ranges shown at
    /// randomFactor.
    /// </summary>
    void SetSpeedLimit()
    {
        for(int i = 0; i < maxYSpeed.Length; i++)
        {
            maxYSpeed[i] = maxBaseYSpeed + Random.Range(0f, maxBaseYSpeed * randomFactor);
            minYSpeed[i] = minBaseYSpeed + Random.Range(0f, minBaseYSpeed * randomFactor);
            yAcceleration[i] = yBaseAcceleration + Random.Range(-yBaseAcceleration * randomFactor, yBaseAcceleration * randomFactor);
        }
    }

    /// <summary>
    /// Picks one ending per column from the pattern. A triple of icon 0 uses keys 1 to 3 and other
    /// triples use 50 to 55, each placing a slow or drop win on one column. For a pair, the column
    /// that differs gets a slow or drop lose: 100/101 for column 3, 102/103 for column 2, 104/105
    /// for column 1. Three different icons fall through to key 0 in each remaining branch.
    /// </summary>
    void MachineStatus()
    {
        if (resultIconIndex[0] == resultIconIndex[1] && resultIconIndex[1] == resultIconIndex[2])// column1 column2 column3 all same
        {
            // A triple value outside 0 to 8 matches no case, so columnMachine keeps its previous
            // arrangement.
            switch (resultIconIndex[0])
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    // The int overload excludes its upper bound, so 56 yields keys 50 to 55.
                    columnMachine = columnMachinesOption[Random.Range(50, 56)];
                    break;
                case 0:
                    columnMachine = columnMachinesOption[Random.Range(1, 4)];
                    break;
            }
        }
        else if (resultIconIndex[0] == resultIconIndex[1] && resultIconIndex[1] != resultIconIndex[2])// column1 column2 same, differ from column3
        {
            columnMachine = columnMachinesOption[Random.Range(100, 102)];
        }
        else if (resultIconIndex[1] == resultIconIndex[2] && resultIconIndex[2] != resultIconIndex[0])// column2 column3 same, differ from column1
        {
            columnMachine = columnMachinesOption[Random.Range(104, 106)];
        }
        else if (resultIconIndex[0] == resultIconIndex[2] && resultIconIndex[2] != resultIconIndex[1])// column1 column3 same, differ from column2
        {
            columnMachine = columnMachinesOption[Random.Range(102, 104)];
        }
        else if (resultIconIndex.Contains(1) && resultIconIndex.Contains(2) && resultIconIndex.Contains(3))// water fire earth
        {
            columnMachine = columnMachinesOption[0];
        }
        else if (resultIconIndex.Contains(0) && resultIconIndex.Contains(4) && resultIconIndex.Contains(5)) // zentatix light dark
        {
            columnMachine = columnMachinesOption[0];
        }
        else
        {
            columnMachine = columnMachinesOption[0];
        }
    }

    /// <summary>
    /// Fisher-Yates shuffle over the three columns; result, column type and element are swapped
    /// together so each stays paired with the icon it was chosen for, while the ending column moves
    /// to a random position.
    /// </summary>
    void ShuffleIconIndex()
    {
        for (int i = resultIconIndex.Length - 1; i >= 0; i--)
        {
            // Upper bound i + 1 is exclusive, so the partner is any index from 0 to i; on the last
            // pass i is 0 and the swap does nothing.
            int randomIndex = Random.Range(0, i + 1);

            int tempIndex = resultIconIndex[randomIndex];
            resultIconIndex[randomIndex] = resultIconIndex[i];
            resultIconIndex[i] = tempIndex;

            ColumnMachineType tempCtrlCode = columnMachine[randomIndex];
            columnMachine[randomIndex] = columnMachine[i];
            columnMachine[i] = tempCtrlCode;

            Element.ID tempElement = iconsElement[randomIndex];
            iconsElement[randomIndex] = iconsElement[i];
            iconsElement[i] = tempElement;
        }
    }

    /// <summary>
    /// Starts the looping spin sound after its delay and sets every column moving on this frame.
    /// </summary>
    void Play()
    {
        StartCoroutine(PlaySound());
        StartMoveAllSlot();
    }

    void StartMoveSlotCoroutine(int columnIndex)
    {
        StartMoveSlot(columnIndex);
    }

    void StartMoveAllSlot()
    {
        for (int i = 0; i < columnMachine.Length; i ++)
        {
            StartMoveSlotCoroutine(i);
        }
    }

    /// <summary>
    /// Resetting the state timer here means StartMove measures state1_maxTime from this moment.
    /// </summary>
    void StartMoveSlot(int columnIndex)
    {
        slotStatus[columnIndex] = SlotState.StartMove;
        startMoveTime[columnIndex] = Time.time;
        columnStateTimer[columnIndex] = Time.time;
    }

    /// <summary>
    /// Waits 0.5 s before the spin loop starts. If sfx is off, it exits without creating or playing
    /// any source.
    /// </summary>
    System.Collections.IEnumerator PlaySound()
    {
        yield return new WaitForSeconds(0.5f);
        // if sfx not enabled then return 
        if (AudioController.sfx.enabled == false) { yield break; }
        if (audioSource == null) 
        {
            audioSource = new GameObject().AddComponent<AudioSource>();
        }

        audioSource.clip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.lotterySpinning);
        audioSource.loop = true;
        audioSource.volume = AudioController.sfx.volume;
        audioSource.Play();
    }


    /// <summary>
    /// Stops the spin loop only when sfx is on, the same condition PlaySound uses to start it.
    /// </summary>
    void StopSound()
    {
        // if sfx not enabled then return 
        if (AudioController.sfx.enabled == false) { return; }

        audioSource.Stop();
    }

    /// <summary>
    /// Per column and per frame, the visible icon is read before moving. CheckState may then change
    /// the state, ChangeSpeed applies the speed for the new state, MoveIcons moves the strip, and
    /// MoveIconBackToTop wraps the sprite below using the pre-move ID.
    /// </summary>
    void Update()
    {
        if (isActivated && !isApplicationPaused)
        {
            if (isAnimationPlaying)
            {
                for (int i = 0; i < columnMachine.Length; i++)
                {
                    if (slotStatus[i] != SlotState.Stop && slotStatus[i] != SlotState.End)
                    {
                        int currentID = GetCurrentDisplayIconID(i);
                        CheckState(currentID, i);
                        ChangeSpeed(i);
                        MoveIcons(i);
                        MoveIconBackToTop(currentID, i);
                    }
                }
                // Started every frame while spinning. The coroutine clears isAnimationPlaying
                // before its first yield once all columns have ended, so only one run gets past
                // the check.
                StartCoroutine(CheckEndSlotAnimation());
            }
        }
    }

    /// <summary>
    /// Every type shares StartMove, ReachMoveTime and Decelerate. While fast-forward is on, each
    /// type ends straight after Decelerate, and only later steps differ by type.
    /// </summary>
    void CheckState(int currentID, int columnIndex)
    {
        switch (columnMachine[columnIndex])
        {
            case ColumnMachineType.NORMAL:
                switch (slotStatus[columnIndex])
                {
                    case SlotState.StartMove:
                        StartMove(columnIndex);
                        break;
                        
                    case SlotState.ReachMoveTime:
                        ReachMoveTime(currentID, columnIndex);
                        break;

                    case SlotState.Decelerate:
                        if (Time.time - columnStateTimer[columnIndex] >= state3_decelTime)
                        {
                            // In Decelerate the check passes only once speed has been clamped to
                            // minYSpeed and the result icon lands within a tenth of an icon of the
                            // centre.
                            if (IsApproachTarget(columnIndex))
                            {
                                slotStatus[columnIndex] = SlotState.End;
                            }
                        }
                        break;
                        
                    case SlotState.End:
                        break;
                }
                break;

            case ColumnMachineType.DROP_W:
                switch (slotStatus[columnIndex])
                {
                    case SlotState.StartMove:
                        StartMove(columnIndex);
                        break;

                    case SlotState.ReachMoveTime:
                        ReachMoveTime(currentID, columnIndex);
                        break;

                    case SlotState.Decelerate:
                        if (Time.time - columnStateTimer[columnIndex] >= state3_decelTime)
                        {
                            if (IsApproachTarget(columnIndex))
                            {
                                if(_isFastForward) slotStatus[columnIndex] = SlotState.End;
                                else slotStatus[columnIndex] = SlotState.MaintainSlowSpeed;
                                Debug.Log(@"SlotState[" + columnIndex + "] = " + slotStatus[columnIndex]);
                            }
                        }
                        break;
                        
                    case SlotState.MaintainSlowSpeed:
                        if (Time.time - columnStateTimer[columnIndex] >= state4_maintainSlowSpeedTime)
                        {
                            columnStateTimer[columnIndex] = Time.time;
                            slotStatus[columnIndex] = SlotState.Pause;
                            Debug.Log(@"SlotState[" + columnIndex + "] = " + slotStatus[columnIndex]);
                        }

                        break;

                    // Waits 0.3 s, then stops the strip with the icon before the result centred
                    // and plays the win sound. After state6_dropTime it moves on at minimum speed
                    // until the result is centred.
                    case SlotState.Pause:
                        if (Time.time - columnStateTimer[columnIndex] >= state5_pauseTime)
                        {
                            if (IsApproachTarget(columnIndex))
                            {
                                ySpeed[columnIndex] = 0f;
                                columnStateTimer[columnIndex] = Time.time;
                                AudioController.sfx.Play(TOS.SfxId.STAGE_CLEAR);

                                slotStatus[columnIndex] = SlotState.DropWin;
                                Debug.Log(@"SlotState[" + columnIndex + "] = " + slotStatus[columnIndex]);
                            }
                        }
                        break;
                        
                    case SlotState.DropWin:
                        if (Time.time - columnStateTimer[columnIndex] >= state6_dropTime)
                        {
                            ySpeed[columnIndex] = minYSpeed[columnIndex];
                            Drop(currentID, columnIndex);
                        }
                        break;
                        
                    case SlotState.End:
                        break;
                }
                break;

            case ColumnMachineType.DROP_L:
                switch (slotStatus[columnIndex])
                {
                    case SlotState.StartMove:
                        StartMove(columnIndex);
                        break;

                    case SlotState.ReachMoveTime:
                        ReachMoveTime(currentID, columnIndex);
                        break;

                    case SlotState.Decelerate:
                        if (Time.time - columnStateTimer[columnIndex] >= state3_decelTime)
                        {
                            if (IsApproachTarget(columnIndex))
                            {
                                if (_isFastForward) slotStatus[columnIndex] = SlotState.End;
                                else slotStatus[columnIndex] = SlotState.MaintainSlowSpeed;
                                Debug.Log(@"SlotState[" + columnIndex + "] = " + slotStatus[columnIndex]);
                            }
                        }
                        break;
                        
                    case SlotState.MaintainSlowSpeed:
                        if (Time.time - columnStateTimer[columnIndex] >= state4_maintainSlowSpeedTime)
                        {
                            columnStateTimer[columnIndex] = Time.time;
                            slotStatus[columnIndex] = SlotState.Pause;
                            Debug.Log(@"SlotState[" + columnIndex + "] = " + slotStatus[columnIndex]);
                        }

                        break;

                    // Same stop and drop as the win path, but without the sound.
                    case SlotState.Pause:
                        if(Time.time - columnStateTimer[columnIndex] >= state5_pauseTime)
                        {
                            if (IsApproachTarget(columnIndex))
                            {
                                ySpeed[columnIndex] = 0f;
                                columnStateTimer[columnIndex] = Time.time;

                                slotStatus[columnIndex] = SlotState.DropLose;
                                Debug.Log(@"SlotState[" + columnIndex + "] = " + slotStatus[columnIndex]);
                            }
                        }
                        break;
                        
                    case SlotState.DropLose:
                        if (Time.time - columnStateTimer[columnIndex] >= state6_dropTime)
                        {
                            ySpeed[columnIndex] = minYSpeed[columnIndex];
                            Drop(currentID, columnIndex);
                        }
                        break;
                        
                    case SlotState.End:
                        break;
                }
                break;


            case ColumnMachineType.SLOW_W:
                switch (slotStatus[columnIndex])
                {
                    case SlotState.StartMove:
                        StartMove(columnIndex);
                        break;

                    case SlotState.ReachMoveTime:
                        ReachMoveTime(currentID, columnIndex);
                        break;

                    case SlotState.Decelerate:
                        if (Time.time - columnStateTimer[columnIndex] >= state3_decelTime)
                        {
                            if (IsApproachTarget(columnIndex))
                            {
                                if (_isFastForward) slotStatus[columnIndex] = SlotState.End;
                                else slotStatus[columnIndex] = SlotState.MaintainSlowSpeed;
                                Debug.Log(@"SlotState[" + columnIndex + "] = " + slotStatus[columnIndex]);
                            }
                        }
                        break;
                         
                    case SlotState.MaintainSlowSpeed:
                        if (Time.time - columnStateTimer[columnIndex] >= state4_maintainSlowSpeedTime)
                        {
                            columnStateTimer[columnIndex] = Time.time;
                            slotStatus[columnIndex] = SlotState.Slower;
                            Debug.Log(@"SlotState[" + columnIndex + "] = " + slotStatus[columnIndex]);
                        }

                        break;

                    // ChangeSpeed holds the speed at half of minYSpeed here; after
                    // state8_slowerTime the column ends once the result icon reaches the centre.
                    case SlotState.Slower:
                        if(Time.time - columnStateTimer[columnIndex] >= state8_slowerTime)
                        {
                            if (IsApproachTarget(columnIndex))
                            {
                                columnStateTimer[columnIndex] = Time.time;
                                slotStatus[columnIndex] = SlotState.End;
                            }

                        }
                        break;

                    case SlotState.End:
                        break;
                }
                break;


            case ColumnMachineType.SLOW_L:
                switch (slotStatus[columnIndex])
                {
                    case SlotState.StartMove:
                        StartMove(columnIndex);
                        break;

                    case SlotState.ReachMoveTime:
                        ReachMoveTime(currentID, columnIndex);
                        break;

                    case SlotState.Decelerate:
                        if (Time.time - columnStateTimer[columnIndex] >= state3_decelTime)
                        {
                            if (IsApproachTarget(columnIndex))
                            {
                                if (_isFastForward) slotStatus[columnIndex] = SlotState.End;
                                else slotStatus[columnIndex] = SlotState.MaintainSlowSpeed;
                                Debug.Log(@"SlotState[" + columnIndex + "] = " + slotStatus[columnIndex]);
                            }
                        }
                        break;
                        
                    case SlotState.MaintainSlowSpeed:
                        if (Time.time - columnStateTimer[columnIndex] >= state4_maintainSlowSpeedTime)
                        {
                            columnStateTimer[columnIndex] = Time.time;
                            slotStatus[columnIndex] = SlotState.Slower;
                            Debug.Log(@"SlotState[" + columnIndex + "] = " + slotStatus[columnIndex]);
                        }

                        break;

                    case SlotState.Slower:
                        if(Time.time - columnStateTimer[columnIndex] >= state8_slowerTime)
                        {
                            if (IsApproachTarget(columnIndex))
                            {
                                columnStateTimer[columnIndex] = Time.time;
                                slotStatus[columnIndex] = SlotState.End;
                            }
                        }
                        break;

                    case SlotState.End:
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Both conditions must hold. With acceleration 480 and maximum 1620 the column reaches full
    /// speed after 3.375 s, later than the default 3 s, so speed is usually what releases it.
    /// </summary>
    void StartMove(int columnIndex)
    {
        if (ySpeed[columnIndex] >= maxYSpeed[columnIndex])
        {
            if (Time.time - columnStateTimer[columnIndex] >= state1_maxTime)
            {
                columnStateTimer[columnIndex] = Time.time;
                if(_isFastForward) slotStatus[columnIndex] = SlotState.Decelerate;
                else slotStatus[columnIndex] = SlotState.ReachMoveTime;
                Debug.Log(@"SlotState[" + columnIndex + "] = " + slotStatus[columnIndex]);
            }
        }
    }

    /// <summary>
    /// At full speed the column waits for the result icon to pass the window before braking. After
    /// braking to minimum speed, Decelerate waits for that icon to come round again.
    /// </summary>
    void ReachMoveTime(int currentID, int columnIndex)
    {
        if (currentID == resultIconIndex[columnIndex])
        {
            columnStateTimer[columnIndex] = Time.time;
            slotStatus[columnIndex] = SlotState.Decelerate;
          

            Debug.Log(@"SlotState[" + columnIndex + "] = " + slotStatus[columnIndex]);
        }
    }

    /// <summary>
    /// States not named here, such as ReachMoveTime, Pause and the drops, keep whatever speed was
    /// last set; Pause and the drops set their own speeds in CheckState.
    /// </summary>
    void ChangeSpeed(int columnIndex)
    {
        if (slotStatus[columnIndex] == SlotState.StartMove)
        {
            if (ySpeed[columnIndex] < maxYSpeed[columnIndex])
            {
                // Accelerates and clamps to the column's maximum, which is what lets StartMove's
                // equality test pass.
                ySpeed[columnIndex] += yAcceleration[columnIndex] * Time.deltaTime;
                if (ySpeed[columnIndex] > maxYSpeed[columnIndex])
                {
                    ySpeed[columnIndex] = maxYSpeed[columnIndex];
                }
            }
        }
        
        if (slotStatus[columnIndex] == SlotState.Decelerate)
        {
            if (ySpeed[columnIndex] > minYSpeed[columnIndex])
            {
                // Decelerates and clamps to the minimum; IsApproachTarget's exact equality with
                // minYSpeed depends on this clamp.
                ySpeed[columnIndex] -= yAcceleration[columnIndex] * Time.deltaTime;
                if (ySpeed[columnIndex] < minYSpeed[columnIndex])
                {
                    ySpeed[columnIndex] = minYSpeed[columnIndex];
                }
            }
        }

        if (slotStatus[columnIndex] == SlotState.MaintainSlowSpeed)
        {
            ySpeed[columnIndex] = minYSpeed[columnIndex] * 0.9f;
        }

        if (slotStatus[columnIndex] == SlotState.Slower)
        {
            ySpeed[columnIndex] -= yAcceleration[columnIndex] * Time.deltaTime;
            // Overwrites the subtraction above, so the speed in Slower is exactly half of
            // minYSpeed.
            ySpeed[columnIndex] = minYSpeed[columnIndex] * 0.5f;
        }
    }

    /// <summary>
    /// Tests where the target icon will be after this frame's move: its Y minus ySpeed times
    /// deltaTime must be within iconSizeY/10 of 0. With iconSizeY 100, speed 100 and a 0.02 s
    /// frame, an icon at Y 8 gives 6, under 10, so it passes.
    /// </summary>
    bool IsApproachTarget(int columnIndex)
    {
        if (slotStatus[columnIndex] == SlotState.Decelerate && ySpeed[columnIndex] == minYSpeed[columnIndex])
        {
            if (System.Math.Abs(slotMachineIcons[columnIndex][resultIconIndex[columnIndex]].transform.localPosition.y - ySpeed[columnIndex] * Time.deltaTime) < iconSizeY / 10f)
            {
                return true;
            }
        }

        if (slotStatus[columnIndex] == SlotState.Pause)
        {
            // Pause targets (result + 8) % 9, the icon just before the result in the strip's
            // order, so the later drop advances exactly one slot onto the result.
            if (System.Math.Abs(slotMachineIcons[columnIndex][(resultIconIndex[columnIndex] + 8) % 9].transform.localPosition.y - ySpeed[columnIndex] * Time.deltaTime) < iconSizeY / 10f)
            {
                return true;
            }
        }

        if (slotStatus[columnIndex] == SlotState.DropWin)
        {
            if (System.Math.Abs(slotMachineIcons[columnIndex][resultIconIndex[columnIndex]].transform.localPosition.y - ySpeed[columnIndex] * Time.deltaTime) < iconSizeY / 10f)
            {
                return true;
            }
        }

        if (slotStatus[columnIndex] == SlotState.DropLose)
        {
            if (System.Math.Abs(slotMachineIcons[columnIndex][resultIconIndex[columnIndex]].transform.localPosition.y - ySpeed[columnIndex] * Time.deltaTime) < iconSizeY / 10f)
            {
                return true;
            }
        }

        if (slotStatus[columnIndex] == SlotState.Slower)
        {
            if (System.Math.Abs(slotMachineIcons[columnIndex][resultIconIndex[columnIndex]].transform.localPosition.y - ySpeed[columnIndex] * Time.deltaTime) < iconSizeY / 10f)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Ends the drop only when the result is the visible icon and is within tolerance of the
    /// centre.
    /// </summary>
    void Drop(int currentID, int columnIndex)
    {
        if (currentID == resultIconIndex[columnIndex])
        {
            if (IsApproachTarget(columnIndex))
            {
                columnStateTimer[columnIndex] = Time.time;
                slotStatus[columnIndex] = SlotState.End;
            }
        }
    }

    /// <summary>
    /// Returns the lowest list index whose Y is within half an icon of 0, bounds included, or -1
    /// when no sprite is in the window.
    /// </summary>
    int GetCurrentDisplayIconID(int columnIndex)
    {
        for (int i = 0; i < slotMachineIcons[columnIndex].Count; i++)
        {
            if (slotMachineIcons[columnIndex][i].transform.localPosition.y >= -iconSizeY/2)
            {
                if (slotMachineIcons[columnIndex][i].transform.localPosition.y <= iconSizeY/2)
                {
                    return i;
                }
            }
        }
        return -1;        
    }

    /// <summary>
    /// Each sprite moves by the same step, so their spacing holds. The step is capped at 100 units:
    /// a 0.1 s frame at speed 1650 would give 165 and moves 100.
    /// </summary>
    void MoveIcons(int columnIndex)
    {
        for (int i = 0; i < slotMachineIcons[columnIndex].Count; i++)
        {
            float delta = ySpeed[columnIndex] * Time.deltaTime;
            if(delta >= 100)
            {
                delta = 100;
            }
            slotMachineIcons[columnIndex][i].transform.localPosition -= new Vector3(0, delta, 0f);
           
            // Only the frame on which CheckState set End reaches this, and the call sits inside
            // the per-sprite loop, so the sound is requested once per sprite on that frame.
            if (slotStatus[columnIndex] == SlotState.End)
            {
                // sound effect
                AudioController.sfx.Play(TOS.SfxId.STAGE_CLEAR);
            }
        }
    }

    /// <summary>
    /// Takes the sprite two IDs before the visible one. Once it is two slots below the centre, it
    /// goes directly above the sprite one ID before it, the current top. With iconSizeY 100 and
    /// icon 1 visible, icon 8 at -200 moves to icon 7's Y plus 100.
    /// </summary>
    void MoveIconBackToTop(int currentID, int columnIndex)
    {
        if (currentID == -1){
            return;
        }
        int iconIndexTop = (currentID + numOfTotalIcons - 2) % numOfTotalIcons;
        if (slotMachineIcons[columnIndex][iconIndexTop].transform.localPosition.y <= -2 * iconSizeY)
        {
            slotMachineIcons[columnIndex][iconIndexTop].transform.localPosition = new Vector3(0, slotMachineIcons[columnIndex][(iconIndexTop - 1 + numOfTotalIcons)%numOfTotalIcons].transform.localPosition.y + iconSizeY, 0f);
        }
    }

    /// <summary>
    /// Waits 0.5 s after the last column stops, which is scaled by Time.timeScale. EndAnimation
    /// resets the time scale, so that wait is halved in real time after a fast-forward.
    /// </summary>
    System.Collections.IEnumerator CheckEndSlotAnimation()
    {
        bool isAllEnd = true;
        for (int i = 0; i < slotStatus.Length; i++)
        {
            if (slotStatus[i] != SlotState.End)
            {
                isAllEnd = false;
                break;
            }
        }
        if (isAllEnd)
        {
            isAnimationPlaying = false;
            StopSound();
            yield return new WaitForSeconds(0.5f);
            AudioController.sfx.Play(TOS.SfxId.LUCKYDRAW_MONSTER_SUPER_RARE);
            EndAnimation();
            DisplayCutscene();
        }
    }

    /// <summary>
    /// Hides the fast-forward button, restores normal timings and clears per-column state. Sprite
    /// positions stay put, so the next spin starts from the last result.
    /// </summary>
    void EndAnimation()
    {
        Debug.Log("End");

        clickDection_Btn.gameObject.SetActive(false);
        _Normal();
        ResetSlotMachine();      
    }

    /// <summary>
    /// The item animation gets the shuffled 0-based results, their elements and the stored rewards.
    /// Its callback re-enables input only when it finishes.
    /// </summary>
    public void DisplayCutscene()
    {
        System.Action action = () =>
        {
            EnableButtonAction();
        };

        WorldMap_SlotMachineItems_Animation.Create(this.transform);
        WorldMap_SlotMachineItems_Animation.instance.Setup(resultIconIndex, iconsElement, currRewards, action);
    }


    /// <summary>
    /// Fresh arrays put every column back to Stop with zero speed and timers, so Update ignores
    /// them until the next StartMoveSlot.
    /// </summary>
    public void ResetSlotMachine()
    {
        columnStateTimer = new float[3];
        ySpeed = new float[3];
        slotStatus = new SlotState[3];
    }

    public void EnableButtonAction()
    {
        // isAnimationPlaying is already false after a spin, so the start button is re-enabled even
        // with no attempts left; a tap then shows the no-attempts dialog from Start.
        if (Game.runtimeData.user.worldmapSlotMachineData.worldmapSlotMachineCount > 0 || !isAnimationPlaying) {
            startButton.gameObject.GetComponent<tk2dSprite>().SetSprite("notpushed-red");
            startButton.enable = true;
            startButton.enableHover = true;
            startButton.enableLongTap = true;
        }
        MenuLayer.GetHeader().prefBtn.GetComponent<Button>().enable = true;
        MenuLayer.EnableHelperTouchAction();

        ViewController.currentView.backBtn.enable = true;
        ViewController.currentView.backBtn.enableLongTap = true;
        ViewController.currentView.backBtn.enableHover = true;
        InputListener.enabledback = true;

        SetDigits(Game.runtimeData.user.worldmapSlotMachineData.worldmapSlotMachineCount);
    }

    /// <summary>
    /// Sprite names follow the icon ID, for example 3 gives "emoji_3".
    /// </summary>
    string GetIconSpriteName(int iconID) {
        return "emoji_" + iconID.ToString();
    }

    /// <summary>
    /// Read by StartMove and CheckState to skip ReachMoveTime and the slow or drop endings; set by
    /// _FastForward and cleared by _Normal.
    /// </summary>
    bool _isFastForward = false;
    /// <summary>
    /// Runs once per spin, because the detection button hides itself. Columns still waiting for
    /// their result brake at once, and Time.timeScale of 2 doubles deltaTime and speeds up every
    /// scaled timer in the game until _Normal restores it.
    /// </summary>
    void _FastForward()
    {
        Debug.Log("FastForward!");
        _isFastForward = true;
        clickDection_Btn.gameObject.SetActive(false);

        for (int i = 0; i < slotStatus.Length; i++)
        {
            if (slotStatus[i] == SlotState.ReachMoveTime)
            {
                slotStatus[i] = SlotState.Decelerate;
            }
        }

        state3_decelTime = 0.1f;
        state1_maxTime = 0.3f;

        Time.timeScale = 2f;
    }

    void _Normal()
    {
        _isFastForward = false;
        clickDection_Btn.gameObject.SetActive(false);

        state3_decelTime = 0.5f;
        state1_maxTime = 3f;
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Fades the start button out over 0.2 s and slides the machine up to its off-screen offset
    /// over 0.25 s. Destroy runs when the slide completes, so the singleton stays set until then.
    /// </summary>
    public void OnExit()
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.2f,
            "onupdate", (System.Action<object>)((newValue) => {
                float tmp = (float)newValue;
                startButton.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, tmp);
            }),
            "oncomplete", (System.Action<object>)((newVal) => {
                startButton.SetActive(false);
            })
        ));

        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", initSlotMachineY, "time", 0.25f,
            "onupdate", (System.Action<object>)((newVal) => {
                float v = (float)newVal;
                slotMachine.transform.localPosition = new Vector3(0f, v, 0f);
            }),
            "oncomplete", (System.Action<object>)((temp) => {
                Destroy();
            })
        ));

        MenuLayer.GetHeader().ChangeExpressButtonStatus(false);

    }

    #endregion Monobehaviour

    /// <summary>
    /// Paired with the unload in Destroy, so textures are loaded once per created instance.
    /// </summary>
    private void _CheckAssets()
    {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(bundleAssets, false);
    }

    /// <summary>
    /// Rewards from the last server result, stored in the start button's success callback and
    /// handed to the item animation.
    /// </summary>
    public System.Collections.Generic.List<Reward> currRewards;
    #endregion Private methods

    public tk2dUIMask topMask;
    public tk2dUIMask bottomMask;
}
#endregion Class impl
