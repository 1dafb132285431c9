/*
 * Runs a very fast travel road with drifting decorations before a battle zone. Create loads
 * textures into the extra-effect, background and road materials, sets the MyTerrain speed to
 * 136.5, and builds four 54-unit segments, fog, a pulsing black spot, inscriptions and a
 * background image. It also keeps an inactive transit effect. While subscribed to
 * UpdateControl.myEvent, _UpdateMove turns on and spins that effect when the TransitEffect source
 * is active, lowers both decorations, and scrolls and recycles the segments. After
 * MyTerrain.timePerMove it brakes to zero, unsubscribes, calls EnterBattleZone and hides the
 * effect.
 */
using System;
using System. Collections;
using System. Collections.Generic;
using UnityEngine;

public class CrashFeverV2Terrain : RepeatTerrain
{
    public Transform fogParticle;

    public Transform backgroundT;

    public GameObject blackSpot_GO;
    /// <summary>
    /// Scene copies of the black spot and inscriptions prefabs; _UpdateMove moves both down at the
    /// same rate.
    /// </summary>
    GameObject blackSpotInstance;
    public GameObject inscriptions_GO;
    GameObject inscriptionsInstance;

    public Material extraEffect;

    public GameObject TransitEffect;
    /// <summary>
    /// Created inactive in Create; shown and spun by _UpdateMove, and hidden when the battle zone
    /// is entered.
    /// </summary>
    GameObject TransitEffectInstance;
    public Material bg_Mat;
    /// <summary>
    /// Set in FinalBattleSet and tested by the zone and wave checks, which limits that call to once
    /// per instance.
    /// </summary>
    bool finalBattle;

    public override void Create()
    {
        int sceneIndex = (int)Game.runtimeData.currentFloor.stage.scene;
        // Both textures come from ResourcesManager.StageTextureLoader with the same first argument
        // and differ only by the names passed.
        extraEffect.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(36, "Tk2D_Terrain_T1024_RGB4"));
        extraEffect.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(36, "Tk2D_Terrain_T512_Alpha8"));

        // Writing to sharedMaterial changes the material asset itself, so every renderer using it
        // gets these stage textures, including the background copy made later in Create.
        backgroundT.gameObject.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
        backgroundT.gameObject.GetComponent<Renderer>().sharedMaterial.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);

        // The road texture is set on the prefab's shared material before the segments are cloned
        // from it, so all four segments show it.
        roadPrefab.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", Labyrinth.instance.road_Tex2D);
        roadPrefab.GetComponent<Renderer>().sharedMaterial.shader.name = "Particles/Alpha Blended";

        MyTerrain.myT = this.transform;
        MyTerrain.moveSpeed = 136.5f;
        // The same 136.5 is also the braking rate per second and the value restored after the
        // stop.
        MyTerrain.oMoveSpeed = 136.5f;
        
        LabyrinthCamera.thisCamera.farClipPlane = 600f;
       
        floor_T = new Transform[4];
        _highestFloorID = 3;

        TransitEffectInstance = (GameObject)Instantiate(TransitEffect);
        TransitEffectInstance.transform.parent = null;
        TransitEffectInstance.transform.localPosition = new Vector3(2.01f, -1.17f, 16.53f);
        TransitEffectInstance.transform.parent = MyTerrain.myT;
        TransitEffectInstance.SetActive(false);

        for (int i = 0; i < 4; i++)
        {
            // Segments are 54 apart with no scale change; i = 3 gives z = 3.2845 + 162 = 165.2845,
            // and segment 3 starts as the frontmost.
            floor_T[i] = Instantiate(roadPrefab, new Vector3(-10, 2.67f, 3.2845f + 54 * i), Quaternion.Euler(-90, 0, 0));
            floor_T[i].localScale = new Vector3(1, 1, 1);
            floor_T[i].parent = MyTerrain.myT;
        }

        Transform fog = Instantiate(fogParticle);
        fog.parent = null;
        fog.localPosition = new Vector3(-8.6f, 9.7f, 2.16f);
        fog.parent = MyTerrain.myT;

        blackSpotInstance = Instantiate(blackSpot_GO);
        blackSpotInstance.transform.parent = null;
        // The black spot and the inscriptions share this world position and the 0.15 scale, so
        // they overlap.
        blackSpotInstance.transform.localPosition = new Vector3(-10.0f, 4.7f, 128.5f);
        blackSpotInstance.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
        blackSpotInstance.transform.parent = MyTerrain.myT;

        // Sets the black spot's tint alpha to a value that runs linearly from 1 to 0.3 over 3
        // seconds and back, repeating; RGB stays white.
        iTween.ValueTo(blackSpotInstance.gameObject, iTween.Hash("delay", 0f, "from", 1f, "to", 0.3f, "time", 3f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "onupdate", (Action<object>)((object newVal) =>
        {
            float alpha = (float)newVal;
            blackSpotInstance.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, alpha);
        })));

        inscriptionsInstance = Instantiate(inscriptions_GO);
        inscriptionsInstance.transform.parent = null;
        inscriptionsInstance.transform.localPosition = new Vector3(-10.0f, 4.7f, 128.5f);
        inscriptionsInstance.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
        inscriptionsInstance.transform.parent = MyTerrain.myT;

        GUI3DLib.changeDepth(150);
        Transform backgroundHi = Instantiate(backgroundT);
        Transform image = GUI3DLib.addGO(-0.0025f, -0.1f, 1f, 1.005f, backgroundHi);
        image.parent = MyTerrain.myT;
        GUI3DLib.changeDepth(5);

        // Final zone only: the zero-based zone index plus one equals the total, for example 2 + 1
        // == 3.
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
            return;
        }
    }

    override protected void _UpdateMove()
    {
        // Tests the TransitEffect source object; on every tick where it is active, this activates
        // the instance and issues a further iTween.RotateAdd of 360° about z over 5 s.
        if(TransitEffect.activeSelf)
        {
            TransitEffectInstance.SetActive(true);
            iTween.RotateAdd(TransitEffectInstance.gameObject, iTween.Hash("z", 360f, "time",5f));
        }
        _movedTime += Time.deltaTime;

        // Also marks the final battle once the displayed current wave reaches the displayed total.
        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave && !finalBattle)
        {
            FinalBattleSet();
        }

        if (_movedTime > MyTerrain.timePerMove)
        {
            // Braking at 136.5 per second stops the road about one second after timePerMove; at 60
            // fps that is 2.275 per frame.
            MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;

            if (MyTerrain.moveSpeed <= 0)
            {
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                UpdateControl.myEvent -= _UpdateMove;

                Labyrinth.instance.EnterBattleZone(true);
                // Hidden after the battle zone starts; the return skips the decoration and segment
                // moves for this tick.
                TransitEffectInstance.SetActive(false);
                return;
            }
        }

        // Both decorations drop 1 unit of local y per second, and only on ticks where the road is
        // still moving.
        blackSpotInstance.transform.localPosition = new Vector3(blackSpotInstance.transform.localPosition.x, blackSpotInstance.transform.localPosition.y - 1 * Time.deltaTime, blackSpotInstance.transform.localPosition.z);
        inscriptionsInstance.transform.localPosition = new Vector3(inscriptionsInstance.transform.localPosition.x, inscriptionsInstance.transform.localPosition.y - 1 * Time.deltaTime, inscriptionsInstance.transform.localPosition.z);
        for (int i = 0; i < 4; i++)
        {
            floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }

        // −50.7155 = 3.2845 − 54; a segment is recycled once it is one full step behind segment
        // 0's starting z.
        if (floor_T[_lowestFloorID].position.z < -50.7155f)
        {
            // Moving it 54 ahead of the frontmost keeps the four segments end to end at this
            // file's spacing.
            floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 54);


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
                // The frontmost becomes the segment just before the new rearmost; when lowest
                // wraps to 0, highest becomes 3.
                _highestFloorID = _lowestFloorID - 1;
            }
        }
    }

}
