/*
 * Runs a flick-to-launch round in which three allies sit along the bottom of a 6:8 playfield and
 * five enemies sit above them, and the player drags and releases to send the current ally flying
 * the opposite way. The moving ally (Ally.UpdateMove) bounces off walls and enemies, damages
 * enemies it touches and knocks other allies, which then fire rings of Bullets or, when msType is
 * 1, EnergyCycles that also damage enemies. Every hit goes through EnemyGetHit for scoring. When
 * the move ends, EndComputerMovePlayerPhase respawns dead enemies and StartWaitMouseDownPhase
 * hands the turn to the next ally. The game stops on time-up or after the sixth launch, and _End
 * upgrades puzzle gems whose element lost two or more enemies. Objects are built once in
 * SetUpFirstTime, laid out per game by SetUp, and shared state lives in the static msType and
 * Bullet.numOfMovingBullet.
 */
using UnityEngine;
using System.Collections;

public class MS_MiniGame : CommonSpecialMiniGame
{
    /// <summary>
    /// Input state machine: a press moves WaitForMouseDown to MouseDowned; a release under 0.4
    /// world units goes back, a longer one goes to ComputerPhase_PlayerMoving;
    /// StartWaitMouseDownPhase returns it to WaitForMouseDown.
    /// </summary>
    private enum Phase
    {
        WaitForMouseDown,
        MouseDowned,
        ComputerPhase_PlayerMoving,
    }

    /// <summary>
    /// Seconds a launched ally moves: UpdateMove keeps startSpeed for the first half, then slows
    /// linearly to zero, so an unblocked launch covers 14 × 1.1 + 0.5 × 14 × 1.1 = 23.1 world
    /// units.
    /// </summary>
    private const float expectedMoveTime = 2.2f;
    private const float startSpeed = 14f;
    /// <summary>
    /// Enemy constructors multiply this by 1.5 for the drawn size (0.75), while GetSpawnEnemyPos
    /// uses the unscaled 0.5 for its margins and overlap box.
    /// </summary>
    private const float enemyWidth = 0.5f;

    /// <summary>
    /// Aim arrow shown while dragging; it is parked at (1000, 1000) whenever it should not be seen.
    /// </summary>
    private MyMono arrowHintTO;
    private MS_TargetEffect targetEffect;

    private Transform tutorFingerT;
    private GameObject tutorFingerGO;
    private Ani tutorFingerAni;

    private AudioClip hitTargetEnemyAudio;
    private AudioClip hitEnemyAudio;
    private AudioClip hitWallAudio;
    private AudioClip startMoveGemAudio;
    private AudioClip resurrectAudio;
    private AudioClip shootBulletAudio;

    private MText roundLeftText;

    /// <summary>
    /// Index of the ally whose turn it is; StartWaitMouseDownPhase advances it and wraps 2 back to
    /// 0.
    /// </summary>
    private int currentAllyIndex;
    private Vector2 mouseDownPos;
    private Phase currentPhase;
    private float movedDistance;
    /// <summary>
    /// Set by CheckTimeUp once the time limit passes; Update_CheckInput ignores all input from then
    /// on.
    /// </summary>
    private bool isTimeUped;
    /// <summary>
    /// True when a turn began while bullets were still flying; enemy score texts are then hidden
    /// later, once no bullet moves or on the next launch.
    /// </summary>
    private bool waitHideTextWhenNoBullet;

    /// <summary>
    /// Fixed at three allies; SetUp spaces them by index and StartWaitMouseDownPhase cycles through
    /// them in index order.
    /// </summary>
    private Ally[] ally = new Ally[3];
    private Enemy[] enemy = new Enemy[5];
    /// <summary>
    /// Death counts indexed by enemy element (1 to 5 as built in SetUpFirstTime); filled by
    /// EnemyDied and read by _End.
    /// </summary>
    private int[] haveThsElementEnemyDied = new int[7];
    /// <summary>
    /// Chosen at random in SetUp and after the target dies; the target scores more in EnemyGetHit
    /// and carries targetEffect.
    /// </summary>
    private int targetEnemyIndex;
    private Enemy targetEnemy
    {
        get
        {
            return enemy[targetEnemyIndex];
        }
    }
    /// <summary>
    /// Number of launches so far; the label near the active ally shows 6 minus this.
    /// </summary>
    private int movedTime = 0;
    /// <summary>
    /// Counts ally hits on the target enemy; only Reset sets it back to zero, so it carries across
    /// turns.
    /// </summary>
    private int combo = 0;
    /// <summary>
    /// Seconds since start, added each frame by CheckTimeUp and raised by 1000 on the sixth launch
    /// to force time-up.
    /// </summary>
    private float timePassed;

    /// <summary>
    /// Static, so every instance and every nested class sees the mode of the most recently
    /// constructed MS_MiniGame.
    /// </summary>
    private static int msType = 0;

    /// <summary>
    /// Type 1 selects the energy-cycle variant: allies get the enemy array, and EnemyGetHit uses
    /// higher base scores.
    /// </summary>
    public MS_MiniGame(int type = 0)
    {
        msType = type;
    }
    /// <summary>
    /// Sets a 20 second limit and then builds every persistent object once; later games reuse them
    /// through SetUp.
    /// </summary>
    protected override void _PreInitResources()
    {
        miniGameUI.SwitchBackground(MiniGameUI.Background.None);

        base._PreInitResources();

        allowedTime = 20f;

        SetUpFirstTime();
    }

    /// <summary>
    /// SetUp lays out this game and then StartWaitMouseDownPhase opens the first turn; because
    /// SetUp leaves currentAllyIndex at 0, that call moves the first turn to the middle ally.
    /// </summary>
    protected override void _Create()
    {
        base._Create();
        SetUp();
        StartWaitMouseDownPhase();
    }
    protected override void _PreStart()
    {
        base._PreStart();
    }
    /// <summary>
    /// Hooks input and the clock into the per-frame event only now, so nothing reacts before the
    /// game starts; the first start effect plays on the middle ally chosen by _Create.
    /// </summary>
    protected override void _Start()
    {
        base._Start();
        UpdateControl.myEvent += Update_CheckInput;
        UpdateControl.myEvent += CheckTimeUp;

        ally[currentAllyIndex].PlayStartTargetEffect();
    }
    /// <summary>
    /// Hides and unhooks per-game visuals but keeps every object for reuse; _DestroyAll is what
    /// frees them.
    /// </summary>
    protected override void _DestroyForEachMiniGame()
    {
        base._DestroyForEachMiniGame();
        for (int i = 0; i < enemy.Length; i++)
        {
            enemy[i].DisableBackgroundAni();
        }

        // StopVibrate matters here because a drag can be interrupted with the ally still shaking.
        for (int i = 0; i < ally.Length; i++)
        {
            ally[i].DisableBackgroundAni();
            ally[i].StopVibrate();
            ally[i].SetToTarget(false);
            ally[i].Disable();
        }

        UpdateControl.myEvent -= Update_CheckInput;
        UpdateControl.myEvent -= CheckTimeUp;

        targetEffect.myGO.SetActive(false);
        tutorFingerGO.SetActive(false);
        tutorFingerAni.Pause();
    }
    /// <summary>
    /// Frees everything built in SetUpFirstTime; nested Destroy calls also unhook each ally's move
    /// updater.
    /// </summary>
    protected override void _DestroyAll()
    {
        base._DestroyAll();
        for (int i = 0; i < ally.Length; i++)
        {
            ally[i].Destroy();
        }
        for (int i = 0; i < enemy.Length; i++)
        {
            enemy[i].Destroy();
        }

        if (targetEffect != null)
        {
            if (targetEffect.myGO != null)
            {
                Object.Destroy(targetEffect.myGO);
                targetEffect = null;
            }
        }
        Object.Destroy(tutorFingerGO);

        hitTargetEnemyAudio = null;
        hitEnemyAudio = null;
        hitWallAudio = null;
        startMoveGemAudio = null;
        resurrectAudio = null;
        shootBulletAudio = null;
    }

    /// <summary>
    /// Upgrades each puzzle gem whose element had two or more enemy deaths this game to level 2
    /// through changeElement; gems of other elements are left as they were.
    /// </summary>
    protected override void _End()
    {
        base._End();
        for (int i = 0; i < Puzzle.instance.puzzleGems.Length; i++)
        {
            if (haveThsElementEnemyDied[Puzzle.instance.puzzleGems[i].element] >= 2)
            {
                Puzzle.instance.puzzleGems[i].gemLv = 2;
                Puzzle.instance.puzzleGems[i].changeElement(Puzzle.instance.puzzleGems[i].element, 32);
            }
        }
    }

    /// <summary>
    /// Builds allies, enemies, walls, arrow, target effect, tutorial finger, sounds and the round
    /// label once. In msType 1 allies receive the enemy array for their energy cycles; otherwise
    /// they build bullets.
    /// </summary>
    private void SetUpFirstTime()
    {
        if (msType == 1)
        {
            ally[0] = new Ally(65544, this, 1, enemy);
            ally[1] = new Ally(65545, this, 2, enemy);
            ally[2] = new Ally(65546, this, 3, enemy);
        }
        else
        {
            ally[0] = new Ally(65544, this, 1);
            ally[1] = new Ally(65545, this, 2);
            ally[2] = new Ally(65546, this, 3);
        }


        enemy[0] = new Enemy(1, 65539, 65547, this, enemyWidth);
        enemy[1] = new Enemy(2, 65540, 65548, this, enemyWidth);
        enemy[2] = new Enemy(3, 65541, 65549, this, enemyWidth);
        enemy[3] = new Enemy(4, 65542, 65550, this, enemyWidth);
        enemy[4] = new Enemy(5, 65543, 65551, this, enemyWidth);

        GameObject wallCollider;

        // Inset used for three walls and for the ally limits; with a camera width of 6 it is 6 / 6
        // × 8 / 1329 × 16.5 ≈ 0.099.
        float hpBarLength = camControl.width / 6f * 8f / 1329f * 16.5f;

        // Each wall object's centre sits 50 units past one playfield edge; the left, right and
        // bottom ones are moved inward by hpBarLength.
        wallCollider = new GameObject();
        wallCollider.transform.position = new Vector3(camControl.left - 50 + hpBarLength, camControl.camPos.y, 50);
        wallCollider.AddComponent<MS_WallCollider>().Init(100, 100);
        wallCollider.transform.parent = destroyEachGameplayT;

        wallCollider = new GameObject();
        wallCollider.transform.position = new Vector3(camControl.right + 50 - hpBarLength, camControl.camPos.y, 50);
        wallCollider.AddComponent<MS_WallCollider>().Init(100, 100);
        wallCollider.transform.parent = destroyEachGameplayT;

        wallCollider = new GameObject();
        // The top wall is measured from bottom by width × 8 / 6, so the field is a 6:8 area whose
        // top need not match the camera top.
        wallCollider.transform.position = new Vector3(camControl.camPos.x, camControl.bottom + (camControl.width * 8 / 6) + 50, 50);
        wallCollider.AddComponent<MS_WallCollider>().Init(100, 100);
        wallCollider.transform.parent = destroyEachGameplayT;

        wallCollider = new GameObject();
        wallCollider.transform.position = new Vector3(camControl.camPos.x, camControl.bottom - 50 + hpBarLength, 50);
        wallCollider.AddComponent<MS_WallCollider>().Init(100, 100);
        wallCollider.transform.parent = destroyEachGameplayT;

        // The arrow stays unrendered until SetUp, and its mesh gets a gradient from translucent
        // red to translucent yellow.
        arrowHintTO = ((GameObject)Object.Instantiate(Resources.Load("MiniGame/MS/arrow"))).AddComponent<MyMono>();
        arrowHintTO.myR.enabled = false;
        arrowHintTO.myT.parent = destroyEachGameplayT;

        ModifyMesh.FreezeRotation(arrowHintTO.myT);
        ModifyMesh.FreezeScale(arrowHintTO.myT);
        ModifyMesh.SetGradientColorToMesh(arrowHintTO.mesh, new Color32(255, 0, 0, 200), new Color32(255, 239, 68, 200));

        targetEffect = new GameObject().AddComponent<MS_TargetEffect>();
        targetEffect.myGO.SetActive(false);

        // The tutorial cursor is cloned from the puzzle hand prefab and switched to the
        // TutorialCursor sprite.
        tutorFingerT = Object.Instantiate(Puzzle.instance.handTKPrefab);
        tutorFingerGO = tutorFingerT.gameObject;
        tk2dSprite tutorFingerRen = tutorFingerT.GetComponent<tk2dSprite>();
        tutorFingerRen.spriteId = tutorFingerRen.GetSpriteIdByName("TutorialCursor");
        tutorFingerT = GUILib.addGO(0f, 0f, 0.063616075f, 0.0625f, tutorFingerT, ScaleMode.StretchToFill);

        // Moves the scale set by GUILib.addGO onto the sprite's own scale and resets the
        // transform, so the finger's transform scale stays one.
        Vector3 fingerScale = new Vector3(tutorFingerT.localScale.x, tutorFingerT.localScale.y, 1f);
        tutorFingerRen.scale = fingerScale;
        tutorFingerT.localScale = Vector3.one;

        // The finger slides from 1.5 above camera bottom to 0.75 below it over 1.5 s and loops; it
        // waits paused and hidden until SetUp and stops for good on the first launch.
        tutorFingerAni = AniLib.Self_AniCurve(UpdateTutorFinger,
            new Keyframe(0, camControl.bottom + 1.5f),
            new Keyframe(1.5f, camControl.bottom - 0.75f));
        tutorFingerAni.Loop();
        tutorFingerAni.Pause();
        tutorFingerGO.SetActive(false);

        hitTargetEnemyAudio = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.hitTargetEnemy);
        hitEnemyAudio = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.hitEnemy);
        hitWallAudio = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.hitWall);
        startMoveGemAudio = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.startMoveGem);
        resurrectAudio = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.resurrect);
        shootBulletAudio = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.shootBullet);

        MFont mFont = MFont.GetFont(0);
        // The label gets its own material copy; it is re-parented to the active ally each turn.
        roundLeftText = new GameObject().AddComponent<MText>();
        roundLeftText.ReInit(0.2f, 10, mFont, new Material(mFont.GetMat()));
        roundLeftText.lineSpacingY = 0.02f;
        roundLeftText.myT.parent = ally[1].myT;
    }
    /// <summary>
    /// Places allies at the centres of three equal columns: gap = width / 6, so x = left + gap,
    /// left + 3gap, left + 5gap (with width 6 and left −3 that is −2, 0 and 2), all at height
    /// bottom + gap.
    /// </summary>
    private void SetUp()
    {
        float gap = camControl.width / 6f;

        for (int i = 0; i < ally.Length; i++)
        {
            ally[i].ReInit(new Vector2(camControl.left + gap + i * (gap * 2), camControl.bottom + gap));
            ally[i].EnableBackgroundAni();
            ally[i].Enable();
            if (i == 0)
            {
                ally[i].SetToTarget(true);
            }
            else
            {
                ally[i].SetToTarget(false);
            }
        }

        // Each enemy draws a value from 24 to 47 (the int Random.Range excludes 48) and redraws
        // while it equals an earlier enemy's value.
        int[] randomNumList = new int[enemy.Length];

        for (int i = 0; i < enemy.Length; i++)
        {
            bool retry = true;
            int x = 0;
            int y = 0;
            while (retry)
            {
                randomNumList[i] = Random.Range(24, 48);
                x = randomNumList[i] % 6;
                y = randomNumList[i] / 6;
                retry = false;
                for (int j = 0; j < i; j++)
                {
                    if (randomNumList[j] == randomNumList[i])
                    {
                        retry = true;
                        break;
                    }
                }
            }

            // The real spawn point comes from GetSpawnEnemyPos in first-time mode; the face is
            // reset to iconIndex because StartRespawn swaps in the second icon.
            enemy[i].ReInit(GetSpawnEnemyPos(true));
            enemy[i].faceTexObj.texID = enemy[i].iconIndex;
            enemy[i].faceTexObj.Commit();
            enemy[i].EnableBackgroundAni();
        }

        arrowHintTO.myR.enabled = true;
        arrowHintTO.myT.position = new Vector3(1000, 1000, -5);
        targetEffect.myGO.SetActive(true);

        targetEnemyIndex = Random.Range(0, enemy.Length);

        // Parenting to the target's face makes the ring follow the face's shake and bobbing; z
        // −12.5 places it in front of the characters.
        targetEffect.myT.parent = targetEnemy.faceTexObj.myT;
        targetEffect.myT.position = new Vector3(targetEnemy.myT.position.x, targetEnemy.myT.position.y, -12.5f);

        tutorFingerGO.SetActive(true);
        tutorFingerAni.Resume();

        // The label goes to ally[1] because StartWaitMouseDownPhase, called right after SetUp in
        // _Create, gives the first turn to that ally.
        roundLeftText.myT.parent = ally[1].myT;
        roundLeftText.myT.position = new Vector3(ally[1].myT.position.x + 0.25f, ally[1].myT.position.y + 0.25f, MiniGame.ZLayer.tutorArrow);

        // Reset must run last, since it sets currentAllyIndex to 0 and StartWaitMouseDownPhase
        // increments it.
        Reset();
    }
    /// <summary>
    /// Clears per-game counters; the static bullet counter is zeroed as well because it outlives
    /// each game.
    /// </summary>
    private void Reset()
    {
        haveThsElementEnemyDied = new int[7];
        currentAllyIndex = 0;
        score = 0;
        combo = 0;
        timePassed = 0f;
        isTimeUped = false;

        Bullet.numOfMovingBullet = 0;

        waitHideTextWhenNoBullet = false;

        movedTime = 0;
    }

    /// <summary>
    /// Called each frame after _Start; first flushes deferred enemy texts, then runs the drag state
    /// machine.
    /// </summary>
    private void Update_CheckInput()
    {
        if (isTimeUped) return;

        if (waitHideTextWhenNoBullet)
        {
            // Texts are only flushed between moves; during a move EndComputerMovePlayerPhase or
            // the next launch handles them.
            if (currentPhase == Phase.MouseDowned || currentPhase == Phase.WaitForMouseDown)
            {
                if (Bullet.numOfMovingBullet == 0)
                {
                    for (int i = 0; i < enemy.Length; i++)
                    {
                        enemy[i].HideText();
                    }
                    waitHideTextWhenNoBullet = false;
                }
            }
        }
        if (currentPhase == Phase.WaitForMouseDown)
        {
            if (InputHandler.GetMouseButtonDown())
            {
                mouseDownPos = InputHandler.mousePosition;
                currentPhase = Phase.MouseDowned;
            }
        }

        else if (currentPhase == Phase.MouseDowned)
        {
            // Points from the current pointer back to the press point, so the ally flies opposite
            // to the drag, slingshot style.
            Vector2 velocity = mouseDownPos - InputHandler.mousePosition;

            float distance = velocity.magnitude * camControl.pixelToWorldPos;
            // A drag shorter than 0.4 world units counts as no aim: the arrow hides, and releasing
            // here cancels back to waiting without a launch.
            if (distance < 0.4f)
            {
                arrowHintTO.myT.position = new Vector3(1000, 1000, -5);
                if (InputHandler.GetMouseButtonUp())
                {
                    currentPhase = Phase.WaitForMouseDown;
                    ally[currentAllyIndex].StopVibrate();
                }
                return;
            }

            if (InputHandler.GetMouseButtonUp())
            {
                ally[currentAllyIndex].StopVibrate();
                arrowHintTO.myT.position = new Vector3(1000, 1000, -5);
                ToComputerPhase_PlayerMoving(velocity);
            }
            else
            {
                // Vector2.Angle gives only 0 to 180 degrees from (−1, 0), so for upward drags it
                // is mirrored to 360 minus that angle; velocity (0, 1) gives 270 and (0, −1) gives
                // 90, turning the −x axis onto the velocity.
                if (velocity.y > 0)
                {
                    arrowHintTO.myT.eulerAngles = new Vector3(0, 0, 360 - Vector2.Angle(new Vector2(-1, 0), velocity));
                }
                else
                {
                    arrowHintTO.myT.eulerAngles = new Vector3(0, 0, Vector2.Angle(new Vector2(-1, 0), velocity));
                }

                // Arrow length is the drag measured in steps of 0.4 world units, capped so the
                // scaled mesh is at most 10 units long; with a mesh width of 2, a 2.4 unit drag
                // gives 6, which would be 12 long, so it becomes 5.
                float distance2 = velocity.magnitude * camControl.pixelToWorldPos / 0.4f;
                if (distance2 * arrowHintTO.width > 10)
                {
                    distance2 = 10 / arrowHintTO.width;
                }
                arrowHintTO.myT.localScale = new Vector3(distance2, 0.5f, 1f);
                float shootTextureWidth = distance2 * arrowHintTO.width;
                // Casts from the ally along the aim against the wall layer; if half the arrow
                // reaches more than 2.5 units past the hit point, the arrow is pulled back by the
                // excess.
                RaycastHit2D wallHit = Physics2D.Raycast(ally[currentAllyIndex].myT.position, velocity, Mathf.Infinity, 134217728);
                float distanceUntilReach = (wallHit.point - (Vector2)ally[currentAllyIndex].myT.position).magnitude + 2.5f;
                Vector3 pos = ally[currentAllyIndex].myT.position;
                if (shootTextureWidth / 2f > distanceUntilReach)
                {
                    pos -= (Vector3)velocity.normalized * (shootTextureWidth / 2f - distanceUntilReach);
                }

                pos.z = -5f;
                arrowHintTO.myT.position = pos;

                // Shake amplitude grows with the uncapped drag: a 2 unit drag gives 0.01 + 2 / 200
                // = 0.02.
                ally[currentAllyIndex].StartVibrate(0.01f + distance / 200f);
            }
        }
    }

    /// <summary>
    /// Launches the current ally. Its own UpdateMove then runs the move and starts
    /// EndComputerMovePlayerPhase when it ends.
    /// </summary>
    private void ToComputerPhase_PlayerMoving(Vector2 velocity)
    {
        // Parks the round label off screen for the move; StartWaitMouseDownPhase puts it back.
        roundLeftText.myT.position = new Vector3(-1000, -1000, -1000);
        if (tutorFingerAni.isPlaying)
        {
            tutorFingerAni.Pause();
            tutorFingerGO.SetActive(false);
        }
        // Texts still waiting for bullets to stop are hidden now, so the new move starts with
        // clean labels.
        if (waitHideTextWhenNoBullet)
        {
            for (int i = 0; i < enemy.Length; i++)
            {
                enemy[i].HideText();
            }
        }
        AudioController.sfx.Play(startMoveGemAudio, true, false);
        waitHideTextWhenNoBullet = false;
        currentPhase = Phase.ComputerPhase_PlayerMoving;

        // Only the direction is passed on; speed and duration come from startSpeed and
        // expectedMoveTime, not from the drag length.
        velocity.Normalize();

        ally[currentAllyIndex].DisableBackgroundAni();
        ally[currentAllyIndex].Move(velocity, startSpeed, expectedMoveTime);

        movedTime += 1;

        // After the sixth launch timePassed jumps past the 20 second limit, so CheckTimeUp marks
        // time-up at once but ends the game only after this move finishes.
        if (movedTime >= 6)
        {
            timePassed += 1000;
        }
    }
    /// <summary>
    /// Coroutine started by the launched ally when its move ends. If no enemy died it starts the
    /// next turn directly; otherwise the next turn starts from the respawn callback, and the yield
    /// break keeps it from starting twice.
    /// </summary>
    public IEnumerator EndComputerMovePlayerPhase()
    {
        if (waitHideTextWhenNoBullet)
        {
            for (int i = 0; i < enemy.Length; i++)
            {
                enemy[i].HideText();
            }
        }
        waitHideTextWhenNoBullet = false;
        bool endGame = false;
        bool removedTarget = false;
        // Ends holding the highest index of a dead enemy, since each dead enemy overwrites it;
        // only that enemy's respawn carries the callback.
        int enemyDiedFirstIndex = 0;

        Vector3[] oriPos = new Vector3[enemy.Length];
        Vector3[] newPos = new Vector3[enemy.Length];

        // Each dead enemy is moved to its new spot before the next spot is drawn, so later
        // GetSpawnEnemyPos overlap tests run with earlier choices already in place; its bar and
        // text are hidden meanwhile.
        for (int i = 0; i < enemy.Length; i++)
        {
            if (enemy[i].hp <= 0)
            {
                enemyDiedFirstIndex = i;
                endGame = true;
                oriPos[i] = enemy[i].myT.position;
                newPos[i] = GetSpawnEnemyPos();
                enemy[i].myT.position = (Vector3)newPos[i];
                enemy[i].HideText();
                enemy[i].bar.myGO.SetActive(false);
                // A dead target's ring is parked off screen until the callback picks a new target.
                if (targetEnemyIndex == i)
                {
                    removedTarget = true;
                    targetEffect.myT.position = new Vector3(1300, 1300, 1300);
                }
            }
        }
        // Moves dead enemies back to where they died so the respawn animation starts from there;
        // StartRespawn moves each one to its new position partway through.
        for (int i = 0; i < enemy.Length; i++)
        {
            if (enemy[i].hp <= 0)
            {
                enemy[i].myT.position = oriPos[i];
                if (i != enemyDiedFirstIndex)
                {
                    CoroutineControl.instance.StartCoroutine(enemy[i].StartRespawn(newPos[i]));
                }
                else
                {
                    CoroutineControl.instance.StartCoroutine(enemy[i].StartRespawn(newPos[i], delegate (Transform t)
                    {
                        // The new target is drawn from all five enemies, so it can land on the one
                        // that just respawned.
                        if (removedTarget)
                        {
                            targetEnemyIndex = Random.Range(0, enemy.Length);

                            targetEffect.myT.parent = targetEnemy.faceTexObj.myT;
                            targetEffect.myT.position = new Vector3(targetEnemy.myT.position.x, targetEnemy.myT.position.y, -12.5f);
                        }

                        // Re-shows every bar, including the ones hidden in the first loop.
                        for (int j = 0; j < enemy.Length; j++)
                        {
                            enemy[j].bar.myGO.SetActive(true);
                        }
                        StartWaitMouseDownPhase();
                    }));
                }
            }
        }
        if (endGame)
        {
            yield break;
        }
        StartWaitMouseDownPhase();
    }
    /// <summary>
    /// Opens the next turn: clears per-move flags on every ally, returns the previous ally to idle
    /// bobbing and non-target look, and advances the index with wrap-around.
    /// </summary>
    private void StartWaitMouseDownPhase()
    {
        currentPhase = Phase.WaitForMouseDown;

        // If bullets are still flying, hiding the texts waits until Update_CheckInput sees the
        // counter reach zero.
        if (Bullet.numOfMovingBullet == 0)
        {
            for (int i = 0; i < enemy.Length; i++)
            {
                enemy[i].HideText();
            }
        }
        else
        {
            waitHideTextWhenNoBullet = true;
        }

        for (int i = 0; i < ally.Length; i++)
        {
            ally[i].NewMovePhase();
        }

        ally[currentAllyIndex].EnableBackgroundAni();
        ally[currentAllyIndex].SetToTarget(false);

        if (++currentAllyIndex >= ally.Length)
        {
            currentAllyIndex = 0;
        }

        // StopMove cancels any knockback still moving the new active ally, so it stands still when
        // aimed.
        ally[currentAllyIndex].StopMove();
        ally[currentAllyIndex].SetToTarget(true);

        // After two launches this shows 4; the label sits 0.25 up and right of the active ally.
        roundLeftText.text = (6 - movedTime).ToString();
        roundLeftText.myT.parent = ally[currentAllyIndex].myT;
        roundLeftText.myT.position = new Vector3(ally[currentAllyIndex].myT.position.x + 0.25f, ally[currentAllyIndex].myT.position.y + 0.25f, MiniGame.ZLayer.tutorArrow);

    }

    /// <summary>
    /// Animation callback: keeps the finger at the camera's horizontal centre and moves only its
    /// height.
    /// </summary>
    private void UpdateTutorFinger(float v, ref bool isEnd)
    {
        tutorFingerT.position = new Vector3(camControl.camPos.x, v, MiniGame.ZLayer.tutorArrow);
    }
    /// <summary>
    /// Scores one hit and returns the amount. The base is 50, or 100 for the target; msType 1 uses
    /// 75 or 150. Because Enemy.GetHitted lowers hp before calling here, hp ≤ 0 marks a killing hit
    /// or a hit on an already dead enemy, tripling the target's base and doubling any other.
    /// </summary>
    public int EnemyGetHit(Enemy enemyIn, bool isHitByAlly)
    {
        int eScore = 50;
        if (enemyIn == enemy[targetEnemyIndex])
        {
            eScore = 100;
        }
        if (msType == 1)
        {
            eScore = 75;

            if (enemyIn == enemy[targetEnemyIndex])
            {
                eScore = 150;
            }
        }

        if (enemyIn.hp <= 0)
        {
            if (enemyIn == enemy[targetEnemyIndex])
            {
                eScore *= 3;
            }
            else
            {
                eScore *= 2;
            }
        }

        // Combo multipliers: 4–5 → 1.1, 6–8 → 1.2, 9–11 → 1.5, 12–14 → 1.8, 15 and up → 2. A
        // mode-0 killing hit on the target at combo 10 scores 100 × 3 × 1.5 = 450.
        float multiplier = 1f;
        if (combo > 14)
        {
            multiplier = 2f;
        }
        else if (combo > 11)
        {
            multiplier = 1.8f;
        }
        else if (combo > 8)
        {
            multiplier = 1.5f;
        }
        else if (combo > 5)
        {
            multiplier = 1.2f;
        }
        else if (combo > 3)
        {
            multiplier = 1.1f;
        }

        // The cast truncates toward zero, so 75 × 1.1 = 82.5 becomes 82.
        eScore = (int)(eScore * multiplier);

        // The combo grows only after this hit is scored, and only for direct ally hits on the
        // target; bullet hits never raise it.
        if (enemyIn == enemy[targetEnemyIndex] && isHitByAlly)
        {
            combo += 1;
        }

        UpdateScore(eScore);
        return eScore;
    }
    /// <summary>
    /// Called once per kill from Enemy.Die; element indexes haveThsElementEnemyDied.
    /// </summary>
    public void EnemyDied(Enemy enemyIn)
    {
        haveThsElementEnemyDied[enemyIn.element] += 1;
    }
    /// <summary>
    /// Adds points and raises gear against the floor's three thresholds; below the first threshold
    /// gear keeps whatever value it had. Nothing changes once the game has ended.
    /// </summary>
    private void UpdateScore(int scoreThisRound = 0)
    {
        if (gameState == GameState.Ended)
        {
            return;
        }

        score += scoreThisRound;

        int[] gearRequiredScores = MiniGame_FloorAttribute.instance.requiredScoresToActivateSkills;
        if (score >= gearRequiredScores[2])
        {
            gear = 3;
        }
        else if (score >= gearRequiredScores[1])
        {
            gear = 2;
        }
        else if (score >= gearRequiredScores[0])
        {
            gear = 1;
        }

        miniGameUI.SetScore(score, combo, gear);
    }

    /// <summary>
    /// Draws random points until a box of half-size 0.45 around one overlaps nothing on the given
    /// layer mask. x keeps 0.81 from each camera side; y starts at 40% of camera height on first
    /// spawn, or 0.81 above bottom on respawn, and ends 0.81 below the field top.
    /// </summary>
    private Vector2 GetSpawnEnemyPos(bool isFirstTime = false)
    {
        Vector2 waterfrontCenter;
        while (true)
        {
            if (isFirstTime)
                waterfrontCenter = new Vector2(Random.Range(camControl.left + 0.3f + enemyWidth * 1 + 0.01f, camControl.right - 0.3f - enemyWidth * 1 - 0.01f),
                Random.Range(camControl.bottom + camControl.height * 0.4f, camControl.bottom + camControl.width * 8 / 6 - 0.3f - enemyWidth * 1 - 0.01f));
            else
                waterfrontCenter = new Vector2(Random.Range(camControl.left + 0.3f + enemyWidth * 1 + 0.01f, camControl.right - 0.3f - enemyWidth * 1 - 0.01f),
                Random.Range(camControl.bottom + 0.3f + enemyWidth * 1 + 0.01f, camControl.bottom + camControl.width * 8 / 6 - 0.3f - enemyWidth * 1 - 0.01f));

            if (Physics2D.OverlapArea(waterfrontCenter - new Vector2(enemyWidth * 0.9f, enemyWidth * 0.9f), waterfrontCenter + new Vector2(enemyWidth * 0.9f, enemyWidth * 0.9f), 805306368) == null) break;
        }
        return waterfrontCenter;
    }

    /// <summary>
    /// Ends the game only between moves; if time runs out mid-move, isTimeUped freezes input and
    /// the end comes on the first frame after the phase returns to waiting. Unsubscribing makes
    /// StartEndMiniGame run once.
    /// </summary>
    private void CheckTimeUp()
    {
        timePassed += Time.deltaTime;
        if (timePassed >= allowedTime)
        {
            isTimeUped = true;
            if (currentPhase == Phase.WaitForMouseDown || currentPhase == Phase.MouseDowned)
            {
                UpdateControl.myEvent -= CheckTimeUp;
                StartEndMiniGame();
            }
        }
    }

    /// <summary>
    /// A launchable piece. As the active ally it moves with hit detection and scores; when struck
    /// by another ally it drifts slowly without scoring and fires a ring of bullets or energy
    /// cycles.
    /// </summary>
    public class Ally : Character
    {
        private const float maxBlockMoveTime = 0.1f;
        private const bool useTrailEffect = true;

        /// <summary>
        /// Centre limits that keep the 0.625-wide ally 0.25 inside the walls; MovePos clamps to
        /// them after every step.
        /// </summary>
        private readonly float leftLimit;
        private readonly float rightLimit;
        private readonly float topLimit;
        private readonly float bottomLimit;

        /// <summary>
        /// Bullet i is turned i × −22.5 degrees, so each run of 16 consecutive bullets forms a full
        /// ring and the 48 give three volleys before reuse.
        /// </summary>
        private Bullet[] bullets = new Bullet[48];

        private const float energyCycleTimeInterval = 0.1f;
        /// <summary>
        /// Seconds into the current move; compared against _expectedMoveTime each frame.
        /// </summary>
        private float timePassed;

        public int element
        {
            get;
            private set;
        }

        private float _expectedMoveTime;
        private Vector2 _direction;
        private float _speed;
        public bool isMoving { get; private set; }

        private Vector3 lastFramePos;

        private GameObject allyHitEffectBigPrefab;
        private GameObject[] allyHitEffectPrefab = new GameObject[6];

        private GameObject startTargetEffectPrefab;

        private GameObject targetAllyEffect;
        private GameObject nonTargetAllyEffect;
        private GameObject trailGameObject;

        private int bulletCounter;

        /// <summary>
        /// Limit each ally to one volley per turn even if struck several times; NewMovePhase clears
        /// them.
        /// </summary>
        private bool shotBulletThisMove;
        private bool shotEnergyCycleThisMove;

        /// <summary>
        /// True for a player launch; false for knockback, which only bounces off walls and enemies
        /// without damage, effects or ending the turn.
        /// </summary>
        private bool _detectGetHit;

        /// <summary>
        /// Remember what was touched on the last frame so a contact lasting several frames counts
        /// once; cleared when nothing is touched.
        /// </summary>
        private Ally lastTouchingAlly;
        private Enemy lastTouchingEnemy;
        /// <summary>
        /// Set to 0.1 after hitting an enemy; UpdateMove slows the ally sharply until it runs out.
        /// </summary>
        private float blockMoveTime;

        private GameObject energyCyclePrefabs;
        private EnergyCycle[] energyCycles = new EnergyCycle[4];
        private Enemy[] _enemies;

        /// <summary>
        /// Builds visuals and collider, then either four energy cycles (msType 1 with enemies
        /// given) or 48 bullets.
        /// </summary>
        public Ally(int iconIndex, MS_MiniGame miniGame, int element, Enemy[] enemies = null) : base(miniGame, iconIndex, 0.625f)
        {
            this.element = element;

            // Same inset formula as the walls in SetUpFirstTime, so the limits line up with the
            // wall faces.
            float hpBarLength = miniGame.camControl.width / 6f * 8f / 1329f * 16.5f;

            topLimit = (miniGame.camControl.bottom + miniGame.camControl.width * 8 / 6) - (height * 0.4f);
            bottomLimit = (miniGame.camControl.bottom + hpBarLength) + (height * 0.4f);
            leftLimit = (miniGame.camControl.left + hpBarLength) + (width * 0.4f);
            rightLimit = (miniGame.camControl.right - hpBarLength) - (width * 0.4f);

            startTargetEffectPrefab = (GameObject)Resources.Load("MiniGame/MS/startTargetAllyEffect");

            targetAllyEffect = (GameObject)Object.Instantiate(Resources.Load("MiniGame/MS/targetAllyEffect"));
            targetAllyEffect.transform.parent = this.faceTexObj.myT;
            targetAllyEffect.transform.localPosition = new Vector3(0, 0, 1);
            targetAllyEffect.SetActive(false);

            nonTargetAllyEffect = (GameObject)Object.Instantiate(Resources.Load("MiniGame/MS/nonTargetAllyEffect"));
            nonTargetAllyEffect.transform.parent = this.faceTexObj.myT;
            nonTargetAllyEffect.transform.localPosition = new Vector3(0, 0, 1);
            nonTargetAllyEffect.SetActive(false);

            this.trailGameObject = (GameObject)Object.Instantiate(Resources.Load("MiniGame/MS/targetAllyTrail"));
            this.trailGameObject.transform.position = new Vector3(1900f, 1900f, 1900f);
            this.trailGameObject.SetActive(false);

            // Small hit effects are indexed by enemy element 1 to 5, matching the elements given
            // in SetUpFirstTime.
            allyHitEffectPrefab[1] = (GameObject)Resources.Load("MiniGame/MS/allyHitEffect1");
            allyHitEffectPrefab[2] = (GameObject)Resources.Load("MiniGame/MS/allyHitEffect2");
            allyHitEffectPrefab[3] = (GameObject)Resources.Load("MiniGame/MS/allyHitEffect3");
            allyHitEffectPrefab[4] = (GameObject)Resources.Load("MiniGame/MS/allyHitEffect4");
            allyHitEffectPrefab[5] = (GameObject)Resources.Load("MiniGame/MS/allyHitEffect5");

            energyCyclePrefabs = (GameObject)Resources.Load("MiniGame/MS/energyCycleEffect");

            allyHitEffectBigPrefab = (GameObject)Resources.Load("MiniGame/MS/allyHitEffectBig");

            MS_AllyCollider allyCollider = new GameObject().AddComponent<MS_AllyCollider>();
            allyCollider.Init(this);
            allyCollider.myT.parent = this.myT;
            allyCollider.myT.localPosition = Vector3.zero;

            if (MS_MiniGame.msType == 1 && enemies != null)
            {
                _enemies = enemies;

                for (int i = 0; i < energyCycles.Length; i++)
                {
                    energyCycles[i] = new EnergyCycle(65536, this.energyCyclePrefabs, miniGame, this, _enemies);
                }
            }
            else
            {
                for (int i = 0; i < bullets.Length; i++)
                {
                    bullets[i] = new Bullet(65536, miniGame, this, i * -22.5f);
                }
            }

            // A looping square wave between 0 and 1 every 0.01 s; UpdateVibrate multiplies it by
            // the current amplitude to jitter the face sideways.
            vibrateAni = AniLib.Self_AniCurve(UpdateVibrate,
                new Keyframe(0, 0f),
            new Keyframe(0.01f, 1f),
            new Keyframe(0.02f, 0f),
            new Keyframe(0.03f, 1f),
            new Keyframe(0.04f, 0f),
            new Keyframe(0.05f, 1f),
            new Keyframe(0.06f, 0f),
            new Keyframe(0.07f, 1f),
            new Keyframe(0.08f, 0f));
            vibrateAni.Loop();
            vibrateAni.Pause();
        }
        private Ani vibrateAni;
        private float _vibrateValue;
        /// <summary>
        /// Called every frame while dragging, so the amplitude follows the drag length live.
        /// </summary>
        public void StartVibrate(float vibrateValue)
        {
            _vibrateValue = vibrateValue;
            vibrateAni.Resume();
        }
        public void StopVibrate()
        {
            vibrateAni.Pause(true);
        }

        /// <summary>
        /// The active ally gets the target ring, a one-off start burst removed after 1.1 s, and z
        /// −10.2, slightly lower than the −10 of the other allies.
        /// </summary>
        public void SetToTarget(bool isTarget)
        {
            if (isTarget)
            {
                this.nonTargetAllyEffect.SetActive(false);
                Object.Destroy(GameObject.Instantiate(startTargetEffectPrefab, this.targetAllyEffect.transform.position, Quaternion.identity),
                    1.1f);
                this.targetAllyEffect.SetActive(true);

                myT.position = new Vector3(myT.position.x, myT.position.y, -10.2f);
            }
            else
            {
                this.nonTargetAllyEffect.SetActive(true);
                this.targetAllyEffect.SetActive(false);

                myT.position = new Vector3(myT.position.x, myT.position.y, -10f);
            }
        }
        public void PlayStartTargetEffect()
        {
            Object.Destroy(GameObject.Instantiate(startTargetEffectPrefab, this.targetAllyEffect.transform.position, Quaternion.identity),
                    1.1f);
        }

        /// <summary>
        /// Unhooks UpdateMove; used when a knocked ally is given the turn.
        /// </summary>
        public void StopMove()
        {
            isMoving = false;
            UpdateControl.myEvent -= UpdateMove;
        }
        /// <summary>
        /// Starts a move along a unit direction. Player launches also reset the trail: it is placed
        /// 2 units ahead, toggled off and on, and rotated by the clockwise angle from up, so
        /// direction (1, 0) gives 90 and then 180 − 90 = 90 degrees, and (−1, 0) gives 270 and then
        /// −90.
        /// </summary>
        public void Move(Vector2 direction, float speed, float expectedMoveTime, bool detectGetHit = true)
        {
            if (detectGetHit)
            {
                trailGameObject.transform.position = faceTexObj.myT.position + new Vector3(0, 0, 1) + (Vector3)direction * 2;
                trailGameObject.SetActive(false);
                trailGameObject.SetActive(true);

                float angle = Vector2.Angle(new Vector2(0, 1), direction);
                if (direction.x < 0)
                {
                    angle = 360 - angle;
                }
                trailGameObject.transform.eulerAngles = new Vector3(0f, 0f, 180 - angle);
            }

            _expectedMoveTime = expectedMoveTime;

            _direction = direction;
            UpdateControl.myEvent += UpdateMove;
            isMoving = true;
            timePassed = 0;
            _speed = speed;
            _detectGetHit = detectGetHit;
        }
        /// <summary>
        /// Per-frame move step: scale time while blocked, apply the speed profile, gather colliders
        /// in the path and overlapping now, drop those being moved away from, then either step
        /// freely or stop at contact and reflect. Once the duration is used up it ends the move.
        /// </summary>
        private void UpdateMove()
        {
            if (timePassed < _expectedMoveTime)
            {
                float equatedDeltaTime = Time.deltaTime;

                // Slow-down after an enemy hit: time is scaled by ((0.1 − b) / 0.1)⁴, so b = 0.05
                // gives 0.0625 of normal speed and b = 0.1 stops the ally; b runs down on real
                // time, so the effect lasts 0.1 s.
                if (blockMoveTime > 0)
                {
                    equatedDeltaTime *= ((0.1f - blockMoveTime) / maxBlockMoveTime) *
                        ((0.1f - blockMoveTime) / maxBlockMoveTime) *
                        ((0.1f - blockMoveTime) / maxBlockMoveTime) *
                        ((0.1f - blockMoveTime) / maxBlockMoveTime);
                    blockMoveTime -= Time.deltaTime;
                }

                // The move clock advances by real time, so time spent slowed still counts toward
                // the move's length.
                timePassed += Time.deltaTime;

                Vector2 amountToTravel = _direction * _speed;

                // Second half of the move: speed falls linearly to zero at the end; with 14 and
                // 2.2 s, at 1.65 s it is 14 − 12.73 × 0.55 ≈ 7.
                if (timePassed > _expectedMoveTime * 0.5f)
                {
                    float deceleratingAccel = -_speed / (_expectedMoveTime * 0.5f);
                    float deceleratingSpeed = _speed + deceleratingAccel * (timePassed - _expectedMoveTime * 0.5f);
                    if (deceleratingSpeed < 0) deceleratingSpeed = 0;
                    amountToTravel = _direction * deceleratingSpeed;
                }

                Vector2 velocity = amountToTravel * equatedDeltaTime;

                // The box cast finds colliders in this frame's path and the overlap finds ones
                // already touching; both use the same layer mask, and the ally's own collider is
                // removed from each list.
                RaycastHit2D[] collisionR2D = Physics2D.BoxCastAll(myT.position, new Vector2(width, height), 0, amountToTravel, amountToTravel.magnitude * equatedDeltaTime, 939524096);
                Collider2D[] pileArround = Physics2D.OverlapAreaAll(new Vector2(left, bottom), new Vector2(right, top), 939524096);

                MS_Collider[] srcObstacleCol = new MS_Collider[collisionR2D.Length + pileArround.Length];
                int counter = 0;
                for (int i = 0; i < pileArround.Length; i++)
                {
                    MS_Collider tempCol = pileArround[i].GetComponent<MS_Collider>();
                    if (!(tempCol.ally != null && tempCol.ally == this))
                    {
                        srcObstacleCol[counter++] = pileArround[i].GetComponent<MS_Collider>();
                    }
                }
                for (int i = 0; i < collisionR2D.Length; i++)
                {
                    srcObstacleCol[counter++] = collisionR2D[i].collider.GetComponent<MS_Collider>();
                    if (srcObstacleCol[counter - 1].ally != null)
                    {
                        if (srcObstacleCol[counter - 1].ally == this)
                        {
                            counter--;
                            continue;
                        }
                    }
                }
                // Trims the array to the entries actually filled.
                if (counter != srcObstacleCol.Length)
                {
                    srcObstacleCol = ArrayLib.Extract(srcObstacleCol, 0, counter);
                }

                if (srcObstacleCol.Length == 0)
                {
                    MovePos(amountToTravel * equatedDeltaTime);
                    lastTouchingAlly = null;
                    lastTouchingEnemy = null;
                }
                else
                {
                    MS_Collider targetCollider = null;
                    MS_Collider allyCollider = null;
                    for (int i = 0; i < srcObstacleCol.Length; i++)
                    {
                        // Colliders the ally is moving away from or alongside are skipped; of the
                        // rest, the first ally collider and the first non-ally collider are kept.
                        if (IgnoreThisCollision(srcObstacleCol[i], _direction))
                        {
                            continue;
                        }
                        else
                        {
                            if (srcObstacleCol[i].ally != null && allyCollider == null)
                            {
                                allyCollider = srcObstacleCol[i];
                            }
                            else if (srcObstacleCol[i].ally == null && targetCollider == null)
                            {
                                targetCollider = srcObstacleCol[i];
                            }
                        }
                    }

                    // Knockback path: with nothing solid ahead it steps freely, otherwise it stops
                    // at contact and reflects, with no damage or effects.
                    if (!_detectGetHit)
                    {
                        MS_Collider collider = targetCollider;
                        if (collider == null)
                        {
                            MovePos(amountToTravel * equatedDeltaTime);
                            return;
                        }

                        MovePos(GetDisplacementUntilTargetDistance(collider, amountToTravel));

                        Vector3 hitNormal;

                        // Picks the contact face by which axis gap is closer to touching. Ally at
                        // (0, 0), 0.75 enemy at (0.2, 0.68): y gap |0.68 − 0.6875| = 0.0075 beats
                        // x gap 0.4875, and the enemy is above, so the normal is (0, −1).
                        if (Mathf.Abs(Mathf.Abs(myT.position.y - collider.myT.position.y) - ((height + collider.height) * 0.5f)) <
                            Mathf.Abs(Mathf.Abs(myT.position.x - collider.myT.position.x) - ((width + collider.width) * 0.5f)))
                        {
                            if (collider.myT.position.y > myT.position.y)
                            {
                                hitNormal = new Vector3(0, -1, 0);
                            }
                            else
                            {
                                hitNormal = new Vector3(0, 1, 0);
                            }
                        }
                        else
                        {
                            if (collider.myT.position.x > myT.position.x)
                            {
                                hitNormal = new Vector3(-1, 0, 0);
                            }
                            else
                            {
                                hitNormal = new Vector3(1, 0, 0);
                            }
                        }

                        _direction = Vector3.Reflect((Vector3)_direction, hitNormal);

                    }
                    else
                    {
                        // Another ally is struck once per continuous contact; the moving ally
                        // keeps going through it.
                        if (allyCollider != null)
                        {
                            if (lastTouchingAlly != allyCollider.ally)
                            {
                                lastTouchingAlly = allyCollider.ally;
                                allyCollider.ally.GetHitted(this, amountToTravel);
                            }
                        }
                        else
                        {
                            lastTouchingAlly = null;
                        }

                        if (targetCollider != null)
                        {
                            MS_Collider collider = targetCollider;
                            // Steps only up to contact with the obstacle, not the whole frame's
                            // travel, before reflecting.
                            MovePos(GetDisplacementUntilTargetDistance(collider, amountToTravel));

                            Vector3 hitNormal;

                            if (Mathf.Abs(Mathf.Abs(myT.position.y - collider.myT.position.y) - ((height + collider.height) * 0.5f)) <
                            Mathf.Abs(Mathf.Abs(myT.position.x - collider.myT.position.x) - ((width + collider.width) * 0.5f)))
                            {
                                if (collider.myT.position.y > myT.position.y)
                                {
                                    hitNormal = new Vector3(0, -1, 0);
                                }
                                else
                                {
                                    hitNormal = new Vector3(0, 1, 0);
                                }
                            }
                            else
                            {
                                if (collider.myT.position.x > myT.position.x)
                                {
                                    hitNormal = new Vector3(-1, 0, 0);
                                }
                                else
                                {
                                    hitNormal = new Vector3(1, 0, 0);
                                }
                            }

                            _direction = Vector3.Reflect((Vector3)_direction, hitNormal);

                            if (collider.enemy != null)
                            {
                                // Hit effects and damage happen once per contact; the target gets
                                // the big effect and its own sound.
                                if (lastTouchingEnemy != collider.enemy)
                                {
                                    Vector3 effectPos = (myT.position + collider.myT.position) * 0.5f;
                                    effectPos.z = -12.5f;

                                    if (collider.enemy == _miniGame.targetEnemy)
                                    {
                                        AudioController.sfx.Play(_miniGame.hitTargetEnemyAudio, true, false);

                                        Object.Destroy(GameObject.Instantiate(allyHitEffectBigPrefab, effectPos, Quaternion.identity), 0.33f);
                                    }
                                    else
                                    {
                                        AudioController.sfx.Play(_miniGame.hitEnemyAudio, true, false);

                                        GameObject.Instantiate(allyHitEffectPrefab[collider.enemy.element], effectPos, Quaternion.identity);
                                    }

                                    collider.enemy.GetHitted(hitNormal, this);
                                    // Starts the 0.1 s slow-down used at the top of UpdateMove.
                                    blockMoveTime = maxBlockMoveTime;
                                    lastTouchingEnemy = collider.enemy;
                                }
                            }
                            else
                            {
                                lastTouchingEnemy = null;

                                Vector3 effectPos = myT.position;

                                // Walls sit outside the camera, so their position tells which side
                                // was hit, and the spark is offset half a width toward it.
                                if (collider.myT.position.x > _miniGame.camControl.right)
                                {
                                    effectPos.x += width * 0.5f;
                                }
                                else if (collider.myT.position.x < _miniGame.camControl.left)
                                {
                                    effectPos.x -= width * 0.5f;
                                }
                                else if (collider.myT.position.y > _miniGame.camControl.top)
                                {
                                    effectPos.y += width * 0.5f;
                                }
                                else
                                {
                                    effectPos.y -= width * 0.5f;
                                }
                                effectPos.z = -12.5f;

                                // Sets the start colour on the shared particle asset just before
                                // cloning, so the spawned spark uses element colour 0.
                                AssetBank.comboParticleInner_PS.startColor = Element.ELEMENTCOLOR[0];

                                AudioController.sfx.Play(_miniGame.hitWallAudio, true, false);

                                Object.Destroy(GameObject.Instantiate(AssetBank.comboParticle, effectPos, Quaternion.identity), 0.33f);

                            }

                        }
                        else
                        {
                            MovePos(amountToTravel * equatedDeltaTime);
                        }
                    }
                }

            }
            else
            {
                // Only a player launch hands control back; a knockback just stops.
                if (_detectGetHit)
                {
                    oriPos = myT.position;
                    CoroutineControl.instance.StartCoroutine(_miniGame.EndComputerMovePlayerPhase());
                }
                isMoving = false;
                UpdateControl.myEvent -= UpdateMove;
            }
        }


        /// <summary>
        /// Adds the step, then clamps the centre to the limits so the ally stays inside the field
        /// even if a wall is missed.
        /// </summary>
        private void MovePos(Vector2 velocity)
        {
            myT.position += (Vector3)velocity;

            if (myT.position.x < leftLimit)
            {
                myT.position = new Vector3(leftLimit, myT.position.y, myT.position.z);
            }
            else if (myT.position.x > rightLimit)
            {
                myT.position = new Vector3(rightLimit, myT.position.y, myT.position.z);
            }
            if (myT.position.y < bottomLimit)
            {
                myT.position = new Vector3(myT.position.x, bottomLimit, myT.position.z);
            }
            else if (myT.position.y > topLimit)
            {
                myT.position = new Vector3(myT.position.x, topLimit, myT.position.z);
            }
        }

        /// <summary>
        /// Returns the part of inVelocity that reaches touching distance: the per-axis gaps (zero
        /// on an axis already overlapping) are divided by the matching components and the larger
        /// ratio scales the vector. Gap x 0.3 with vx 6 and gap y 0 with vy 8 gives max(0.05, 0)
        /// and (0.3, 0.4).
        /// </summary>
        private Vector3 GetDisplacementUntilTargetDistance(MS_Collider targetCollider, Vector2 inVelocity)
        {
            float amountTravelledHorizontally = 0;

            float amountTravelledVertically = 0;

            if (Mathf.Abs(targetCollider.myT.position.x - myT.position.x) <= (width + targetCollider.width) * 0.5f)
            {
                amountTravelledHorizontally = 0;
            }
            else
            {
                if (targetCollider.myT.position.x > myT.position.x)
                {
                    amountTravelledHorizontally = targetCollider.myT.position.x - myT.position.x - (width + targetCollider.width) * 0.5f;
                }
                else
                {
                    amountTravelledHorizontally = targetCollider.myT.position.x - myT.position.x + (width + targetCollider.width) * 0.5f;
                }
            }

            if (Mathf.Abs(targetCollider.myT.position.y - myT.position.y) <= (height + targetCollider.height) * 0.5f)
            {
                amountTravelledVertically = 0;
            }
            else
            {
                if (targetCollider.myT.position.y > myT.position.y)
                {
                    amountTravelledVertically = targetCollider.myT.position.y - myT.position.y - (height + targetCollider.height) * 0.5f;
                }
                else
                {
                    amountTravelledVertically = targetCollider.myT.position.y - myT.position.y + (height + targetCollider.height) * 0.5f;
                }
            }

            float xProportion = amountTravelledHorizontally / inVelocity.x;
            float yProportion = amountTravelledVertically / inVelocity.y;
            float propotion = Mathf.Max(xProportion, yProportion);
            inVelocity *= propotion;

            // A 0 / 0 ratio gives NaN, which would poison the position; such components become
            // zero.
            if (float.IsNaN(inVelocity.x))
            {
                inVelocity.x = 0;
            }
            if (float.IsNaN(inVelocity.y))
            {
                inVelocity.y = 0;
            }

            return inVelocity;
        }
        /// <summary>
        /// Uses the same face test as UpdateMove, then reports true when the velocity does not
        /// point into that face; an obstacle above with a y velocity of −0.5 or 0 is ignored.
        /// </summary>
        private bool IgnoreThisCollision(MS_Collider targetCollider, Vector2 inVelocity)
        {
            if (Mathf.Abs(Mathf.Abs(myT.position.y - targetCollider.myT.position.y) - ((height + targetCollider.height) * 0.5f)) <
                Mathf.Abs(Mathf.Abs(myT.position.x - targetCollider.myT.position.x) - ((width + targetCollider.width) * 0.5f)))
            {
                if (targetCollider.myT.position.y > myT.position.y)
                {
                    if (inVelocity.y <= 0)
                    {
                        return true;
                    }
                }
                else
                {
                    if (inVelocity.y >= 0)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (targetCollider.myT.position.x > myT.position.x)
                {
                    if (inVelocity.x <= 0)
                    {
                        return true;
                    }
                }
                else
                {
                    if (inVelocity.x >= 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Pushes this ally at speed 1 for 1 s, away from a point one unit ahead of the hitter
        /// along its motion, without hit detection, and then fires a ring.
        /// </summary>
        private void GetHitted(Ally hitBy, Vector2 velocity)
        {
            Move(((Vector2)myT.position - (velocity.normalized + (Vector2)hitBy.myT.position)).normalized, 1, 1, false);

            if (msType == 1)
            {
                CoroutineControl.instance.StartCoroutine(ShootEnergyCycle());
            }
            else
            {
                ShootBullet();
            }
        }

        /// <summary>
        /// Fires the four energy cycles 0.1 s apart; bulletCounter starts each burst at 0, ends at
        /// 4 and is reset, and the flag stops a second burst in the same turn.
        /// </summary>
        private IEnumerator ShootEnergyCycle()
        {
            if (shotEnergyCycleThisMove)
            {
                yield break;
            }

            AudioController.sfx.Play(_miniGame.shootBulletAudio, true, false);

            shotEnergyCycleThisMove = true;
            for (int i = 0; i < energyCycles.Length; i++)
            {
                energyCycles[bulletCounter++].Shoot();
                yield return new WaitForSeconds(energyCycleTimeInterval);
            }
            if (bulletCounter >= energyCycles.Length)
            {
                bulletCounter = 0;
            }
        }

        /// <summary>
        /// Fires the next 16 bullets as one full ring, starting at 0, 16 or 32 and wrapping after
        /// 48; a bullet still in flight ignores Shoot.
        /// </summary>
        private void ShootBullet()
        {
            if (shotBulletThisMove)
            {
                return;
            }

            AudioController.sfx.Play(_miniGame.shootBulletAudio, true, false);

            shotBulletThisMove = true;
            for (int i = 0; i < 16; i++)
            {
                bullets[bulletCounter++].Shoot();
            }
            if (bulletCounter >= bullets.Length)
            {
                bulletCounter = 0;
            }
        }

        /// <summary>
        /// Frees whichever projectiles this mode built, unhooks movement, then frees the base
        /// objects and trail.
        /// </summary>
        public override void Destroy()
        {
            Disable();
            UpdateControl.myEvent -= UpdateMove;
            if (msType == 1)
            {
                for (int i = 0; i < energyCycles.Length; i++)
                {
                    energyCycles[i].Destroy();
                }
            }
            else
            {
                for (int i = 0; i < bullets.Length; i++)
                {
                    bullets[i].Destroy();
                }
            }

            base.Destroy();
            allyHitEffectBigPrefab = null;
            allyHitEffectPrefab = null;
            Object.Destroy(trailGameObject);
        }

        /// <summary>
        /// Called for every ally when a turn opens, so each may fire once in the new turn and
        /// starts unslowed.
        /// </summary>
        public void NewMovePhase()
        {
            shotBulletThisMove = false;
            if (msType == 1)
            {
                shotEnergyCycleThisMove = false;
            }
            blockMoveTime = 0;
        }
        public void Enable()
        {
            this.trailGameObject.SetActive(true);
        }
        public void Disable()
        {
            this.trailGameObject.SetActive(false);
            this.nonTargetAllyEffect.SetActive(false);
            this.targetAllyEffect.SetActive(false);
        }

        /// <summary>
        /// Writes only face x; face y belongs to the bobbing animation, so the two do not overwrite
        /// each other.
        /// </summary>
        private void UpdateVibrate(float v, ref bool isEnd)
        {
            faceTexObj.myT.localPosition = new Vector3(v * _vibrateValue, faceTexObj.myT.localPosition.y, 0);
        }
    }
    /// <summary>
    /// A target with 5 hp, a floating score label and a health bar; it reports hits to EnemyGetHit
    /// and deaths to EnemyDied and respawns with its second icon.
    /// </summary>
    public class Enemy : Character
    {
        private const int maxHP = 5;
        /// <summary>
        /// Points taken since the label was last hidden; the label counts up to this.
        /// </summary>
        private int score;
        private MText scoreText;

        private Ani scoreTextAni;
        private Ani scoreTextAppearAni;
        private Ani getHittedAni;

        private readonly int secondIconIndex;

        /// <summary>
        /// Builds the collider, label and bar, and gives the face the shared two-texture material;
        /// the second UV set is zeroed here and in ReInit and swapped to damage UVs in GetHitted.
        /// </summary>
        public Enemy(int element, int iconIndex, int intlv2IconIndex, MS_MiniGame miniGame, float width) : base(miniGame, iconIndex, width * 1.5f)
        {
            this.element = element;
            this.secondIconIndex = intlv2IconIndex;
            MS_EnemyCollider enemyCollider = new GameObject().AddComponent<MS_EnemyCollider>();
            enemyCollider.Init(this);
            enemyCollider.myT.parent = myT;
            enemyCollider.myT.localPosition = Vector3.zero;

            MFont mFont = MFont.GetFont(0);
            scoreText = new GameObject().AddComponent<MText>();
            scoreText.ReInit(0.18f, 10, mFont, new Material(mFont.GetMat()));
            scoreText.myT.parent = this.myT;
            scoreText.myT.position = new Vector3(myT.position.x, myT.position.y + 0.125f, MiniGame.ZLayer.puzzleGemScoreText);

            GameObject barObj = new GameObject();
            barObj.transform.parent = faceTexObj.myT;
            barObj.transform.position = new Vector3(faceTexObj.myT.position.x, faceTexObj.myT.position.y - height / 2 - 0.05f, faceTexObj.myT.position.z - 0.5f);
            bar = barObj.AddComponent<XBar>();
            bar.Init(131092, 200, 179, 65, 0, width, -1f, 131091, 0.25f);
            bar.auotoUpdatePosition = true;

            if (faceMat == null)
            {
                faceMat = new Material(faceTexObj.myR.sharedMaterial);
                faceMat.shader = Shader.Find("Eltator/2TexWithAlphaMap");
                faceMat.SetTexture("_MainTexTop", faceMat.mainTexture);
                faceMat.SetTexture("_AlphaTexTop", faceMat.GetTexture("_AlphaTex"));
            }

            faceTexObj.mesh.uv2 = new Vector2[4] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
            faceTexObj.myR.sharedMaterial = faceMat;
        }
        public int hp { get; private set; }
        public int element { get; private set; }
        public float lastGetHitTime { get; private set; }
        public XBar bar { get; private set; }
        /// <summary>
        /// One material for all enemies, built by the first enemy constructed; Destroy clears it so
        /// the next set rebuilds it.
        /// </summary>
        private static Material faceMat;
        /// <summary>
        /// Restores full hp, an invisible label reading 0 and a full bar, and clears the damage
        /// UVs.
        /// </summary>
        public override void ReInit(Vector2 pos)
        {
            faceTexObj.mesh.uv2 = new Vector2[4] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
            base.ReInit(pos);
            hp = maxHP;
            score = 0;
            scoreText.text = "0";
            scoreText.mat.color = new Color(1, 1, 1, 0);
            bar.ChangeToInstantly(1);
        }
        /// <summary>
        /// An ally hit shakes fully and counts as an ally hit for the combo; a bullet hit shakes
        /// half as far and never raises the combo.
        /// </summary>
        public void GetHitted(Vector3 reflectNormal, Ally ally)
        {
            Shake(reflectNormal);
            GetHitted(ally.element, true);
        }
        public void GetHittedFromBullet(Vector3 reflectNormal)
        {
            Shake(reflectNormal * 0.5f);
            GetHitted(0, false);
        }
        /// <summary>
        /// Lowers hp even past zero and always scores, but on an enemy already at or below zero it
        /// skips the face, bar and death updates, so Die runs only on the hit that takes hp from 1
        /// to 0.
        /// </summary>
        private void GetHitted(int attackingElement, bool isHitByAlly)
        {
            bool initiallyHpLessThanOrEqual0 = false;

            if (hp <= 0)
            {
                initiallyHpLessThanOrEqual0 = true;
            }

            hp -= 1;
            lastGetHitTime = Time.time;

            score += _miniGame.EnemyGetHit(this, isHitByAlly);

            if (scoreTextAni != null)
            {
                scoreTextAni.End();
            }
            if (scoreTextAppearAni != null)
            {
                scoreTextAppearAni.End();
            }
            if (scoreText.mat.color.a != 1)
            {
                scoreText.mat.color = Color.white;
            }

            // The label counts from its shown number to the new total over 0.3 s while its scale
            // pulses 1 → 2 → 1; int.Parse needs the text to stay a plain integer.
            scoreTextAni = AniLib.Self_AniCurve(UpdateScoreText,
                new Keyframe[] { new Keyframe(0, int.Parse(scoreText.text)), new Keyframe(0.3f, score) },
                new Keyframe[] { new Keyframe(0, 1), new Keyframe(0.15f, 2f), new Keyframe(0.3f, 1) });

            if (!initiallyHpLessThanOrEqual0)
            {
                // With maxHP / 3.0001 ≈ 1.667, hp 1 or 0 gets one damage UV and hp 3 or 2 gets the
                // other; hp 4 keeps the current UVs.
                if (hp <= maxHP / 3.0001f * 1)
                {
                    faceTexObj.mesh.uv2 = TexManager.GetUV(65538);
                }
                else if (hp <= maxHP / 3.0001f * 2)
                {
                    faceTexObj.mesh.uv2 = TexManager.GetUV(65537);
                }

                bar.Change(hp / (float)maxHP, 0.3f);

                if (hp <= 0)
                {
                    Die();
                }
            }
        }

        /// <summary>
        /// Fades the label to clear over 1 s and restarts the running score, so the next hit's
        /// total starts again from its own points.
        /// </summary>
        public void HideText()
        {
            if (scoreTextAppearAni != null)
            {
                scoreTextAppearAni.End();
            }
            scoreTextAppearAni = AniLib.Self_AniCurve(UpdateScoreTextAlpha,
                new Keyframe(0, scoreText.mat.color.a),
                new Keyframe(1, 0));
            score = 0;
        }
        public void Die()
        {
            _miniGame.EnemyDied(this);
        }

        /// <summary>
        /// Respawn sequence of about 0.7 s: squash 0.2 s, rise 12 units, then after 0.1 s swap to
        /// the second icon and ReInit at newPos, drop from 12 above it, and stretch back to normal
        /// scale. The optional callback runs when that last scale animation ends. Each animation
        /// checks myT so a destroyed enemy stops quietly.
        /// </summary>
        public IEnumerator StartRespawn(Vector2 newPos, VoidDelegateT funcCalledWhenEndAni = null)
        {
            AudioController.sfx.Play(_miniGame.resurrectAudio, true, false);
            AniLib.Self_AniCurve(delegate (Vector2 v, ref bool isEnd)
            {
                if (this.myT == null)
                {
                    return;
                }

                myT.localScale = new Vector3(v.x, v.y, 1);
            },
                new Keyframe[] { new Keyframe(0, 1), new Keyframe(0.1f, 1.5f), new Keyframe(0.2f, 0.2f) },
                new Keyframe[] { new Keyframe(0, 1), new Keyframe(0.1f, 0), new Keyframe(0.2f, 2) });
            yield return new WaitForSeconds(0.2f);

            AniLib.Self_AniCurve(delegate (float v, ref bool isEnd)
            {
                if (this.myT == null)
                {
                    return;
                }

                myT.position = new Vector3(myT.position.x, v, myT.position.z);
            },
                new Keyframe(0, myT.position.y),
                new Keyframe(0.2f, myT.position.y + 12f));
            yield return new WaitForSeconds(0.1f);

            faceTexObj.texID = secondIconIndex;
            faceTexObj.Commit();
            ReInit(newPos);

            AniLib.Self_AniCurve(delegate (float v, ref bool isEnd)
            {
                if (this.myT == null)
                {
                    return;
                }

                myT.position = new Vector3(myT.position.x, v, myT.position.z);
            },
                new Keyframe(0, myT.position.y + 12f),
                new Keyframe(0.2f, myT.position.y));
            yield return new WaitForSeconds(0.2f);
            Ani respawnAni = AniLib.Self_AniCurve(delegate (Vector2 v, ref bool isEnd)
            {
                if (this.myT == null)
                {
                    return;
                }

                myT.localScale = new Vector3(v.x, v.y, 1);
            },
                new Keyframe[] { new Keyframe(0, 0.2f), new Keyframe(0.1f, 1.5f), new Keyframe(0.2f, 1f) },
                new Keyframe[] { new Keyframe(0, 2f), new Keyframe(0.1f, 0f), new Keyframe(0.2f, 1f) });
            if (funcCalledWhenEndAni != null)
            {
                respawnAni.CreateEnd(AniEndAction.Call, funcCalledWhenEndAni);
            }
        }
        /// <summary>
        /// Also clears the shared face material, so later enemies rebuild it.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            faceMat = null;
        }

        private void UpdateScoreText(Vector2 v, ref bool isEnd)
        {
            scoreText.text = ((int)v.x).ToString();
            scoreText.myT.localScale = new Vector3(v.y, v.y, v.y);
        }
        private void UpdateScoreTextAlpha(float v, ref bool isEnd)
        {
            scoreText.mat.color = new Color(1, 1, 1, v);
        }
    }

    /// <summary>
    /// A ring hit around an ally in msType 1. Shoot plays an effect at the ally and at once damages
    /// every enemy whose centre distance falls between 1.2 − w/2 and 1.5 + w/2; radii are scaled by
    /// 0.6, so a 0.75-wide enemy counts from 0.825 to 1.875.
    /// </summary>
    public class EnergyCycle : Character
    {
        private const float expectedTravelDistance = 5;
        private const float speed = 4f;

        private MS_MiniGame.Ally _ally;

        private GameObject collidedPSPrefab;

        private MS_MiniGame.Enemy[] _enemies;

        private float inactiveRadius = 2f;
        private float activeRadius = 2.5f;
        private const int numOfHits = 3;

        private const float factor = 0.6f;

        /// <summary>
        /// The 0.6 factor is applied to both radii here and also passed to the emitter in Shoot, so
        /// visuals and hit band scale together.
        /// </summary>
        public EnergyCycle(int iconIndex, GameObject prefab, MS_MiniGame miniGame, MS_MiniGame.Ally ally, MS_MiniGame.Enemy[] enemies) : base(miniGame, iconIndex, 0.2f)
        {
            this.collidedPSPrefab = prefab;

            this._ally = ally;

            this._enemies = enemies;

            this.inactiveRadius *= factor;

            this.activeRadius *= factor;
        }
        public void Shoot()
        {
            myT.position = _ally.myT.position;

            GameObject go = GameObject.Instantiate(collidedPSPrefab);
            go.transform.parent = myT;
            go.GetComponent<MS_EnergyCycleEmit>().Init(factor);
            go.GetComponent<MS_EnergyCycleEmit>().Play();

            for (int i = 0; i < _enemies.Length; i++)
            {
                float distance = Vector3.Distance(myT.position, _enemies[i].myT.position);
                if (distance < inactiveRadius - _enemies[i].width / 2f || distance > activeRadius + _enemies[i].width / 2f)
                {
                    continue;
                }

                _enemies[i].GetHittedFromBullet((myT.position - _enemies[i].myT.position).normalized);
            }
        }

        public static int numOfMovingBullet = 0;
    }

    /// <summary>
    /// A projectile that flies along its own rotated up axis at 4 units/s and stops after more than
    /// 5 units (about 1.25 s), damaging enemies it passes. The static counter of bullets in flight
    /// lets the game delay hiding score texts.
    /// </summary>
    public class Bullet : Character
    {
        private const float expectedTravelDistance = 5;
        private const float speed = 4f;

        private float travelledDistance;
        private bool isMoving;

        private MS_MiniGame.Ally _ally;

        private GameObject collidedPSPrefab;
        private ParticleSystem collidePS;

        private Enemy[] lastTouchedEnemy = new Enemy[0];

        public static int numOfMovingBullet = 0;

        /// <summary>
        /// The rotation given here is kept for good; Shoot only moves the bullet to the ally, so
        /// each bullet always flies the same way.
        /// </summary>
        public Bullet(int iconIndex, MS_MiniGame miniGame, MS_MiniGame.Ally ally, float rotationAngle) : base(miniGame, iconIndex, 0.2f)
        {
            this.collidedPSPrefab = (GameObject)Resources.Load("MiniGame/MS/bulletHitEffect");
            collidePS = collidedPSPrefab.GetComponentsInChildren<ParticleSystem>(true)[0];

            this._ally = ally;

            myT.eulerAngles = new Vector3(0, 0, rotationAngle);
        }
        /// <summary>
        /// A bullet already in flight ignores Shoot, so the moving count is only raised by bullets
        /// that really start.
        /// </summary>
        public void Shoot()
        {
            if (isMoving)
            {
                return;
            }
            isMoving = true;
            numOfMovingBullet++;
            UpdateControl.myEvent += UpdateMove;
            travelledDistance = 0;
            myT.position = _ally.myT.position;
            lastTouchedEnemy = new Enemy[0];
        }
        private void UpdateMove()
        {
            Vector2 amountToTravel = new Vector2(0, 1) * speed * Time.deltaTime;

            float trueTravelledDistance = amountToTravel.magnitude;
            // Splits the frame into substeps of at most 0.67 units so fast frames do not skip
            // enemies; a 0.8 unit step gives 1 + 1 = 2 substeps of 0.4.
            int cycleToCatchHit = 1 + (int)(trueTravelledDistance / 0.67f);

            for (int i = 0; i < cycleToCatchHit; i++)
            {
                myT.Translate(amountToTravel / cycleToCatchHit);

                // Checks a circle of radius width (0.2) at each substep.
                Collider2D[] hitResult = Physics2D.OverlapCircleAll(myT.position, width, 268435456);

                if (hitResult.Length == 0)
                {
                    lastTouchedEnemy = new Enemy[0];
                }
                else
                {
                    Enemy[] newHitedEnemies = new Enemy[hitResult.Length];

                    for (int j = 0; j < hitResult.Length; j++)
                    {
                        newHitedEnemies[j] = hitResult[j].GetComponent<MS_EnemyCollider>().enemy;
                        // An enemy still overlapping from the previous substep is not hit again;
                        // leaving every enemy clears that memory.
                        if (System.Array.IndexOf(lastTouchedEnemy, newHitedEnemies[j]) == -1)
                        {
                            Vector3 normal = (myT.position - newHitedEnemies[j].myT.position).normalized;

                            // The spark is skipped when the enemy was hit within the last 0.1 s,
                            // but damage is still applied.
                            if (Time.time >= newHitedEnemies[j].lastGetHitTime + 0.1f)
                            {
                                // Sets the colour on the loaded prefab's particle system, so the
                                // clone made next picks up the enemy's element colour.
                                collidePS.startColor = Element.ELEMENTCOLOR[newHitedEnemies[j].element];
                                Vector3 particlePos = (myT.position + newHitedEnemies[j].myT.position) / 2;
                                particlePos.z = -12.5f;
                                Object.Destroy(GameObject.Instantiate(collidedPSPrefab, particlePos, Quaternion.identity), 0.3f);
                            }
                            newHitedEnemies[j].GetHittedFromBullet(normal);
                        }
                    }

                    lastTouchedEnemy = newHitedEnemies;
                }
            }

            travelledDistance += trueTravelledDistance;

            // Parks the bullet off screen and decrements the counter only after travel passes 5
            // units.
            if (travelledDistance > expectedTravelDistance)
            {
                UpdateControl.myEvent -= UpdateMove;
                myT.position = new Vector3(1000f, 1000f, -10f);
                isMoving = false;
                numOfMovingBullet--;
            }
        }
    }
    /// <summary>
    /// Shared base for all pieces: a root transform for position, a child for shakes and a face
    /// grandchild for bobbing and vibration, so the three motions never write the same transform.
    /// </summary>
    public abstract class Character
    {
        public TexObj faceTexObj;

        protected Transform faceParentT;
        protected MS_MiniGame _miniGame;

        private Ani autoBackgroundAni;

        protected Vector3 oriPos;

        public readonly int iconIndex;
        public readonly float width, height;

        protected const float zPos = -10f;
        public Character(MS_MiniGame miniGame, int iconIndex, float inWidth = 0.5f)
        {
            this._miniGame = miniGame;

            width = inWidth;
            height = inWidth;
            this.iconIndex = iconIndex;
            // Starts parked at (1000, 1000) until ReInit places it.
            myT = new GameObject().transform;
            myT.position = new Vector3(1000, 1000, zPos);
            faceParentT = new GameObject().transform;
            faceParentT.parent = myT;
            faceParentT.localPosition = Vector3.zero;
            faceTexObj = new GameObject().AddComponent<TexObj>();
            faceTexObj.ReInit(iconIndex, width);
            faceTexObj.myT.parent = faceParentT;
            faceTexObj.myT.position = faceParentT.position;

            // In msType 1, pieces built with iconIndex 65536, which Ally passes for its energy
            // cycles and bullets, get a fully transparent face.
            if (MS_MiniGame.msType == 1)
            {
                if (iconIndex == 65536)
                {
                    Renderer ren = faceTexObj.myT.GetComponent<Renderer>();
                    if (ren != null)
                    {
                        ren.material.color = new Color(0, 0, 0, 0);
                    }
                }
            }

            autoBackgroundAni = AniLib.Self_AniCurve(UpdateBackgroundFloat,
                new Keyframe(0f, 0f),
                new Keyframe(1, 0.03f),
                new Keyframe(2, 0f));
            // A random start phase keeps pieces from bobbing in step; the bob goes 0 → 0.03 → 0
            // over 2 s and waits paused until enabled.
            autoBackgroundAni.timePassed = Random.value * autoBackgroundAni.aimTime;
            autoBackgroundAni.Loop();
            autoBackgroundAni.Pause();
        }
        public Transform myT { get; protected set; }
        /// <summary>
        /// Bounds from the centre and size; UpdateMove uses them for the overlap box.
        /// </summary>
        public float top
        {
            get
            {
                return myT.position.y + height / 2f;
            }
        }
        public float bottom
        {
            get
            {
                return myT.position.y - height / 2f;
            }
        }
        public float left
        {
            get
            {
                return myT.position.x - width / 2f;
            }
        }
        public float right
        {
            get
            {
                return myT.position.x + width / 2f;
            }
        }
        /// <summary>
        /// Also records oriPos, which Ally updates again at the end of each launch.
        /// </summary>
        public virtual void ReInit(Vector2 pos)
        {
            myT.position = oriPos = new Vector3(pos.x, pos.y, zPos);
        }
        public void EnableBackgroundAni()
        {
            autoBackgroundAni.Resume();
        }
        /// <summary>
        /// Zeroing the face offset also clears any vibration left on it.
        /// </summary>
        public void DisableBackgroundAni()
        {
            autoBackgroundAni.Pause();
            faceTexObj.myT.localPosition = Vector3.zero;
        }
        public virtual void Destroy()
        {
            if (myT != null)
            {
                Object.Destroy(myT.gameObject);
            }
            _miniGame = null;
        }

        /// <summary>
        /// Nudges the face 0.2 against the reflect normal at 0.15 s and back by 0.3 s; z stays
        /// zero.
        /// </summary>
        protected void Shake(Vector3 reflectNormal)
        {
            Vector3 vector = -reflectNormal * 0.2f;
            AniLib.Self_AniCurve(UpdateShake,
                new Keyframe[] { new Keyframe(0f, 0f), new Keyframe(0.15f, vector.x), new Keyframe(0.3f, 0f) },
                new Keyframe[] { new Keyframe(0f, 0f), new Keyframe(0.15f, vector.y), new Keyframe(0.3f, 0f) },
                new Keyframe[] { new Keyframe(0f, 0f), new Keyframe(0.15f, 0f), new Keyframe(0.3f, 0f) });
        }

        private void UpdateBackgroundFloat(float v, ref bool isEnd)
        {
            faceTexObj.myT.localPosition = new Vector3(faceTexObj.myT.localPosition.x,
                v, 0);
        }
        private void UpdateShake(Vector3 v, ref bool isEnd)
        {
            if (faceParentT != null)
            {
                faceParentT.localPosition = v;
            }
        }
    }
    public class CollisionHandler
    {
    }
    /// <summary>
    /// Spinning ring marking the target enemy: two textures share one material, rotate opposite
    /// ways by 270 × v and fade as 1 − v³ (v = 0.5 gives 0.875), driven by the shared two-second
    /// event.
    /// </summary>
    public class MS_TargetEffect : MonoBehaviour
    {
        public Transform myT
        {
            get;
            private set;
        }
        public GameObject myGO
        {
            get;
            private set;
        }

        /// <summary>
        /// Builds both textures and subscribes once; the second texture takes the first's material
        /// so one colour change fades both.
        /// </summary>
        private void Awake()
        {
            this.myT = transform;
            this.myGO = gameObject;

            texObj1 = TexObj.Create(65552, 0.32f, Shader.Find("Eltator/alphaMapWithShine"));
            texObj2 = TexObj.Create(65553, 0.32f, Shader.Find("Eltator/alphaMapWithShine"));

            texObj1.myT.parent = myT;
            texObj2.myT.parent = myT;

            UpdateControl.twoSecFlashEvent += RotateUpdate;
            mat = texObj1.myR.material;
            texObj2.myR.sharedMaterial = mat;
        }

        private TexObj texObj1, texObj2;
        private Material mat;

        private void RotateUpdate(float v)
        {
            // Forces unit local scale on every tick.
            this.myT.localScale = Vector3.one;
            texObj1.myT.eulerAngles = new Vector3(0, 0, 270f * v);
            texObj2.myT.eulerAngles = new Vector3(0, 0, -270f * v);
            mat.color = new Color(1, 1, 1, 1 - (v * v * v));
        }

        /// <summary>
        /// Unity runs OnEnable right after Awake, so removing before adding keeps the handler
        /// subscribed only once.
        /// </summary>
        private void OnEnable()
        {
            UpdateControl.twoSecFlashEvent -= RotateUpdate;
            UpdateControl.twoSecFlashEvent += RotateUpdate;
        }
        private void OnDisable()
        {
            UpdateControl.twoSecFlashEvent -= RotateUpdate;
        }
    }
}
