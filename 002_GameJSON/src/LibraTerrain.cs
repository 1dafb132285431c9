/*
 * Builds and scrolls the Libra stage terrain. Create loads the scene's textures, makes enough
 * floor segments for the waves still ahead, places the root, and hides the floors if play starts
 * on the boss wave. MoveToNextPoint either hooks _UpdateMove onto UpdateControl.myEvent or, on the
 * last displayed wave of the Libra scene, runs EnterBossWave. _UpdateMove slides the parent back
 * along z and brakes to a stop before calling EnterBattleZone. EnterBossWave uses the bg_Obj,
 * color_Obj and window objects that Create sets up, so Create must run first.
 */
using UnityEngine;
using System.Collections;

public class LibraTerrain : RepeatTerrain {
    public Transform parent;
    public Transform terrainT;
    public Material[] terrainMat;
    public Material bg_Mat;
    private GameObject bg_Obj;
    public Material color_Mat;
    public GameObject color_Obj;
    private Transform window;

    private float depthBeforeEnterBoss = 30;
    public override void Create() {
        int sceneID = (int)Game.runtimeData.currentFloor.stage.scene;
        // Every texture is fetched by scene id, so the same materials are reskinned for whichever
        // stage scene is current.
        bg_Mat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(sceneID, "Tk2D_Terrain_T1024_RGB4"));

        for (int i = 0; i < terrainMat.Length; ++i) {
            terrainMat[i].SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(sceneID, "ModelTex_" + (i + 1)));
            terrainMat[i].SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(sceneID, "ModelTex_" + (i + 1)));
        }
        // Index 3 gets its own alpha texture after the loop, so terrainMat needs at least four
        // entries.
        terrainMat[3].SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(sceneID, "ModelTex_4_A8"));
        MyTerrain.moveSpeed = 5f;
        // oMoveSpeed keeps the starting speed so _UpdateMove can restore it after braking to zero.
        MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
        MyTerrain.myT = transform;

        LabyrinthCamera.thisCamera.farClipPlane = 600f;

        int _waveIndex;
        // A wave missing from displayCurrentWaveIndex is treated as the last displayed wave.
        if (Labyrinth.instance.displayCurrentWaveIndex.ContainsKey(Game.runtimeData.currentWaveIndex))
            _waveIndex = Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex];
        else
            _waveIndex = Labyrinth.instance.displayTotalWave;
        int _counter = Labyrinth.instance.displayTotalWave - _waveIndex;
        // _counter is the number of displayed waves still ahead, and each extra segment covers
        // four of them; for example, total 10 and index 3 give _counter 7 and _loop 7/4+1 = 2.
        int _loop = _counter / 4 + 1;

        floor_T = new Transform[_loop];

        floor_T[0] = Instantiate(terrainT, new Vector3(-10, 8.2f, 3.2845f), Quaternion.Euler(0, 90, 0)) as Transform;
        floor_T[0].parent = parent;
        floor_T[0].localPosition = new Vector3(-0.1f, 12.2f, 31.5f);
        floor_T[0].localScale = new Vector3(20, 20, 20);
        floor_T[0].name = "Library0";
        Transform FloorMesh = floor_T[0].Find("for_loop");

        // Extra segments are copies of the for_loop child, parented to the first instance and
        // stepped 3 local units along x per index.
        for (int i = 1; i < _loop; i++) {
            floor_T[i] = Instantiate(FloorMesh, new Vector3(-10, 8.2f, 3.2845f), Quaternion.Euler(0, -90, 0)) as Transform;
            floor_T[i].parent = floor_T[0];
            floor_T[i].localRotation = Quaternion.identity;
            floor_T[i].localPosition = (FloorMesh.localPosition + new Vector3(3 * i, 0, 0));
            floor_T[i].localScale = Vector3.one;
            floor_T[i].name = "loop" + i;
        }
        // window is the piece that EnterBossWave pushes apart, slides away and finally hides.
        window = floor_T[0].Find("window/polySurface821");

        GUI3DLib.changeDepth(60);
        // Background quad at depth 60, taken from JO.tmpGO, put under the terrain root on layer
        // 10, lifted 5 units and kept hidden until the boss wave.
        GUI3DLib.addPic(0, 0, 1, 1, bg_Mat, new Float4(0f, 0f, 1f, 1f));
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        JO.tmpT.localPosition = new Vector3(JO.tmpT.localPosition.x, JO.tmpT.localPosition.y + 5, JO.tmpT.localPosition.z);
        bg_Obj = JO.tmpGO;
        bg_Obj.SetActive(false);

        GUI3DLib.changeDepth(55);
        // Overlay quad at depth 55; its tint starts fully transparent so EnterBossWave can fade it
        // in and out.
        GUI3DLib.addPic(0, 0, 1, 1, color_Mat, new Float4(0f, 0f, 1f, 1f));
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        color_Mat.color = new Color(1, 1, 1, 0);
        color_Obj = JO.tmpGO;

        GUI3DLib.changeDepth(5);

        // Start offset grows by 14.76 for each wave ahead beyond the first; for example, _counter
        // 7 puts the parent at local z 88.56.
        parent.localPosition = new Vector3(0, 0, (_counter - 1) * 14.76f);
        // Starting directly on the Libra boss wave skips the floors and shows the background at
        // once.
        if (_waveIndex == Labyrinth.instance.displayTotalWave && Game.runtimeData.currentFloor.stage.scene == Stage.Scene.Libra) {
            for (int i = 0; i < (floor_T.Length); i++) {
                floor_T[i].gameObject.SetActive(false);
            }
            bg_Obj.SetActive(true);
        }
    }

    public override void MoveToNextPoint() {
        int _waveIndex = Labyrinth.instance.displayTotalWave;
        if (Labyrinth.instance.displayCurrentWaveIndex.ContainsKey(Game.runtimeData.currentWaveIndex))
            _waveIndex = Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex];
        // On wave 0 the parent is placed again from the waves left at the same 14.76 spacing; for
        // example, 3 waves ahead gives z 44.28.
        if (Game.runtimeData.currentWaveIndex == 0) {
            int _toEndPoint = Labyrinth.instance.displayTotalWave - _waveIndex;
            parent.localPosition = new Vector3(0, 0, _toEndPoint * 14.76f);
        }

        if (_waveIndex == Labyrinth.instance.displayTotalWave && Game.runtimeData.currentFloor.stage.scene == Stage.Scene.Libra) {
            StartCoroutine("EnterBossWave");
        } else {
            // _UpdateMove unsubscribes itself when its speed reaches zero; resetting _movedTime
            // restarts the cruise timer.
            UpdateControl.myEvent += _UpdateMove;
            _movedTime = 0;
        }
    }

    protected override void _UpdateMove() {
        _movedTime += Time.deltaTime;

        // After timePerMove seconds of cruising, speed drops by oMoveSpeed per second, so from 5
        // it reaches zero about one second later. It is then reset for the next move, and battle
        // begins.
        if (_movedTime > MyTerrain.timePerMove) {
            MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
            if (MyTerrain.moveSpeed <= 0) {
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                UpdateControl.myEvent -= _UpdateMove;
                Labyrinth.instance.EnterBattleZone(true);
                return;
            }
        }

        parent.position = new Vector3(parent.position.x, parent.position.y, parent.position.z - MyTerrain.moveSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Scripted boss entry lasting about 8.2 s. The parent eases to local z -71 and the overlay
    /// fades in with the glass sound. The window pieces then get colliders and a push while the
    /// window slides and rises. The background drops in from 600 below, bounces and settles, and
    /// EnterBattleZone starts the fight. The waits are timed so each sound lands with its tween.
    /// </summary>
    private IEnumerator EnterBossWave() {
        iTween.MoveTo(parent.gameObject, iTween.Hash("z", -71f, "time", 3f, "easetype", iTween.EaseType.easeInCubic, "islocal", true));
        yield return new WaitForSeconds(2.5f);

        iTween.ColorTo(color_Obj.gameObject, iTween.Hash("a", 1f, "time", 0.5f, "easetype", iTween.EaseType.linear));
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Libra_Glass), true, false);

        yield return new WaitForSeconds(0.5f);

        iTween.MoveTo(parent.gameObject, iTween.Hash("z", -72f, "time", 2f, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
        // Iterating a Transform visits its direct children; only those with a BoxCollider or
        // Rigidbody are changed.
        foreach (Transform child in window) {
            var boxCol = child.gameObject.GetComponent<BoxCollider>();
            if (boxCol != null) {
                boxCol.enabled = true;
            }
            var rigidbodyCol = child.gameObject.GetComponent<Rigidbody>();
            if (rigidbodyCol != null) {
                rigidbodyCol.AddForce(new Vector3(-10, 0, 0));
            }
        }
        float tmpX = window.transform.localPosition.x;
        iTween.MoveTo(window.gameObject, iTween.Hash("x", tmpX - 0.35f, "time", 1.5f, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));

        yield return new WaitForSeconds(1.5f);

        iTween.MoveTo(window.gameObject, iTween.Hash("y", 1.5f, "time", 0.8f, "easetype", iTween.EaseType.easeInCubic, "islocal", true));
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Libra_Wind), true, false);

        yield return new WaitForSeconds(0.5f);

        bg_Obj.SetActive(true);
        float tmpY = bg_Obj.transform.localPosition.y;
        // bg_Obj starts 600 units below its saved y and scaled 20x, then tweens back up to tmpY.
        bg_Obj.transform.localPosition -= new Vector3(0, 600, 0);
        bg_Obj.transform.localScale = new Vector3(20, 20, 20);
        iTween.MoveTo(bg_Obj.gameObject, iTween.Hash("y", tmpY, "time", 1.2f, "easetype", iTween.EaseType.easeInSine, "islocal", true));
        iTween.ColorTo(color_Obj.gameObject, iTween.Hash("a", 0f, "time", 0.5f, "easetype", iTween.EaseType.easeInCubic, "delay", 0.25f));

        yield return new WaitForSeconds(0.7f);
        window.gameObject.SetActive(false);
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Libra_Landing), true, false);

        yield return new WaitForSeconds(0.5f);

        // Shrinking to scale 1 and a 35-unit hop run together, then the background drops back to
        // tmpY before battle.
        iTween.ScaleTo(bg_Obj.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "easetype", iTween.EaseType.easeInSine));
        iTween.MoveTo(bg_Obj.gameObject, iTween.Hash("y", tmpY + 35f, "time", 1f, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));

        yield return new WaitForSeconds(1f);

        iTween.MoveTo(bg_Obj.gameObject, iTween.Hash("y", tmpY, "time", 1f, "easetype", iTween.EaseType.easeInCubic, "islocal", true));

        yield return new WaitForSeconds(1f);
        Labyrinth.instance.EnterBattleZone(true);
    }
}
