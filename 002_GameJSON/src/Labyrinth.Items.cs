/*
 * Holds the static battle state of Labyrinth and handles dropped loot and score counters. DropItem
 * waits for an enemy dialog to close, spawns a prefab for the enemy's loot at its screen X, and
 * records it in itemArray and item_T. The reCreate methods rebuild such drops from stored values.
 * Money and monster-kill score are animated by a handler on UpdateControl.myEvent that steps the
 * shown value toward its total and unsubscribes once it gets there. GetEmiesIndex picks enemy
 * index 0 or 1 for a wave from the condition of the wave before it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TOSProfiler;
using OBDEZA;
using System;
using System.IO;

public partial class Labyrinth : MonoBehaviour, IProfilingDelegate {

    static public Card[] secondTeamCards = {
        new Card(479, 99, 15, 0, 0, 0, 0, false),
        new Card(409, 99, 12, 0, 0, 0, 0, false),
        new Card(349, 99, 10, 0, 0, 0, 0, false),
        new Card(410, 99, 12, 0, 0, 0, 0, false),
        new Card(412, 99, 12, 0, 0, 0, 0, false)
    };
    static float timePassedForChangeTeamAni = 0;
    static bool blockChangeTeam = false;
    public static bool haveNextTeam = true;

    /// <summary>
    /// Eight slots, the same count as enemyInstanceBank, so one button transform can exist for each
    /// enemy slot.
    /// </summary>
    static public Transform[] enemyButtonT = new Transform[8];
    /// <summary>
    /// targetMarkT, targetMarkGO and allSelectedTargets all have three slots, so a mark's index
    /// lines up with the selected target it shows.
    /// </summary>
    static public Transform[] targetMarkT = new Transform[3];
    static public GameObject[] targetMarkGO = new GameObject[3];
    static public EnemyInstance[] allSelectedTargets = new EnemyInstance[3];
    static private Int1 _numSelectedTarget = new Int1();
    static private Bool1 _haveEnemyButtonDown = new Bool1();

    public static bool oldVersionMultiTarget = true;

    public static PlayerStatus[] playerMonsterStatus = new PlayerStatus[6];

    //			for UI

    public static PlayerStatus[] status = new PlayerStatus[4];
    /// <summary>
    /// The status arrays from here on each have four slots and are meant to be read with the same
    /// index, so slot i of each array belongs to status[i].
    /// </summary>
    public static GameObject[] _statusIconGO = new GameObject[4];
    public static Transform[] _statusIconT = new Transform[4];
    static private StatusMono[]    _statusMono =    new StatusMono[4];
    static private Icon[]           statusIconKIcon =    new Icon[4];
    static private Vector3[]        _statusIconOriOriPos = new Vector3[4];
    static private Vector3[]        _statusIconOriPos = new Vector3[4];
    static private JText[]          _statusTurnLeftText =   new JText[4];
    public static Transform[]       additionalIconEffectT = new Transform[4];

    public static Vector3[] additionalEffectOffset = new Vector3[4];

    public static PlayerStatus[] statusBad = new PlayerStatus[4];

    /// <summary>
    /// The bad-status icon arrays have four slots and are indexed in step with statusBad.
    /// </summary>
    static private GameObject[] _statusBadIconGO = new GameObject[4];
    static private Transform[] _statusBadIconT = new Transform[4];
    static private StatusMono[] _statusBadMono = new StatusMono[4];
    static private Mesh[]       _statusBadIconMesh = new Mesh[4];
    static private Vector3[] _statusBadIconOriPos = new Vector3[4];

    public static PlayerStatus[] statusFever = new PlayerStatus[3];

    public static bool usingFakeEnemy = false;
    public static bool usingFakeEnemyLastWave = false;

    public static ManagedBool blockMoveToNextWave = new ManagedBool(false);

    public static int blockHealCounter = 0;

    private static OBDEZA.MFloatParam _e_alsoActAsHeartIncreasePercent = new OBDEZA.MFloatParam(0);

    public static bool isDuringBattlePhase = false;
    public static List<PlayerMonsterInstance> LevelPlayerMonster = new List<PlayerMonsterInstance>();
    public static List<EnemyInstance> BattleZoneEnemy = new List<EnemyInstance>();
    public static int totalBattleZoneEnemy = 0;
    private static List<EnemyInstance> EnemyAttackQueue = new List<EnemyInstance>();

    private static List<MagicBall> AttackingBall = new List<MagicBall>();
    public static List<MagicBall> AttackedBall = new List<MagicBall>();

    public static EnemyAttribute CurrentWaveSkill = null;

    public static int shakeHP = 0;

    public static int canUseSkill = 0;

    public static List<int> _blockedASIds = new List<int>();

    public static float _defaultRaceGemFactor = 0.3f;

    public static bool hasAlreadyGameOver = false;

    public static bool moveToNextWaveAfterRetry = false;

    public static bool overlayMenuEnabled = false;

    /// <summary>
    /// Reads and writes go through the Value of the _e_enemiesIndex wrapper rather than through a
    /// plain int field.
    /// </summary>
    public int enemiesIndex
    {
        get
        {
            return _e_enemiesIndex.Value;
        }
        set
        {
            _e_enemiesIndex.Value = value;
        }
    }

    public static bool isAllAttack = false;
    public static float waitToPerformEnemyAttackTime = -1;

    public static float shadowAlpha = -1f;

    /// <summary>
    /// The terrain is created before its component is enabled. The first battle zone then starts as
    /// a coroutine on this MonoBehaviour, with argument 0.
    /// </summary>
    public void StartGame()
    {
        MyTerrain.instance.Create();
        MyTerrain.instance.enabled = true;
        StartCoroutine(this.NextBattleZone(0));
    }

    static public EnemyInstance[] enemyInstanceBank = new EnemyInstance[8];

    void LoadAndAssignTexturesFromAssetBundles()
    {
    }

    /// <summary>
    /// Fills puzzleMats[0..3] from four asset-bundle texture series, so puzzleMats must hold at
    /// least four entries.
    /// </summary>
    void LoadPuzzleTextureFromBundles()
    {
        const int TEXTURE_SIZE = 512;

        for (int j = 0; j < 4; ++j)
        {   // 4 texture series; 1st has no index

            // The first series has no index in its name. For example, j = 0 gives
            // "/GameplayAssetBundleResources/puzzleTex_T512_RGBA4" and j = 2 gives
            // "/GameplayAssetBundleResources/puzzleTex_2_T512_RGBA4".
            Texture2D tex = ResourcesManager.BundleManager.LoadMainAsset<Texture2D>("/GameplayAssetBundleResources/puzzleTex_" + (j == 0 ? "" : j + "_") + "T" + TEXTURE_SIZE + "_RGBA4");
            if (tex == null)
            {
                Debug.Log("Puzzle Texture NOT FOUND");
                // The fallback always loads the unindexed first-series name from Resources, so any
                // series missing from the bundle gets the first series' texture.
                tex = Resources.Load("GameplayAssetBundleResources/puzzleTex_T" + TEXTURE_SIZE + "_RGBA4") as Texture2D;
            }
            MaterialLib.instance.puzzleMats[j] = tex;
        }
    }

    public static int totalGotMoney = 0;
    public static int totalGotItem = 0;
    public static int totalGotCV = 0;
    public static int totalMonsterKillScore = 0;
    public static List<GameObject> itemArray = new List<GameObject>();
    public static List<Transform> item_T = new List<Transform>();
    public static int itemCreateCount = 0;

    /// <summary>
    /// Kill-score animation state: the value shown so far, and how many points per second it rises.
    /// </summary>
    private static int monsterKillScoreAnimatedValue = 0;
    public static float monsterKillScoreAnimationDuration = 2;
    private static float monsterKillScoreAnimatedRate = 1;
    /// <summary>
    /// Resets the pickup and counter totals for a new run; itemArray and item_T are left as they
    /// are.
    /// </summary>
    private void InitItem()
    {
        itemToPick = null;
        totalGotItem = 0;
        totalGotMoney = 0;
        totalGotCV = 0;
        currentMoney = 0f;
        currentCV = 0f;
        totalMonsterKillScore = 0;
    }

    #region DROP ITEM
    public IEnumerator DropItem(EnemyInstance enemyInstance, EnemyDialog enemyDialog = null)
    {
        // Polls once a frame until the dialog is gone. Unity's overloaded null check makes a
        // destroyed dialog object count as null, which ends the wait.
        while (enemyDialog != null && enemyDialog.gameObject != null)
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }
        // The enemy face's world position is converted to GUI camera space, and only its x (and y
        // for souls and energy balls) is used to place the drop.
        Vector3 aimPos = GUILib.cameraPosToGUICameraPos(enemyInstance.monsterFaceT.position);
        aimPos.z -= 0.1f;
        yield return new WaitForSeconds(0.3f);

        GameObject theItem = null;

        // In monster-kill score stages, nothing is spawned from lootItem, but the speed-gauge
        // check below still runs.
        if (Game.runtimeData.currentStage.type == Stage.Type.GAIN_SCORE_BY_MONSTER_KILL)
        {
        }
        else if (enemyInstance.mData.mData.lootItem != null)
        {
            switch (enemyInstance.mData.mData.lootItem.type)
            {
                case Loot.Type.COIN:
                    // Spawn heights differ by kind: coins at -1.5, cards at -1.2, items and gems
                    // at -1.4. Souls and energy balls take the face's GUI y instead. The reCreate
                    // methods use the same heights.
                    theItem = GameObject.Instantiate(BriviriaParticleBank.instance.Treasure_Prefab, new Vector3(aimPos.x, -1.5f, GUILib.getLayerZPos(-14)), Quaternion.identity) as GameObject;
                    theItem.GetComponent<TreasureController>().money = enemyInstance.mData.mTreasureMoney;
                    itemToPick = theItem.transform;
                    break;
                case Loot.Type.MONSTER:
                    theItem = GameObject.Instantiate(card_Prefab, new Vector3(aimPos.x, -1.2f, GUILib.getLayerZPos(-14)), Quaternion.identity) as GameObject;
                    itemHandler = theItem.GetComponent<CardController>();
                    itemToPick = theItem.transform;

                    itemHandler.ChangeToIdle(enemyInstance);
                    break;
                case Loot.Type.STACKABLEMONSTER:
                    theItem = GameObject.Instantiate(card_Prefab, new Vector3(aimPos.x, -1.2f, GUILib.getLayerZPos(-14)), Quaternion.identity) as GameObject;
                    itemHandler = theItem.GetComponent<CardController>();
                    itemToPick = theItem.transform;
                    itemHandler.ChangeToIdle(enemyInstance);
                    break;
                case Loot.Type.ITEM:
                    theItem = GameObject.Instantiate(BriviriaParticleBank.instance.DropItem, new Vector3(aimPos.x, -1.4f, GUILib.getLayerZPos(-14)), Quaternion.identity) as GameObject;
                    theItem.GetComponent<OtherItemController>().SetUp(enemyInstance, string.Empty);
                    itemToPick = theItem.transform;
                    break;
                case Loot.Type.GEM:
                    theItem = GameObject.Instantiate(BriviriaParticleBank.instance.DropItem, new Vector3(aimPos.x, -1.4f, GUILib.getLayerZPos(-14)), Quaternion.identity) as GameObject;
                    // The gem item id depends only on dragonId. For example, dragonId 2001 gives
                    // 501, and 2000 or lower gives 500.
                    int itemId = (enemyInstance.mData.mData.dragonId > 2000) ? 501 : 500;
                    theItem.GetComponent<OtherItemController>().SetUpById(enemyInstance, itemId);
                    itemToPick = theItem.transform;
                    break;
                case Loot.Type.SOUL:
                    GameObject soulPrefab = null;
                    soulPrefab = Resources.Load("Soul/MonsterSoul3") as GameObject;

                    theItem = GameObject.Instantiate(soulPrefab, new Vector3(aimPos.x, GUILib.cameraPosToGUICameraPos(enemyInstance.monsterFaceT.position).y, GUILib.getLayerZPos(-14)), Quaternion.identity) as GameObject;
                    // The component is added at runtime, then SetUp(true) is called on it; energy
                    // balls below use SetUp(false).
                    theItem.AddComponent<EnergyBallController>();
                    theItem.GetComponent<EnergyBallController>().SetUp(true);
                    itemToPick = theItem.transform;
                    break;
            }
        }

        // This check is separate from the lootItem switch. When it runs, it replaces theItem and
        // itemToPick, so only the energy ball is parented and recorded below.
        if (enemyInstance.mData.lootType == Loot.Type.SPEED_GAUGE)
        {
            GameObject prefab = null;
            switch (enemyInstance.mData.mOriElement)
            {
                case Element.fire:
                    prefab = Resources.Load("EnergyBall/FireEnergyBall") as GameObject;
                    break;
                case Element.grass:
                    prefab = Resources.Load("EnergyBall/GrassEnergyBall") as GameObject;
                    break;
                case Element.light:
                    prefab = Resources.Load("EnergyBall/LightEnergyBall") as GameObject;
                    break;
                case Element.dark:
                    prefab = Resources.Load("EnergyBall/DarkEnergyBall") as GameObject;
                    break;
                // Any element other than fire, grass, light and dark, water included, gets the
                // water energy ball.
                default:
                    prefab = Resources.Load("EnergyBall/WaterEnergyBall") as GameObject;
                    break;
            }

            theItem = GameObject.Instantiate(prefab, new Vector3(aimPos.x, GUILib.cameraPosToGUICameraPos(enemyInstance.monsterFaceT.position).y, GUILib.getLayerZPos(-14)), Quaternion.identity) as GameObject;
            theItem.AddComponent<EnergyBallController>();
            theItem.GetComponent<EnergyBallController>().SetUp(false);
            itemToPick = theItem.transform;
        }

        // Only a spawned drop is parented under the Labyrinth and recorded. itemArray and item_T
        // are appended together, so the same index refers to the same drop in both.
        if (theItem != null)
        {
            theItem.transform.parent = this.transform;
            itemArray.Add(theItem);
            item_T.Add(itemToPick);
        }

    }
    /// <summary>
    /// Rebuilds a dropped card at the given X, plays the drop sound and registers it like DropItem
    /// does, using rarity and card id instead of an enemy.
    /// </summary>
    public void reCreateCard(float posX, Monster.RareType rare, int cardId)
    {
        GameObject theItem = null;

        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dropCard), true);

        Vector3 aimPos = new Vector3(posX, -1.3f , GUILib.getLayerZPos(-14));
        theItem = GameObject.Instantiate(card_Prefab, aimPos, Quaternion.identity) as GameObject;
        itemHandler = theItem.GetComponent<CardController>();

        itemToPick = theItem.transform;
        itemHandler.ChangeToIdle(rare, cardId);

        itemArray.Add(theItem);
        item_T.Add(itemToPick);
        theItem.transform.parent = this.transform;
    }
    /// <summary>
    /// Rebuilds a treasure holding the given money amount at the given X.
    /// </summary>
    public void reCreateTreasure(float posX, int amount)
    {
        GameObject theItem = null;
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dropCard), true);
        Vector3 aimPos = new Vector3(posX, -1.5f, GUILib.getLayerZPos(-14));
        theItem = GameObject.Instantiate(BriviriaParticleBank.instance.Treasure_Prefab, aimPos, Quaternion.identity) as GameObject;
        theItem.GetComponent<TreasureController>().money = amount;

        itemToPick = theItem.transform;

        itemArray.Add(theItem);
        item_T.Add(itemToPick);
        theItem.transform.parent = this.transform;
    }
    /// <summary>
    /// Rebuilds a generic dropped item by item id and optional sprite id.
    /// </summary>
    public void reCreateOtherItem(float posX, int itemID, string spriteID = "")
    {
        GameObject theItem = null;
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dropCard), true);
        Vector3 aimPos = new Vector3(posX, -1.4f, GUILib.getLayerZPos(-14));
        theItem = GameObject.Instantiate(BriviriaParticleBank.instance.DropItem, aimPos, Quaternion.identity) as GameObject;
        theItem.GetComponent<OtherItemController>().SetUp(itemID, spriteID);
        itemToPick = theItem.transform;

        itemArray.Add(theItem);
        item_T.Add(itemToPick);
        theItem.transform.parent = this.transform;
    }
    /// <summary>
    /// Unlike DropItem, no EnergyBallController is added here, so GetComponent relies on the
    /// MonsterSoul3 prefab already carrying one.
    /// </summary>
    public void reCreateSoul(float posX, int index)
    {
        GameObject theItem = null;
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dropCard), true);

        Vector3 aimPos = new Vector3(posX, -1.4f, GUILib.getLayerZPos(-14));
        theItem = Instantiate(Resources.Load("Soul/MonsterSoul3"), aimPos, Quaternion.identity) as GameObject;
        theItem.GetComponent<EnergyBallController>().SetUp(true);
        itemToPick = theItem.transform;

        itemArray.Add(theItem);
        item_T.Add(itemToPick);
        theItem.transform.parent = this.transform;
    }
    /// <summary>
    /// Starts the shown score from the old total and sets a rate that covers the gain in
    /// monsterKillScoreAnimationDuration seconds. For example, with a total of 100, a score of 50
    /// and a duration of 2, the rate is 50 / 2 = 25 points per second.
    /// </summary>
    public static void UpdateMonsterKillScore(int score)
    {
        monsterKillScoreAnimatedValue = totalMonsterKillScore;
        totalMonsterKillScore += score;
        monsterKillScoreAnimatedRate = (totalMonsterKillScore - monsterKillScoreAnimatedValue) / monsterKillScoreAnimationDuration;
        UpdateControl.myEvent += UpdateMonsterKillScoreIncremental;
    }

    private static void UpdateMonsterKillScoreIncremental()
    {
        // Rounding up adds at least 1 point per frame while the rate is positive. For example,
        // 0.016 s × 25 = 0.4, which rounds up to 1.
        monsterKillScoreAnimatedValue += Mathf.CeilToInt(Time.deltaTime * monsterKillScoreAnimatedRate);

        // On overshooting the total, the shown value is clamped to it and the handler
        // unsubscribes.
        if (monsterKillScoreAnimatedValue > totalMonsterKillScore)
        {
            monsterKillScoreAnimatedValue = totalMonsterKillScore;
            UpdateControl.myEvent -= UpdateMonsterKillScoreIncremental;
        }

        monsterKillScore_JText.text = monsterKillScoreAnimatedValue.ToString();
    }

    public void PickUpMoney()
    {
        UpdateControl.myEvent += _UpdateMoney;
        // The rate is half the gap, and _UpdateMoney multiplies by 2, so the gap closes in about
        // one second. For example, going from 100 to 300 gives a rate of 100, or 200 per second.
        moneyIncreaseRate = (totalGotMoney - currentMoney) / 2;
    }
    void _UpdateMoney()
    {
        // Money is not animated in monster-kill score stages.
        if (Game.runtimeData.currentFloor.stage.type != Stage.Type.GAIN_SCORE_BY_MONSTER_KILL)
        {
            currentMoney = currentMoney + moneyIncreaseRate * Time.deltaTime * 2;
            if (currentMoney > (float)totalGotMoney)
            {
                currentMoney = (float)totalGotMoney;
                UpdateControl.myEvent -= _UpdateMoney;
            }
            // The float value is cast to int, so the text shows whole units only.
            money_JText.text = (int)currentMoney + "";
        }
    }

    static public void Arena_UpdateCVText()
    {
        // Does nothing while the CV text object is null.
        if (cvAmount_JText != null)
        {
            cvAmount_JText.text = ArenaManager.GetInstance().combatValue + "";
        }
    }

    static public void GuildWarfare_UpdateScoreText()
    {
        if (GuildWarfareScoreAmount_JText != null)
        {
            GuildWarfareScoreAmount_JText.text = GuildWarfareManager.GetInstance().currentScoreValue + "";
        }
    }

    static public void PartyMode_UpdateScoreText()
    {
        
    }

    #endregion

    public void UpdateEnemiesIndex(Wave wave)
    {
        //			怪物的index, index可以由Wave 的condition決定
        enemiesIndex = GetEmiesIndex(wave);
        // The chosen index is also stored for the current wave, keyed by currentWaveIndex.
        _enemiesIndexRecond[Game.runtimeData.currentWaveIndex] = enemiesIndex;
    }

    /// <summary>
    /// Returns 0 for the first wave or for a wave with no conditionEnemies. Otherwise it applies
    /// the previous wave's conditionType and conditionValue.
    /// </summary>
    public int GetEmiesIndex(Wave wave)
    {
        int tempEnemiesIndex = 0;
        if (Game.runtimeData.currentWaveIndex > 0 && wave.conditionEnemies.Count > 0
            && Game.runtimeData.currentWaveIndex > 0)
        {
            switch (Game.runtimeData.currentFloor.waves[Game.runtimeData.currentWaveIndex - 1].conditionType)
            {
                case Wave.ConditionType.TEAM_MONSTER_ID:
                    int matchedCardAmount = 0;
                    // Marks team members that are already counted, so one monster cannot satisfy
                    // two condition ids.
                    bool[] matched = new bool[LevelPlayerMonster.Count];

                    foreach (int condition in Game.runtimeData.currentFloor.waves[Game.runtimeData.currentWaveIndex - 1].conditionValue)
                    {
                        for (int i = 0; i < LevelPlayerMonster.Count; i++)
                        {
                            if (LevelPlayerMonster[i].mData.mData.monsterId == condition)
                            {
                                if (!matched[i])
                                {
                                    matchedCardAmount++;
                                    matched[i] = true;
                                    // Each condition id uses up at most one unmatched team member,
                                    // then moves on to the next id.
                                    break;
                                }
                            }
                        }
                    }
                    // Index 1 only when every condition id found its own team member. For example,
                    // conditions {5, 5} with one monster 5 on the team give 1 match against 2 ids,
                    // so the index is 0.
                    tempEnemiesIndex = (matchedCardAmount == Game.runtimeData.currentFloor.waves[Game.runtimeData.currentWaveIndex - 1].conditionValue.Length) ? 1 : 0;
                    break;
                case Wave.ConditionType.TERGET_WAVE_COMBO:
                    // The previous wave's best combo must reach conditionValue[0].
                    if (RestoreGameplay.maxComboPerWave[Game.runtimeData.currentWaveIndex - 1] >=
                            Game.runtimeData.currentFloor.waves[Game.runtimeData.currentWaveIndex - 1].conditionValue[0])
                    {
                        tempEnemiesIndex = 1;
                    }
                    break;
                case Wave.ConditionType.TERGET_WAVE_DAMAGE:
                    if (RestoreGameplay.maxPlayerDamageToEnemyPerRoundPerWave[Game.runtimeData.currentWaveIndex - 1] >=
                            Game.runtimeData.currentFloor.waves[Game.runtimeData.currentWaveIndex - 1].conditionValue[0])
                    {
                        tempEnemiesIndex = 1;
                    }
                    break;
                case Wave.ConditionType.TERGET_WAVE_ROUND:
                    // The round count must be at most conditionValue[0]. Unlike combo and damage,
                    // moveGemRound is not indexed by wave.
                    if (RestoreGameplay.moveGemRound <= Game.runtimeData.currentFloor.waves[Game.runtimeData.currentWaveIndex - 1].conditionValue[0])
                    {
                        tempEnemiesIndex = 1;
                    }
                    break;
                case Wave.ConditionType.DEFAULT:
                    // Keeps the current index; any type not listed here leaves the result at 0.
                    tempEnemiesIndex = enemiesIndex;
                    break;
                default:
                    break;
            }
        }
        return tempEnemiesIndex;
    }
}
