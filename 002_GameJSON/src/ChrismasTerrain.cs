/*
 * Builds a slow, fogged road that scrolls before a battle zone starts. Create binds stage textures
 * to the background and building materials, turns on linear-range fog, places four scaled road
 * segments and adds a background image. While subscribed to UpdateControl.myEvent, _UpdateMove
 * scrolls and recycles the segments. After MyTerrain.timePerMove it decelerates to zero, then
 * starts BossWaveAnimation and calls EnterBattleZone.
 */
using System. Collections;
using System. Collections.Generic;
using UnityEngine;

public class ChrismasTerrain : RepeatTerrain
{
    public Transform background1T;
    public Material bg_Mat;

    public Material building_Mat;
    bool finalBattle;

    public override void Create()
    {
        bg_Mat.SetTexture("_MainTex", Labyrinth.instance.stage2_RGB4);
        building_Mat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
        building_Mat.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);

        SetRoadTexture();

        MyTerrain.myT = this.transform;
        // The speed is 1/3 unit per second, and it is also the braking rate, so the road still
        // stops about one second after braking starts.
        MyTerrain.moveSpeed = 1f / 3f;
        MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;

        LabyrinthCamera.thisCamera.farClipPlane = 600f;
        // The fog fades from a distance of 10 to 30 in a dark blue of RGB 19, 24 and 54 out of
        // 255.
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(19f / 255f, 24f / 255f, 54f / 255f, 1);
        RenderSettings.fogStartDistance = 10f;
        RenderSettings.fogEndDistance = 30f;
        floor_T = new Transform[4];
        _highestFloorID = 3;
        towerZDifference = 6.5f;

        for (int i = 0; i < 4; i++)
        {
            // Segments are 5.81 × 1.8 = 10.458 apart to match the 1.8 scale; i = 3 gives z =
            // 3.2845 + 31.374 = 34.6585.
            floor_T[i] = Instantiate(roadPrefab, new Vector3(-10, 9.85f, 3.2845f + 5.81f * i * 1.8f), Quaternion.Euler(0, 0, 0));
            floor_T[i].localScale = new Vector3(1.8f, 1.8f, 1.8f);
            floor_T[i].parent = MyTerrain.myT;
        }
        
        GUI3DLib.changeDepth(150);
        Transform background1 = Instantiate(background1T);
        Transform image = GUI3DLib.addGO(0f, -0.162f, 1f, 1.005f, background1);
        image.parent = MyTerrain.myT;
        GUI3DLib.changeDepth(5);
    }

    /// <summary>
    /// Hides one child renderer on every segment for 1.5 seconds, then shows it again.
    /// </summary>
    IEnumerator BossWaveAnimation()
    {
        foreach (var q in floor_T)
        {
            // Index 4 counts the segment root as element 0, so each segment needs at least five
            // transforms in its hierarchy.
            q.GetComponentsInChildren<Transform>()[4].GetComponent<Renderer>().enabled = false;
        }
        yield return new WaitForSeconds(1.5f);

        foreach (var q in floor_T)
        {
            q.GetComponentsInChildren<Transform>()[4].GetComponent<Renderer>().enabled = true;
        }

    }

    override protected void _UpdateMove()
    {
        _movedTime += Time.deltaTime;

        if (_movedTime > MyTerrain.timePerMove)
        {
            MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;

            if (MyTerrain.moveSpeed <= 0)
            {
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                UpdateControl.myEvent -= _UpdateMove;
                // The coroutine runs on CoroutineControl.instance, so its 1.5 s wait does not rely
                // on this component; it starts before EnterBattleZone on the same tick.
                CoroutineControl.instance.StartCoroutine(BossWaveAnimation());
                Labyrinth.instance.EnterBattleZone(true);
                return;
            }
        }

        for (int i = 0; i < 4; i++)
        {
            floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }

        // −7.1825 is 3.2845 minus the recycle step 10.467; once past it, the rearmost segment
        // moves 10.467 ahead of the frontmost.
        if (floor_T[_lowestFloorID].position.z < -7.1825f)
        {
            floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 10.467f);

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
                // Keeps the frontmost index directly behind the rearmost in the ring 0..3; lowest
                // 0 pairs with highest 3.
                _highestFloorID = _lowestFloorID - 1;
            }
        }
    }
}
