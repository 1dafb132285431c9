/*
 * Scrolls four floor tiles like the other repeating terrains and adds a wall that marks the final
 * wave. Awake binds the stage textures and registers this object as MyTerrain.instance. Create
 * lays tiles 11.488 apart and starts SetState, which uses the displayed wave index to decide
 * whether SetUpWall attaches the wall to a tile. Once the wall is set up, tile recycling stops. On
 * non-final waves, _UpdateMove stops on time and reruns SetState. On the final wave it brakes as
 * the wall nears the camera and plays the wall's animation before battle.
 */
using UnityEngine;
using System.Collections;

public class PinballShrine : RepeatTerrain
{
    public GameObject wall_Prefab;
    public GameObject wall;

    public GameObject pinballEffect_Prefab;

    public Material mat1;
    public Material mat2;

    GameObject dragonHead;
    GameObject pinballEffect;

    /// <summary>
    /// Once true, tiles stop wrapping, so the tile carrying the wall keeps its place.
    /// </summary>
    bool isWallSetup = false;
    
    void Awake()
    {
        mat1.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
        mat2.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
        mat2.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);

        MyTerrain.instance = this;
    }

    public override void Create()
    {
        MyTerrain.myT = transform;
        MyTerrain.moveSpeed = 5f;
        MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;

        LabyrinthCamera.thisCamera.farClipPlane = 30f;
        RenderSettings.fogStartDistance = 10f;
        RenderSettings.fogEndDistance = 30f;
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(0f, 0f, 0f, 1f);

        floor_T = new Transform[4];
        _highestFloorID = 3;
        for (int i = 0; i < 4; i++)
        {
            floor_T[i] = Instantiate(roadPrefab, new Vector3(-9.8f, 8f, 3.2845f + (11.488f * i)), Quaternion.Euler(0, 180, 0));
            floor_T[i].localScale = new Vector3(0.8f, 0.8f, 0.8f);
            floor_T[i].parent = MyTerrain.myT;
        }

        // Lowers the whole terrain root slightly, which shifts every tile with it.
        MyTerrain.myT.position += new Vector3(0, -0.164774f, 0);

        GUI3DLib.changeDepth(5f);
        CoroutineControl.instance.StartCoroutine(SetState());
    }
    
    IEnumerator SetState()
    {
        // A zero-second wait still defers the check to a later frame.
        yield return new WaitForSeconds(0f);
        // On a single-wave stage the wall appears at once, in its end state when restoring.
        if (Labyrinth.instance.displayTotalWave == 1)
        {
            if (!RestoreGameplay.isRestoring)
            {
                SetUpWall();
            }
            else
            {
                SetUpWall(true);
            }   
            yield break;
        }
        // The wall is placed on the wave before the last (index + 1 == total), so it is already
        // ahead on the floor. On the last wave itself it goes straight to end mode. With 5 waves,
        // index 4 places it, index 5 uses end mode, and 1 to 3 do nothing.
        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] < Labyrinth.instance.displayTotalWave)
        {
            if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] + 1 == Labyrinth.instance.displayTotalWave)
            {
                SetUpWall();    
            }            
        }
        else if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave)
        {
            SetUpWall(true);
        }
    }

    /// <summary>
    /// Picks the tile that carries the wall. When stopped mid-route, that is the tile farthest
    /// ahead in z. At the end, it is tile 1, after every tile moves 6 back and tiles 2 and 3 are
    /// hidden.
    /// </summary>
    private void SetUpWall(bool animationEnd = false)
    {
        int tempInt = 0;

        // When stoped earlier
        if (!animationEnd)
        {
            for (int i = 0; i < 4; i++)
            {
                // Strict > keeps the lower index when z values tie.
                if (floor_T[i].transform.position.z > floor_T[tempInt].transform.position.z)
                {
                    tempInt = i;
                }
            }
        }
        // When reach to end
        else
        {
            tempInt = 1;

            for (int i = 0; i < 4; i++)
            {
                floor_T[i].transform.position -= new Vector3(0f, 0, 6.0f);

                if (i > 1)
                {
                    floor_T[i].gameObject.SetActive(false);
                }
            }
        }

        wall = Instantiate(wall_Prefab);
        wall.SetActive(true);
        wall.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        // The wall rides with its tile, so it scrolls with the floor until recycling stops.
        wall.transform.parent = floor_T[tempInt];
        wall.transform.localEulerAngles = new Vector3(0, 0, 0);
        wall.transform.localPosition = new Vector3(0, 0.05f, -10.2f);

        isWallSetup = true;
        if (animationEnd)
        {
            // Started on this object, unlike SetState, which runs on CoroutineControl.
            StartCoroutine(EndMoveAniamtion());
        }
    }

    /// <summary>
    /// Waits a frame, then plays PinBallAniEnd and enables the Animator.
    /// </summary>
    IEnumerator EndMoveAniamtion()
    {
        yield return new WaitForSeconds(0f);

        wall.GetComponent<Animator>().Play("PinBallAniEnd");
        wall.GetComponent<Animator>().enabled = true;

    }

    /// <summary>
    /// Plays PinBallMoveAni and enters battle 2.8333333 s later. It runs only from the final-wave
    /// stop.
    /// </summary>
    IEnumerator BossApperAniamtion()
    {
        wall.GetComponent<Animator>().Play("PinBallMoveAni");
        wall.GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(2.8333333f);
        Labyrinth.instance.EnterBattleZone();
    }

    protected override void _UpdateMove()
    {
        // Non-final waves stop on time, as in other terrains. The final wave stops by distance to
        // the wall and needs wall to exist, which SetState arranges on the earlier waves.
        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] != Labyrinth.instance.displayTotalWave)
        {
            _movedTime += Time.deltaTime;

            if (_movedTime > MyTerrain.timePerMove)
            {
                MyTerrain.moveSpeed -= (MyTerrain.oMoveSpeed * Time.deltaTime);

                if (MyTerrain.moveSpeed <= 0)
                {
                    MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;

                    // step end				
                    UpdateControl.myEvent -= _UpdateMove;

                    // Reruns SetState after each stop so the wall can be placed once the next wave
                    // is the last.
                    CoroutineControl.instance.StartCoroutine(SetState());

                    Labyrinth.instance.EnterBattleZone();
                    return;
                }
            }
        }
        else
        {
            _movedTime += Time.deltaTime;
            
            // Braking starts once the wall is less than 18.488 units ahead of the camera in z.
            // Speed then reaches zero about one second later, and battle waits for the wall
            // animation.
            if ((LabyrinthCamera.thisCamera.transform.position.z + 18.488f) > wall.transform.position.z)
            {
                MyTerrain.moveSpeed -= (MyTerrain.oMoveSpeed * Time.deltaTime);

                if (MyTerrain.moveSpeed <= 0)
                {
                    MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                    UpdateControl.myEvent -= _UpdateMove;
                    
                    StartCoroutine(BossApperAniamtion());
                    return;
                }
            }
        }

        for (int i = 0; i < 4; i++)
        {
            floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - (MyTerrain.moveSpeed * Time.deltaTime));
        }

        // -8.2035 is 3.2845 - 11.488, one tile behind the first tile's start. Wrapping and id
        // rotation work as in the other terrains but halt once the wall is set up.
        if (floor_T[_lowestFloorID].position.z < -8.2035f && !isWallSetup)
        {
            floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x,
                floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 11.488f);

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
}
