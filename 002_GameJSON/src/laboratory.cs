/*
 * Drives the laboratory stage, which has an indoor corridor and an outdoor road with towers, each
 * kept under its own root made in Create. Awake puts stage textures on the shared materials,
 * registers the instance with MyTerrain and disables the component, so Update's ship bob runs only
 * after OutsideSetUp enables it. Create builds both segment sets, the hidden door and the
 * background layers, then SetState decides from the wave count which root is visible. _UpdateMove
 * scrolls and recycles the visible segments each frame. On the last wave it approaches the door,
 * runs OpenDoor and switches to the outdoor set before battle.
 */
using System.Collections;
using UnityEngine;
public class Laboratory : RepeatTerrain {
    public Transform labInside_T, labOutside_T;
    public GameObject door_prefab, door;
    /// <summary>
    /// nearDoor, isDoorOpen and sawDoor step through the last-wave approach in _UpdateMove: the
    /// camera comes within range, OpenDoor starts once, and the door finishes opening.
    /// </summary>
    private bool nearDoor, isDoorOpen, sawDoor;
    public GameObject lightPerfab;
    public GameObject[] lights;//靠近門的兩個燈

    /// <summary>
    /// Set by SetUpDoor so _UpdateMove places the door only once.
    /// </summary>
    private bool isDoorSetUp;
    //--------------------------------
    public Transform road2_prefab;
    public Transform backGround1_T, backGround2_T, backGround3_T, backGround4_T, fogEffect_T, bigShip_T;
    public Transform[] floor2_T;

    public Material outside_BG, inside_Road, inside_Object, inside_Door;

    /// <summary>
    /// Fog instance created in Create; SetEffect switches its visibility.
    /// </summary>
    private GameObject fogEffect;

    void Awake() {
        // These are material assets, so the textures set here apply to every renderer that uses
        // them.
        outside_BG.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
        outside_BG.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);
        int sceneID = (int)Game.runtimeData.currentFloor.stage.scene;
        Renderer r = road2_prefab.GetComponent<Renderer>();
        r.sharedMaterial.SetTexture("_MainTex", Labyrinth.instance.road_Tex2D);
        r.sharedMaterial.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(sceneID, "road_texture_T256_Alpha8"));

        inside_Road.SetTexture("_MainTex", Labyrinth.instance.stage2_RGB4);
        inside_Road.SetTexture("_AlphaTex", Labyrinth.instance.stage2_A8);
        inside_Object.SetTexture("_MainTex", Labyrinth.instance.stage2_RGB4);
        inside_Object.SetTexture("_AlphaTex", Labyrinth.instance.stage2_A8);
        inside_Door.SetTexture("_MainTex", Labyrinth.instance.stage2_RGB4);
        inside_Door.SetTexture("_AlphaTex", Labyrinth.instance.stage2_A8);
        MyTerrain.instance = this;
        // Disabled here so Update does not run until OutsideSetUp turns the component back on.
        enabled = false;
    }
    public override void Create() {
        MyTerrain.myT = transform;
        labInside_T = new GameObject().transform;
        labOutside_T = new GameObject().transform;
        labInside_T.parent = MyTerrain.myT;
        labOutside_T.parent = MyTerrain.myT;
        MyTerrain.moveSpeed = 7.5f;
        MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
        // Indoor view uses a short far clip and black fog ending at 30; OutsideSetUp widens both.
        LabyrinthCamera.thisCamera.farClipPlane = 60f;
        RenderSettings.fogEndDistance = 30f;
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(0.0f, 0f, 0f, 1);
        //--------------------------
        //內

        floor_T = new Transform[4];
        // Segment 3 is placed furthest ahead, so it starts as the highest id.
        _highestFloorID = 3;
        Transform[] tmpFloor = new Transform[4];
        for (int i = 0; i < 4; i++) {
            // Four indoor segments are spaced 18.6 apart in z, the same step used when they are
            // recycled.
            floor_T[i] = Instantiate(roadPrefab, new Vector3(-10, 8, 3.2845f + 18.6f * i), Quaternion.Euler(0, 0, 0)) as Transform;
            floor_T[i].localScale = new Vector3(1, 1, 1);

            tmpFloor = new Transform[4];
            // GetComponentsInChildren returns the segment's own Transform first, and the loop
            // reads the first childCount + 1 entries.
            tmpFloor = floor_T[i].GetComponentsInChildren<Transform>();

            for (int j = 0; j < floor_T[i].transform.childCount + 1; j++) {
                if (j == 0) {
                    // Every mesh read gets its pivot moved with a -9.8 z offset. Only the root is
                    // also moved -4.9 along its own z, and the whole segment is then moved forward
                    // 9.8 after parenting.
                    ModifyMesh.ChangePivotPoint(tmpFloor[j].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -9.8f));

                    tmpFloor[j].Translate(0, 0, -4.9f);
                } else {
                    ModifyMesh.ChangePivotPoint(tmpFloor[j].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -9.8f));
                }
            }
            floor_T[i].parent = labInside_T;
            floor_T[i].transform.Translate(0, 0, 9.8f);
        }
        // The door is created once and hidden; SetUpDoor later reparents it onto the furthest
        // floor.
        door = Instantiate(door_prefab) as GameObject;
        door.transform.parent = transform;
        door.SetActive(false);

        //外
        floor2_T = new Transform[4];
        for (int i = 0; i < 4; i++) {
            // Outdoor segments use 18.4 spacing, a 270 degree turn about y and half scale.
            floor2_T[i] = Instantiate(road2_prefab, new Vector3(-10, 8, 3.2845f + 18.4f * i), Quaternion.Euler(0, 270, 0)) as Transform;
            floor2_T[i].localScale = new Vector3(0.5f, 0.5f, 0.5f);

            tmpFloor = new Transform[4];
            tmpFloor = floor2_T[i].GetComponentsInChildren<Transform>();

            // The fog effect is attached once, near the second outdoor segment, and SetEffect
            // applies the quality setting at once.
            if (i == 1) {
                fogEffect = Instantiate(fogEffect_T.gameObject, floor2_T[i].position + new Vector3(0, 1.5f, -10), Quaternion.Euler(new Vector3(0, 180, 180))) as GameObject;
                fogEffect.transform.parent = labOutside_T;
                SetEffect();
            }
            // Only the root entry (j == 0) gets the pivot change here, shifted on x instead of z.
            for (int j = 0; j < floor2_T[i].transform.childCount + 1; j++) {
                if (j == 0) {
                    ModifyMesh.ChangePivotPoint(tmpFloor[j].GetComponent<MeshFilter>().mesh, new Vector3(-9.2f, 0, 0));
                    tmpFloor[j].Translate(-4.6f, 0, 0);
                }
            }
            floor2_T[i].transform.Translate(9.2f, 0, 0);
            floor2_T[i].parent = labOutside_T;
        }

        leftTower_Ts = new Transform[3];
        rightTower_Ts = new Transform[3];
        //left
        leftTower_Animation = new Animation[3];
        rightTower_Animation = new Animation[3];
        for (int i = 0; i < leftTower_Ts.Length; i++) {
            // Towers are scattered at random: 6 to 12 units out to each side and 5 to 11 below
            // 7.7. They are spaced towerZDifference apart in z, with up to a third of that as
            // jitter.
            leftTower_Ts[i] = Instantiate(towerPrefab, new Vector3(-13.462963f - Random.Range(6f, 12f), 7.7f + Random.Range(-11f, -5f), 18.2845f + (i + 1) * towerZDifference + Random.Range(-towerZDifference / 3, towerZDifference / 3)), Quaternion.Euler(0, 0, 0)) as Transform;
            leftTower_Animation[i] = leftTower_Ts[i].GetComponent<Animation>();
            leftTower_Ts[i].localScale = new Vector3(3.5f, 3.5f, 3.49f);
            leftTower_Ts[i].parent = labOutside_T;
        }
        //right
        for (int i = 0; i < rightTower_Ts.Length; i++) {
            rightTower_Ts[i] = Instantiate(towerPrefab, new Vector3(-6.537037f + Random.Range(6f, 12f), 7.7f + Random.Range(-11f, -5f), 18.2845f + (i + 1) * towerZDifference + Random.Range(-towerZDifference / 3, towerZDifference / 3)), Quaternion.Euler(0, 0, 0)) as Transform;
            rightTower_Animation[i] = rightTower_Ts[i].GetComponent<Animation>();
            rightTower_Ts[i].localScale = new Vector3(3.5f, 3.5f, 3.49f);
            rightTower_Ts[i].parent = labOutside_T;
        }

        // Four background layers go from far to near at depths 75, 70, 67 and 62, all on layer 10
        // under the outdoor root. The nearest is kept as bigShip_T for Update's bob.
        GUI3DLib.changeDepth(75);
        Transform tmpT = GUI3DLib.addGO(-0.0005f, -0.18f, 1.001f, 1.0f, Instantiate(backGround4_T));
        tmpT.parent = labOutside_T;
        tmpT.gameObject.layer = 10;

        GUI3DLib.changeDepth(70);
        tmpT = GUI3DLib.addGO(-0.0005f, 0.3f, 1.001f, 0.5f, Instantiate(backGround3_T));
        tmpT.parent = labOutside_T;
        tmpT.gameObject.layer = 10;

        GUI3DLib.changeDepth(67);
        tmpT = GUI3DLib.addGO(0.04f, 0.23f, 0.85f, 0.525f, Instantiate(backGround2_T));
        tmpT.parent = labOutside_T;
        tmpT.gameObject.layer = 10;

        GUI3DLib.changeDepth(62);
        tmpT = GUI3DLib.addGO(0, -0.275f, 1f, 1f, Instantiate(backGround1_T));
        tmpT.parent = labOutside_T;
        tmpT.gameObject.layer = 10;
        bigShip_T = tmpT;
        MyTerrain.myT.position += new Vector3(0, -0.164774f, 0);
        GUI3DLib.changeDepth(5);
        CoroutineControl.instance.StartCoroutine(SetState());
    }

    private IEnumerator SetState() {
        // Waits a frame before reading the wave state.
        yield return new WaitForSeconds(0);
        // A single-wave stage that is not being restored goes straight outside. A display index
        // below the total stays inside and adds the door if the next wave is the last. Otherwise,
        // on the last wave itself, it is outside.
        if (Labyrinth.instance.displayTotalWave == 1 && !RestoreGameplay.isRestoring) {
            labInside_T.gameObject.SetActive(false);
            labOutside_T.gameObject.SetActive(true);
            OutsideSetUp();
        } else if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] < Labyrinth.instance.displayTotalWave) {
            labInside_T.gameObject.SetActive(true);
            labOutside_T.gameObject.SetActive(false);

            if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] + 1 == Labyrinth.instance.displayTotalWave) {
                SetUpDoor();
            }
        } else {
            labInside_T.gameObject.SetActive(false);
            labOutside_T.gameObject.SetActive(true);
            OutsideSetUp();
        }
    }

    /// <summary>
    /// Picks the floor with the largest world z, the one furthest ahead, and fixes the door to it
    /// in local space so the door scrolls with that floor.
    /// </summary>
    private void SetUpDoor() {
        int _floorID = 0;
        for (int i = 1; i < 4; i++) {
            if (floor_T[i].transform.position.z > floor_T[_floorID].transform.position.z)
                _floorID = i;
        }
        door.transform.parent = floor_T[_floorID];
        door.transform.localEulerAngles = new Vector3(270, 90, 0);
        door.transform.localPosition = new Vector3(0, 3, -1.2f);
        door.SetActive(true);
        isDoorSetUp = true;
    }

    private void OutsideSetUp() {
        enabled = true;
        //-----------------------------------------
        for (int i = 0; i < leftTower_Ts.Length; i++) {
            // Random start times up to 8 s keep the tower light animations out of step.
            leftTower_Animation[i]["FlyLightAnimation"].time = Random.Range(0f, 8f);
            leftTower_Animation[i].Play("FlyLightAnimation");
        }
        for (int i = 0; i < rightTower_Ts.Length; i++) {
            rightTower_Animation[i]["FlyLightAnimation"].time = Random.Range(0f, 8f);
            rightTower_Animation[i].Play("FlyLightAnimation");
        }
        //----------------------------------------------
        LabyrinthCamera.thisCamera.farClipPlane = 400f;
        RenderSettings.fogEndDistance = 70f;
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(0.21960784f, 0.21960784f, 0.21960784f, 1);
    }

    /// <summary>
    /// Door-opening sequence: the background turns white, a light object is spawned and the door
    /// animation plays. After 0.8 s the indoor root is swapped for the outdoor one.
    /// </summary>
    IEnumerator OpenDoor() {
        LabyrinthCamera.thisCamera.backgroundColor = new Color(1, 1, 1, 1);

        GameObject _light = Instantiate(lightPerfab, new Vector3(1.615f, -0.86f, 15), Quaternion.Euler(new Vector3(270, 0, 0))) as GameObject;
        lights = new GameObject[2];
        // Index 0 is the light object itself and index 1 is the next Transform in the returned
        // order.
        lights[0] = _light.GetComponentsInChildren<Transform>()[0].gameObject;
        lights[1] = _light.GetComponentsInChildren<Transform>()[1].gameObject;
        _light.GetComponent<Animation>()["OpenDoor"].speed = 1.2f;

        door.GetComponent<Animation>().Play();
        // The same id pair indexes floor2_T after the switch, and the outdoor segments were
        // created in rising z, so the ids restart at 0 and 3.
        _lowestFloorID = 0;
        _highestFloorID = 3;
        yield return new WaitForSeconds(0.8f);
        isDoorOpen = true;
        labInside_T.gameObject.SetActive(false);
        labOutside_T.gameObject.SetActive(true);
        OutsideSetUp();
        _light.transform.position = new Vector3(2, -0.86f, 15);
    }
    /// <summary>
    /// Per-frame scroll. Before the door, ordinary waves cruise and then brake, while the last wave
    /// keeps moving until the camera is within 13 units of the door. Near the door, it opens once
    /// the camera is within 10, and after it opens the same braking ends the move.
    /// </summary>
    protected override void _UpdateMove() {
        if (!nearDoor) {
            if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] != Labyrinth.instance.displayTotalWave) {
                _movedTime += Time.deltaTime;
                if (_movedTime > MyTerrain.timePerMove) {
                    // Braking removes oMoveSpeed per second after timePerMove, so a starting speed
                    // of 7.5 reaches zero about one second later.
                    MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
                    if (MyTerrain.moveSpeed <= 0) {
                        MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                        UpdateControl.myEvent -= _UpdateMove;
                        // With exactly two waves, the door is placed as the first wave stops,
                        // before the final wave's approach.
                        if (Labyrinth.instance.displayTotalWave == 2)
                            SetUpDoor();
                        Labyrinth.instance.EnterBattleZone(true);
                        return;
                    }
                }
            } else {
                if (!isDoorSetUp) {
                    SetUpDoor();
                }
                if ((LabyrinthCamera.thisCamera.transform.position.z + 13f) > door.transform.position.z)
                    nearDoor = true;
            }
        } else {
            if (isDoorOpen) {
                _movedTime += Time.deltaTime;
                if (_movedTime > MyTerrain.timePerMove) {
                    MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
                    if (MyTerrain.moveSpeed <= 0) {
                        MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                        UpdateControl.myEvent -= _UpdateMove;
                        Labyrinth.instance.EnterBattleZone(true);
                        return;
                    }
                }
            } else {
                _movedTime += Time.deltaTime;
                if ((LabyrinthCamera.thisCamera.transform.position.z + 10f) > door.transform.position.z && !sawDoor) {
                    sawDoor = true;
                    StartCoroutine(OpenDoor());
                    // Starting at -1 adds one second before braking can begin once the door is
                    // open.
                    _movedTime = -1;
                }
            }
        }
        // Indoor segments scroll until the door is open; after that only the outdoor set and the
        // towers move.
        if (!nearDoor || !isDoorOpen) {
            for (int i = 0; i < 4; i++) {
                floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
            }
            // On the last wave, segments stop wrapping, so the floor carrying the door is never
            // moved ahead.
            if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] != Labyrinth.instance.displayTotalWave) {
                // Wrapping moves the lowest segment 18.6 past the highest and advances both ids
                // cyclically; for example, lowest 0 and highest 3 become lowest 1 and highest 0.
                if (floor_T[_lowestFloorID].position.z < 3.2845f) {
                    floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 18.6f);
                    if (++_lowestFloorID == 4)
                        _lowestFloorID = 0;

                    if (_lowestFloorID == 0)
                        _highestFloorID = 3;
                    else
                        _highestFloorID = _lowestFloorID - 1;
                }
            }
        } else {
            for (int i = 0; i < 4; i++) {
                floor2_T[i].position = new Vector3(floor2_T[i].position.x, floor2_T[i].position.y, floor2_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
            }
            // Outdoor segments wrap the same way, with 18.4 spacing and a lower threshold.
            if (floor2_T[_lowestFloorID].position.z < 0.28449988f) {
                floor2_T[_lowestFloorID].position = new Vector3(floor2_T[_highestFloorID].position.x, floor2_T[_highestFloorID].position.y, floor2_T[_highestFloorID].position.z + 18.4f);
                if (++_lowestFloorID == 4)
                    _lowestFloorID = 0;

                if (_lowestFloorID == 0)
                    _highestFloorID = 3;
                else
                    _highestFloorID = _lowestFloorID - 1;
            }

            for (int i = 0; i < leftTower_Ts.Length; i++) {
                leftTower_Ts[i].position = new Vector3(leftTower_Ts[i].position.x, leftTower_Ts[i].position.y, leftTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
                rightTower_Ts[i].position = new Vector3(rightTower_Ts[i].position.x, rightTower_Ts[i].position.y, rightTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
            }
            // A tower passing z 7.67 jumps ahead by towerZDifference × 3 × 2.5 (three towers) plus
            // up to half a spacing of jitter. Left and right ids wrap independently.
            if (leftTower_Ts[_lowestLeftTowerID].position.z < 7.6729097f) {
                leftTower_Ts[_lowestLeftTowerID].position = new Vector3(leftTower_Ts[_lowestLeftTowerID].position.x, leftTower_Ts[_lowestLeftTowerID].position.y, leftTower_Ts[_lowestLeftTowerID].position.z + towerZDifference * leftTower_Ts.Length * 2.5f + Random.Range(-towerZDifference / 2, towerZDifference / 2));
                if (++_lowestLeftTowerID >= leftTower_Ts.Length)
                    _lowestLeftTowerID = 0;
            }
            if (rightTower_Ts[_lowestRightTowerID].position.z < 7.6729097f) {
                rightTower_Ts[_lowestRightTowerID].position = new Vector3(rightTower_Ts[_lowestRightTowerID].position.x, rightTower_Ts[_lowestRightTowerID].position.y, rightTower_Ts[_lowestRightTowerID].position.z + towerZDifference * rightTower_Ts.Length * 2.5f + Random.Range(-towerZDifference / 2, towerZDifference / 2));
                if (++_lowestRightTowerID >= rightTower_Ts.Length)
                    _lowestRightTowerID = 0;
            }
        }
    }
    void Update() {
        // Adds a vertical step of up to 1/400 unit each frame, following a sine at 1.5 rad/s.
        bigShip_T.position += new Vector3(0, Mathf.Sin(Time.time * 1.5f) / 400, 0);
    }

    /// <summary>
    /// Hides the fog on low-end devices or when visual effects are off; does nothing before Create
    /// makes fogEffect.
    /// </summary>
    public override void SetEffect() {
        if (fogEffect != null) {
            if (Native.SystemInformation.IsLowEndDevice || Game.Config.CurrentVisualEffectLevel == Game.Config.VisualEffectLevel.Off) {
                fogEffect.SetActive(false);
            } else {
                fogEffect.SetActive(true);
            }
        }
    }
}
