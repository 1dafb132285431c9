/*
 * Lays out five repeating ruin floors that scroll along z and recycles them in a loop. Create
 * builds the floors, each with a column manager, and adds textures and a background with dust.
 * MoveToNextPoint subscribes _UpdateMove to UpdateControl.myEvent. That handler slides every floor
 * back, moves the floor with the lowest z to the front past a threshold, and rerolls its columns.
 * After MyTerrain.timePerMove the speed ramps to zero, the columns are unlocked and aimed at the
 * lowest floor, and battle begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SacrificialRuinTerrain : RepeatTerrain {
    public override void Create () {
        MyTerrain.myT = parent_GO.transform;

        MyTerrain.moveSpeed = 9.25f;
        MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;

        LabyrinthCamera.thisCamera.farClipPlane = 500f;

        parent_GO.transform.localPosition = new Vector3 (0, 0, -35);
        floor_T = new Transform[5];
        _highestFloorID = 4;
        
        for (int i = 0; i < 5; i++) {
            // Floors sit 27.25 apart on z, from 3.2845 to 112.2845, the same spacing used when a
            // floor is moved to the front.
            floor_T[i] = Instantiate (terrainT, new Vector3 (-10, 5.8f, 3.2845f + 27.25f * i), Quaternion.Euler (0f, 180f, 0f));
            floor_T[i].localScale = new Vector3 (7.5f, 6.3f, 1.86f);
            floor_T[i].parent = MyTerrain.myT;
            floor_T[i].gameObject.layer = 10;

            col_GO.transform.localScale = new Vector3 (0.4f, 0.5f, 1.6f);
            col_GO.transform.localPosition = new Vector3 (0, 0.236f, -4.17f);
            columnManager = floor_T[i].GetComponent<SacrificialRuinColumnManager>();
            if (columnManager != null) {
                columnManagerList.Add (columnManager);
                // The floor index becomes the manager's _index, which is later matched against
                // currIndex.
                columnManager.Init (i);
            }
        }

        int stage = (int)Game.runtimeData.currentFloor.stage.scene;

        bg_Mat.SetTexture ("_MainTex", ResourcesManager.StageTextureLoader.Load (stage, "Tk2D_Terrain_T1024_RGB4"));
        model_Mat.SetTexture ("_MainTex", ResourcesManager.StageTextureLoader.Load (stage, "sana_01_01"));

        GUI3DLib.changeDepth (60);
        var rock = GUI3DLib.addPic (0, 0, 1, 1, bg_Mat, new Float4 (0, 0, 1, 1));

        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        JO.tmpT.localScale = new Vector3 (1.8f, 1.8f, 1.8f);
        JO.tmpT.localPosition += new Vector3 (0, 15f, 40f);
        rock.parent = MyTerrain.myT.parent;
        int ruinTextures = 8;

        dust_T.GetComponent<Renderer> ().sharedMaterial.mainTexture = ResourcesManager.StageTextureLoader.Load (ruinTextures, "mask_T512_RGBA2");
        dust_T.GetComponent<Renderer> ().sharedMaterial.SetTexture ("_Alpha", ResourcesManager.StageTextureLoader.Load (ruinTextures, "dust_T512_RGBA2"));
        dust_T.layer = 10;

        GameObject dust;
        // With two copies, x comes out as 35 and -5.
        for (int i = 0; i < NumDustPrefab; i++) {
            dust = Instantiate (dust_T, rock);
            dust.transform.localScale = Vector3.one * 0.1f;
            dust.transform.localRotation = Quaternion.Euler (0f, 0f, 90f);
            dust.transform.localPosition = new Vector3 (35 + i * -40, -15f, -9.5f);
        }
    }

    public Material bg_Mat;
    public Material model_Mat;
    public Transform terrainT;
    public GameObject parent_GO;
    public GameObject col_GO;
    public GameObject dust_T;
    private int NumDustPrefab = 2;
    // Function
    public override void MoveToNextPoint() {
        for (int i = 0; i < columnManagerList.Count; i++) {
            columnManagerList[i].LockConstraints();
        }
        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave) {
            // Both branches subscribe the same handler and reset the timer, and each call adds a
            // fresh subscription with +=.
            UpdateControl.myEvent += _UpdateMove;
            _movedTime = 0;
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.footStep), true, false);
        } else {
            UpdateControl.myEvent += _UpdateMove;
            _movedTime = 0;
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.footStep), true, false);
        }
    }
    private GameObject col_Left_GO;
    private GameObject col_Right_GO;
    private SacrificialRuinColumnManager columnManager;
    public List<SacrificialRuinColumnManager> columnManagerList = new List<SacrificialRuinColumnManager>();

    private float movedDist = 0f;
    protected override void _UpdateMove () {
        _movedTime += Time.deltaTime;
        if (_movedTime > MyTerrain.timePerMove) {
            // Once the move time is up, speed falls by its start value each second, so 9.25
            // reaches zero in about one second.
            MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
            if (MyTerrain.moveSpeed <= 0) {
                // Speed is restored for the next move, and each column manager is pointed at the
                // floor with the lowest z.
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                for (int i = 0; i < columnManagerList.Count; i++) {
                    columnManagerList[i].UnlockConstraints();
                    columnManagerList[i].currIndex = _lowestFloorID;
                }
                UpdateControl.myEvent -= _UpdateMove;
                // movedDist counts the distance since the last stop and feeds diff when floors are
                // recycled.
                movedDist = 0;
                Labyrinth.instance.EnterBattleZone (true);
                return;
            }
        }

        movedDist += MyTerrain.moveSpeed * Time.deltaTime;

        for (int i = 0; i < 5; i++) {
            floor_T[i].position = new Vector3 (floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }
        // For example, _lowestFloorID 4 wraps to 0, and _highestFloorID becomes 4, the floor just
        // moved.
        if (floor_T[_lowestFloorID].position.z < -23.7155f) {
            floor_T[_lowestFloorID].position = new Vector3 (floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 27.25f);
            _lowestFloorID = (++_lowestFloorID == 5) ? 0 : _lowestFloorID;
            _highestFloorID = _lowestFloorID == 0 ? 4 : _lowestFloorID - 1;
            // Reset then places the column root at z = -4.17 - diff. For example, movedDist 10
            // gives diff 17.25 and z -21.42.
            columnManagerList[_highestFloorID].diff = 27.25f - movedDist;
            columnManagerList[_highestFloorID].Reset ();
        }
    }

    private IEnumerator EnterBossWave () {
        yield break;
    }
}
