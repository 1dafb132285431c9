/*
 * Scrolls four road tiles toward the camera in a grey-fogged corridor and starts a battle each
 * time a move ends. Create sets the textures, speed, fog and tiles, plus a fog effect fixed to the
 * camera. _UpdateMove then shifts every tile back each frame and recycles the tile that falls
 * behind to the front.
 */
using UnityEngine;

public class PaladinTerrian : RepeatTerrain
{
	public Transform background1T;

	public Material bg1_Mat;

	public GameObject fog_go;
	GameObject fogEffect;

    bool finalBattle;

	public override void Create()
	{
		bg1_Mat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);

		SetRoadTexture();

        MyTerrain.myT = transform;
        MyTerrain.moveSpeed = 5f;
        MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;

        LabyrinthCamera.thisCamera.farClipPlane = 80f;

        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(0.49411765f, 0.49411765f, 0.49411765f, 1f);
        RenderSettings.fogStartDistance = 20f;
        RenderSettings.fogEndDistance = 40f;
        
        floor_T = new Transform[4];
        _highestFloorID = 3;
        towerZDifference = 6.5f;
        for (int i = 0; i < 4; i++)
        {
            // Tiles are 26 units apart: z 3.2845, 29.2845, 55.2845 and 81.2845.
            floor_T[i] = Instantiate(roadPrefab, new Vector3(-10f, 8f, 3.2845f + (26f * i)), Quaternion.Euler(270f, 180, 0));
            floor_T[i].parent = MyTerrain.myT;
            floor_T[i].localScale = new Vector3(2, 2, 2);
        }

        GUI3DLib.changeDepth(60);
        Transform ins = Instantiate(background1T);
        GUI3DLib.addGO(-0.0005f, -0.15f, 1.001f, 1f, ins).parent = MyTerrain.myT;
        
        //fog
        fogEffect = Instantiate(fog_go);
        // The fog effect is parented to the camera rather than the terrain root, so OnDestroy
        // removes it explicitly.
        fogEffect.transform.parent = LabyrinthCamera.thisCamera.transform;
        fogEffect.transform.localPosition = new Vector3(0, 0, 1.0f);
        GUI3DLib.changeDepth(5f);
    }

	
    protected override void _UpdateMove()
    {
        _movedTime += Time.deltaTime;

        // After timePerMove, speed drops by oMoveSpeed per second and reaches zero about one
        // second later. It is then restored for the next move, and this frame skips moving the
        // tiles.
        if (_movedTime > MyTerrain.timePerMove)
        {
            MyTerrain.moveSpeed -= (MyTerrain.oMoveSpeed * Time.deltaTime);
            
            if (MyTerrain.moveSpeed <= 0)
            { 
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed; 
                
                // step end				
				UpdateControl.myEvent -= _UpdateMove; 

				Labyrinth.instance.EnterBattleZone();
                return;
            }
        }

        for (int i = 0; i < 4; i++)
		{
			floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - (MyTerrain.moveSpeed * Time.deltaTime));
		}

		// -22.7155 is 3.2845 - 26, one tile length behind the first tile's start. The tile jumps
		// to 26 past the highest one, and the ids advance cyclically: lowest 3 becomes 0 with
		// highest 3, and lowest 1 gives highest 0.
		if (floor_T[_lowestFloorID].position.z < -22.7155f)
		{
			floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x,
                floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 26f);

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
		
	void OnDestroy()
	{
		Destroy(fogEffect);
	}
}
