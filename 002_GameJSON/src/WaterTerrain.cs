/*
 * Builds and scrolls a water stage that looks like an endless road. Awake loads stage textures
 * into the background and tower materials and registers the object as MyTerrain.instance. Create
 * spawns four road pieces, eight towers on each side, fog and background layers, all parented
 * under MyTerrain.myT. _UpdateMove then moves every piece toward negative z at MyTerrain.moveSpeed
 * and sends the nearest piece to the far end once it passes a threshold. After
 * MyTerrain.timePerMove it slows down; when the speed reaches zero it restores the speed, removes
 * itself from UpdateControl.myEvent and calls Labyrinth.instance.EnterBattleZone(true).
 */
using UnityEngine;

public class WaterTerrain : RepeatTerrain
{
    public Material backGround0_Mat;
    public Transform backGround3T;
    /// <summary>
    /// Resting heights per tower index: towers climb toward these values, and a recycled tower is
    /// dropped one unit below its value.
    /// </summary>
    public float[] oriLeftY = new float[10], oriRightY = new float[10];

    private void Awake()
    {
        // Textures go onto the shared material, so every renderer using it shows them, including
        // the copy of backGround3T that Create instantiates.
        Material backGround3_Mat = backGround3T.GetComponent<Renderer>().sharedMaterial;
        backGround3_Mat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
        backGround3_Mat.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);

        MyTerrain.instance = this;
        int stageID = (int)Game.runtimeData.currentFloor.stage.scene;

        backGround0_Mat.mainTexture = ResourcesManager.StageTextureLoader.Load(stageID, "mountain_sky_T32_RGB2");

        SetRoadTexture();
        towerPrefab.GetComponent<Renderer>().sharedMaterial.mainTexture = ResourcesManager.StageTextureLoader.Load(stageID, "road_texture_T512_RGB2_M");
    }

    override public void Create()
    {
        MyTerrain.myT = transform;

        //----設定----Floor1 , 2, 3
        MyTerrain.moveSpeed = 5f;

        //----數值替換----
        MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
        //----數值替換----

        LabyrinthCamera.thisCamera.farClipPlane = 71f;
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(0, 15.0f / 255, 15.0f / 255, 1);

        //-------------------Road-------------------
        towerZDifference = 3;
        leftTower_Ts = new Transform[8];
        rightTower_Ts = new Transform[8];

        floor_T = new Transform[4];
        // Index of the furthest road piece: pieces sit at z = 3.2845 + 16.38 * i, so piece 3 is at
        // about 52.42.
        _highestFloorID = 3;
        for (int i = 0; i < floor_T.Length; i++)
        {
            floor_T[i] = (Transform)Instantiate(roadPrefab, new Vector3(-10, 8, 3.2845f + 16.38f * i), Quaternion.Euler(-90, 0, 0));
            floor_T[i].localScale = new Vector3(0.35f, 0.3f, 0.3f);
            floor_T[i].parent = MyTerrain.myT;
        }

        for (int i = 0; i < leftTower_Ts.Length; i++)
        {
            // 8 minus a value from 6 to 9 gives a resting height between -1 and 2.
            oriLeftY[i] = 8 - Random.Range(6f, 9f);
            // Left and right x bases (-13.46 and -6.54) average -10, the road's x, so both rows
            // spread 7 to 25 units outward symmetrically; z steps by towerZDifference * 2.5 = 7.5.
            leftTower_Ts[i] = (Transform)Instantiate(towerPrefab, new Vector3(-13.462963f - Random.Range(7f, 25f), oriLeftY[i], 4.2845f + i * towerZDifference * 2.5f), Quaternion.identity);
            leftTower_Ts[i].parent = MyTerrain.myT;
        }
        for (int i = 0; i < rightTower_Ts.Length; i++)
        {
            oriRightY[i] = 8 - Random.Range(6f, 9f);
            rightTower_Ts[i] = (Transform)Instantiate(towerPrefab, new Vector3(-6.537037f + Random.Range(7f, 25f), oriRightY[i], 4.2845f + i * towerZDifference * 2.5f), Quaternion.identity);
            rightTower_Ts[i].parent = MyTerrain.myT;
        }
        GUI3DLib.changeDepth(70);
        // The picture just added is then reached through JO.tmpT and JO.tmpGO, parented under the
        // terrain root and put on layer 10.
        GUI3DLib.addPic(-0.0005f, 0, 1.001f, 0.755f, backGround0_Mat, new Float4(0, 0, 1, 0.924f));
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;

        GUI3DLib.changeDepth(67);
        GUI3DLib.addGO(-0.0005f, 0, 1.001f, 0.66666f, Instantiate(backGround3T)).parent = MyTerrain.myT;

        GUI3DLib.changeDepth(5);
    }

    private void Update()
    {

    }

    override protected void _UpdateMove()
    {
        _movedTime += Time.deltaTime;
        if (_movedTime > MyTerrain.timePerMove)
        {
            // Speed drops by oMoveSpeed per second, so from 5 it reaches zero in about one second
            // once timePerMove has passed.
            MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
            if (MyTerrain.moveSpeed <= 0)
            {
                // Speed is restored for the next move, and the return skips moving pieces on this
                // last frame.
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                UpdateControl.myEvent -= _UpdateMove;
                Labyrinth.instance.EnterBattleZone(true);
                return;
            }
        }
        //左右塔的動作
        for (int i = 0; i < leftTower_Ts.Length; i++)
        {
            // A tower below its resting height rises one unit per second while it scrolls, and is
            // then held at that height.
            if (leftTower_Ts[i].position.y < oriLeftY[i])
                leftTower_Ts[i].position = new Vector3(leftTower_Ts[i].position.x, leftTower_Ts[i].position.y + Time.deltaTime, leftTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
            else
                leftTower_Ts[i].position = new Vector3(leftTower_Ts[i].position.x, oriLeftY[i], leftTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
            if (rightTower_Ts[i].position.y < oriRightY[i])
                rightTower_Ts[i].position = new Vector3(rightTower_Ts[i].position.x, rightTower_Ts[i].position.y + Time.deltaTime, rightTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
            else
                rightTower_Ts[i].position = new Vector3(rightTower_Ts[i].position.x, oriRightY[i], rightTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }
        //動到最後把他抓到一開始
        if (leftTower_Ts[_lowestLeftTowerID].position.z < 7.6729097f)
        {
            // The nearest tower jumps forward by towerZDifference * Length * 2, which is 3 * 8 * 2
            // = 48 units, and starts one unit low so it rises back into place.
            leftTower_Ts[_lowestLeftTowerID].position = new Vector3(leftTower_Ts[_lowestLeftTowerID].position.x, oriLeftY[_lowestLeftTowerID] - 1, leftTower_Ts[_lowestLeftTowerID].position.z + towerZDifference * leftTower_Ts.Length * 2);
            // Recycling walks the indices in order because towers were spawned in increasing z by
            // index; at most one tower per side moves per frame.
            _lowestLeftTowerID += 1;
            if (_lowestLeftTowerID >= leftTower_Ts.Length) _lowestLeftTowerID = 0;
        }
        if (rightTower_Ts[_lowestRightTowerID].position.z < 7.6729097f)
        {
            rightTower_Ts[_lowestRightTowerID].position = new Vector3(rightTower_Ts[_lowestRightTowerID].position.x, oriRightY[_lowestRightTowerID] - 1, rightTower_Ts[_lowestRightTowerID].position.z + towerZDifference * rightTower_Ts.Length * 2);
            _lowestRightTowerID += 1;
            if (_lowestRightTowerID >= rightTower_Ts.Length) _lowestRightTowerID = 0;
        }
        //地板的動作
        for (int i = 0; i < floor_T.Length; i++)
            floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        // Threshold -13.0955 is one piece length (16.38) behind the first piece's start; the piece
        // is placed 16.38 beyond the current furthest piece.
        if (floor_T[_lowestFloorID].position.z < 3.2845f - 16.38f)
        {
            floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 16.38f);
            _lowestFloorID += 1;
            if (_lowestFloorID == floor_T.Length) _lowestFloorID = 0;
            // The piece just moved becomes the furthest: the previous index, or 3 when the nearest
            // wraps to 0, which matches four pieces.
            if (_lowestFloorID == 0) _highestFloorID = 3;
            else _highestFloorID = _lowestFloorID - 1;
        }
    }
}
