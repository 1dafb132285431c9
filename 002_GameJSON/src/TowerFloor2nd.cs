/*
 * Scrolls four road tiles under grey fog in front of a background copy until a timed stop. Create
 * sets MyTerrain's speed to 2.5, a far clip of 150 and fog from 30 to 80. It then spawns four
 * tiles 24.38 apart, scaled to 0.6 in x and y, and adds the background under MyTerrain.myT.
 * _UpdateMove scrolls and recycles the tiles, then hands over to EnterBattleZone(true).
 */
using UnityEngine;

public class TowerFloor2nd : RepeatTerrain {
    public Transform backGround1T;
    #region 所有set和讀取
    #endregion

    void Awake() {
        // Both textures go onto shared materials, so every object using backGround1T's or
        // roadPrefab's material changes too.
        Material backgroundM = backGround1T.GetComponent<Renderer>().sharedMaterial;
        backgroundM.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
        roadPrefab.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", Labyrinth.instance.stage2_RGB4);
        MyTerrain.instance = this;
    }
  
    public override void Create() {
        MyTerrain.myT = this.transform;
        MyTerrain.moveSpeed = 2.5f;
        MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;

        LabyrinthCamera.thisCamera.farClipPlane = 150;

        RenderSettings.fogStartDistance = 30;
        RenderSettings.fogEndDistance = 80;
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(176f / 255f, 176f / 255f, 176f / 255f, 255f / 255f);

        floor_T = new Transform[4];
        _highestFloorID = 3;

        for (int i = 0; i < 4; ++i) {
            floor_T[i] = Object.Instantiate(roadPrefab, new Vector3(-10f, 8.2f, 3.2845f + 24.38f * i), Quaternion.Euler(0, 0, 0));

            floor_T[i].localScale = new Vector3(0.6f, 0.6f, 1f);

            floor_T[i].parent = MyTerrain.myT;
        }

        GUI3DLib.changeDepth(90);
        // The background instance is added while the depth is 90 and parented under MyTerrain.myT;
        // the depth is then set back to 5.
        GUI3DLib.addGO(-0.021f, -0.131f, 1.04f, 0.7f, Instantiate(backGround1T)).parent = MyTerrain.myT;
        //背景圖
        GUI3DLib.changeDepth(5);
    }
    

    protected override void _UpdateMove() {

        _movedTime += Time.deltaTime;
        if (_movedTime > MyTerrain.timePerMove) {
            // Once _movedTime passes timePerMove, each frame removes oMoveSpeed × deltaTime, so
            // from 2.5 the speed reaches zero after about one second.
            MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;

            if (MyTerrain.moveSpeed <= 0) {   // 已經走到空間中
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                // The speed is restored and this handler removes itself from UpdateControl.myEvent
                // before entering the battle zone.
                UpdateControl.myEvent -= _UpdateMove;

                Labyrinth.instance.EnterBattleZone(true);
                return;
            }
        }



        for (int i = 0; i < 4; ++i) {
            floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }


        // -21.0955 is 3.2845 minus the 24.38 spacing.
        if (floor_T[_lowestFloorID].position.z < -21.095500f) {

            //將最舊的路面挪到最上面
            floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 24.38f); ;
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
