/*
 * Drives a fast travel road with effects before a battle zone. Create textures the background
 * material, sets the MyTerrain speed to 125, and builds four road segments, fog and fur particles,
 * a large light prop and a background image. It also keeps an inactive transit effect. While
 * subscribed to UpdateControl.myEvent, _UpdateMove shows that effect when the TransitEffect source
 * is active, lowers the light prop, and scrolls and recycles the segments. After
 * MyTerrain.timePerMove it brakes to zero, unsubscribes, calls EnterBattleZone and hides the
 * effect again.
 */
using System. Collections;
using System. Collections.Generic;
using UnityEngine;

public class CrashFeverTerrain : RepeatTerrain
{
    public Transform fogParticle;
    public GameObject furParticle;
    public Transform background1T;
    public GameObject LightProp;
    public GameObject background1_GO;
    public GameObject LightProp_GO;
    public Material bg_Mat;
    tk2dSprite mood_tk2ds;
    float alpha;
    /// <summary>
    /// Set by FinalBattleSet; the zone and wave checks test it so that call happens at most once
    /// per instance.
    /// </summary>
    bool finalBattle;
    public GameObject smoke;

    public GameObject TransitEffect;
    /// <summary>
    /// Scene copy of TransitEffect, parented under the terrain root; _UpdateMove activates it and
    /// deactivates it again when the battle starts.
    /// </summary>
    public GameObject TransitEffectInstance;



    public override void Create()
    {

        
        bg_Mat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
        bg_Mat.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);
        

        int sceneIndex = (int)Game.runtimeData.currentFloor.stage.scene;

        SetRoadTexture();

        MyTerrain.myT = this.transform;
        // oMoveSpeed stores the same 125 for two uses: as the braking rate and as the value
        // restored after the stop.
        MyTerrain.moveSpeed = 125;
        MyTerrain.oMoveSpeed = 125;
       
        LabyrinthCamera.thisCamera.farClipPlane = 600f;
       
        floor_T = new Transform[4];
        _highestFloorID = 3;
        towerZDifference = 6.5f;

        TransitEffectInstance = (GameObject)Instantiate(TransitEffect);
        // With the parent cleared, localPosition is a world position; reattaching keeps it as the
        // effect moves with the terrain root.
        TransitEffectInstance.transform.parent = null;
        TransitEffectInstance.transform.localPosition = new Vector3(2.01f, -1.17f, 16.53f);
        TransitEffectInstance.transform.parent = MyTerrain.myT;
        // Starts hidden; it is turned on only from _UpdateMove.
        TransitEffectInstance.SetActive(false);

        for (int i = 0; i < 4; i++)
        {
            // Segments start 33.48 apart along z. For example, i = 3 gives z = 103.7245.
            floor_T[i] = Instantiate(roadPrefab, new Vector3(-10, 2.67f, 3.2845f + 33.480f * i), Quaternion.Euler(-90, 0, 0));
            floor_T[i].localScale = new Vector3(1f, 1f, 1f);
            floor_T[i].parent = MyTerrain.myT;
        }

        Transform fog = Instantiate(fogParticle);
        fog.parent = null;
        fog.localPosition = new Vector3(-8.6f, 9.7f, 2.16f);
        fog.parent = MyTerrain.myT;

        GameObject fur = Instantiate(furParticle);
        fur.transform.parent = null;
        fur.transform.localPosition = new Vector3(1.74f, 3.9f, 20.0f);
        fur.transform.parent = MyTerrain.myT;

        LightProp_GO = Instantiate(LightProp);
        LightProp_GO.transform.parent = null;
        // Placed 128.5 ahead on z at 13× scale; _UpdateMove lowers it 1 unit per second while the
        // road moves.
        LightProp_GO.transform.localPosition = new Vector3(-10.0f, 4.7f, 128.5f);
        LightProp_GO.transform.localScale = new Vector3(13f, 13f, 13f);
        LightProp_GO.transform.parent = MyTerrain.myT;
        





        GUI3DLib.changeDepth(150);
        Transform background1 = Instantiate(background1T);
        Transform image = GUI3DLib.addGO(-0.0025f, -0.1f, 1f, 1.005f, background1);
        image.parent = MyTerrain.myT;
        GUI3DLib.changeDepth(5);

        // Last zone only: with a zero-based index, index 5 of 6 zones gives 5 + 1 == 6.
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
        // Tests the TransitEffect source object, not the instance, and activates the instance on
        // every tick where the source is active.
        if(TransitEffect.activeSelf)
        {
            TransitEffectInstance.SetActive(true);
        }
        _movedTime += Time.deltaTime;

        // Also marks the final battle once the displayed current wave equals the displayed wave
        // total.
        if(Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave && !finalBattle)
        {
            FinalBattleSet();
        }

        if (_movedTime > MyTerrain.timePerMove)
        {
            // At 125 per second of braking, the road stops about one second after timePerMove; at
            // 60 fps that is about 2.08 per frame.
            MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;

            if (MyTerrain.moveSpeed <= 0)
            {
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                UpdateControl.myEvent -= _UpdateMove;
                
                Labyrinth.instance.EnterBattleZone(true);
                // Hidden after EnterBattleZone returns; the return then skips the light and
                // segment moves for this tick.
                TransitEffectInstance.SetActive(false);
                return;
            }
        }

        // Lowers only local y, by 1 × deltaTime, so after 2 seconds of travel the prop is 2 units
        // lower.
        LightProp_GO.transform.localPosition = new Vector3(LightProp_GO.transform.localPosition.x, LightProp_GO.transform.localPosition.y - 1 * Time.deltaTime, LightProp_GO.transform.localPosition.z);
        for (int i = 0; i < 4; i++)
        {
            floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }

        // −30.1955 = 3.2845 − 33.48; the rearmost segment is moved once it is one full step behind
        // segment 0's start.
        if (floor_T[_lowestFloorID].position.z < -30.1955f)
        {
            // Moves it 33.48 ahead of the frontmost, so the four segments stay end to end.
            floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 33.480f);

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
                // After the move, the frontmost is the segment just before the new rearmost; when
                // lowest wraps to 0, highest becomes 3.
                _highestFloorID = _lowestFloorID - 1;
            }
        }
    }

    void Update()
    {

    }
}
