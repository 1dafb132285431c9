/*
 * Builds a floating-tower scene with three parts. It has a four-tile road scrolling toward the
 * camera, six randomly placed bobbing towers on each side, and four layered background meshes, two
 * of which get a moveBackground. Create sets the shared MyTerrain speed, camera clip and fog,
 * spawns everything under MyTerrain.myT, and adds the backgrounds at depths 62 to 48 before
 * returning the depth to 5. _UpdateMove moves the road and towers along z, recycles them, and
 * stops after timePerMove with EnterBattleZone(true). Update rewrites only each tower's y.
 */
using UnityEngine;

public class TowerTerrain : RepeatTerrain {

    public Transform background1T;
    public Transform background2T;
    public Transform background3T;
    public Transform background4T;
    public Transform background5T;

    /// <summary>
    /// background2_GO and background3_GO are overwritten in Create with the scrolling layers
    /// returned by addGO.
    /// </summary>
    public GameObject background1_GO;
    public GameObject background2_GO;
    public GameObject background3_GO;

    /// <summary>
    /// These hold each tower's world y at spawn and must line up index for index with leftTower_Ts
    /// and rightTower_Ts, because Update adds a sine offset to them.
    /// </summary>
    float[] _leftTowerOriY;
    float[] _rightTowerOriY;


    /// <summary>
    /// When true, Create replaces the vertex colours of the road, the towers and the backgrounds
    /// with dark grey 0.1; Create sets it to false first.
    /// </summary>
    bool specialDay;

    #region 所有set和讀取
    #endregion

    void Awake() {
        MyTerrain.instance = this;
    }


    public override void Create() {

        MyTerrain.myT = this.transform;
        specialDay = false;



        MyTerrain.moveSpeed = 5f;
        MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;

        LabyrinthCamera.thisCamera.farClipPlane = 600;

        // Only fog on and the fog colour are set here; the start and end distances keep whatever
        // values they already had.
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(90f / 255f, 101f / 255f, 101f / 255f, 255f / 255f);

        floor_T = new Transform[4];
        _highestFloorID = 3;
        // This is the nominal z gap between towers on one side; it also sets the ±3.25 random
        // jitter and the 39-unit recycle jump.
        towerZDifference = 6.5f;



        for (int i = 0; i < 4; ++i) {
            // Road tiles are 16.38 apart on z, rotated -90° about x and scaled to (0.35, 0.3,
            // 0.3).
            floor_T[i] = Object.Instantiate(roadPrefab, new Vector3(-10f, 8f, 3.2845f + 16.38f * i), Quaternion.Euler(-90f, 0, 0));

            floor_T[i].localScale = new Vector3(0.35f, 0.3f, 0.3f);

            floor_T[i].parent = MyTerrain.myT;

            if (specialDay) {
                // 改顏色
                Color newColor = new Color(0.1f, 0.1f, 0.1f, 1f);

                // Reading MeshFilter.mesh gives this object its own mesh instance, so the tint
                // touches only this tile; the new array is sized to the existing colours array.
                Color[] colors = new Color[floor_T[i].GetComponent<MeshFilter>().mesh.colors.Length];
                for (int j = 0; j < colors.Length; ++j) {
                    colors[j] = newColor;
                }

                floor_T[i].GetComponent<MeshFilter>().mesh.colors = colors;
            }
        }

        // Six towers per side; _UpdateMove uses Length, so these counts also set the recycle jump.
        leftTower_Ts = new Transform[6];
        rightTower_Ts = new Transform[6];
        _leftTowerOriY = new float[6];
        _rightTowerOriY = new float[6];
        for (int i = 0; i < leftTower_Ts.Length; ++i)
        {
            // x is pushed 2 to 18 units outward from -13.462963, y is 7.7 plus -5 to 8, and z is
            // 4.2845 + i × 6.5 ± 3.25, e.g. slot 2 lands between 14.0345 and 20.5345.
            leftTower_Ts[i] = Object.Instantiate(towerPrefab, new Vector3(-13.462963f - Random.Range(2f, 18f), 7.7f + Random.Range(-5f, 8f), 4.2845f + i * towerZDifference + Random.Range(-towerZDifference / 2f, towerZDifference / 2f)), Quaternion.Euler(-90, 0f, 0f));
            // This is stored before parenting; the parent setter keeps world position, so it stays
            // the tower's world y.
            _leftTowerOriY[i] = leftTower_Ts[i].position.y;

            leftTower_Ts[i].localScale *= 3.5f;

            leftTower_Ts[i].parent = MyTerrain.myT;

            if (specialDay) {
                // 改顏色
                Color newColor = new Color(0.1f, 0.1f, 0.1f, 1f);

                Color[] colors = new Color[leftTower_Ts[i].GetComponent<MeshFilter>().mesh.colors.Length];
                for (int j = 0; j < colors.Length; ++j) {
                    colors[j] = newColor;
                }

                leftTower_Ts[i].GetComponent<MeshFilter>().mesh.colors = colors;
            }
        }

        for (int i = 0; i < rightTower_Ts.Length; ++i)
        {
            // -6.537037 and -13.462963 both lie 3.462963 from x = -10, so right towers mirror the
            // left side and are pushed outward the other way.
            rightTower_Ts[i] = Object.Instantiate(towerPrefab, new Vector3(-6.537037f + Random.Range(2f, 18f), 7.7f + Random.Range(-5f, 8f), 4.2845f + i * towerZDifference + Random.Range(-towerZDifference / 2f, towerZDifference / 2f)), Quaternion.Euler(-90, 0f, 0f));
            _rightTowerOriY[i] = rightTower_Ts[i].position.y;

            rightTower_Ts[i].localScale *= 3.5f;

            rightTower_Ts[i].parent = MyTerrain.myT;


            if (specialDay) {
                // 改顏色
                Color newColor = new Color(0.1f, 0.1f, 0.1f, 1f);

                Color[] colors = new Color[rightTower_Ts[i].GetComponent<MeshFilter>().mesh.colors.Length];
                for (int j = 0; j < colors.Length; ++j) {
                    colors[j] = newColor;
                }

                rightTower_Ts[i].GetComponent<MeshFilter>().mesh.colors = colors;
            }
        }





        // Background layers are added at depths 62, 56, 52 and 48, and the depth is returned to 5
        // at the end.
        GUI3DLib.changeDepth(62);


        // This is the 420 layer: its mesh pivot is offset by -420 on z, and after addGO the
        // instance is moved +420 along its own z.
        Transform newTrBackground5 = Object.Instantiate(background5T);




        if (specialDay) {
            // 改顏色
            Color newColor = new Color(0.1f, 0.1f, 0.1f, 1f);

            Color[] colors = new Color[newTrBackground5.GetComponent<MeshFilter>().mesh.colors.Length];
            for (int j = 0; j < colors.Length; ++j) {
                colors[j] = newColor;
            }

            newTrBackground5.GetComponent<MeshFilter>().mesh.colors = colors;
        }




        Transform[] background5Children = new Transform[4];
        background5Children = newTrBackground5.GetComponentsInChildren<Transform>();

        ModifyMesh.ChangePivotPoint(newTrBackground5.GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -420));

        // The transform returned by addGO, not the instance, is what gets parented under
        // MyTerrain.myT.
        Transform background5ParTr = GUI3DLib.addGO(-0.0005f, -0.05f, 1.001f, 0.66666f, newTrBackground5);    // background
        newTrBackground5.Translate(0, 0, 420);

        background5ParTr.parent = MyTerrain.myT;
        // 背景遠景 5
        GUI3DLib.changeDepth(56);

        Transform newTrBackground2 = Object.Instantiate(background2T);
        background5Children = new Transform[4];
        // GetComponentsInChildren includes the root itself at index 0, so the childCount + 1
        // entries read start with the root.
        background5Children = newTrBackground2.GetComponentsInChildren<Transform>();

        for (int j = 0; j < newTrBackground2.transform.childCount + 1; ++j) {

            if (j != 0) {
                ModifyMesh.ChangePivotPoint(background5Children[j].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -300));
            }
            else {
                ModifyMesh.ChangePivotPoint(background5Children[j].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -300));


                // Only the root is also moved -300 along its local z; after addGO it is moved back
                // by +300.
                background5Children[j].Translate(0, 0, -300);
                // 決定pivot
            }

            if (specialDay) {
                // 改顏色
                Color newColor = new Color(0.1f, 0.1f, 0.1f, 1f);

                Color[] colors = new Color[background5Children[j].GetComponent<MeshFilter>().mesh.colors.Length];
                for (int k = 0; k < colors.Length; ++k) {
                    colors[k] = newColor;
                }

                background5Children[j].GetComponent<MeshFilter>().mesh.colors = colors;
            }
        }

        background5ParTr = GUI3DLib.addGO(-0.0005f, 0, 1.001f, 0.66666f, newTrBackground2);    // background
        newTrBackground2.Translate(0, 0, 300);



        background5ParTr.parent = MyTerrain.myT;

        background2_GO = background5ParTr.gameObject;
        background2_GO.AddComponent<moveBackground>();
        // With x scale s, the first two arguments are 307.2·s and 3072·s, so they follow whatever
        // scale addGO applied.
        background2_GO.GetComponent<moveBackground>().Mystart(51.2f * 6f * background2_GO.transform.localScale.x, 512f * 6 * background2_GO.transform.localScale.x, 1f, 0.05f);

        GUI3DLib.changeDepth(52);

        Transform newTrBackground3 = Object.Instantiate(background3T);
        background5Children = new Transform[4];
        background5Children = newTrBackground3.GetComponentsInChildren<Transform>();

        // This is the same pivot pattern as background2, using 400.
        for (int j = 0; j < newTrBackground3.transform.childCount + 1; ++j) {

            if (j != 0) {
                ModifyMesh.ChangePivotPoint(background5Children[j].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -400));
            }
            else {
                ModifyMesh.ChangePivotPoint(background5Children[j].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -400));


                background5Children[j].Translate(0, 0, -400);
                // 決定pivot
            }


            if (specialDay) {
                // 改顏色
                Color newColor = new Color(0.1f, 0.1f, 0.1f, 1f);

                Color[] colors = new Color[background5Children[j].GetComponent<MeshFilter>().mesh.colors.Length];
                for (int k = 0; k < colors.Length; ++k) {
                    colors[k] = newColor;
                }

                background5Children[j].GetComponent<MeshFilter>().mesh.colors = colors;
            }
        }

        background5ParTr = GUI3DLib.addGO(-0.0005f, 0, 1.001f, 0.66666f, newTrBackground3);    // background

        if (specialDay) {
            // 改顏色
            Color newColor = new Color(0.1f, 0.1f, 0.1f, 1f);

            Color[] colors = new Color[newTrBackground3.GetComponent<MeshFilter>().mesh.colors.Length];
            for (int j = 0; j < colors.Length; ++j) {
                colors[j] = newColor;
            }

            newTrBackground3.GetComponent<MeshFilter>().mesh.colors = colors;
        }


        newTrBackground3.Translate(0, 0, 400);

        background5ParTr.parent = MyTerrain.myT;

        background3_GO = background5ParTr.gameObject;
        background3_GO.AddComponent<moveBackground>();
        // The arguments are 204.8·s and 2048·s, with a third value of -1 against background2's 1
        // and a last value of 0.075.
        background3_GO.GetComponent<moveBackground>().Mystart(204.8f * background3_GO.transform.localScale.x, 2048f * background3_GO.transform.localScale.x, -1f, 0.075f);

        GUI3DLib.changeDepth(48);

        Transform newTrBackground4 = Object.Instantiate(background4T);
        // This is the 100 layer; here the returned parent transform, rather than the instance, is
        // moved +100.
        ModifyMesh.ChangePivotPoint(newTrBackground4.GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -100));
        Transform background4ParTr = GUI3DLib.addGO(-0.0005f, 0, 1.001f, 0.66666f, newTrBackground4);    // background
        background4ParTr.Translate(0, 0, 100);

        background4ParTr.parent = MyTerrain.myT;
        // 背景遠景 4

        GUI3DLib.changeDepth(5);

    }

    protected override void _UpdateMove() {

        _movedTime += Time.deltaTime;
        if (_movedTime > MyTerrain.timePerMove) {
            // From 5, removing 5 × deltaTime per frame brings the speed to zero about one second
            // after timePerMove is exceeded.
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


        // -13.0955 is 3.2845 minus the 16.38 tile spacing.
        if (floor_T[_lowestFloorID].position.z < -13.095500f) {

            //將最舊的路面挪到最上面
            floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 16.38f); ;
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


        // tower的移動
        for (int i = 0; i < leftTower_Ts.Length; ++i) {
            // Towers move at the road's speed; only z is written, leaving y to Update.
            leftTower_Ts[i].position = new Vector3(leftTower_Ts[i].position.x, leftTower_Ts[i].position.y, leftTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
            rightTower_Ts[i].position = new Vector3(rightTower_Ts[i].position.x, rightTower_Ts[i].position.y, rightTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }


        // No front index is kept for towers: the rearmost one jumps from its own z by 6.5 × 6 = 39
        // ± 3.25, so one at 7.6 reappears between 43.35 and 49.85; each side recycles at most one
        // tower per frame.
        if (leftTower_Ts[_lowestLeftTowerID].position.z < 7.6729097f) {

            //將最舊的路面挪到最上面
            leftTower_Ts[_lowestLeftTowerID].position = new Vector3(leftTower_Ts[_lowestLeftTowerID].position.x, leftTower_Ts[_lowestLeftTowerID].position.y, leftTower_Ts[_lowestLeftTowerID].position.z + (towerZDifference * leftTower_Ts.Length) + Random.Range(-towerZDifference / 2f, towerZDifference / 2f));

            //更新最舊的路面，和最新的路面
            if (++_lowestLeftTowerID >= leftTower_Ts.Length) {
                _lowestLeftTowerID = 0;
            }

        }

        // The right side keeps its own rearmost index, independent of the left.
        if (rightTower_Ts[_lowestRightTowerID].position.z < 7.6729097f) {
            //將最舊的路面挪到最上面
            rightTower_Ts[_lowestRightTowerID].position = new Vector3(rightTower_Ts[_lowestRightTowerID].position.x, rightTower_Ts[_lowestRightTowerID].position.y, rightTower_Ts[_lowestRightTowerID].position.z + (towerZDifference * rightTower_Ts.Length) + Random.Range(-towerZDifference / 2f, towerZDifference / 2f));

            //更新最舊的路面，和最新的路面
            if (++_lowestRightTowerID >= rightTower_Ts.Length) {
                _lowestRightTowerID = 0;
            }

        }

    }


    /// <summary>
    /// This runs every frame and relies on Create having filled the tower arrays. Each y becomes
    /// its spawn y plus sin(Time.time)/2, so all towers bob in step within ±0.5, while x and z are
    /// carried over.
    /// </summary>
    void Update() {
        for (int i = 0; i < leftTower_Ts.Length; ++i)
        {
            leftTower_Ts[i].position = new Vector3(leftTower_Ts[i].position.x, _leftTowerOriY[i] + Mathf.Sin(Time.time) / 2f, leftTower_Ts[i].position.z);
            rightTower_Ts[i].position = new Vector3(rightTower_Ts[i].position.x, _rightTowerOriY[i] + Mathf.Sin(Time.time) / 2f, rightTower_Ts[i].position.z);
        }
    }

}
