/*
 * Drives a scrolling street stage. Create builds four recycled road pieces, layered background
 * quads, a balloon and hidden boss-arena pieces. MoveToNextPoint then either scrolls the road
 * until it slows into battle or, on the final wave of POMPEIICITYB, runs the BigBoss coroutine
 * that cracks the ground and swaps to the arena. Road scrolling and floor shaking are per-frame
 * handlers added to and removed from UpdateControl.myEvent. In POMPEIICITYB, Create also hooks
 * SkillInstance events: gem-tap streaks toggle the arena fire, the final enemy's killing blow sets
 * off the boss explosion, and EndBattleZoneEvent removes all four handlers.
 */
using UnityEngine;
using System.Collections;

public class PompeiiCityTerrain : RepeatTerrain
{
    public Material bg_Mat;
    GameObject bg;

    public Material bg1_Mat;
    GameObject bg1;

    public Material bg2_Mat;
    GameObject bg2;

    public Material modelMat;
    public Material modelMat2;

    public Material ShipMat;

    public Material light_Mat;
    GameObject lightMask;

    public GameObject fire;
    public GameObject balloonPrefab;
    private GameObject balloon;

    public GameObject saberContainer;
    public GameObject[] bossLightSaber;
    public Material saberMat;
    public Material crackMat;
    public GameObject crackPS;
    private GameObject crack;

    public Material crackImageMat;

    public GameObject dustPS;

    public Material godLight_Mat;
    GameObject godLight;

    public GameObject bossPS;
    public GameObject bossExplosion;
    public Material bossPSMat1;
    public Material bossPSMat2;

    /// <summary>
    /// Local x endpoints of the balloon's flight; only x is tweened, so y and z stay at 46.5 and
    /// 125.
    /// </summary>
    Vector3 balloonLeftPos = new Vector3(-130f, 46.5f, 125f);
    Vector3 balloonRightPos = new Vector3(120f, 46.5f, 125f);
    /// <summary>
    /// Floor local positions saved by BigBoss just before ShakeShake starts, used as the rest
    /// points the shake offsets from.
    /// </summary>
    Vector3[] floorOriPos = new Vector3[4];
    /// <summary>
    /// True while a balloon tween runs; the tween's oncomplete callback sets it back to false, so
    /// ICanFly never starts two flights at once.
    /// </summary>
    bool isFlying;
    /// <summary>
    /// Seconds the shake has run so far; it grows the shake range and keeps adding up on every
    /// frame ShakeShake runs.
    /// </summary>
    float shakeTime;
    /// <summary>
    /// Consecutive taps on fire gems (element 2) and water gems (element 1) on the final wave; a
    /// tap that adds to one streak clears the other.
    /// </summary>
    int tabFireCount;
    int tabWaterCount;

    public override void Create()
    {
        // Registers this object as the shared terrain transform and sets speed 10; oMoveSpeed
        // keeps the starting value that _UpdateMove restores after each slowdown.
        MyTerrain.myT = transform;
        MyTerrain.moveSpeed = 10;
        MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
        LabyrinthCamera.thisCamera.farClipPlane = 500.0f;

        floor_T = new Transform[4];
        // Pieces start in index order along z, so piece 3 is the furthest ahead and _lowestFloorID
        // (0 by default) is the nearest.
        _highestFloorID = 3;

        int scene = (int)Game.runtimeData.currentFloor.stage.scene;
        modelMat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(scene, "banbe_1"));
        modelMat2.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(scene, "banbe_2_RGB4"));
        modelMat2.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(scene, "banbe_2_Alpha8"));

        for (int i = 0; i < 4; ++i)
        {
            // Pieces sit 71.55 apart, the same jump _UpdateMove uses when it recycles one: piece 0
            // at z 3.2845, piece 3 at 217.9345. The position is set before parenting, so these are
            // world coordinates.
            floor_T[i] = (Transform)Instantiate(roadPrefab,
                new Vector3(-10f, -58f, 3.2845f + 71.55f * i),
                Quaternion.Euler(0f, 180f, 0f));
            floor_T[i].name = "floor";
            floor_T[i].parent = MyTerrain.myT;
        }

        //Background 1 =========================================================================================
        bg_Mat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(scene, "Tk2D_Terrain_T1024_RGB4"));
        // The code reads JO.tmpT and JO.tmpGO right after each addPic and keeps JO.tmpGO as that
        // background, so each group of lines must stay together and in this order.
        GUI3DLib.changeDepth(200);
        GUI3DLib.addPic(0, 0, 1, 1, bg_Mat, new Float4(0, 0, 1, 1));

        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        JO.tmpT.localPosition += new Vector3(-30, 32, 0);
        bg = JO.tmpGO;

        //Background 2 =========================================================================================
        bg1_Mat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(scene, "Tk2D_Terrain_T1024_RGB4"));
        GUI3DLib.changeDepth(150);
        GUI3DLib.addPic(0, 0, 1, 1, bg1_Mat, new Float4(0, 0, 1, 1));

        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        JO.tmpT.localPosition += new Vector3(-22.5f, 24, 0);
        bg1 = JO.tmpGO;

        // Half alpha on the second layer lets the first background show through it.
        bg1_Mat.color = new Color(1, 1, 1, 0.5f);

        //Background 3 =========================================================================================
        bg2_Mat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(scene, "Tk2D_Terrain2_T1024_RGB4"));
        GUI3DLib.addPic(0, 0, 1, 1, bg2_Mat, new Float4(0, 0, 1, 1));

        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        JO.tmpT.localPosition += new Vector3(0f, 13f, 0f);
        bg2 = JO.tmpGO;

        // bg2 is the boss-arena backdrop and stays hidden until the final wave; fire, godLight and
        // dustPS are parented under it, so they appear and vanish with it.
        bg2.gameObject.SetActive(false);

        //Balloon =======================================================
        ShipMat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(scene, "banbe_2_RGB4"));
        ShipMat.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(scene, "banbe_2_Alpha8"));

        balloon = Instantiate(balloonPrefab, new Vector3(-10f, -5.65f, 53.2845f),
            Quaternion.Euler(0f, 180f, 0f)) as GameObject;
        balloon.name = "Balloon";
        balloon.transform.parent = MyTerrain.myT;
        balloon.transform.localPosition = balloonLeftPos;
        balloon.GetComponent<PompeiiBalloon>().StartEngine();

        //=========================================================================================================

        GUI3DLib.changeDepth(0.3f);
        // Alpha starts at 0, so the full-screen flash stays invisible until BigBoss tweens it up;
        // the 2000 scale below makes the quad cover the view.
        light_Mat.color = new Color(light_Mat.color.r, light_Mat.color.g, light_Mat.color.b, 0f);
        GUI3DLib.addPic(0, 0, 1, 1, light_Mat, new Float4(0, 0, 1, 1));

        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        JO.tmpGO.SetActive(false);
        JO.tmpT.localScale = new Vector3(2000f, 2000f, 2000f);
        JO.tmpT.localRotation = Quaternion.identity;
        lightMask = JO.tmpGO;
        lightMask.SetActive(false);

        //Fire======================================================================
        fire.transform.parent = bg2.transform;
        fire.SetActive(false);

        //Crack======================================================
        saberMat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(59, "redLightning"));

        crackMat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(scene, "crackcricle"));
        crackImageMat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(scene, "crackcricle"));
        crackImageMat.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(scene, "crackcricle"));

        GUI3DLib.changeDepth(10.0f);
        GUI3DLib.addPic(0, 0, 1, crackImageMat, new Float4(0, 0, 1, 1));

        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        JO.tmpT.localRotation = Quaternion.Euler(90f, 0f, 0f);
        JO.tmpT.localPosition = new Vector3(-5.2f, 10.5f, -1.45f);
        JO.tmpT.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        crack = JO.tmpGO;
        crack.SetActive(false);

        // The crack goes under saberContainer, which BigBoss moves under floor piece 0, so it
        // follows that piece while it shakes.
        crack.transform.parent = saberContainer.transform;

        //=========================================================================================================

        GUI3DLib.changeDepth(55);
        godLight_Mat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(56, "HeavenArenaLight"));
        godLight_Mat.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(56, "HeavenArenaLight"));
        godLight_Mat.SetTexture("_MainTexTop", ResourcesManager.StageTextureLoader.Load(56, "HeavenArenaLight"));
        godLight_Mat.SetTexture("_AlphaTexTop", ResourcesManager.StageTextureLoader.Load(56, "HeavenArenaLight"));
        GUI3DLib.addPic(0, 0, 1, godLight_Mat, new Float4(0, 0, 1, 1));

        JO.tmpT.parent = bg2.transform;
        JO.tmpGO.layer = 10;
        JO.tmpGO.SetActive(false);
        JO.tmpT.localScale = new Vector3(2f, 2f, 2f);
        JO.tmpT.localPosition = new Vector3(0f, -4f, -57.5f);
        godLight = JO.tmpGO;
        godLight.gameObject.SetActive(false);

        dustPS.transform.parent = bg2.transform;

        bossPSMat1.SetTexture("_CutTex", ResourcesManager.TextureLoader.LoadMiscTexture("wind_07"));
        bossPSMat2.SetTexture("_DisplacementTex", ResourcesManager.TextureLoader.LoadMiscTexture("ring_06"));

        GUI3DLib.changeDepth(5.0f);

        // On the final wave of POMPEIICITYB the arena is shown at once: the backgrounds and road
        // pieces are hidden and bg2, godLight and bossPS are shown.
        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave && Game.runtimeData.currentFloor.stage.scene == Stage.Scene.POMPEIICITYB)
        {
            bg.gameObject.SetActive(false);
            bg1.gameObject.SetActive(false);
            bg2.gameObject.SetActive(true);
            for (int i = 0; i < floor_T.Length; ++i)
            {
                floor_T[i].gameObject.SetActive(false);
            }

            godLight.gameObject.SetActive(true);
            bossPS.SetActive(true);
        }

        // The tap, damage and round handlers are only hooked in this scene; EndBattleZoneEvent,
        // also subscribed here, unhooks them when gameplay exits.
        if (Game.runtimeData.currentFloor.stage.scene == Stage.Scene.POMPEIICITYB)
        {
            SkillInstance.fingerDownEvent += FingerDownFunc;
            SkillInstance.getHurtDamage2Event += DieFunc;
            SkillInstance.actualExitGameplayEvent += EndBattleZoneEvent;
            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        }
    }

    public override void MoveToNextPoint()
    {
        // Overrides the base without calling it, so the road is not sped up on the last wave and
        // towers are not scrolled. In POMPEIICITYB the last wave plays BigBoss instead, which
        // calls EnterBattleZone itself.
        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave && Game.runtimeData.currentFloor.stage.scene == Stage.Scene.POMPEIICITYB)
        {
            StartCoroutine(BigBoss());
        }
        else
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.footStep), true);

            // Each move gives the balloon a chance to cross before the road handler is hooked in;
            // _movedTime is reset so the slowdown timer counts from this move.
            ICanFly();
            UpdateControl.myEvent += this._UpdateMove;
            _movedTime = 0.0f;
        }
    }

    protected override void _UpdateMove()
    {
        _movedTime += Time.deltaTime;
        // After timePerMove seconds the speed drops by oMoveSpeed per second, so it reaches zero
        // about one second later; starting at 10, each 0.02 s frame takes off 0.2. At zero the
        // speed is restored for the next move, the handler removes itself and the battle starts,
        // and returning skips moving the road that frame.
        if (_movedTime > MyTerrain.timePerMove)
        {
            MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
            if (MyTerrain.moveSpeed <= 0f)
            {
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                UpdateControl.myEvent -= this._UpdateMove;
                Labyrinth.instance.EnterBattleZone(true);

                return;
            }
        }

        for (int i = 0; i < 4; ++i)
        {
            floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }

        // When the nearest piece passes z -13.0955 it jumps 71.55 beyond the furthest one, so the
        // four pieces form an endless loop. Example: lowest 0 moves behind piece 3, then lowest
        // becomes 1 and highest 0; from lowest 3 the index wraps to 0 and highest goes back to 3.
        if (floor_T[_lowestFloorID].position.z < -13.0955f)
        {
            floor_T[_lowestFloorID].position = new Vector3(
                floor_T[_highestFloorID].position.x, 
                floor_T[_highestFloorID].position.y, 
                floor_T[_highestFloorID].position.z + 71.55f
            );
            if (++_lowestFloorID == 4) _lowestFloorID = 0;
            if (_lowestFloorID == 0)
            {
                _highestFloorID = 3;
            }
            else
            {
                _highestFloorID = _lowestFloorID - 1;
            }
        }
    }

    void ICanFly()
    {
        // Random.Range over floats gives 1 or more about half the time, so a flight starts on
        // roughly half of the moves, and only when none is running; the second roll picks the
        // direction.
        if(!isFlying && Random.Range(0f, 2f) >= 1.0f)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.blimp), true);
            if(Random.Range(0f, 2f) >= 1.0f)
            {
                isFlying = true;
                // Positive x scale for left-to-right travel; the other branch negates it, so the
                // balloon is mirrored to match its direction.
                balloon.transform.localScale = new Vector3(Mathf.Abs(balloon.transform.localScale.x), balloon.transform.localScale.y, balloon.transform.localScale.z);
                balloon.transform.localPosition = balloonLeftPos;
                // Only local x is tweened, over 10 s at constant speed, here from -130 to 120;
                // oncomplete clears isFlying so a later move can launch again.
                iTween.MoveTo(balloon, iTween.Hash("time", 10f, "x", balloonRightPos.x, 
                                        "easetype", iTween.EaseType.linear, 
                                        "islocal", true, 
                                        "oncomplete", new System.Action<object>((newVal) => 
                                        {
                                            isFlying = false;
                                        })));
            }
            else
            {
                isFlying = true;
                balloon.transform.localScale = new Vector3(Mathf.Abs(balloon.transform.localScale.x) * -1f, balloon.transform.localScale.y, balloon.transform.localScale.z);
                balloon.transform.localPosition = balloonRightPos;
                iTween.MoveTo(balloon, iTween.Hash("time", 10f, "x", balloonLeftPos.x, 
                                        "easetype", iTween.EaseType.linear, 
                                        "islocal", true, 
                                        "oncomplete", new System.Action<object>((newVal) => 
                                        {
                                            isFlying = false;
                                        })));
            }
        }
    }

    IEnumerator BigBoss()
    {
        // saberContainer holds the sabers and the crack; putting it under floor piece 0 makes them
        // shake with the road.
        saberContainer.transform.parent = floor_T[0];

        // Players and monsters are gathered under a new child at the terrain origin, so one tween
        // can lower all of them by 0.68 and later raise them back.
        GameObject container = new GameObject();
        container.transform.parent = transform;
        container.transform.localPosition = Vector3.zero;

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
            Labyrinth.LevelPlayerMonster[i].myT.parent = container.transform;

        iTween.MoveTo(container, iTween.Hash("time", 2f, "y", -0.68f, "isLocal", true, "easetype", iTween.EaseType.easeInOutCubic));

        yield return new WaitForSeconds(2.00f);

        // Rest positions must be saved before ShakeShake is hooked in, because it places every
        // piece relative to floorOriPos.
        for (int i = 0; i < floor_T.Length; ++i)
        {
            floorOriPos[i] = floor_T[i].localPosition;
        }
        UpdateControl.myEvent += ShakeShake;

        yield return new WaitForSeconds(0.8f);

        // Timeline from the start of the coroutine: sabers 0 to 3 appear at 3.0, 3.5, 4.0 and 4.5
        // s, each 0.2 s after its laser sound, and saber 4 at 6.0 s with the collapse sound.
        // bossLightSaber needs at least five entries.
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ground_laser), true);

        yield return new WaitForSeconds(0.2f);

        bossLightSaber[0].SetActive(true);

        yield return new WaitForSeconds(0.3f);

        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ground_laser), true);

        yield return new WaitForSeconds(0.2f);

        bossLightSaber[1].SetActive(true);

        yield return new WaitForSeconds(0.3f);

        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ground_laser), true);

        yield return new WaitForSeconds(0.2f);

        bossLightSaber[2].SetActive(true);

        yield return new WaitForSeconds(0.3f);

        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ground_laser), true);

        yield return new WaitForSeconds(0.2f);

        bossLightSaber[3].SetActive(true);

        yield return new WaitForSeconds(1.3f);

        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ground_laser), true);
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ground_collapse), true);

        yield return new WaitForSeconds(0.2f);

        bossLightSaber[4].SetActive(true);

        crack.SetActive(true);
        crackPS.SetActive(true);
        lightMask.SetActive(true);

        // The flash alpha rises to 2 over 3 s while the camera drops, hiding the switch from road
        // to arena that comes next.
        iTween.ColorTo(lightMask, iTween.Hash("a", 2f, "time", 3f, "easeType", iTween.EaseType.easeInExpo));
        iTween.MoveTo(LabyrinthCamera.thisCamera.gameObject, iTween.Hash("y", -1.5f, "islocal", true, "time", 3f, "easetype", iTween.EaseType.easeInCubic));

        yield return new WaitForSeconds(3.00f);

        // At 9.0 s the shake stops; then the road, crack, balloon and old backgrounds are hidden
        // and the arena with its dust and light is shown.
        UpdateControl.myEvent -= ShakeShake;

        bg.gameObject.SetActive(false);
        bg1.gameObject.SetActive(false);
        bg2.gameObject.SetActive(true);
        for (int i = 0; i < floor_T.Length; ++i)
        {
            floor_T[i].gameObject.SetActive(false);
        }
        crack.SetActive(false);
        dustPS.gameObject.SetActive(true);
        godLight.gameObject.SetActive(true);
        balloon.gameObject.SetActive(false);

        yield return new WaitForSeconds(1.0f);

        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.drop_dust_stone), true);

        // The arena starts at triple size with the camera 170 up; both settle over 3 s while bg2
        // shakes and the flash fades out in 1 s, which reads as a fall into the arena.
        bg2.transform.localScale = new Vector3(3f, 3f, 1f);
        LabyrinthCamera.thisCamera.transform.localPosition = new Vector3(0f, 170f, 0f);
        iTween.MoveTo(LabyrinthCamera.thisCamera.gameObject, iTween.Hash("y", 0f, "islocal", true, "time", 3f, "easetype", iTween.EaseType.easeOutCubic));
        iTween.ShakePosition(bg2, iTween.Hash("amount", new Vector3(1.5f, 1.5f, 1.5f), "time", 3f, "easetype", iTween.EaseType.linear));
        iTween.ScaleTo(bg2, iTween.Hash("x", 1f, "y", 1f, "time", 3f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
        iTween.ColorTo(lightMask, iTween.Hash("a", 0f, "time", 1f, "easeType", iTween.EaseType.easeInQuad));

        yield return new WaitForSeconds(3f);

        // The battle starts only after the landing settles, at about 13 s. The units are then
        // raised back to y 0 over 2 s and unparented from container when that tween ends.
        dustPS.GetComponent<ParticleSystem>().Stop();
        lightMask.SetActive(false);
        Labyrinth.instance.EnterBattleZone(true);

        bossPS.SetActive(true);

        iTween.MoveTo(container, iTween.Hash("time", 2f, "y", 0f, "isLocal", true, "easetype", iTween.EaseType.easeInOutCubic, "oncomplete",
            new System.Action<object>((newVal) =>
            {
                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
                    Labyrinth.LevelPlayerMonster[i].myT.parent = null;
            })));

        yield return new WaitForSeconds(2.0f);
    }

    private void ShakeShake()
    {
        // One random offset per frame is shared by every floor piece, so they move as one, and it
        // is added to the saved rest positions, so the pieces never drift. The range is ±0.05 × (1
        // + shakeTime): after 2 s of shaking it is ±0.15.
        float shakePower = 0.05f;
        shakeTime += Time.deltaTime;
        float increaseShake = 1 + shakeTime;

        float randomX = Random.Range((shakePower * -1) * increaseShake, shakePower * increaseShake);
        float randomY = Random.Range((shakePower * -1) * increaseShake, shakePower * increaseShake);
        float randomZ = Random.Range((shakePower * -1) * increaseShake, shakePower * increaseShake);

        for (int i = 0; i < floor_T.Length; ++i)
        {
            floor_T[i].localPosition = new Vector3(floorOriPos[i].x + randomX, floorOriPos[i].y + randomY, floorOriPos[i].z + randomZ);
        }
    }

    public void EndBattleZoneEvent()
    {
        // Removes all four handlers added in Create, including this one; the events are reached
        // through the type, so without this they would keep calling this object after gameplay
        // ends.
        SkillInstance.getHurtDamage2Event -= DieFunc;
        SkillInstance.actualExitGameplayEvent -= EndBattleZoneEvent;
        SkillInstance.fingerDownEvent -= FingerDownFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    void DieFunc(EnemyInstance enemyInstance, float damage, int element)
    {
        // Marks an enemy that has SelfExplosion inside a MultiEnemyAttributeEA. The checks below
        // clear the mark if the hit leaves more than 0.01 HP or the enemy cannot die. The mark
        // therefore only adds one case: a killing blow while additionalHPBar still has entries.
        bool isExplodeDontCare = false;

        if (enemyInstance.mData.enemyAttribute is MultiEnemyAttributeEA)
        {
            for (int i = 0; i < ((MultiEnemyAttributeEA)enemyInstance.mData.enemyAttribute)._enemyAttributes.Length; ++i)
            {
                if (((MultiEnemyAttributeEA)enemyInstance.mData.enemyAttribute)._enemyAttributes[i] is SelfExplosion)
                {
                    isExplodeDontCare = true;
                    break;
                }
            }
        }

        if(enemyInstance.mData == null)
        {
            isExplodeDontCare = false;
        }

        if(enemyInstance.mData.mCurrentHP - damage > 0.01f)
        {
            isExplodeDontCare = false;
        }

        if(enemyInstance.cannotDie)
        {
            isExplodeDontCare = false;
        }

        // On the final wave, a blow that leaves 0.01 HP or less with no extra HP bars, or the
        // marked self-exploding case, fires the boss explosion; the handler then removes itself so
        // it fires only once. Example: 50 HP taking 49.995 leaves 0.005, which counts.
        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] >= Labyrinth.instance.displayTotalWave)
        {
            if ((enemyInstance.mData.mCurrentHP - damage <= 0.01f && (enemyInstance.additionalHPBar == null || enemyInstance.additionalHPBar.Length == 0)) || isExplodeDontCare)
            {
                bossExplosion.SetActive(true);
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.seal10_explosion), true);

                SkillInstance.getHurtDamage2Event -= DieFunc;
            }
        }
    }

    void FingerDownFunc(int x, int y)
    {
        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] >= Labyrinth.instance.displayTotalWave)
        {
            // Gems are stored row by row, six per row, so tap (2, 1) reads gem 8. Only unbroken
            // streaks count: 24 fire taps in a row light the arena fire, 8 water taps in a row put
            // it out, and any other gem clears both counts.
            if (Puzzle.protectedInstance.puzzleGems[x + (6 * y)].element == 2) //ไฟ
            {
                tabFireCount = tabFireCount + 1;
                tabWaterCount = 0;
                if (tabFireCount >= 24)
                {
                    tabFireCount = 0;
                    tabWaterCount = 0;
                    fire.gameObject.SetActive(true);
                }
            }
            else if (Puzzle.protectedInstance.puzzleGems[x + (6 * y)].element == 1) //น้ำ
            {
                tabWaterCount = tabWaterCount + 1;
                tabFireCount = 0;
                if (tabWaterCount >= 8)
                {
                    tabFireCount = 0;
                    tabWaterCount = 0;
                    fire.gameObject.SetActive(false);
                }
            }
            else
            {
                tabFireCount = 0;
                tabWaterCount = 0;
            }
        }
    }

    void EndWholeRoundFunc()
    {
        // A round in which a move was made clears both streaks, so a streak only carries across
        // rounds in which no move was made.
        if (Puzzle.protectedData.haveMoved == true)
        {
            tabFireCount = 0;
            tabWaterCount = 0;
        }
    }
}
