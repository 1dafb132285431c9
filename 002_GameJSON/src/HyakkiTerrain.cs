/*
 * Sets up and runs the scrolling road for this stage, including a final-battle variant. Create
 * builds four road pieces under the shared MyTerrain transform and may prepare the final battle at
 * once. _UpdateMove moves those pieces toward the camera each tick, slows them to a stop, then
 * either enters the battle zone or, on the last displayed wave, lights the road fires and runs
 * GirlGhostEffect before entering. The alpha field is shared by MoodUpdate and MoodFadeOutUpdate.
 * Both tint mood_tk2ds, which only FinalBattleSet assigns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Native;

public class HyakkiTerrain : RepeatTerrain
{
    public Transform background1T;
    public Transform background2T;
    public GameObject background1_GO;
    public GameObject background2_GO;
    public GameObject girlGhost_Prefab;
    public GameObject noise_Prefab;
    public Material bg_Mat;
    public AudioClip noise_AC;
    public GameObject smoke;

    /// <summary>
    /// Sprite of the mood background made in FinalBattleSet; both mood fades write its color.
    /// </summary>
    private tk2dSprite mood_tk2ds;
    private bool useSpecial;
    /// <summary>
    /// Fade level shared by MoodUpdate (counts up from its current value) and MoodFadeOutUpdate
    /// (counts down from 1).
    /// </summary>
    private float alpha;
    /// <summary>
    /// Set by FinalBattleSet so that Create and _UpdateMove set up the final battle at most once.
    /// </summary>
    private bool finalBattle = false;

    public override void Create()
    {
        bg_Mat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
        bg_Mat.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);

        int stage = (int)Game.runtimeData.currentFloor.stage.scene;
        SetRoadTexture();
        // The second renderer among the road's children, inactive ones included, gets the same
        // main texture as the road's own material, plus the alpha texture loaded on the next line.
        roadPrefab.GetComponentsInChildren<Renderer>(true)[1].sharedMaterial.SetTexture("_MainTex", roadPrefab.GetComponent<Renderer>().sharedMaterial.mainTexture);
        roadPrefab.GetComponentsInChildren<Renderer>(true)[1].sharedMaterial.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(stage, "road_texture_T256_Alpha8"));

        useSpecial = Game.runtimeData.hadEasterEgg;

        MyTerrain.myT = this.transform;
        // oMoveSpeed keeps the starting speed: _UpdateMove uses it as the deceleration rate and to
        // restore moveSpeed after each stop.
        MyTerrain.moveSpeed = 5;
        MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
        LabyrinthCamera.thisCamera.farClipPlane = 600;
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(23.0f / 255.0f, 24.0f / 255.0f, 24.0f / 255.0f, 1f);

        floor_T = new Transform[4];
        // Index 3 is the farthest piece at the start, so the piece at _lowestFloorID (initially 0)
        // is the first one recycled.
        _highestFloorID = floor_T.Length - 1;
        towerZDifference = 6.5f;

        for (int i = 0; i < floor_T.Length; i++)
        {
            // Pieces start 31.428 apart in z from 3.2845: 3.2845, 34.7125, 66.141, 97.5695.
            floor_T[i] = Instantiate(roadPrefab, new Vector3(-10, 8f, 3.2845f + 31.428f * i), Quaternion.Euler(0, 180, 0)) as Transform;

            floor_T[i].localScale = new Vector3(1, 1, 1);
            floor_T[i].parent = MyTerrain.myT;
        }
        // The depth is raised to 150 only while the background container is added, then set back
        // to 5.
        GUI3DLib.changeDepth(150);

        Transform BG1 = Instantiate(background1T) as Transform;
        Transform BG1_Container = GUI3DLib.addGO(0.0f, -0.08f, 1.0f, 1.005f, BG1);
        BG1_Container.parent = MyTerrain.myT;

        GUI3DLib.changeDepth(5);

        // True when the current battle zone is the last one, e.g. index 4 of 5 zones. The fires
        // are then lit at once instead of after the final move.
        if (Labyrinth.protectedData.currentBattleZoneIndex + 1 == Labyrinth.protectedData.totalBattleZone && !finalBattle)
        {
            FinalBattleSet();
            FireOn();

        }
    }

    /// <summary>
    /// Plays the ghost sequence that ends a final-wave move, and always calls EnterBattleZone.
    /// Without the easter-egg flag it enters immediately. Otherwise the device class decides
    /// between a camera noise effect and a noise quad.
    /// </summary>
    private IEnumerator GirlGhostEffect()
    {
        if (!useSpecial)
        {
            Labyrinth.instance.EnterBattleZone(true);
            yield break;
        }

        if (!SystemInformation.IsLowEndDevice)
        {
            yield return new WaitForSeconds(2.0f);
            // The ghost appears 0.30 up and 1.5 nearer the camera than the effect anchor. It is
            // parented to this terrain.
            GameObject girlGhost = (GameObject)Instantiate(girlGhost_Prefab, BriviriaParticleBank.instance.EffectPos_T.position + new Vector3(0, 0.32f - 0.02f, -1.5f), Quaternion.identity);
            Renderer girlGhost_Renderer = girlGhost.GetComponent<Renderer>();

            NoiseAndGrain noiseScript = (NoiseAndGrain)LabyrinthCamera.thisCamera.gameObject.GetComponent("NoiseAndGrain");
            girlGhost.transform.parent = transform;
            girlGhost_Renderer.enabled = true;
            noiseScript.enabled = true;
            AudioController.sfx.Play(noise_AC, true, false);
            // Each flicker shows the ghost with noise and sound for 0.3 s and hides it for 0.2 s.
            // Each reappearance moves it 0.04 down and 0.2 nearer.
            yield return new WaitForSeconds(0.3f);
            girlGhost_Renderer.enabled = false;
            noiseScript.enabled = false;
            yield return new WaitForSeconds(0.2f);
            girlGhost_Renderer.enabled = true;
            noiseScript.enabled = true;
            girlGhost.transform.position = girlGhost.transform.position - new Vector3(0.0f, 0.04f, 0.2f);
            AudioController.sfx.Play(noise_AC, true, false);
            yield return new WaitForSeconds(0.3f);
            girlGhost_Renderer.enabled = false;
            noiseScript.enabled = false;
            yield return new WaitForSeconds(0.2f);
            girlGhost_Renderer.enabled = true;
            noiseScript.enabled = true;
            girlGhost.transform.position = girlGhost.transform.position - new Vector3(0.0f, 0.04f, 0.2f);
            AudioController.sfx.Play(noise_AC, true, false);
            yield return new WaitForSeconds(0.3f);
            girlGhost_Renderer.enabled = false;
            noiseScript.enabled = false;
            yield return new WaitForSeconds(0.2f);
            // The last reappearance jumps 0.32 down and 1.6 nearer, drawn at 141/255 opacity.
            girlGhost.transform.position = girlGhost.transform.position - new Vector3(0f, 0.32f, 1.6f);
            girlGhost.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 141.0f / 255.0f);
            girlGhost_Renderer.enabled = true;
            noiseScript.enabled = true;
            AudioController.sfx.Play(noise_AC, true, false);
            yield return new WaitForSeconds(0.4f);
            // Restarts the fade-out from full. MoodFadeOutUpdate writes mood_tk2ds, which
            // FinalBattleSet creates only with the easter egg on a device that is not low-end, the
            // same conditions as this branch.
            alpha = 1.0f;
            UpdateControl.myEvent += MoodFadeOutUpdate;
            girlGhost_Renderer.enabled = false;
            noiseScript.enabled = false;
            yield return new WaitForSeconds(0.8f);
            Labyrinth.instance.EnterBattleZone(true);
        }
        else
        {
            // This branch uses an instantiated noise quad, flashed in 0.04 s bursts, instead of
            // the camera effect.
            yield return new WaitForSeconds(1.5f);
            GameObject girlGhost = (GameObject)Instantiate(girlGhost_Prefab, BriviriaParticleBank.instance.EffectPos_T.position + new Vector3(0, 0.32f - 0.02f, -1.5f), Quaternion.identity);
            Renderer girlGhost_Renderer = girlGhost.GetComponent<Renderer>();
            GameObject noise = (GameObject)Instantiate(noise_Prefab, new Vector3(2, -1.25f, 24.1f), Quaternion.identity);
            Renderer noise_Renderer = noise.GetComponent<Renderer>();
            girlGhost_Renderer.enabled = true;
            noise_Renderer.enabled = true;
            AudioController.sfx.Play(noise_AC, true, false);
            girlGhost.transform.parent = transform;
            yield return new WaitForSeconds(0.04f);
            noise_Renderer.enabled = false;
            yield return new WaitForSeconds(0.52f);
            girlGhost_Renderer.enabled = false;
            noise_Renderer.enabled = true;
            yield return new WaitForSeconds(0.04f);
            noise_Renderer.enabled = false;
            noise_Renderer.enabled = true;
            yield return new WaitForSeconds(0.04f);
            noise_Renderer.enabled = false;
            yield return new WaitForSeconds(0.32f);
            noise_Renderer.enabled = true;
            yield return new WaitForSeconds(0.04f);
            noise_Renderer.enabled = false;
            AudioController.sfx.Play(noise_AC, true, false);
            girlGhost.transform.position = girlGhost.transform.position - new Vector3(0, 0.4f, 2.0f);
            girlGhost.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 141.0f / 255.0f);
            girlGhost_Renderer.enabled = true;
            yield return new WaitForSeconds(0.4f);
            // The battle zone is entered while the ghost is still visible; one more noise flash
            // then hides it.
            Labyrinth.instance.EnterBattleZone(true);
            noise_Renderer.enabled = true;
            yield return new WaitForSeconds(0.04f);
            noise_Renderer.enabled = false;
            girlGhost_Renderer.enabled = false;
        }
    }

    /// <summary>
    /// Asks the two road pieces starting at _lowestFloorID to light their fires, passing 0 to the
    /// first and 0.7 to the second.
    /// </summary>
    void FireOn()
    {
        if (RestoreGameplay.isRestoring)
        {
            for (int i = 0; i < 2; i++)
            {
                if (floor_T[_lowestFloorID + i] != null && floor_T[_lowestFloorID + i].GetComponent<HyakkiRoad>() != null)
                {
                    floor_T[_lowestFloorID + i].GetComponent<HyakkiRoad>().FireOn(_lowestFloorID + i * 0.7f);
                }
            }

            // The restore path returns here so the wrapping loop below does not also run.
            return;
        }

        for (int i = 0; i < 2; i++)
        {
            int targetID = _lowestFloorID + i;
            // Wraps past the last of the four pieces: with _lowestFloorID 3 the targets are pieces
            // 3 and 0.
            if (targetID > 3)
            {
                targetID = targetID - 4;
            }

            if (floor_T[targetID] != null && floor_T[targetID].GetComponent<HyakkiRoad>() != null)
            {
                floor_T[targetID].GetComponent<HyakkiRoad>().FireOn(i * 0.7f);
            }
        }
    }

    void FinalBattleSet()
    {
        // The flag is set before the low-end return, so low-end devices also skip later calls but
        // get no mood background or smoke.
        finalBattle = true;

        if (SystemInformation.IsLowEndDevice)
        {
            Debug.Log("Native.SystemInformation.IsLowEndDevice");
        }
        if (SystemInformation.IsLowEndDevice) return;
        if (useSpecial)
        {
            Debug.Log("useSpecial start");
            background2_GO = (GameObject)(Instantiate(background2T.gameObject, new Vector3(2f, -1.25f, 30.0f), Quaternion.identity));
            mood_tk2ds = background2_GO.GetComponent<tk2dSprite>();
            background2_GO.transform.parent = transform;
            // MoodUpdate raises alpha each frame, fading the red tint in until alpha reaches 1.
            UpdateControl.myEvent += MoodUpdate;
            Debug.Log("useSpecial end");
        }

        smoke = Instantiate(Resources.Load("2DSmoke"), new Vector3(2, -1.5f, GUILib.getLayerZPos(-14)), Quaternion.identity) as GameObject;
        smoke.transform.parent = transform;
        // SetEffect decides whether the smoke just created is shown.
        SetEffect();
    }

    private void MoodUpdate()
    {
        // alpha rises by deltaTime each frame, so going from 0 to 1 takes about one second. Red
        // and opacity follow it, with opacity at half of red.
        alpha += Time.deltaTime;
        mood_tk2ds.color = new Color(alpha, 0.0f, 0.0f, alpha * 0.5f);
        if (alpha >= 1.0f)
        {
            UpdateControl.myEvent -= MoodUpdate;
        }
    }

    private void MoodFadeOutUpdate()
    {
        // Mirror of MoodUpdate: from alpha 1 the tint fades out over about one second, then the
        // handler unsubscribes itself.
        alpha -= Time.deltaTime;
        mood_tk2ds.color = new Color(alpha, 0.0f, 0.0f, alpha * 0.5f);
        if (alpha <= 0.0f)
        {
            UpdateControl.myEvent -= MoodFadeOutUpdate;
        }
    }

    protected override void _UpdateMove()
    {
        _movedTime += Time.deltaTime;

        // The final battle is set up as soon as the displayed wave number reaches the displayed
        // total, even mid-move.
        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave && !finalBattle)
        {
            FinalBattleSet();
        }

        if (_movedTime > MyTerrain.timePerMove)
        {
            // After timePerMove the speed drops by oMoveSpeed per second, so from 5 it reaches
            // zero in about one second.
            MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
            if (MyTerrain.moveSpeed <= 0f)
            {
                // Speed is restored for the next move before this handler unsubscribes itself. The
                // return skips moving the pieces this tick.
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                UpdateControl.myEvent -= _UpdateMove;
                if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave)
                {
                    FireOn();
                    StartCoroutine(GirlGhostEffect());
                }
                else
                {
                    Labyrinth.instance.EnterBattleZone(true);
                }
                return;
            }
        }

        for (int i = 0; i < floor_T.Length; i++)
        {
            // Skips destroyed or missing pieces instead of failing on them.
            if (!floor_T[i]) continue;
            floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);

        }


        if (floor_T[_lowestFloorID] != null)
        {
            // The limit -20.7155 is the first piece's start z (3.2845) minus 24, the same distance
            // a recycled piece is placed beyond the farthest one.
            if (floor_T[_lowestFloorID].position.z < -20.7155f)
            {
                floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 24.0f);
                // Advances the ring of four indices. The piece just moved becomes the farthest:
                // e.g. lowest 0 / highest 3 becomes lowest 1 / highest 0.
                if ((++_lowestFloorID) == floor_T.Length)
                {
                    _lowestFloorID = 0;
                }

                if (_lowestFloorID == 0)
                {
                    _highestFloorID = floor_T.Length - 1;
                }
                else
                {
                    _highestFloorID = _lowestFloorID - 1;
                }
            }
        }
    }

    private void Update()
    {
    }
    public override void SetEffect()
    {
        // Does nothing while smoke is null, e.g. before FinalBattleSet has instantiated it.
        if (smoke != null)
        {
            if (SystemInformation.IsLowEndDevice || Game.Config.CurrentVisualEffectLevel == Game.Config.VisualEffectLevel.Off)
            {
                smoke.SetActive(false);
            }
            else
            {
                smoke.SetActive(true);
            }
        }
    }
}
