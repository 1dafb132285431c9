/*
 * Runs the scrolling road shown while travelling to the next battle zone, then hands control to
 * that battle. Create textures the background material, sets the shared MyTerrain speed and root,
 * lays out four road segments, and adds a particle effect and a background image. While
 * _UpdateMove is subscribed to UpdateControl.myEvent, it slides the segments along negative z and
 * moves the rearmost one in front of the frontmost. Once MyTerrain.timePerMove has passed, it
 * slows to a stop, unsubscribes itself and calls EnterBattleZone.
 */
using System. Collections;
using System. Collections.Generic;
using UnityEngine;

public class BlackHoleLavaTerrain : RepeatTerrain
{
    public Transform specialParticle;
    public Transform background1T;
    public GameObject background1_GO;
    public Material bg_Mat;
    float alpha;
    /// <summary>
    /// Set by FinalBattleSet; the !finalBattle guards in Create and _UpdateMove use it so that
    /// method runs at most once per instance.
    /// </summary>
    bool finalBattle;
    public override void Create()
    {
        bg_Mat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
        bg_Mat.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);

        int sceneIndex = (int)Game.runtimeData.currentFloor.stage.scene;

        SetRoadTexture();

        MyTerrain.myT = this.transform;
        // moveSpeed is the live value that _UpdateMove lowers; oMoveSpeed keeps the start value,
        // which serves both as the deceleration rate and as the value restored after stopping.
        MyTerrain.moveSpeed = 15f;
        MyTerrain.oMoveSpeed = 15f;
       
        LabyrinthCamera.thisCamera.farClipPlane = 600f;

        floor_T = new Transform[4];
        _highestFloorID = 3;
        towerZDifference = 6.5f;
        // Segments start 33.48 apart along z. For example, i = 3 gives z = 3.2845 + 100.44 =
        // 103.7245. Segment 3 is the farthest, which is why _highestFloorID starts at 3.
        for (int i = 0; i < 4; i++)
        {
            floor_T[i] = Instantiate(roadPrefab, new Vector3(-12, 4.21f, 3.2845f + 33.48f * i), Quaternion.Euler(-90, 0, 0));
            floor_T[i].localScale = new Vector3(1f, 1f, 1f);
            floor_T[i].parent = MyTerrain.myT;
        }

        Transform special = Instantiate(specialParticle);
        // With no parent, localPosition is the world position, so the effect is placed in world
        // space and then attached under the terrain root.
        special.parent = null;
        special.localPosition = new Vector3(1.86f, -4.64f, 20.26f);
        special.parent = MyTerrain.myT;

        GUI3DLib.changeDepth(150);
        Transform background1 = Instantiate(background1T);
        Transform image = GUI3DLib.addGO(-0.0025f, -0.1f, 1f, 1.005f, background1);
        image.parent = MyTerrain.myT;
        GUI3DLib.changeDepth(5);

        // True only in the last zone: with totalBattleZone 3, index 2 gives 2 + 1 == 3.
        if (Labyrinth.protectedData.currentBattleZoneIndex + 1 == Labyrinth.protectedData.totalBattleZone && !finalBattle)
        {
            FinalBattleSet();
        }
    }

    void FinalBattleSet()
    {
        finalBattle = true;

        if (Native.SystemInformation.IsLowEndDevice)
        {
            Debug.Log("Native.SystemInformation.IsLowEndDevice");
        }

        if (Native.SystemInformation.IsLowEndDevice)
        {
            return;
        }

    }

    override protected void _UpdateMove()
    {
        _movedTime += Time.deltaTime;

        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave && !finalBattle)
        {
            FinalBattleSet();
        }

        // Past the travel time, speed falls by oMoveSpeed per second, so 15 reaches zero in about
        // one second (0.25 per frame at 60 fps).
        if (_movedTime > MyTerrain.timePerMove)
        {
            MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;

            if (MyTerrain.moveSpeed <= 0)
            {
                // Restore the speed for the next run and stop these calls before entering battle;
                // the return skips this tick's segment move.
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                UpdateControl.myEvent -= _UpdateMove;

                Labyrinth.instance.EnterBattleZone(true);
                
                return;
            }
        }

        for (int i = 0; i < 4; i++)
        {
            floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }

        // -30.1955 is the first start z 3.2845 minus the step 33.48, so a segment is reused once
        // it is a full length behind where segment 0 began.
        if (floor_T[_lowestFloorID].position.z < -30.1955f)
        {
            floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 33.480f);

            // The indices step around 0..3, and the new frontmost is the segment just moved.
            // Example: moving 0 gives lowest 1 and highest 0, and moving 3 gives lowest 0 and
            // highest 3.
            if (++_lowestFloorID == 4)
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

    void Update()
    {

    }
}
