/*
 * Creates and scrolls an endless four-piece road for a stage. Create sets the background
 * material's textures and the speed, places the pieces one behind another, and attaches fog and a
 * background to this transform. _UpdateMove is an UpdateControl.myEvent handler. It moves all
 * pieces back along z every frame and recycles the rearmost piece to the front. After
 * MyTerrain.timePerMove it decelerates to zero, removes itself from the event and calls
 * EnterBattleZone.
 */
using UnityEngine;

/// <summary>
///  피리 스테이지 지형
/// </summary>
public class PiliTerrain : RepeatTerrain
{
    [HideInInspector]
    public Transform fogParticle;

    public Transform background1T;
    public GameObject background1_GO;

    public Material bg_Mat;

    float alpha;

    bool finalBattle = false;
    /// <summary>
    /// Call this before _UpdateMove, which depends on floor_T being filled and on _highestFloorID
    /// naming the front piece, index 3.
    /// </summary>
    public override void Create()
    {
        //안개 그림  
        bg_Mat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
        bg_Mat.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);

        int scene = (int)Game.runtimeData.currentFloor.stage.scene;

        SetRoadTexture();

        MyTerrain.myT = transform;

        MyTerrain.moveSpeed = 15f;
        MyTerrain.oMoveSpeed = 15f;

        LabyrinthCamera.thisCamera.farClipPlane = 600f;

        floor_T = new Transform[4];
        _highestFloorID = 3;

        towerZDifference = 6.5f;

        for (int i = 0; i < 4; i++)
        {
            // With 33.48 spacing, the four pieces begin at z = 3.2845, 36.7645, 70.2445 and
            // 103.7245.
            floor_T[i] = (Transform)Object.Instantiate(roadPrefab, new Vector3(-12.0f, 4.21f, 3.2845f + (33.48f) * i), Quaternion.Euler(-90.0f, 0.0f, 0.0f));
            floor_T[i].localScale = new Vector3(1, 1, 1);
            floor_T[i].parent = MyTerrain.myT;
        }

        Transform fog = (Transform)Object.Instantiate(fogParticle);
        // Clearing the parent lets localPosition act as a world position; reassigning the parent
        // preserves that world position.
        fog.parent = null;
        fog.localPosition = new Vector3(-8.6f, 9.7f, 2.16f);
        fog.parent = MyTerrain.myT;

        // Depth 150 applies only to the background, and 5 is restored right afterwards.
        GUI3DLib.changeDepth(150);
        Transform origBG = (Transform)Object.Instantiate(background1T);
        Transform backgroundT = GUI3DLib.addGO(-0.0025f, -0.1f, 1f, 1.005f, origBG);
        backgroundT.parent = MyTerrain.myT;
        GUI3DLib.changeDepth(5);

        // Matches the last battle zone, e.g. index 2 when the total is 3.
        if (Labyrinth.protectedData.currentBattleZoneIndex + 1 == Labyrinth.protectedData.totalBattleZone && !finalBattle)
        {
            FinalBattleSet();
        }
    }

    void FinalBattleSet()
    {
        // The flag is checked by both callers, which keeps this from running twice.
        finalBattle = true;
        if (Native.SystemInformation.IsLowEndDevice)
        {
            Debug.Log("Native.SystemInformation.IsLowEndDevice");
        }
    }

    protected override void _UpdateMove()
    {
        _movedTime += Time.deltaTime;

        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave && !finalBattle)
        {
            FinalBattleSet();
        }

        if (_movedTime > MyTerrain.timePerMove)
        {
            // Each frame removes oMoveSpeed times the frame time, so speed 15 reaches zero in
            // roughly one second.
            MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;

            if (MyTerrain.moveSpeed <= 0)
            {
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;

                // Leaving the event ends the scrolling, and return skips this frame's movement.
                UpdateControl.myEvent -= _UpdateMove;
                Labyrinth.instance.EnterBattleZone(true);

                return;
            }
        }

        for (int i = 0; i < 4; i++)
        {
            floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);

        }

        // The threshold equals 3.2845 - 33.48, one piece length behind the first piece's starting
        // z.
        if (floor_T[_lowestFloorID].position.z < -30.1955f)
        {
            // The recycled piece lands 33.48 beyond the front piece, which keeps the spacing
            // between pieces even.
            floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y
                , floor_T[_highestFloorID].position.z + 33.48f);

            _lowestFloorID++;
            if (_lowestFloorID == 4)
            {
                _lowestFloorID = 0;
            }

            // Keeps highest one index before lowest in cyclic order; e.g. when lowest wraps to 0,
            // highest becomes 3.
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

    void Update()
    {
    }
}
