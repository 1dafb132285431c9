/*
 * Builds a corridor of four road tiles under black fog and scrolls them toward the camera until
 * the run stops. Create fills the shared MyTerrain fields, the camera clip and the fog, then
 * spawns the tiles. _UpdateMove moves every tile each frame and moves the rearmost one ahead of
 * the frontmost. Once MyTerrain.timePerMove has passed, it brakes to a stop and calls
 * Labyrinth.instance.EnterBattleZone(true).
 */
using UnityEngine;

public class TowerFloor1st : RepeatTerrain {


    #region 所有set和讀取
    #endregion


    void Awake() {
        // This writes to the shared material, so every renderer using that material shows
        // stage_RGB4, not just the prefab.
        Material backgroundM = roadPrefab.GetComponent<Renderer>().sharedMaterial;
        backgroundM.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
        MyTerrain.instance = this;
    }

    public override void Create() {

        MyTerrain.myT = this.transform;
        MyTerrain.moveSpeed = 6.25f;
        MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;

        LabyrinthCamera.thisCamera.farClipPlane = 50;

        RenderSettings.fogStartDistance = 20;
        RenderSettings.fogEndDistance = 40;
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(0f / 255f, 0f / 255f, 0f / 255f, 255f / 255f);

        floor_T = new Transform[4];
        _highestFloorID = 3;

        for (int i = 0; i < 4; ++i) {
            // Tiles start at z 3.2845, 27.6445, 52.0045 and 76.3645, so index 3 is the frontmost,
            // matching _highestFloorID.
            floor_T[i] = Object.Instantiate(roadPrefab, new Vector3(-10f, 8f, 3.2845f + 24.36f * i), Quaternion.Euler(0, 0, 0));

            floor_T[i].localScale = new Vector3(1f, 1f, 1f);

            floor_T[i].parent = MyTerrain.myT;
        }


        // This lowers the parent, and with it all four tiles, by 0.164774.
        MyTerrain.myT.position += new Vector3(0, -0.164774f, 0);
        GUI3DLib.changeDepth(5);
    }


    protected override void _UpdateMove() {

        _movedTime += Time.deltaTime;
        if (_movedTime > MyTerrain.timePerMove) {
            // Each frame removes oMoveSpeed × deltaTime, so starting from 6.25 the speed reaches
            // zero after about one second of frames.
            MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;

            if (MyTerrain.moveSpeed <= 0) {   // 已經走到空間中
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                UpdateControl.myEvent -= _UpdateMove;

                Labyrinth.instance.EnterBattleZone(true);
                return;
            }
        }



        for (int i = 0; i < 4; ++i) {
            floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }


        // -21.0755 is 3.2845 minus the 24.36 spacing, so a tile is recycled once it has moved one
        // full spacing behind tile 0's start.
        if (floor_T[_lowestFloorID].position.z < -21.0755f) {

            //將最舊的路面挪到最上面
            floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 24.36f); ;
            //更新最舊的路面，和最新的路面
            if (++_lowestFloorID == 4) {
                _lowestFloorID = 0;
            }
            if (_lowestFloorID == 0) {
                _highestFloorID = 3;
            }
            else {
                _highestFloorID = _lowestFloorID - 1;
            }

        }

    }
}
