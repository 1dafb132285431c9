/*
 * Runs a staged cave terrain that does not scroll; it switches scenes between waves. Create builds
 * two background pictures (bg for normal waves, bg2 for the cave) and a hidden cave-edge overlay
 * holding six hidden sparks. Through DemonWorldCreate it also builds a hidden boss terrain with
 * masks and five pooled lightning bolts. MoveToNextPoint compares the displayed wave index with
 * displayTotalWave. It plays a fog pass for ordinary waves, a zoom-and-fade into the cave on the
 * second-to-last wave, and a cave-edge flash that reveals bossTerrain on the last. Each transition
 * ends with Labyrinth.instance.EnterBattleZone(true). Sparks and lightning reuse their objects by
 * rotating lists, driven by self-rescheduling Invoke loops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DigitalRuby.LightningBolt;  

public class YuYuCaveTerrain : RepeatTerrain
{
    public Material bg_Mat;
    public Material bg2_Mat;
    GameObject bg, bg2;

    public Material caveEdge_Mat;
    GameObject caveEdge;

    public GameObject fog;
    public GameObject bossTerrain;

    public GameObject spark;
    public List<GameObject> sparkList = new List<GameObject>();

    public Material bossBg_Mat;

    public GameObject lightBoltPrefab;
    public List<LightningBoltScript> lightBoltList = new List<LightningBoltScript>();
    public List<LineRenderer> lineRendererList = new List<LineRenderer>();

    /// <summary>
    /// masks is the parent for every mask clone; mask is the template that CreateMask instantiates.
    /// </summary>
    public Transform masks, mask;
    public Material lightMat;

    public override void Create()
    {
        MyTerrain.myT = transform;
        LabyrinthCamera.thisCamera.farClipPlane = 500;

        int stageID = (int)Game.runtimeData.currentFloor.stage.scene;

        #region 四題背景
        bg_Mat.color = Color.white;
        bg_Mat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageID, "Tk2D_Terrain_T1024_RGB4"));

        GUI3DLib.changeDepth(60);
        // Each background picture is reached through JO.tmpT and JO.tmpGO after addPic, stretched
        // to 1.25 height and raised 14 units.
        Transform t = GUI3DLib.addPic(0, 0, 1, 1, bg_Mat, new Float4(0, 0, 1, 1));
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        JO.tmpT.localScale = new Vector3(1, 1.25f, 1);
        JO.tmpT.localPosition += new Vector3(0, 14f, 0);
        bg = JO.tmpGO;


        bg2_Mat.color = Color.white;
        bg2_Mat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageID, "Tk2D_Terrain_2_T1024_RGB4"));

        GUI3DLib.changeDepth(60);
        t = GUI3DLib.addPic(0, 0, 1, 1, bg2_Mat, new Float4(0, 0, 1, 1));
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        JO.tmpT.localScale = new Vector3(1, 1.25f, 1);
        JO.tmpT.localPosition += new Vector3(0, 14f, 0);
        bg2 = JO.tmpGO;

        caveEdge_Mat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageID, "CaveEdge"));
        caveEdge_Mat.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(stageID, "CaveEdge"));
        caveEdge_Mat.SetTexture("_MainTexTop", ResourcesManager.StageTextureLoader.Load(stageID, "CaveEdge"));
        caveEdge_Mat.SetTexture("_AlphaTexTop", ResourcesManager.StageTextureLoader.Load(stageID, "CaveEdge"));

        GUI3DLib.changeDepth(30);
        t = GUI3DLib.addPic(0, 0, 1, 1, caveEdge_Mat, new Float4(0, 0, 1, 1));
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        JO.tmpT.localScale = new Vector3(1, 1.25f, 1);
        JO.tmpT.localPosition += new Vector3(0, 7f, 0);
        caveEdge = JO.tmpGO;
        // The cave edge stays hidden until EnterBossWave flashes it.
        caveEdge.SetActive(false);

        fog.SetActive(false);
        spark.SetActive(false);
        #endregion

        // Builds the boss scene and starts its lightning loops; bossTerrain is left inactive at
        // the end.
        DemonWorldCreate();

        // Six spark copies sit under caveEdge at random local x from -16 to 16 and y from -5 to 2,
        // so they appear only while the edge is active.
        for (int i = 0; i < 6; i++)
        {
            GameObject temp = Instantiate(spark);
            temp.transform.SetParent(caveEdge.transform);
            temp.transform.localScale = new Vector3(2, 2, 2);
            temp.transform.localRotation = Quaternion.Euler(Vector3.zero);
            temp.transform.localPosition = new Vector3(Random.Range(-16f, 16f), Random.Range(-5f, 2f), -5);
            sparkList.Add(temp);
            temp.SetActive(false);
        }
        // Starts on the cave background when the displayed wave is the second-to-last; for
        // example, with displayTotalWave 5, a displayed index of 4 shows bg2.
        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave - 1)
        {
            bg.SetActive(false);
            bg2.SetActive(true);
        }
        else
        {
            bg.SetActive(true);
            bg2.SetActive(false);
        }
    }

    public override void MoveToNextPoint()
    {
        // With displayTotalWave 5: a displayed index of 5 enters the boss wave, 4 enters the cave,
        // and any other index plays a normal transition.
        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave)
        {
            StartCoroutine(EnterBossWave());
        }
        else if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave - 1)
        {
            StartCoroutine(EnterCave());
        }
        else
        {
            StartCoroutine(NextNormalWave());
        }
    }

    protected override void _UpdateMove()
    {
        // No pieces move here; the transitions are run by the coroutines.
        _movedTime += Time.deltaTime;
    }

    IEnumerator NextNormalWave()
    {
        // Turning the fog off and on re-runs its enable behaviour even if it was already active.
        fog.gameObject.SetActive(false);
        fog.gameObject.SetActive(true);
        yield return new WaitForSeconds(2);
        Labyrinth.instance.EnterBattleZone(true);
    }

    IEnumerator EnterCave()
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.footStep), true, false);
        Vector3 oriScale = bg.transform.localScale;
        // Over 2.5 s, bg grows fourfold, moves to world y -0.5 and darkens to black, which gives
        // the look of walking into the cave; then bg2 replaces it.
        iTween.ScaleTo(bg, iTween.Hash("x", oriScale.x * 4, "y", oriScale.y * 4, "time", 2.5f, "easetype", iTween.EaseType.easeInSine));
        iTween.MoveTo(bg, iTween.Hash("y", -0.5f, "time", 2.5f, "easetype", iTween.EaseType.easeInSine));
        iTween.ColorTo(bg, iTween.Hash("color", Color.black, "time", 2.5f, "easetype", iTween.EaseType.easeInSine));
        yield return new WaitForSeconds(2.5f);
        bg.SetActive(false);
        bg2.SetActive(true);

        // bg2 starts black so that the two-second fade brings it up to white; the battle starts
        // after one second, while the fade is still running.
        bg2_Mat.color = Color.black;
        iTween.ColorTo(bg2, iTween.Hash("color", Color.white, "time", 2f, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(1);
        Labyrinth.instance.EnterBattleZone(true);
    }

    IEnumerator EnterBossWave()
    {
        iTween.ColorTo(bg2, iTween.Hash("color", Color.black, "time", 2f, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(2);
        bg2.SetActive(false);

        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.electricity_spark), true, false);
        caveEdge.SetActive(true);
        // Starts the spark loop; BurstSpark then reschedules itself every 0.2 s.
        Invoke("BurstSpark", Random.Range(0.2f, 0.35f));
        // Alpha starts at 0 so the 0.35 s fade-in begins from transparent, while the edge moves
        // locally to z 3 over 1.5 s.
        caveEdge_Mat.color = new Color(1, 1, 1, 0);
        iTween.ColorTo(caveEdge, iTween.Hash("a", 1f, "time", 0.35f, "easetype", iTween.EaseType.linear));
        iTween.MoveTo(caveEdge, iTween.Hash("z", 3f, "y", 14f, "time", 1.5f, "easetype", iTween.EaseType.easeInSine, "islocal", true));
        // Timeline: 0.35 s fade in, boss terrain shown, 0.8 s hold, 0.35 s fade out, which totals
        // the 1.5 s of the move.
        yield return new WaitForSeconds(0.35f);
        bossTerrain.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.8f);
        iTween.ColorTo(caveEdge, iTween.Hash("a", 0f, "time", 0.35f, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(0.35f);
        caveEdge.gameObject.SetActive(false);
        Labyrinth.instance.EnterBattleZone(true);
    }

    void BurstSpark()
    {
        // Round-robin: the oldest spark moves to the end and restarts through the off-on toggle;
        // with six sparks at 0.2 s each, any one spark restarts every 1.2 s.
        GameObject light = sparkList[0];
        sparkList.RemoveAt(0);
        sparkList.Add(light);

        light.SetActive(false);
        light.SetActive(true);
        Invoke("BurstSpark", 0.2f);
    }

    public void DemonWorldCreate()
    {
        // Loads from a fixed stage ID, not from the current floor's scene.
        int stageID = 62;
        bossBg_Mat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageID, "Tk2D_Terrain_T1024_RGB4"));

        GUI3DLib.changeDepth(60);
        Transform t = GUI3DLib.addPic(0, 0, 1, 1, bossBg_Mat, new Float4(0, 0, 1, 1));
        JO.tmpT.parent = bossTerrain.transform;
        JO.tmpGO.layer = 10;
        // Negative x scale mirrors the boss background horizontally.
        JO.tmpT.localScale = new Vector3(-1, 1.25f, 1);
        JO.tmpT.localPosition += new Vector3(0, 14f, 0);

        CreateMask(-48.53f, 10.58f, -13.5f, 15, 12);
        CreateMask(-32, 7.4f, -2.63f, 15, 12);
        CreateMask(-19.86f, 6.73f, -9.7f, 12, 12);
        CreateMask(-14.5f, 8.44f, 17.5f, 12, 12);
        CreateMask(-11.08f, 8.9f, 52.58f, 12, 12);
        CreateMask(-6.15f, 11.2f, 1.28f, 12, 12);
        CreateMask(-2.64f, 11.34f, 17.92f, 14, 12);
        CreateMask(10.66f, 12.6f, -4.1f, 17, 18);
        CreateMask(16.16f, 5.82f, -45.97f, 18, 18);
        CreateMask(24.33f, 6.8f, 13.8f, 12, 12);
        CreateMask(32.8f, 6.33f, -16.3f, 12, 12);
        // The last mask is much larger (110 by 30) and sits near the origin, with no rotation.
        CreateMask(-5f, 0f, 0f, 110, 30);

        lightMat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(59, "redLightning"));
        // Five bolts are pooled under bossTerrain, tilted 10 degrees and hidden until
        // LightningCoroutine shows them.
        for (int i = 0; i < 5; i++)
        {
            GameObject temp = Instantiate(lightBoltPrefab);
            temp.transform.SetParent(bossTerrain.transform);
            temp.transform.localScale = new Vector3(5, 5, 5);
            temp.transform.localRotation = Quaternion.Euler(new Vector3(10, 0, 0));
            temp.transform.localPosition = new Vector3(0, 16, 50);
            lightBoltList.Add(temp.GetComponent<LightningBoltScript>());
            lineRendererList.Add(temp.GetComponent<LineRenderer>());
            temp.SetActive(false);
        }

        YuYuVS.Create(0, 0);
        // Five separate Invoke chains start here, each first firing after 1 to 1.5 s; every chain
        // then reschedules itself, so five loops share the five bolts.
        Invoke("Lightning", Random.Range(1f, 1.5f));
        Invoke("Lightning", Random.Range(1f, 1.5f));
        Invoke("Lightning", Random.Range(1f, 1.5f));
        Invoke("Lightning", Random.Range(1f, 1.5f));
        Invoke("Lightning", Random.Range(1f, 1.5f));
        bossTerrain.gameObject.SetActive(false);
    }

    void Lightning()
    {
        // Unity cannot start a coroutine on an inactive object, so a strike is skipped while the
        // terrain is hidden; the next call is scheduled either way.
        if(gameObject.activeInHierarchy)
            StartCoroutine(LightningCoroutine());
        Invoke("Lightning", Random.Range(0.5f, 2f));
    }

    IEnumerator LightningCoroutine()
    {
        // The oldest bolt is reused: it starts at random x from -60 to 50 at height 0 and ends 5
        // to 20 units to the right at height 15.
        LightningBoltScript light = lightBoltList[0];
        lightBoltList.RemoveAt(0);
        lightBoltList.Add(light);
        light.StartPosition = new Vector3(Random.Range(-60f, 50f), 0, 0);
        light.EndPosition = new Vector3(light.StartPosition.x + Random.Range(5f, 20f), 15, 0);

        LineRenderer line = lineRendererList[0];
        lineRendererList.RemoveAt(0);
        lineRendererList.Add(line);
        // Start width falls between 1 and 4, and the end is two thirds of it; for example, 3 gives
        // 2.
        line.startWidth = Random.Range(4f, 1f);
        line.endWidth = line.startWidth / 1.5f;

        // Each strike shows for 0.2 s.
        light.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        light.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clones the mask template, parents it under masks on layer 10, scales it with a fixed z depth
    /// of 30, turns it about z, and sets its position 1.5 units lower in local z than before.
    /// </summary>
    void CreateMask(float positionX, float positionY, float rotationZ, float scaleX, float scaleY)
    {
        Transform t = GUI3DLib.addGO(0, 0, 1, 1, Instantiate(mask));
        t.parent = masks;
        t.gameObject.layer = 10;
        t.localScale = new Vector3(scaleX, scaleY, 30);
        t.Rotate(new Vector3(0, 0, rotationZ));
        t.localPosition = new Vector3(positionX, positionY, t.localPosition.z - 1.5f);
    }
}
