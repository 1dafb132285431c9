/*
 * Runs part of a puzzle battle screen: it replaces an enemy with its evolved form, swaps the
 * player's team with an animated exchange of face icons, keeps up to three locked enemy targets,
 * and builds the enemy list for a new or restored wave. Most state is static and shared across the
 * class: BattleZoneEnemy, enemyButtonT, allSelectedTargets, targetMarkT and targetMarkGO are
 * index-aligned, so a slot in one matches the same slot in the others. Team changes run as
 * coroutines that disable GUI buttons, wait, call ChangeTeam and then re-enable the buttons. The
 * face swap is advanced by UpdateChangeTeamAnimation each time it runs, until 0.8 seconds have
 * passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using OBDEZA;
using TOSProfiler;
using UnityEngine;

public partial class Labyrinth : MonoBehaviour, TOSProfiler.IProfilingDelegate
{
	public static Virtual3DObj oldFaceVirtual3DObj;

	public static Virtual3DObj newFaceVirtual3DObj;

	/// <summary>
	/// Face icons of the outgoing team. UpdateChangeTeamAnimation destroys them once the swap
	/// finishes.
	/// </summary>
	private static Transform[] oldFaceT;

	/// <summary>
	/// Face icons of the incoming team. When the swap finishes they stay, moved to their targets
	/// plus a z offset of -20.
	/// </summary>
	private static Transform[] newFaceT;

	/// <summary>
	/// One target per old face, set by StartChangeLeaderAnimation at the y of the first new face.
	/// </summary>
	private static Vector3[] targetPosForOldFace;

	/// <summary>
	/// One target per new face, set at a fixed y. UpdateChangeTeamAnimation also uses its first
	/// entry as the start height of the old faces.
	/// </summary>
	private static Vector3[] targetPosForNewFace;

	/// <summary>
	/// Matches the 0.8 used as the SmoothStep height in UpdateChangeTeamAnimation: old faces sink
	/// by this much and new faces rise by it.
	/// </summary>
	public const float yDistanceForChangeTeamAni = 0.8f;

	/// <summary>
	/// Matches the 0.8 second duration used for the swap, for EndAllAni's base wait and for the
	/// final wait in ChangeTeamWhenEndRound2.
	/// </summary>
	public const float timeForChangeTeamAni = 0.8f;

	public static Labyrinth instance;

	public static Renderer firstTargetTextR;

    /// <summary>
    /// Left x of the picture Evolve is placing, in normalised screen units. It is advanced by that
    /// enemy's width afterwards.
    /// </summary>
    private static float currentEnemyStartPos;

    /// <summary>
    /// Running sum of enemy widths. The Ready methods add to it and never reset it.
    /// </summary>
    private static float totalEnemyWidth;

    public static GamePlayBar newHPBar;

    public static Transform newHPBarT;

    public static GameObject _levelimatedIconGO;

    public static Transform _levelimatedIconT;

    private static Icon levelLimatedIconKIcon;

	public static int statusCounter;

    public static int statusBadCounter;

    public static int statusFeverCounter;

    public static int dieMonsterCount;

    public static int extraAttackNum;

    private JText[] _statusBadTurnLeftText = new JText[4];

    public Material PuzzleGemMaterial;

    public Shader PuzzleGemNormalShader;

    public Shader PuzzleGemWavyShader;

    public static int blockSkillChangeGem;

    public static int blockPerformPlayerAttackCounter;

    public static int blockEndWholeRoundCounter;

    public static float cannotEndRoundUntil;

    public static PassiveSkill2 leaderPassiveSkill;

    public static PassiveSkill2 helperPassiveSkill;

    public static ManagedBool isTopLeftIconDisable;

    private static GamePlay gamePlay;

    public static PlayerData mPlayer;

    private Card _mHelperCard;

    public Material Glow_Mat;

    private Vector3 oTunPos;

    public static PlayerMonsterInstance playerLeader;

    public static PlayerMonsterInstance playerHelper;

    public GameObject demoBall;

    public static Vector3 HPBarVirtualPos;

    public static JText playerHP_JText;

    public static Animate_Color playerHP_JText_Ani;

    public ParticleSystem HPRecoverEffect;

    public ParticleSystem HPRecoverEffect1;

    public ParticleSystem HPRecoverEffect2;

    private static int changingHP;

    private Transform changinhHPT;

    public static PlayerGetDamageDisplay playerDamageDisplayHandler;

    public static PlayerGetHealDisplay playerHealingDisplayHandler;

    public static PartyModeGetScoreDisplay partyModeGp1ScoreHandler;

    public static PartyModeGetScoreDisplay partyModeGp2ScoreHandler;

    public static PartyModeGetScoreDisplay partyModeGp3ScoreHandler;

    public static PartyModeGetScoreDisplay partyModeBonusHandler;

    private static bool counting;

    public static Vector3 oHPBarPos;

    public GameObject bossBattleAlert_Prefab;

    public Transform effect_T;

    public GameObject WaveSkillIconBase;

    public tk2dSprite WaveSkillIcon;

    public int LockedWaveSkillIconId;

    public GameObject warningEffect;

    public static GameObject extraEffect;

    public GameObject attentionEffect;

    public int turnFixPoseFireBossSkillDamageToHeal;

    public int preventFixPoseFireBossSkillDamage;

    public int preventMucusSkillInstantStop;

    public int ignoreAllFireSkillDamage;

    public Transform GameOverT;

    public GameObject waveEffect_GO;

    public GameObject[] waveEffects;

    public static bool delayPlayerAttack;

    public int recoverDisplayTime;

    public static bool useSpBossEffect;

    public Texture2D stage_RGB4;

    public Texture2D stage2_RGB4;

    public Texture2D stage_A8;

    public Texture2D stage2_A8;

    public Texture2D road_Tex2D;

    public Texture2D mask_Tex2D;

    public GameObject OverChargeEffect;

    /// <summary>
    /// Skill ids kept as a lookup list. The shown code does not read it.
    /// </summary>
    public int[] LockWaveSkillId = new int[36]
    {
        10110, 10111, 10112, 10113, 10114, 10115, 10164, 10165, 10166, 10167,
        10168, 10168, 10170, 10171, 10172, 10173, 10174, 10175, 10176, 10177,
        10178, 10179, 10180, 10181, 10182, 10183, 10184, 10185, 10186, 10187,
        10188, 10189, 10190, 10191, 10192, 10193
    };

    public static Rune[] runeTeam;

    public static FeverPointStorePattern[] feverPointStorePatterns;

    public static MPChargePattern[] mpChargePatterns;

    public static SO_AmendDropGem _SO_AmendDropGem;

    public static int sameFeverGemType;

    public Dictionary<int, int> displayCurrentWaveIndex;

    public int displayTotalWave;

    public const float _defaultLv2GemComboFactor = 0.15f;

    public static ManagedFloat raceGemFactorManager;

    public bool hadMainEnemy;

    public bool _isPlayingSpecialBGM;

    public tk2dSpriteCollectionData partyModeCollectionData;

    private AudioClip monsterSFX;

    public bool KillBossHPBarEffectPlaying;

    public static bool haveAttacked;

    public static int blockEndPlayerRoundCounter;

    private TestScenario.Name myCurrentTestScenario;

    public float timeFactor;

    public bool timePause;

    public static float flashFactor;

    public static Transform menuT;

    public static Transform recordingButtonT;

    public static Transform moneyIconT;

    public static Transform treasureIconT;

    public static Transform monsterKillScoreIconT;

    public static Transform cvAmountIconT;

    public static Collider menuC;

    public static Vector3 moneyIconPos;

    public static Vector3 cardItemFinalPos;

    public static Badge menuIconBadge;

    public static Transform guildWarfareScoreAmountIconT;

    public static Transform partyModeGp1IconT;

    public static Transform partyModeGp2IconT;

    public static Transform partyModeGp3IconT;

    public static Transform partyModeMyGp_T;

    public static JText money_JText;

    public static JText itemAmount_JText;

    public static JText monsterKillScore_JText;

    public static JText cvAmount_JText;

    public static JText GuildWarfareScoreAmount_JText;

    public static JText partyModeScoreAmountGp1_JText;

    public static JText partyModeScoreAmountGp2_JText;

    public static JText partyModeScoreAmountGp3_JText;

    public static JText partyModeBonusAmount_JText;

    public static GameObject partyModeMyGp_GO;

    public GameObject card_Prefab;

    public static float currentMoney;

    public static float currentCV;

    private static float moneyIncreaseRate;

    private static float cvIncreaseRate;

    private Transform itemToPick;

    private CardController itemHandler;

    public int[] _enemiesIndexRecond;

    public MIntParam _belowThisComboUseOtherComboMultiplier = new MIntParam(0);

    public MFloatParam _comboMultiplierIfBelowCombo = new MFloatParam(0.25f);

    public List<object> recoverDisplayList = new List<object>();

    public List<AttackProcess> attackProcessList = new List<AttackProcess>();

    public List<object> freeToMoveWithinTimeKeyList = new List<object>();

    public List<EnemyInstance> preEmptiveStrikeEnemy = new List<EnemyInstance>();

    public int multiplayCoopModeWaitPlayerLimit = 10;

    public int GemStatus_InfectionGemStatus = -1;

    public int KillBossHPBarEffectCount = 1;

    private float totalTime = 1.25f;

    private MIntParam _e_enemiesIndex = new MIntParam();

    /// <summary>
    /// Finds enemyInstance in BattleZoneEnemy by reference and rebuilds only that slot from its
    /// child monster data. The button, face, geometry, trait and saved game are all replaced in
    /// place, and the loop stops after the first match. If the instance is not in the list, nothing
    /// happens.
    /// </summary>
    public void Evolve(EnemyInstance enemyInstance, bool changefromDoubleBlood = false)
    {
        for (int i = 0; i < BattleZoneEnemy.Count; i++)
        {
            if (!(BattleZoneEnemy[i] == enemyInstance))
            {
                continue;
            }
            if (changefromDoubleBlood)
            {
                CoroutineControl.instance.StartCoroutine(enemyInstance.ShowMonster());
            }
            // The pre-evolution id is taken before ReInit replaces the data, because
            // EvolvedTrait.Init needs the old monster.
            int monsterId = enemyInstance.mData.mData.monsterId;
            // The GUI layer is set before the new picture and button are created, so both are
            // built on it.
            GUILibObject.currentGUILayer = -12;
            // The new data keeps slot index i, so the index-aligned arrays stay valid. It copies
            // the boss attribute from the old data.
            EnemyData enemyData = new EnemyData(i, enemyInstance.mData.mData.child, enemyInstance);
            enemyData.enemyAttribute = enemyInstance.mData.enemyAttribute;
            // The old button and face are destroyed before new ones take slot i. Without this, two
            // sets would overlap.
            UnityEngine.Object.Destroy(enemyButtonT[i].gameObject);
            UnityEngine.Object.Destroy(BattleZoneEnemy[i].monsterFaceT.gameObject);
            Texture monsterTex = GetMonsterTex(enemyData.mData.monsterId);
            // Centres the evolved monster horizontally. For example, width 0.4 gives x = 0.5 - 0.2
            // = 0.3.
            currentEnemyStartPos = 0.5f - enemyData.width / 2f;
            // Vertical position is (4 - heightPortion) / 4 * 0.59. For example, heightPortion 2
            // gives 0.295, and heightPortion 4 sits the picture at 0.
            Transform monsterT = GUI3DLib.addPic(currentEnemyStartPos, (4f - enemyData.heightPortion) / 4f * 0.59f, enemyData.width, enemyData.height * GUI3DLib.widthToHeight, monsterTex, enemyData.GetUVGamePlay(monsterTex));
            enemyInstance.MonsterPowerUp(CreateRect.tmpMesh, monsterTex, monsterT.position);
            // The hit button uses the same x and width, but its y and height are scaled by 0.44444
            // into the button GUI's coordinates.
            enemyButtonT[i] = GUILib.addButton(currentEnemyStartPos, (4f - enemyData.heightPortion) / 4f * 0.59f * 0.44444f, enemyData.width, enemyData.height * GUI3DLib.widthToHeight * 0.44444f, null, EnemyButtonDown, null, EnemyButtonOver);
            // Links the button back to the enemy so EnemyLockFunc and EnemyButtonOver can resolve
            // which enemy was touched.
            GUILibObject.tmpGO.AddComponent<EnemyInstanceReference>().enemyInstance = BattleZoneEnemy[i];
            // Removing the renderer leaves an invisible hit area. Parenting it to the picture
            // makes it follow the monster.
            UnityEngine.Object.Destroy(enemyButtonT[i].GetComponent<Renderer>());
            enemyButtonT[i].parent = monsterT;
            BattleZoneEnemy[i].normalisedWidth = enemyData.width;
            BattleZoneEnemy[i].normalisedHeightRelateToWidth = enemyData.height;
            BattleZoneEnemy[i].normalisedHeight = enemyData.height * GUI3DLib.widthToHeight;
            BattleZoneEnemy[i].x = currentEnemyStartPos;
            BattleZoneEnemy[i].y = (4f - enemyData.heightPortion) / 4f * 0.59f;
            BattleZoneEnemy[i].yRelateToWidth = BattleZoneEnemy[i].y * GUILibObject.heightToWidth;
            BattleZoneEnemy[i].centerX = BattleZoneEnemy[i].x + BattleZoneEnemy[i].normalisedWidth / 2f;
            BattleZoneEnemy[i].centerY = BattleZoneEnemy[i].y + BattleZoneEnemy[i].normalisedHeight / 2f;
            BattleZoneEnemy[i].centerYRelateToWidth = BattleZoneEnemy[i].centerY * GUILibObject.heightToWidth;
            // Width comes from the rendered bounds. Camera directions 1 and 3 view along z, so
            // width lies on x; the other directions use z.
            Vector3 size = monsterT.GetComponent<Renderer>().bounds.size;
            if (LabyrinthCamera.cameraDirection == 1 || LabyrinthCamera.cameraDirection == 3)
            {
                BattleZoneEnemy[i].width = size.x;
            }
            else
            {
                BattleZoneEnemy[i].width = size.z;
            }
            BattleZoneEnemy[i].height = size.y;
            BattleZoneEnemy[i].ReInit(enemyData, monsterT, currentEnemyStartPos, null);
            BattleZoneEnemy[i].shadowGO.GetComponent<Renderer>().sharedMaterial = MaterialLib.shadowMatWithColor;
            BattleZoneEnemy[i].evolved = 1;
            // The boss icon is redrawn only for enemies with an attribute, reusing the icon shown
            // before evolving.
            if (enemyInstance.mData.enemyAttribute != null)
            {
                BattleZoneEnemy[i].DisplayBossIcon(BattleZoneEnemy[i].lastBossIconUsed);
            }
            currentEnemyStartPos += enemyData.width;
            enemyInstance.trait = new EvolvedTrait();
            (enemyInstance.trait as EvolvedTrait).Init(monsterId, enemyInstance);
            // Once the instance holds its evolved data, skills are notified, the state is saved,
            // and predictions and killer display are recomputed against the new monster.
            SkillInstance.AfterEvolveEvent();
            RestoreGameplay.SaveGame(false);
            InitBattleZoneEnemyPredict();
            CalculateDisplayKiller();
            break;
        }
    }

    /// <summary>
    /// ChangeTeam is removed from endWholeRoundEvent so the end-of-round change runs only through
    /// this delayed path. Buttons stay disabled until the coroutine finishes.
    /// </summary>
    public static void ChangeTeamWhenEndRound()
    {
        SkillInstance.endWholeRoundEvent -= ChangeTeam;
        GUILibObject.DisableGUIButton();
        CoroutineControl.instance.StartCoroutine(ChangeTeamWhenEndRound2());
    }

    /// <summary>
    /// Sequence: wait 1.3 seconds, fill the new HP bar to full over 0.4 seconds with a special
    /// effect, wait, swap teams, then wait the 0.8 second swap time before input returns.
    /// </summary>
    private static IEnumerator ChangeTeamWhenEndRound2()
    {
        yield return new WaitForSeconds(1.3f);
        newHPBar.ChangeTo(1f, 0.4f);
        new PlaySpecialHPBarEffect();
        yield return CoroutineControl.wait1;
        ChangeTeam();
        yield return new WaitForSeconds(0.8f);
        GUILibObject.EnableGUIButton();
        yield break;
    }

    public static void ChangeTeam()
    {
    }

    /// <summary>
    /// Builds targets so each face row moves to the other row's height. It then starts one
    /// ChangeTeamAnimation per face pair with staggered delays, and arms EndAllAni for when the
    /// last pair should be done.
    /// </summary>
    private static void StartChangeLeaderAnimation()
    {
        float y = -2.169453f;
        float y2 = newFaceT[0].position.y;
        targetPosForNewFace = new Vector3[newFaceT.Length];
        for (int i = 0; i < targetPosForNewFace.Length; i++)
        {
            targetPosForNewFace[i] = new Vector3(newFaceT[i].position.x, y, newFaceT[i].position.z);
        }
        targetPosForOldFace = new Vector3[oldFaceT.Length];
        for (int j = 0; j < targetPosForOldFace.Length; j++)
        {
            targetPosForOldFace[j] = new Vector3(oldFaceT[j].position.x, y2, oldFaceT[j].position.z);
        }
        // Rows can differ in length. The loop covers all but the last index of the longer row, and
        // the last face of each row is handled together after the loop.
        int faceCount = Mathf.Max(targetPosForNewFace.Length, targetPosForOldFace.Length);
        Transform oldFace;
        Transform newFace;
        Vector3 newFaceTarget = Vector3.zero;
        Vector3 oldFaceTarget = Vector2.zero;
        float delay = 0.1f;
        for (int k = 0; k < faceCount - 1; k++)
        {
            oldFace = null;
            newFace = null;
            // When one row is shorter, the target keeps its last assigned value but the face is null.
            // The shorter row's final face is left for the call after the loop.
            if (k < targetPosForNewFace.Length - 1)
            {
                newFaceTarget = targetPosForNewFace[k];
                newFace = newFaceT[k];
            }
            if (k < targetPosForOldFace.Length - 1)
            {
                oldFaceTarget = targetPosForOldFace[k];
                oldFace = oldFaceT[k];
            }
            new ChangeTeamAnimation(oldFace, newFace, oldFaceTarget, newFaceTarget, delay);
            // The stagger step shrinks by 0.03 each time. For five faces: 0.1, 0.25, 0.37, 0.46,
            // then 0.52 for the final pair.
            delay += 0.15f - 0.03f * (float)k;
        }
        // The last faces of both rows animate together with the largest delay. Both rows must have
        // at least one face, or the index is -1.
        new ChangeTeamAnimation(oldFaceT[oldFaceT.Length - 1], newFaceT[newFaceT.Length - 1], targetPosForOldFace[oldFaceT.Length - 1], targetPosForNewFace[newFaceT.Length - 1], delay);
        oldFaceVirtual3DObj.StartUpdate();
        newFaceVirtual3DObj.StartUpdate();
        timePassedForChangeTeamAni = 0f;
        // Waits the 0.8 second swap plus the last delay, for example 1.32 seconds for five faces,
        // before lifting blockChangeTeam.
        CoroutineControl.instance.StartCoroutine(EndAllAni(0.8f + delay));
    }

    private static IEnumerator EndAllAni(float time)
    {
        yield return new WaitForSeconds(time);
        // One extra frame after the timed wait before blockChangeTeam is cleared.
        yield return CoroutineControl.wait0;
        blockChangeTeam = false;
    }

    /// <summary>
    /// Per-update step of the face swap. Old faces sink from the new row's height and new faces
    /// rise from the old row's height, each by up to 0.8, while both bulge in z along a half sine.
    /// After 0.8 seconds it cleans up and unsubscribes itself.
    /// </summary>
    private static void UpdateChangeTeamAnimation()
    {
        // Completion branch: old faces are destroyed, new faces are snapped to their targets, and
        // both virtual 3D objects are ended and cleared. It also lifts blockChangeTeam, as
        // EndAllAni does.
        if (timePassedForChangeTeamAni >= 0.8f)
        {
            for (int i = 0; i < oldFaceT.Length; i++)
            {
                UnityEngine.Object.Destroy(oldFaceT[i].gameObject);
            }
            for (int j = 0; j < newFaceT.Length; j++)
            {
                newFaceT[j].position = targetPosForNewFace[j] + new Vector3(0f, 0f, -20f);
                newFaceT[j].localScale = Vector3.one;
            }
            UpdateControl.myEvent -= UpdateChangeTeamAnimation;
            oldFaceVirtual3DObj.EndUpdate();
            newFaceVirtual3DObj.EndUpdate();
            oldFaceVirtual3DObj = null;
            newFaceVirtual3DObj = null;
            blockChangeTeam = false;
            return;
        }
        timePassedForChangeTeamAni += Time.deltaTime;
        // Half sine over the run: 0 at the start, 1 at 0.4 seconds, back to 0 at 0.8 seconds. Old
        // faces move toward -z by it and new faces toward +z, so the rows pass each other.
        float zOffset = Mathf.Sin(timePassedForChangeTeamAni / 0.8f * 180f * ((float)Math.PI / 180f));
        for (int k = 0; k < oldFaceT.Length; k++)
        {
            oldFaceT[k].position = new Vector3(oldFaceT[k].position.x, targetPosForNewFace[0].y + Mathf.SmoothStep(0f, -0.8f, timePassedForChangeTeamAni / 0.8f), targetPosForNewFace[0].z - zOffset);
        }
        for (int l = 0; l < newFaceT.Length; l++)
        {
            newFaceT[l].position = new Vector3(newFaceT[l].position.x, targetPosForOldFace[0].y + Mathf.SmoothStep(0f, 0.8f, timePassedForChangeTeamAni / 0.8f), targetPosForOldFace[0].z + zOffset);
        }
    }

    /// <summary>
    /// Returns haveNextTeam and clears it in the same call, so a true result is seen only once.
    /// </summary>
    private static bool HaveNextTeam()
    {
        if (haveNextTeam)
        {
            haveNextTeam = false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Leaves the current view, then builds the team-change confirmation in a coroutine after a
    /// short delay.
    /// </summary>
    public static void DisplayChangeTeamDialog()
    {
        ViewController.Back();
        CoroutineControl.instance.StartCoroutine(DisplayChangeTeamDialog2());
    }

    private static IEnumerator DisplayChangeTeamDialog2()
    {
        yield return new WaitForSeconds(0.5f);
        // Icons of the second team are built and scaled up 120 times for the dialog.
        Transform[] icons = new Transform[secondTeamCards.Length];
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i] = PlayerMonsterInstance.CreateGameplayMonsterIcon(secondTeamCards[i]);
            icons[i].localScale *= 120f;
        }
        SubDialogObject.AddText("要變更為以下隊伍嗎？\n你只有一次變更隊伍機會", 1.5f, 1.1f, -1);
        SubDialogObject.AddYSpace(20f);
        SubDialogObject.AddGO(icons, 5f);
        SubDialogObject.AddYSpace(10f);
        DialogBuilder dialogBuilder = new DialogBuilder();
        dialogBuilder.AddLinearSubView_V(SubDialogObject.GetResultAndClear(isUseOnTexture: false).gameObject);
        // OK runs ChangeTeamFromButton. Cancel has no handler and only closes the dialog.
        dialogBuilder.AddButton(Locale.t("LABEL_OK"), ChangeTeamFromButton);
        dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"));
        dialogBuilder.Show();
    }

    /// <summary>
    /// Clears haveNextTeam first, so the one-time change cannot be offered again.
    /// </summary>
    private static void ChangeTeamFromButton()
    {
        haveNextTeam = false;
        CoroutineControl.instance.StartCoroutine(ChangeTeamFromButton2());
    }

    /// <summary>
    /// Buttons stay disabled from before the swap until 0.85 seconds after ChangeTeam, so no input
    /// lands mid-animation.
    /// </summary>
    private static IEnumerator ChangeTeamFromButton2()
    {
        GUILibObject.DisableGUIButton();
        yield return new WaitForSeconds(0.5f);
        ChangeTeam();
        yield return new WaitForSeconds(0.85f);
        GUILibObject.EnableGUIButton();
    }

    /// <summary>
    /// Count of filled slots in allSelectedTargets, from 0 to 3. It is stored in the x field of
    /// _numSelectedTarget.
    /// </summary>
    public static int numSelectedTarget
    {
        get
        {
            return _numSelectedTarget.x;
        }
        set
        {
            _numSelectedTarget.x = value;
        }
    }

    /// <summary>
    /// True while a press that locked a target is held, which lets EnemyButtonOver add more targets
    /// by dragging.
    /// </summary>
    public static bool haveEnemyButtonDown
    {
        get
        {
            return _haveEnemyButtonDown.x;
        }
        set
        {
            _haveEnemyButtonDown.x = value;
        }
    }

    /// <summary>
    /// In coop mode, only the controlling player may lock, and not during the EndMoveGem phase.
    /// Other players can still open the enemy info.
    /// </summary>
    public static void EnemyButtonDown(Transform t)
    {
        bool canLock = true;
        if (Game.runtimeData.isCoopMode)
        {
            canLock = (CoopModeController.instance.IsControlPlayer() && CoopModeController.instance.phase != CoopModeController.Phase.EndMoveGem);
        }
        EnemyLockFunc(t, canLock);
    }

    /// <summary>
    /// Shows enemy info and arms the global mouse-up handler, then changes the locked targets if
    /// locking is allowed. In coop mode the controlling player sends the button index to the other
    /// players.
    /// </summary>
    public static void EnemyLockFunc(Transform t, bool canLock = true, bool canSeeInfo = true)
    {
        EnemyInstance enemyInstance = t.GetComponent<EnemyInstanceReference>().enemyInstance;
        if (canSeeInfo && t.GetComponent<EnemyInstanceReference>() != null && t.GetComponent<EnemyInstanceReference>().enemyInstance != null)
        {
            EnemyAttributeDescription.Display(enemyInstance);
            DetectGUIButton.globalMouseUpEvent += EnemyButtonGlobalMouseUp;
        }
        if (!canLock)
        {
            return;
        }
        if (Game.runtimeData.isCoopMode && CoopModeController.instance.IsControlPlayer())
        {
            CoopModeController.instance.SendLockEnemyIndex(Array.IndexOf(enemyButtonT, t));
        }
        // Multi-target mode: tapping a locked enemy clears every target, and tapping an unlocked
        // one appends it, up to three.
        if (oldVersionMultiTarget)
        {
            if (!(t.GetComponent<EnemyInstanceReference>() != null) || !(t.GetComponent<EnemyInstanceReference>().enemyInstance != null))
            {
                return;
            }
            if (_HaveThisLockedTarget(enemyInstance))
            {
                UnlockAllTarget();
            }
            else
            {
                AddTarget(enemyInstance);
            }
            if (Labyrinth.numSelectedTarget >= 1)
            {
                haveEnemyButtonDown = true;
            }
            return;
        }
        // Single-target mode: any existing targets are cleared first, and the tapped enemy is
        // re-added only if it was not already locked. For example, tapping the locked enemy A
        // unlocks it, while tapping B while A is locked moves the lock to B.
        bool wasLocked = _HaveThisLockedTarget(enemyInstance);
        int numSelectedTarget = Labyrinth.numSelectedTarget;
        if (Labyrinth.numSelectedTarget >= 1)
        {
            UnlockAllTarget();
        }
        if ((!wasLocked && numSelectedTarget == 1) || !wasLocked)
        {
            AddTarget(enemyInstance);
        }
        if (Labyrinth.numSelectedTarget >= 1)
        {
            haveEnemyButtonDown = true;
        }
    }

    /// <summary>
    /// While the press is held, dragging over an enemy not yet selected appends it. AddTarget
    /// enforces the three-target limit.
    /// </summary>
    public static void EnemyButtonOver(Transform t)
    {
        if (haveEnemyButtonDown)
        {
            EnemyInstance enemyInstance = t.GetComponent<EnemyInstanceReference>().enemyInstance;
            for (int i = 0; i < numSelectedTarget; i++)
            {
                if (allSelectedTargets[i] == enemyInstance)
                {
                    return;
                }
            }
            AddTarget(enemyInstance);
        }
    }

    /// <summary>
    /// Ignores enemies that are dead, waiting to die, or beyond the third slot. The mark for the
    /// new slot goes to the enemy's button x and y, keeping the first mark's z.
    /// </summary>
    private static void AddTarget(EnemyInstance enemyInstance)
    {
        if (!enemyInstance.isDead && !enemyInstance.waitingToDie && numSelectedTarget < 3)
        {
            allSelectedTargets[numSelectedTarget] = enemyInstance;
            targetMarkT[numSelectedTarget].position = new Vector3(enemyButtonT[enemyInstance.mData.monsterIndex].position.x, enemyButtonT[enemyInstance.mData.monsterIndex].position.y, targetMarkT[0].position.z);
            targetMarkGO[numSelectedTarget].SetActive(true);
            numSelectedTarget++;
            // The extra label shows only when more than one target is locked.
            if (numSelectedTarget == 1)
            {
                firstTargetTextR.enabled = false;
            }
            else
            {
                firstTargetTextR.enabled = true;
            }
        }
        // Runs even when nothing was added, so skill listeners see every lock attempt.
        SkillInstance.LockTargetEvent();
    }

    /// <summary>
    /// Ends drag selection and unsubscribes itself, so each press registers this handler once.
    /// </summary>
    private static void EnemyButtonGlobalMouseUp()
    {
        haveEnemyButtonDown = false;
        DetectGUIButton.globalMouseUpEvent -= EnemyButtonGlobalMouseUp;
    }

    public static bool _HaveThisLockedTarget(EnemyInstance enemyInstance)
    {
        for (int i = 0; i < numSelectedTarget; i++)
        {
            if (allSelectedTargets[i] == enemyInstance)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes one target and shifts later targets down a slot, moving their marks too. The last
    /// mark is then hidden. For example, [A,B,C] minus A gives [B,C] with mark 2 hidden.
    /// </summary>
    public static void UnlockTarget(EnemyInstance enemyInstance)
    {
        int targetIndex = -1;
        for (int i = 0; i < numSelectedTarget; i++)
        {
            if (allSelectedTargets[i] == enemyInstance)
            {
                targetIndex = i;
                break;
            }
        }
        if (targetIndex == -1)
        {
            return;
        }
        if (numSelectedTarget == 1)
        {
            allSelectedTargets[0] = null;
        }
        else
        {
            for (int j = targetIndex; j < numSelectedTarget - 1; j++)
            {
                allSelectedTargets[j] = allSelectedTargets[j + 1];
                targetMarkT[j].position = new Vector3(enemyButtonT[allSelectedTargets[j].mData.monsterIndex].position.x, enemyButtonT[allSelectedTargets[j].mData.monsterIndex].position.y, targetMarkT[0].position.z);
            }
        }
        numSelectedTarget--;
        targetMarkGO[numSelectedTarget].SetActive(false);
        // When one target is left, the extra label is hidden again.
        if (numSelectedTarget == 1)
        {
            firstTargetTextR.enabled = false;
        }
        SkillInstance.LockTargetEvent();
    }

    /// <summary>
    /// Clears every filled slot and hides its mark. The extra label is not changed here.
    /// </summary>
    public static void UnlockAllTarget()
    {
        for (int i = 0; i < numSelectedTarget; i++)
        {
            allSelectedTargets[i] = null;
            targetMarkGO[i].SetActive(false);
        }
        numSelectedTarget = 0;
        SkillInstance.LockTargetEvent();
    }

    /// <summary>
    /// Only living enemies that are not waiting to die get the hint for the given element.
    /// UnDisplayAttackHint clears it on all enemies.
    /// </summary>
    public void DisplayAttackHint(int element)
    {
        for (int i = 0; i < BattleZoneEnemy.Count; i++)
        {
            if (!BattleZoneEnemy[i].isDead && !BattleZoneEnemy[i].waitingToDie)
            {
                BattleZoneEnemy[i].DisplayAttackHint(element);
            }
        }
    }

    public void UnDisplayAttackHint()
    {
        for (int i = 0; i < BattleZoneEnemy.Count; i++)
        {
            BattleZoneEnemy[i].UnDisplayAttackHint();
        }
    }

    /// <summary>
    /// Fills BattleZoneEnemy with the first N pooled instances from enemyInstanceBank, where N is
    /// the enemy count of the current wave, and pairs each with an EnemyData at the same index.
    /// </summary>
    public EnemyData[] ReadyEnemyInstance()
    {
        totalBattleZoneEnemy = Game.runtimeData.currentWave.enemies.Count;
        EnemyData[] allEnemyData = new EnemyData[totalBattleZoneEnemy];
        BattleZoneEnemy.Clear();
        BattleZoneEnemy.Capacity = totalBattleZoneEnemy;
        BattleZoneEnemy = new List<EnemyInstance>();
        BattleZoneEnemy.Capacity = totalBattleZoneEnemy;
        for (int i = 0; i < totalBattleZoneEnemy; i++)
        {
            BattleZoneEnemy.Add(enemyInstanceBank[i]);
        }
        for (int j = 0; j < totalBattleZoneEnemy; j++)
        {
            allEnemyData[j] = new EnemyData(j, Game.runtimeData.currentWave.enemies[j], BattleZoneEnemy[j]);
            // Enemies with positionType 2 are left out of the width sum.
            if (allEnemyData[j].positionType != 2)
            {
                totalEnemyWidth += allEnemyData[j].width;
            }
        }
        return allEnemyData;
    }

    /// <summary>
    /// Rebuilds the enemy list from saved info. Bank slot i is paired with the wave enemy at the
    /// saved monsterIndex, which may differ from i.
    /// </summary>
    private EnemyData[] ReadyEnemyInstanceFromRestore()
    {
        Debug.Log("Begining: RestoreGameplay.tmpEnemyInfo.Length = " + RestoreGameplay.tmpEnemyInfo.Length);
        totalBattleZoneEnemy = RestoreGameplay.tmpEnemyInfo.Length;
        EnemyData[] allEnemyData = new EnemyData[totalBattleZoneEnemy];
        BattleZoneEnemy.Clear();
        Debug.Log("After BattleZoneEnemy.Clear(): RestoreGameplay.tmpEnemyInfo.Length = " + RestoreGameplay.tmpEnemyInfo.Length + " tempED.Length = " + allEnemyData.Length);
        BattleZoneEnemy.Capacity = RestoreGameplay.tmpEnemyInfo.Length;
        for (int i = 0; i < totalBattleZoneEnemy; i++)
        {
            // Enemies saved as evolved are rebuilt from the child data, so they come back in their
            // evolved form.
            if (RestoreGameplay.tmpEnemyInfo[i].evolved == 0)
            {
                allEnemyData[i] = new EnemyData(RestoreGameplay.tmpEnemyInfo[i].monsterIndex, Game.runtimeData.currentWave.enemies[RestoreGameplay.tmpEnemyInfo[i].monsterIndex], enemyInstanceBank[i]);
            }
            else
            {
                allEnemyData[i] = new EnemyData(RestoreGameplay.tmpEnemyInfo[i].monsterIndex, Game.runtimeData.currentWave.enemies[RestoreGameplay.tmpEnemyInfo[i].monsterIndex].child, enemyInstanceBank[i]);
            }
            // Unlike ReadyEnemyInstance, every enemy's width is added here, whatever its
            // positionType.
            totalEnemyWidth += allEnemyData[i].width;
            BattleZoneEnemy.Add(enemyInstanceBank[i]);
        }
        return allEnemyData;
    }
}
