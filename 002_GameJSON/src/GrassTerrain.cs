/*
 * Builds a grass stage that scrolls toward the viewer. It holds four recycled road tiles, two rows
 * of 14 randomly placed towers, layered backdrops and an optional night overlay, all under
 * MyTerrain.myT. Awake writes the stage textures into the backdrop material and registers the
 * terrain. Create then builds the scene and keeps the starting speed in MyTerrain.oMoveSpeed.
 * _UpdateMove runs on each frame while subscribed to UpdateControl.myEvent. It slides towers and
 * tiles back along z and moves the nearest one ahead once it passes a threshold. After
 * MyTerrain.timePerMove it slows to a stop and calls EnterBattleZone.
 */
using UnityEngine;

public class GrassTerrain : RepeatTerrain
{
    /// <summary>
    /// Backdrop sources that Create copies once each as a layer. Awake also retextures
    /// backGround1T's material.
    /// </summary>
    public Transform backGround1T, backGround2T, backGround3T, backGround4T, backGround5T;
    /// <summary>
    /// Create assigns background1_GO once for each layer it builds, so it ends up holding the last
    /// one.
    /// </summary>
    public GameObject background1_GO, background2_GO;
    public GameObject nightPrefab;
    /// <summary>
    /// When true, Create adds a nightPrefab copy at this terrain's origin.
    /// </summary>
    public bool isNight;

    protected void CreateRoad()
    {
        // Four tiles spaced 16.38 apart in z, starting at 3.2845 (3.2845, 19.6645, 36.0445,
        // 52.4245). Index 3 starts farthest away, hence _highestFloorID = 3.
        floor_T = new Transform[4];
        _highestFloorID = 3;
        for (int i = 0; i < 4; i++)
        {
            floor_T[i] = Instantiate(roadPrefab, new Vector3(-10.0f, 8.0f, 3.2845f + 16.38f * i), Quaternion.Euler(-90f, 0, 0)) as Transform;
            floor_T[i].localScale = new Vector3(0.49f, 0.3f, 0.3f);
            floor_T[i].parent = MyTerrain.myT;
        }
    }

    void Awake()
    {
        // sharedMaterial is the material asset itself, so every renderer that shares it also gets
        // the stage's colour and alpha textures.
        Material mat = backGround1T.gameObject.GetComponent<Renderer>().sharedMaterial;
        mat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
        mat.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);
        SetRoadTexture();

        MyTerrain.instance = this;
    }

    public override void Create()
    {
        MyTerrain.myT = this.transform;
        MyTerrain.moveSpeed = 5f;
        // oMoveSpeed keeps the starting speed. _UpdateMove reduces moveSpeed by it and restores
        // moveSpeed to it afterwards.
        MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;

        LabyrinthCamera.thisCamera.farClipPlane = 600f;

        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(1f / 255, 6f / 255, 2f / 255, 1);

        CreateRoad();
        // Towers are laid towerZDifference apart in z from 4.2845, with jitter. Left towers sit 2
        // to 15 left of x -13.46 and right towers 2 to 15 right of x -6.54, each 3.46 from the
        // tiles' x of -10. All sit 2 to 3 below y 8 and are scaled to 18 to 30 times the prefab.
        // Right towers get a smaller z jitter (divisor 8 instead of 2).
        leftTower_Ts = new Transform[14];
        rightTower_Ts = new Transform[14];
        towerZDifference = 3;
        for (int i = 0; i < leftTower_Ts.Length; i++)
        {
            leftTower_Ts[i] = Instantiate(towerPrefab, new Vector3(-13.462963f - Random.Range(2f, 15f), 8 - Random.Range(2.0f, 3.0f), 4.2845f + i * towerZDifference + Random.Range(-towerZDifference / 2, towerZDifference / 2)),
                Quaternion.Euler(0, Random.Range(90f, 135f), 0)) as Transform;
            leftTower_Ts[i].localScale = leftTower_Ts[i].localScale * (10 + Random.Range(8f, 20f));
            leftTower_Ts[i].parent = MyTerrain.myT;
        }

        for (int i = 0; i < rightTower_Ts.Length; i++)
        {
            rightTower_Ts[i] = Instantiate(towerPrefab, new Vector3(-6.537037f + Random.Range(2f, 15f), 8 - Random.Range(2.0f, 3.0f), 4.2845f + i * towerZDifference + Random.Range(-towerZDifference / 8, towerZDifference / 8)),
                Quaternion.Euler(0, Random.Range(135f, 180f), 0)) as Transform;
            rightTower_Ts[i].localScale = rightTower_Ts[i].localScale * (10 + Random.Range(8f, 20f));
            rightTower_Ts[i].parent = MyTerrain.myT;
        }
        // Each backdrop layer is built after its own changeDepth call, in the order 54, 52, 50,
        // 46, 48. Depth is set to 5 once all are built.
        GUI3DLib.changeDepth(54);
        Transform newBG1 = GameObject.Instantiate(backGround5T) as Transform;
        Transform[] childs1 = new Transform[4];
        childs1 = newBG1.GetComponentsInChildren<Transform>();
        float z1 = 420;
        // The pivot moves 420 along z before addGO, and the original is then translated 420
        // forward.
        ModifyMesh.ChangePivotPoint(newBG1.GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -z1));
        Transform newBG11 = GUI3DLib.addGO(-0.0005f, -0.05f, 1.001f, 0.66666f, newBG1);
        newBG1.Translate(0, 0, z1);

        newBG11.parent = MyTerrain.myT;

        GUI3DLib.changeDepth(52);
        Transform newBG2 = GameObject.Instantiate(backGround3T) as Transform;
        Transform[] childs = new Transform[4];
        childs = newBG2.GetComponentsInChildren<Transform>();
        // GetComponentsInChildren puts the root at index 0 and then its descendants. So childCount
        // + 1 passes cover the root and its direct children when there are no deeper levels. Only
        // the root is translated here, and with the Translate after addGO it gets two shifts of
        // 400 along local z.
        for (int i = 0; i < newBG2.transform.childCount + 1; i++)
        {
            if (i != 0)
            {
                ModifyMesh.ChangePivotPoint(childs[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -400));
            }
            else
            {
                ModifyMesh.ChangePivotPoint(childs[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -400));
                childs[i].Translate(0, 0, 400);
            }
        }
        Transform newBG3 = GUI3DLib.addGO(-0.0005f, 0.23f, 1.001f, 0.66666f, newBG2);
        newBG2.Translate(0, 0, 400);
        newBG3.parent = MyTerrain.myT;

        background1_GO = newBG3.gameObject;
        background1_GO.AddComponent<moveBackground>();
        // The two 400-deep layers get moveBackground with a width of 1280 times their x scale and
        // opposite third arguments, 1 here and -1 below.
        background1_GO.GetComponent<moveBackground>().Mystart(1280f * background1_GO.transform.localScale.x, 1280f * background1_GO.transform.localScale.x, 1, 0.075f);
        // Layer 10 is set on the instantiated original, not on the object that addGO returns.
        newBG2.gameObject.layer = 10;


        GUI3DLib.changeDepth(50);
        Transform newBG12 = GameObject.Instantiate(backGround4T) as Transform;
        Transform[] childs12 = new Transform[4];
        childs12 = newBG12.GetComponentsInChildren<Transform>();
        for (int i = 0; i < newBG12.transform.childCount + 1; i++)
        {
            if (i != 0)
            {
                ModifyMesh.ChangePivotPoint(childs12[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -400));
            }
            else
            {
                ModifyMesh.ChangePivotPoint(childs12[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -400));
                childs12[i].Translate(0, 0, 400);
            }
        }
        Transform newBG13 = GUI3DLib.addGO(-0.0005f, 0.23f, 1.001f, 0.66666f, newBG12);
        newBG12.Translate(0, 0, 400);
        newBG13.parent = MyTerrain.myT;

        background1_GO = newBG13.gameObject;
        background1_GO.AddComponent<moveBackground>();
        background1_GO.GetComponent<moveBackground>().Mystart(1280f * background1_GO.transform.localScale.x, 1280f * background1_GO.transform.localScale.x, -1, 0.075f);
        newBG12.gameObject.layer = 10;


        GUI3DLib.changeDepth(46);
        Transform newBG3t = GameObject.Instantiate(backGround1T) as Transform;
        Transform[] childs3 = new Transform[4];
        childs3 = newBG3t.GetComponentsInChildren<Transform>();
        for (int i = 0; i < newBG3t.transform.childCount + 1; i++)
        {
            if (i != 0)
            {
                ModifyMesh.ChangePivotPoint(childs3[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -200));
            }
            else
            {
                ModifyMesh.ChangePivotPoint(childs3[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -200));
                // For the 200-deep layers, the root's -200 here and the +200 after addGO cancel
                // out.
                childs3[i].Translate(0, 0, -200);
            }
        }
        Transform newBG4 = GUI3DLib.addGO(-0.0005f, 0.1f, 1.001f, 0.66666f, newBG3t);
        newBG3t.Translate(0, 0, 200);
        newBG4.parent = MyTerrain.myT;

        background1_GO = newBG4.gameObject;
        newBG3t.gameObject.layer = 10;

        GUI3DLib.changeDepth(48);
        Transform newBG4t = GameObject.Instantiate(backGround2T) as Transform;
        Transform[] childs4 = new Transform[4];
        childs4 = newBG4t.GetComponentsInChildren<Transform>();
        for (int i = 0; i < newBG4t.transform.childCount + 1; i++)
        {
            if (i != 0)
            {
                ModifyMesh.ChangePivotPoint(childs4[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -200));
            }
            else
            {
                ModifyMesh.ChangePivotPoint(childs4[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -200));
                childs4[i].Translate(0, 0, -200);
            }
        }
        Transform newBG44t = GUI3DLib.addGO(-0.0005f, 0.0f, 1.001f, 0.66666f, newBG4t);
        newBG4t.Translate(0, 0, 200);
        newBG44t.parent = MyTerrain.myT;

        background1_GO = newBG44t.gameObject;
        newBG4t.gameObject.layer = 10;

        if (isNight == true)
        {
            GameObject nightObj = GameObject.Instantiate(nightPrefab) as GameObject;
            nightObj.transform.parent = this.transform;
            nightObj.transform.localPosition = Vector3.zero;
        }

        GUI3DLib.changeDepth(5);
    }

    protected override void _UpdateMove()
    {
        // _movedTime keeps growing during the move. Past MyTerrain.timePerMove, speed drops by
        // oMoveSpeed per second, so a start speed of 5 reaches 0 after about 1 s. At that point
        // the speed is restored, this handler unsubscribes and the battle starts.
        _movedTime += Time.deltaTime;
        if (_movedTime > MyTerrain.timePerMove)
        {
            MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
            if (MyTerrain.moveSpeed <= 0)
            {
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                UpdateControl.myEvent -= _UpdateMove;
                Labyrinth.instance.EnterBattleZone();
                return;
            }
        }

        // One index serves both rows because both arrays have 14 entries.
        for (int i = 0; i < leftTower_Ts.Length; i++)
        {
            leftTower_Ts[i].position = new Vector3(leftTower_Ts[i].position.x, leftTower_Ts[i].position.y, leftTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
            rightTower_Ts[i].position = new Vector3(rightTower_Ts[i].position.x, rightTower_Ts[i].position.y, rightTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }
        // Only the nearest tower on each side is checked per frame. Once it passes z 4.6729 it
        // jumps ahead by towerZDifference × 14 plus jitter, and the next index becomes the
        // nearest, wrapping after 13.
        if (leftTower_Ts[_lowestLeftTowerID].position.z < 4.6729097f)
        {
            leftTower_Ts[_lowestLeftTowerID].position = new Vector3(leftTower_Ts[_lowestLeftTowerID].position.x, leftTower_Ts[_lowestLeftTowerID].position.y,
                                                                    leftTower_Ts[_lowestLeftTowerID].position.z + towerZDifference * leftTower_Ts.Length + Random.Range(-towerZDifference / 2, towerZDifference / 2));
            _lowestLeftTowerID += 1;
            if (_lowestLeftTowerID >= leftTower_Ts.Length)
            {
                _lowestLeftTowerID = 0;
            }
        }

        if (rightTower_Ts[_lowestRightTowerID].position.z < 4.6729097f)
        {
            rightTower_Ts[_lowestRightTowerID].position = new Vector3(rightTower_Ts[_lowestRightTowerID].position.x, rightTower_Ts[_lowestRightTowerID].position.y,
                                                                    rightTower_Ts[_lowestRightTowerID].position.z + towerZDifference * rightTower_Ts.Length + Random.Range(-towerZDifference / 2, towerZDifference / 2));
            _lowestRightTowerID += 1;
            if (_lowestRightTowerID >= rightTower_Ts.Length)
            {
                _lowestRightTowerID = 0;
            }
        }

        // Tiles move back by the same amount as the towers each frame.
        for (int i = 0; i < 4; i++)
        {
            floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }
        // When the nearest tile passes z -13.0955 it goes 16.38 beyond the farthest tile and
        // becomes the new farthest. After tile 0 is moved, lowest becomes 1 and highest 0. When
        // lowest wraps to 0, highest becomes 3.
        if (floor_T[_lowestFloorID].position.z < -13.095499f)
        {
            floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y,
                                                            floor_T[_highestFloorID].position.z + 16.38f);
            _lowestFloorID += 1;
            if (_lowestFloorID == 4)
            {
                _lowestFloorID = 0;
            }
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
}
