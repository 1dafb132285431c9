/*
 * Sets up and scrolls a road stage. Create loads stage textures onto the background material and
 * onto child renderers of the road prefab, sets the camera far clip and fog, and spawns four road
 * pieces whose two animated children get random height offsets and animation phases. It also adds
 * a background picture. _UpdateMove moves the pieces toward negative z at MyTerrain.moveSpeed and
 * recycles the nearest piece to the far end. After MyTerrain.timePerMove it slows to a stop,
 * restores the speed, removes itself from UpdateControl.myEvent and enters the battle zone.
 */
using UnityEngine;

public class XYSwordTerrain : RepeatTerrain
{
    public Transform background1T;
    public Material bg_Mat, building_Mat;

    bool finalBattle;

    override public void Create()
    {
        bg_Mat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);

        int stageID = (int)Game.runtimeData.currentFloor.stage.scene;

        SetRoadTexture();
        // Indices follow hierarchy order and include inactive children because of the true
        // argument; setting sharedMaterial changes the texture for every copy of the prefab.
        roadPrefab.GetComponentsInChildren<MeshRenderer>(true)[1].sharedMaterial.mainTexture = ResourcesManager.StageTextureLoader.Load(stageID, "cube_T256_RGB4");
        roadPrefab.GetComponentsInChildren<MeshRenderer>(true)[2].sharedMaterial.mainTexture = ResourcesManager.StageTextureLoader.Load(stageID, "hintyuen_UV_T256_RGB4");
        roadPrefab.GetComponentsInChildren<MeshRenderer>(true)[4].sharedMaterial.mainTexture = ResourcesManager.StageTextureLoader.Load(stageID, "flame_blue_T512_RGB4");

        MyTerrain.myT = transform;

        //----設定----Floor1 , 2, 3
        MyTerrain.moveSpeed = 5f;

        //----數值替換----
        MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
        //----數值替換----

        LabyrinthCamera.thisCamera.farClipPlane = 80;
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(210.0f / 255, 200.0f / 255, 230.0f / 255, 1);
        // Fog fades in linearly between 20 and 90 units.
        RenderSettings.fogStartDistance = 20;
        RenderSettings.fogEndDistance = 90;

        //-------------------Road-------------------

        floor_T = new Transform[4];
        _highestFloorID = 3;

        towerZDifference = 6.5f;

        for (int i = 0; i < floor_T.Length; i++)
        {
            // Pieces start 20.52 apart along z, rotated 270 degrees about y.
            floor_T[i] = (Transform)Instantiate(roadPrefab, new Vector3(-10, 8, 3.2845f + 20.52f * i), Quaternion.Euler(0, 270, 0));
            floor_T[i].parent = MyTerrain.myT;
            // The returned array starts with the root transform itself, so indices 2 and 6 are
            // descendants in hierarchy order.
            Transform[] tmp = floor_T[i].GetComponentsInChildren<Transform>();
            // Even pieces lift child 2 by 0.035 to 0.06 and child 6 by 0.01 to 0.02; odd pieces
            // swap them, so the higher child alternates from piece to piece.
            if (i % 2 == 0)
            {
                tmp[2].transform.localPosition += new Vector3(0, Random.Range(0.035f, 0.06f), 0);
                tmp[6].transform.localPosition += new Vector3(0, Random.Range(0.01f, 0.02f), 0);
            }
            else
            {
                tmp[6].transform.localPosition += new Vector3(0, Random.Range(0.035f, 0.06f), 0);
                tmp[2].transform.localPosition += new Vector3(0, Random.Range(0.01f, 0.02f), 0);
            }
            // A random normalized start time between 0 and 8 puts each copy's Idle_Animation at a
            // different point in the clip.
            tmp[2].GetComponent<Animator>().Play("Idle_Animation", 0, Random.Range(0f, 8f));
            tmp[6].GetComponent<Animator>().Play("Idle_Animation", 0, Random.Range(0f, 8f));
        }

        GUI3DLib.changeDepth(60);
        GUI3DLib.addPic(-0.2f, 0, 1.4f, 1f, bg_Mat, new Float4(0, 0, 1, 0.88f));
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;

        GUI3DLib.changeDepth(5);
    }

    override protected void _UpdateMove()
    {
        _movedTime += Time.deltaTime;
        if (_movedTime > MyTerrain.timePerMove)
        {
            // Speed falls by oMoveSpeed per second, so from 5 it stops after about one second.
            MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
            if (MyTerrain.moveSpeed <= 0)
            {
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                UpdateControl.myEvent -= _UpdateMove;
                Labyrinth.instance.EnterBattleZone(true);
                return;
            }
        }
        //地板的動作
        for (int i = 0; i < floor_T.Length; i++)
            floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        // Threshold is 3.2845 - 20.6 = -17.3155; the piece is moved 20.6 beyond the current
        // furthest piece.
        if (floor_T[_lowestFloorID].position.z < 3.2845f - 20.6f)
        {
            floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 20.60f);
            _lowestFloorID += 1;
            if (_lowestFloorID == floor_T.Length) _lowestFloorID = 0;
            // The moved piece becomes the furthest: the previous index, or 3 when the nearest
            // wraps to 0.
            if (_lowestFloorID == 0) _highestFloorID = 3;
            else _highestFloorID = _lowestFloorID - 1;
        }
    }
}
