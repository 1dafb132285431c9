/*
 * Builds a stage of separate platforms and moves the view from one platform to the next by
 * jumping. Create fills the shared MyTerrain statics and puts stage textures into the materials.
 * It then spawns the backdrops, a chain of alternating road platforms that ends in a stone, and
 * scattered scenery stones, and stores the camera's starting direction. MoveToNextPoint picks a
 * coroutine by wave. MoveProcess shifts road_parent so the next platform takes the place of the
 * current one. MoveBoss swaps to the boss backdrop. MovePath writes movePath, timePass and
 * _movedTime, which _UpdateMove reads on each frame while it is subscribed to
 * UpdateControl.myEvent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlamingMountainTerrian : RepeatTerrain
{
    public GameObject bg_Prefab;
    public GameObject bgBoss_Prefab;
    public GameObject scene_Prefab;
    public GameObject road1_Prefab;
    public GameObject road2_Prefab;
    public GameObject road3_Prefab;
    public GameObject light_prefab;
    public GameObject smoke_prefab;
    public Material roadMat;
    public Material bgBattleMat;
    public Material bgBossMat;
    public Material floatingMat;
    public Material Fire1Mat;
    public GameObject[] randomStone_prefab;
    public Transform road_parent;
    public Transform prefab_parent;
    public Transform lookAt;

    /// <summary>
    /// Platforms in travel order. Create adds maxRoadCount entries, the last being a stone.
    /// MovePath reads the gap between entries currentIndex and currentIndex + 1.
    /// </summary>
    private List<Transform> _floor_T = new List<Transform>();
    private GameObject lightObj;
    private GameObject smokeObj;
    /// <summary>
    /// Index in _floor_T of the platform reached so far. MoveProcess adds one after each jump.
    /// </summary>
    private int currentIndex;
    /// <summary>
    /// Offsets from the road1 prefab to road2 and from road2 to road3. Platform spacing alternates
    /// between them.
    /// </summary>
    private Vector3 diff1to2;
    private Vector3 diff2to3;
    private Vector3 lastRoadPos;
    /// <summary>
    /// Set once in Create, with road_parent in its starting pose. _UpdateMove uses them to keep
    /// road_parent on this same line from the camera.
    /// </summary>
    private Vector3 basicEuler;
    private Vector3 basicDir;
    private float timePass;
    /// <summary>
    /// Shared with _UpdateMove: the point list of the current phase. timePass, reset at the start
    /// of each phase, measures elapsed time against _movedTime.
    /// </summary>
    private Vector3[] movePath;
    /// <summary>
    /// Counts jumps. Each jump target sits 0.02 lower per earlier jump, so the third jump drops
    /// 0.04.
    /// </summary>
    private int currentMovedTime;

    void Awake()
    {
        MyTerrain.instance = this;
        transform.position = Vector3.zero;
    }

    public override void Create()
    {
        MyTerrain.instance = this;
        MyTerrain.myT = this.transform;
        MyTerrain.moveSpeed = 5f;

        _highestFloorID = 3;
        // The stage id picks which textures the loader returns. These are set on the shared
        // Material assets, so every object using them changes.
        int stageID = (int)Game.runtimeData.currentFloor.stage.scene;
        roadMat.SetTexture("_MainTex", Labyrinth.instance.road_Tex2D);
        bgBattleMat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageID, "bgBattle"));
        bgBossMat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageID, "bgBoss"));
        floatingMat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageID, "floating"));
        Fire1Mat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageID, "Fire_V1_Particle"));

        #region 跌落重生開始boss戰
        // On a restore, the wave before currentWaveIndex (or wave 0) is checked. If its display
        // index equals displayTotalWave, only the boss backdrop is built and the rest of Create is
        // skipped, so no roads, light or smoke are made.
        if (RestoreGameplay.isRestoring)
        {
            int waveIndex = Game.runtimeData.currentWaveIndex;
            if (waveIndex > 0)
            {
                waveIndex--;
            }
            if (Labyrinth.instance.displayCurrentWaveIndex[waveIndex] == Labyrinth.instance.displayTotalWave)
            {
                CreateBossWave();
                return;
            }
        }
        #endregion

        #region 背景布景
        GUI3DLib.changeDepth(200f);

        // bg, bgBoss
        GameObject newBG1 = (GameObject.Instantiate(bg_Prefab)) as GameObject;
        newBG1.layer = 10;
        newBG1.transform.parent = MyTerrain.myT;
        newBG1.transform.localPosition = bg_Prefab.transform.localPosition;
        newBG1.name = "bg";
        GameObject newBG2 = (GameObject.Instantiate(bgBoss_Prefab)) as GameObject;
        newBG2.layer = 10;
        newBG2.transform.parent = MyTerrain.myT;
        newBG2.transform.localPosition = bgBoss_Prefab.transform.localPosition;
        newBG2.SetActive(false);
        newBG2.name = "bgBoss";

        // scene
        GameObject sceneObj = (GameObject.Instantiate(scene_Prefab)) as GameObject;
        sceneObj.layer = 10;
        sceneObj.transform.parent = MyTerrain.myT;
        sceneObj.transform.localPosition = Vector3.zero;
        sceneObj.name = "scene";
        #endregion

        #region Place Road
        // Roads start at the road1 prefab's position with y set to 7.8.
        Vector3 firstRoadPos1to2 = road1_Prefab.transform.position;
        firstRoadPos1to2.y = 7.8f;
        diff1to2 = road2_Prefab.transform.position - road1_Prefab.transform.position;
        diff2to3 = road3_Prefab.transform.position - road2_Prefab.transform.position;
        // One platform for each remaining display wave plus one, and one more on a fresh start.
        // Example: 5 total waves, display index 2, not restoring gives 5 - 2 + 1 + 1 = 5 entries,
        // which is four roads and the final stone.
        int maxRoadCount = Labyrinth.instance.displayTotalWave - Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] + 1;
        lastRoadPos = firstRoadPos1to2;
        if (!RestoreGameplay.isRestoring)
        {
            maxRoadCount++;
        }

        // 第一個夾層
        Transform preRoad = (Instantiate(road2_Prefab) as GameObject).transform;
        preRoad.transform.parent = prefab_parent;
        preRoad.position = lastRoadPos - diff2to3;
        preRoad.name = "preRoad";

        // 產生路線
        for (int i = 0; i < maxRoadCount; i++)
        {
            // 如果是最後一個
            if (i == (maxRoadCount - 1))
            {
                // On the last pass a random stone, scaled 4x, goes at lastRoadPos instead of a
                // road and the loop ends. The final _floor_T entry is therefore that stone.
                int selectedRandomIndex = Random.Range(0, randomStone_prefab.Length);
                GameObject selectedRandomObj = randomStone_prefab[selectedRandomIndex];
                Transform tempRandomF = (Instantiate(selectedRandomObj) as GameObject).transform;

                tempRandomF.transform.parent = prefab_parent;
                tempRandomF.transform.position = lastRoadPos;
                tempRandomF.transform.localScale = new Vector3(4, 4, 4);

                _floor_T.Add(tempRandomF);
                break;
            }
            // Even passes use road1 and step by diff1to2. Odd passes use road2 and step by
            // diff2to3.
            GameObject selectedRoadObj = (i % 2 == 0) ? road1_Prefab : road2_Prefab;
            Transform tempF = (Instantiate(selectedRoadObj) as GameObject).transform;

            tempF.transform.parent = prefab_parent;
            tempF.position = lastRoadPos;
            tempF.name = "road" + i.ToString();

            _floor_T.Add(tempF);
            lastRoadPos += (i % 2 == 0) ? diff1to2 : diff2to3;
            // Before the stone the gap grows by another 60% of the current step. After an even
            // road, for example, the stone lies 1.6 × diff1to2 ahead.
            if (i == (maxRoadCount - 2))
            {
                lastRoadPos += (i % 2 == 0) ? diff1to2 * 0.6f : diff2to3 * 0.6f;
            }
        }

        // Place random prefab
        for (int i = 0; i < maxRoadCount*4; i++)
        {
            // Four scenery stones per platform, alternating left (x -65 to -45) and right (x 45 to
            // 65). They sit at height 0, spread in z from -10 to 35 per platform, with a uniform
            // scale of 0.5 to 1.
            int selectedRandomIndex = Random.Range(0, randomStone_prefab.Length);
            GameObject selectedRandomObj = randomStone_prefab[selectedRandomIndex];
            Transform tempRandomF = (Instantiate(selectedRandomObj) as GameObject).transform;

            tempRandomF.transform.parent = prefab_parent;
            Vector3 randomPos = new Vector3();
            randomPos.x = (i % 2 == 0) ? Random.Range(-65f, -45f) : Random.Range(45f, 65f);
            randomPos.y = Random.Range(-20f, 70f);
            randomPos.y = 0;
            randomPos.z = Random.Range(-10f, 35 * maxRoadCount);
            tempRandomF.transform.position = randomPos;
            float randomScale = Random.Range(0.5f, 1f);
            tempRandomF.transform.localScale = new Vector3(randomScale, randomScale, randomScale);
        }
        #endregion

        #region 設置道具Parent面相
        // 設置道具Parent面相
        basicDir = road_parent.transform.position - LabyrinthCamera.myT.position;

        basicDir.Normalize();
        basicEuler = Quaternion.LookRotation(basicDir, Vector3.up).eulerAngles;
        #endregion

        #region 設置背景效果
        LabyrinthCamera.thisCamera.farClipPlane = 400f;

        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(127f / 255, 100f / 255, 87f / 255, 1);
        RenderSettings.fogStartDistance = 100f;
        RenderSettings.fogEndDistance = 350f;

        // The light and smoke start inactive. MovePath and MoveBoss switch the light on, and
        // MoveProcess moves and re-enables the smoke on each landing.
        lightObj = GameObject.Instantiate(light_prefab) as GameObject;
        lightObj.transform.parent = this.transform;
        lightObj.transform.position = light_prefab.transform.position;
        lightObj.gameObject.SetActive(false);

        smokeObj = GameObject.Instantiate(smoke_prefab) as GameObject;
        smokeObj.transform.parent = this.transform;
        smokeObj.SetActive(false);
        #endregion
    }

    /// <summary>
    /// Used only by the restore path: spawns just the boss backdrop under MyTerrain.myT at the
    /// prefab's local position.
    /// </summary>
    public void CreateBossWave()
    {
        // bg, bgBoss
        GameObject newBG1 = (GameObject.Instantiate(bgBoss_Prefab)) as GameObject;
        newBG1.layer = 10;
        newBG1.transform.parent = MyTerrain.myT;
        newBG1.transform.localPosition = bgBoss_Prefab.transform.localPosition;
    }

    public override void MoveToNextPoint()
    {
        // Compares the display index of the current wave with the total. Earlier waves jump to the
        // next platform, and the last one runs the boss transition.
        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] != Labyrinth.instance.displayTotalWave)
        {
            StartCoroutine(MoveProcess());
        }
        else
        {
            StartCoroutine(MoveBoss());
        }
    }

    public IEnumerator MovePath(bool isBoss = false)
    {
        // First phase: a 0.5 s jump of one unit up and back down on the spot.
        Vector3 fromPos = road_parent.transform.position;
        Vector3 readyJumpPos = fromPos;
        readyJumpPos.y += 1;
        Vector3[] startJumpPath = { fromPos, readyJumpPos, readyJumpPos, readyJumpPos, fromPos };
        // Moving road_parent by minus the gap between the current and next platforms brings the
        // next platform to where the current one stood. currentIndex + 1 must be a valid _floor_T
        // index.
        Vector3 diff = _floor_T[currentIndex + 1].transform.position - _floor_T[currentIndex].transform.position;
        Vector3 targetPos = road_parent.transform.position - diff;
        targetPos = new Vector3(targetPos.x, targetPos.y - (currentMovedTime * 0.02f), targetPos.z);
        currentMovedTime++;
        Vector3 mid = (fromPos + targetPos) / 2;
        // The middle point's height is taken from the drop, not the start: going from y 0 to
        // target y -0.04 gives mid y -0.06.
        mid.y = targetPos.y + ((targetPos.y - fromPos.y) / 2);
        Vector3[] jumpPath = { fromPos, mid, targetPos };

        _movedTime = 0.5f;
        timePass = 0;
        movePath = startJumpPath;

        yield return new WaitForSeconds(_movedTime);

        // Resetting timePass with each new movePath restarts _UpdateMove's progress at 0 on the
        // new phase.
        _movedTime = 2f;
        timePass = 0;
        movePath = jumpPath;
        // The boss variant shows the light and swaps backdrops one second into the 2 s jump. The
        // final wait of _movedTime - timePass keeps the jump at 2 s in total, which needs
        // _UpdateMove to have been advancing timePass.
        if (isBoss)
        {
            lightObj.gameObject.SetActive(true);

            yield return new WaitForSeconds(1f);

            transform.Find("RoadParent").gameObject.SetActive(false);
            transform.Find("scene").gameObject.SetActive(false);
            transform.Find("bg").gameObject.SetActive(false);
            transform.Find("bgBoss").gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(_movedTime - timePass);
    }

    public IEnumerator MoveProcess()
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.footStep), true);

        //移動路線
        UpdateControl.myEvent += _UpdateMove;
        yield return MovePath();
        UpdateControl.myEvent -= _UpdateMove;
        // One more step adds another frame to timePass. That normally clamps progress at 1, so
        // road_parent ends on the path's last point.
        _UpdateMove();

        // Assigning Transform.parent keeps the world pose. Parking prefab_parent under lookAt
        // holds the props in place while road_parent is reset to lookAt with no rotation, and then
        // they are attached back.
        prefab_parent.parent = lookAt;
        road_parent.position = lookAt.position;
        road_parent.localRotation = Quaternion.identity;
        prefab_parent.parent = road_parent;
        LabyrinthCamera.parent.GetComponent<Animation>().Play();

        smokeObj.transform.position = _floor_T[currentIndex + 1].transform.position;
        // Disabling and then enabling re-enables the smoke even when it is still active from the
        // last landing.
        smokeObj.gameObject.SetActive(false);
        smokeObj.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.35f);

        Labyrinth.instance.EnterBattleZone();
        // Advanced only after the battle starts. The next jump then measures from the new
        // platform.
        currentIndex++;
    }

    public IEnumerator MoveBoss()
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.footStep), true);

        lightObj.gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);

        transform.Find("RoadParent").gameObject.SetActive(false);
        transform.Find("scene").gameObject.SetActive(false);
        transform.Find("bg").gameObject.SetActive(false);
        transform.Find("bgBoss").gameObject.SetActive(true);
        lightObj.gameObject.SetActive(false);

        // bgBoss is lifted to y 220 and tweened back to the prefab position over 2.5 s. The battle
        // begins after 1 s, while the drop is still running.
        Vector3 pos = bgBoss_Prefab.transform.position;
        pos.y = 220f;
        transform.Find("bgBoss").position = pos;

        pos = bgBoss_Prefab.transform.position;
        iTween.MoveTo(transform.Find("bgBoss").gameObject, pos, 2.5f);

        yield return new WaitForSeconds(1f);

        Labyrinth.instance.EnterBattleZone();
    }

    protected override void _UpdateMove()
    {
        // Progress is phase time over phase length, clamped at 1. For example, 0.25 s into the 0.5
        // s jump gives 0.5.
        timePass += Time.deltaTime;
        float per = timePass / _movedTime;
        if (per > 1)
        {
            per = 1;
        }

        road_parent.position = iTween.PointOnPath(movePath, per);
        road_parent.rotation = Quaternion.identity;

        // Counter-rotates road_parent by how far the camera-to-road direction has turned from
        // basicEuler. It then puts road_parent back on the original camera ray at its current
        // distance, so only that distance changes.
        Vector3 dir = road_parent.transform.position - LabyrinthCamera.myT.position;
        Quaternion q = Quaternion.LookRotation(dir, Vector3.up);
        Vector3 euler = q.eulerAngles - basicEuler;
        road_parent.rotation *= Quaternion.Euler(-euler);

        road_parent.position = LabyrinthCamera.myT.position + basicDir * dir.magnitude;
    }

    private void OnDestroy()
    {
    }
}
