/*
 * Builds and animates a scrolling stage on top of a tower. Create stacks background layers at set
 * GUI depths, places a large enemy image, and calls CreateRoad, which lays four road segments
 * under one parent and subscribes UpdateRoad to UpdateControl.myEvent. _UpdateMove scrolls the
 * segments and recycles the rear one to the front until MyTerrain.moveSpeed decays to zero. On the
 * last displayed wave of a fake-enemy floor, the stop starts the boss sequence instead: the road
 * tilts, the terrain drops, and SwapBoss gives bigEnemy_R to the battle-zone enemy. Per-frame
 * handlers subscribe to UpdateControl.myEvent and unsubscribe themselves once they reach their
 * target.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TopOfTower
:
RepeatTerrain
{
	public Transform backGround1T;
	public Transform backGround2T;
	public Transform backGround3T;
	public Transform backGround5T;
	public Transform backGround7T;
	public Transform backGround8T;
	public Transform background1_T;
	public Transform background2_T;
	public Transform background3_T;
	public Transform background5_T;
	public Transform background7_T;
	/// <summary>
	/// Empty parent made in CreateRoad that holds all four road segments, so BigBossEffect and
	/// SetTower can tilt the road as one unit; OnDestroy destroys it.
	/// </summary>
	Transform roadPerfeb;
	public Transform bigEnemy_T;
	public Renderer bigEnemy_R;
	public Renderer fog_R;
	
	/// <summary>
	/// Lerp rate for BigBossEffect; it grows by 0.3 per second until it passes 0.7.
	/// </summary>
	float speed;
	/// <summary>
	/// Resting Y of each player monster, indexed like Labyrinth.LevelPlayerMonster; captured in
	/// SetTower and again in _UpdateMove, and used as the target by IconDown and IconUp.
	/// </summary>
	float[] playerMonsterY;
	/// <summary>
	/// Z of the first player monster, read once in SetTower; IconDown eases every monster to this
	/// plus 5.
	/// </summary>
	float playerMonsterZ;
	/// <summary>
	/// Makes the Y snapshot and final-wave setup in _UpdateMove run once per move; cleared when the
	/// move ends.
	/// </summary>
	bool setY;
	/// <summary>
	/// Direction of the UpdateRoad pulse: false raises road alpha toward 0.75, true lowers it
	/// toward 0.4.
	/// </summary>
	bool fadeOut;
	float width;
	float height;
	/// <summary>
	/// Ramping lerp rate for UpdateRoad, reset to 0 at each change of direction.
	/// </summary>
	float speedByRoad;
	float speedByIcon;
	
	public Material road_Mat;
	
	public Transform aniParentT;
    public Texture2D[] wordTex;
    /// <summary>
    /// One particle set per road segment, built in InitParticle.
    /// </summary>
    TopTowerRoadParticle[] roadParticle;

	/// <summary>
	/// Holds the enter-battle-zone and die subscriptions, so monsterMergeEvent can re-add them all
	/// at once.
	/// </summary>
	SkillInstanceEventHandler eventHandler = new SkillInstanceEventHandler();
	
	public TopOfTower()
	:
	base()
	{
	}
    /// <summary>
    /// Segments start 12.115 apart in Z (3.2845, 15.3995, 27.5145, 39.6295), so _highestFloorID = 3
    /// names the front one, which _UpdateMove needs when it recycles a segment.
    /// </summary>
    protected void CreateRoad()
    {
    	
        floor_T = new Transform[4];
        _highestFloorID = 3;
		roadPerfeb = (new GameObject()).transform;
		roadPerfeb.parent = MyTerrain.myT;
		
        for (int i = 0; i < 4; i++)
        {
            floor_T[i] =
            (UnityEngine.Object.Instantiate(roadPrefab,
                               new Vector3(-10, 8, 3.2845f + 12.115f * i),
                               Quaternion.Euler(-90f, 0, 0))) as Transform;
            Mesh _mesh = floor_T[i].GetComponentsInChildren<MeshFilter>()[0].mesh;
            // Index 0 of GetComponentsInChildren is the root, so [1] is the first child below it.
            floor_T[i].GetComponentsInChildren<Transform>()[1].localPosition += new Vector3(0, -120.22612f, 0);
            ModifyMesh.ChangePivotPoint(_mesh, new Vector3(0, -200, 0));
            floor_T[i].localScale = new Vector3(0.075f, 0.075f, 0.3f);
            if (i == 0)
            {
                // The parent moves to segment 0 before any segment is attached, and the parent
                // setter keeps world positions, so tilting roadPerfeb rotates the road around
                // segment 0.
                roadPerfeb.position = floor_T[0].position;
            }
            floor_T[i].parent =  roadPerfeb;
        }
        // Starts at alpha 0.4, the low end of the UpdateRoad pulse.
        road_Mat.color = new Color(1,1f,1f, 0.4f);
        UpdateControl.myEvent += UpdateRoad;
		
		InitParticle();
		
		// Sets the static flag that SetTower and _UpdateMove test before running the boss
		// sequence; nothing here sets it back to false.
		if (
			Game.runtimeData.currentFloor.stage.type == Stage.Type.NORMAL
			&&
			Game.runtimeData.currentFloor.monsterId == 450
			)
		{
			Labyrinth.usingFakeEnemy = true;
		}
    }
    /// <summary>
    /// Each layer gets its GUI3DLib.changeDepth call before its addGOByWidth call, and each is
    /// parented to MyTerrain.myT so later moves of the terrain carry it. SetTower starts last as a
    /// coroutine.
    /// </summary>
    public override void Create()
    {
		SkillInstance.AddMergedMonsterEvent(this, monsterMergeEvent);
		
        // The textures are set on the shared material, so the copy instantiated from backGround1T
        // further down also shows them.
        Material mat = backGround1T.GetComponent<Renderer>().sharedMaterial;
        mat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
        mat.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);
        SetRoadTexture();
        MyTerrain.moveSpeed = 5;
        // The start speed is kept so _UpdateMove can slow down by it each second and restore it
        // afterwards.
        MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
        LabyrinthCamera.thisCamera.farClipPlane = 6000 * 0.1f; //600;
		
        RenderSettings.fog = true;
        // Fog is set for this stage only; OnDestroy puts the start and end distances back to 20
        // and 40.
        RenderSettings.fogColor = new Color(1f / 255f, 6f / 255f, 2f / 255f, 1f);
        RenderSettings.fogStartDistance = 130 * 0.1f; //13;
        RenderSettings.fogEndDistance = 300 * 0.1f; //30;
        towerZDifference = 3;
        GameObject bg = null;
        GUI3DLib.changeDepth(54);
        Transform tt = (UnityEngine.Object.Instantiate(backGround8T)) as Transform;
		ModifyMesh.ChangePivotPoint(tt.GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -420));
        Transform t = GUI3DLib.addGOByWidth(-0.0005f, -0.05f, 1.001f, 0.66666f, tt);
		tt.Translate(0,0,420);
		t.parent = MyTerrain.myT;
        GUI3DLib.changeDepth(62);
        tt = (UnityEngine.Object.Instantiate(backGround7T)) as Transform;
		Transform[] ts = new Transform[4];
		// Index 0 is tt itself, and the loop runs childCount + 1 times; only the root is
		// translated 400 in Z.
		ts = tt.GetComponentsInChildren<Transform>();
		for (int i=0; i < tt.transform.childCount + 1; i++)
		{
			if (i != 0)
			{
				ModifyMesh.ChangePivotPoint(ts[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -400));
			}
			else
			{
				ModifyMesh.ChangePivotPoint(ts[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0, -400));
				ts[i].Translate(0, 0, 400);
			}
		}
        t = GUI3DLib.addGOByWidth(-0.0005f, -0.05f, 1.001f, 0.66666f, tt);
		tt.Translate(0,0,400);
		t.parent = MyTerrain.myT;
        background7_T = t;
        bg = t.gameObject;
        bg.AddComponent<moveBackground>();
        bg.GetComponent<moveBackground>().Mystart(1280f * bg.transform.localScale.x, 1280f * bg.transform.localScale.x, 1, 2.5f*0.01f);
        tt.gameObject.layer = 10;
        GUI3DLib.changeDepth(58);
        tt = (UnityEngine.Object.Instantiate(backGround5T)) as Transform;

        t = GUI3DLib.addGOByWidth(-0.0005f, -0.05f, 1.001f, 0.66666f, tt);
        t.parent = MyTerrain.myT;
        background5_T = t;
        GUI3DLib.changeDepth(54);
        tt = (UnityEngine.Object.Instantiate(backGround3T)) as Transform;

        t = GUI3DLib.addGOByWidth(-0.0005f, -0.05f, 1.001f, 0.66666f, tt);
        t.parent = MyTerrain.myT;
        background3_T = t;
        GUI3DLib.changeDepth(52);
        //Enemy 
        tt = Labyrinth.DrawGUIEnemy(450, ref width, ref height, 1f, 0);
        tt.gameObject.layer = 10;

        t = GUI3DLib.addGOByWidth(-0.0005f, -0.05f, 1.001f, 0.66666f, tt);
        t.eulerAngles = new Vector3(0, 0, 0);
        bigEnemy_T = t; bigEnemy_R = t.GetComponent<Renderer>();
        // Red starts at 0.35; EnemyFadeIn raises it to 1 on the final wave, and SetTower sets full
        // white at once when the stage starts there.
        bigEnemy_R.material.color = new Color(0.35f, 1f, 1f, 1f);

        ModifyMesh.ChangePivotPoint(tt.GetComponent<MeshFilter>().mesh, new Vector3(0, 0.21f, 0));

        // After the pivot change the image tilts 10 degrees on X, like the fog and front layers
        // below it.
        t.eulerAngles = new Vector3(10, 0, 0);
        t.parent = MyTerrain.myT;

        bigEnemy_T = t;
        GUI3DLib.changeDepth(50);
        tt = (UnityEngine.Object.Instantiate(backGround2T)) as Transform;

        t = GUI3DLib.addGOByWidth(-0.0005f, -0.05f, 1.001f, 0.66666f, tt);
        t.parent = MyTerrain.myT;
        t.eulerAngles = new Vector3(0, 0, 0);
        // Its material alpha is what EnemyFadeIn lowers and SetTower sets to 0.35.
        fog_R = t.GetComponent<Renderer>();

        ModifyMesh.ChangePivotPoint(t.GetComponent<MeshFilter>().mesh, new Vector3(0, 100f, 0));
        t.eulerAngles = new Vector3(10f, 0, 0);
        background2_T = t;
        GUI3DLib.changeDepth(49);
        tt = (UnityEngine.Object.Instantiate(backGround1T)) as Transform;

        t = GUI3DLib.addGOByWidth(-0.0005f, -0.05f, 1.001f, 0.66666f, tt);
        t.parent = MyTerrain.myT;
        background1_T = t;
        // The terrain starts raised by 7; BigBossEffect later lerps its Y to -25.19.
        MyTerrain.myT.Translate(0, 7, 0);
        t.eulerAngles = new Vector3(0, 0, 0);
        ModifyMesh.ChangePivotPoint(t.GetComponent<MeshFilter>().mesh, new Vector3(0, -100f, 0));
        t.eulerAngles = new Vector3(10f, 0, 0);
        MyTerrain.myT.localScale = new Vector3(1.1f, 1.1f, 1f);

        CreateRoad();
        GUI3DLib.changeDepth(5f);

        // Runs as a coroutine so SetTower reads player monster positions only after a yield.
        CoroutineControl.instance.StartCoroutine(SetTower());
    }
    /// <summary>
    /// Snapshots the player monsters' Y and the first one's Z, so LevelPlayerMonster must hold at
    /// least one entry. If the displayed wave is already at or past the total on a fake-enemy
    /// floor, the scene is put straight into the end pose that BigBossEffect would reach.
    /// </summary>
    IEnumerator SetTower()
    {
        yield return new WaitForSeconds(0);
        playerMonsterY = new float[Labyrinth.LevelPlayerMonster.Count];
        playerMonsterZ = Labyrinth.LevelPlayerMonster[0].myT.position.z;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            playerMonsterY[i] = Labyrinth.LevelPlayerMonster[i].myT.position.y;

        }
        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] >= Labyrinth.instance.displayTotalWave
			&&
			Labyrinth.usingFakeEnemy)
        {

            roadPerfeb.eulerAngles = new Vector3(45f, 0, 0);
            MyTerrain.myT.position = new Vector3(MyTerrain.myT.position.x, -25.19f, MyTerrain.myT.position.z);
            bigEnemy_R.material.color = new Color(1f, 1f, 1f, 1f);
            fog_R.material.color = new Color(1f, 1f, 1f, 0.35f);
            // SwapBoss waits for the enemy-enter event here, since the battle-zone enemy may not
            // exist yet.
            eventHandler.AddEnterBattleZoneEvent(SwapBoss);
            floor_T[0].position = new Vector3(-10, -11.16812f, 26.33622f);
            floor_T[0].eulerAngles = new Vector3(309.7444f, 0, 0);
            floor_T[1].position = new Vector3(-10, 12.06959f, -1.609622f);
            floor_T[1].eulerAngles = new Vector3(309.7444f, 0, 0);
            floor_T[2].position = new Vector3(-10, 4.323689f, 7.705659f);
            floor_T[2].eulerAngles = new Vector3(309.7444f, 0, 0);
            floor_T[3].position = new Vector3(-10, -3.422211f, 17.02093f);
            floor_T[3].eulerAngles = new Vector3(309.7444f, 0, 0);
        }
    }
    
    /// <summary>
    /// Per frame, eases each monster to 1.4 below its snapshot Y and to playerMonsterZ + 5. The
    /// rate climbs by 2 per second from 0 until it passes 1. A monster snaps once within 0.05 of
    /// the target Y, and the handler unsubscribes after the last monster in the list snaps.
    /// </summary>
    void IconDown()
    {
    	if(speedByIcon < 1) speedByIcon += Time.deltaTime * 2;
    	for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i ++)
    	{
    		Labyrinth.LevelPlayerMonster[i].myT.position = Vector3.Lerp(Labyrinth.LevelPlayerMonster[i].myT.position, new Vector3(Labyrinth.LevelPlayerMonster[i].myT.position.x, playerMonsterY[i] - 1.4f,playerMonsterZ + 5), Time.deltaTime * speedByIcon);
    		if (Labyrinth.LevelPlayerMonster[i].myT.position.y <= playerMonsterY[i] - 1.35f)
    		{
    			Labyrinth.LevelPlayerMonster[i].myT.position = new Vector3(Labyrinth.LevelPlayerMonster[i].myT.position.x,playerMonsterY[i] - 1.4f ,playerMonsterZ + 5);
    			if (i == Labyrinth.LevelPlayerMonster.Count - 1)
    			{
    				UpdateControl.myEvent -= IconDown;
    				speedByIcon = 0;
    			}
    		}
    	}
    }
    /// <summary>
    /// Rate jumps to 2 when below 1, which holds after IconDown left it at 0. The lerp aims at Z +
    /// 5, but the snap at 0.01 from the target Y writes playerMonsterZ itself.
    /// </summary>
    void IconUp()
    {
    	if(speedByIcon < 1) speedByIcon = 2.0f ;
    	for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i ++)
    	{
    		Labyrinth.LevelPlayerMonster[i].myT.position = Vector3.Lerp(Labyrinth.LevelPlayerMonster[i].myT.position, new Vector3(Labyrinth.LevelPlayerMonster[i].myT.position.x, playerMonsterY[i],playerMonsterZ + 5), Time.deltaTime * speedByIcon);
    		if (Labyrinth.LevelPlayerMonster[i].myT.position.y >= playerMonsterY[i] - 0.01f)
    		{
    			Labyrinth.LevelPlayerMonster[i].myT.position = new Vector3(Labyrinth.LevelPlayerMonster[i].myT.position.x,playerMonsterY[i] ,playerMonsterZ);
    			if (i == Labyrinth.LevelPlayerMonster.Count - 1)
    			{
    				UpdateControl.myEvent -= IconUp;
    				speedByIcon = 0;
    			}
    		}
    	}
    }
    
    /// <summary>
    /// Lerp only nears its target and never reaches it, so the direction flips at 0.73 and 0.42
    /// rather than at 0.75 and 0.4. Each flip resets the rate to 0 and it ramps again by 2 per
    /// second.
    /// </summary>
    public void UpdateRoad()
    {
    	if (speedByRoad < 1.0f) speedByRoad += Time.deltaTime * 2;
        if (!fadeOut)
        {
            road_Mat.color = Color.Lerp(road_Mat.color, new Color(1f, 1f, 1f, 0.75f), Time.deltaTime * speedByRoad);
            if (road_Mat.color.a > 0.73f)
            {
                fadeOut = true;
                speedByRoad = 0;
            }
        }
        else
        {
            road_Mat.color = Color.Lerp(road_Mat.color, new Color(1f, 1f, 1f, 0.4f), Time.deltaTime * speedByRoad);
            if (road_Mat.color.a < 0.42f)
            {
                fadeOut = false;
                speedByRoad = 0;
            }
        }
    }
    
    /// <summary>
    /// Red rises and fog alpha falls by about 0.117 per second, so red goes from 0.35 to 1 in about
    /// 5.6 s. The handler ends only when red is at least 1 and alpha at most 0.3, then snaps both
    /// to exact values.
    /// </summary>
    void EnemyFadeIn()
    {
    	bigEnemy_R.material.color += new Color(0.7f * Time.deltaTime/6,0,0,0);
    	fog_R.material.color -= new Color(0,0,0,Time.deltaTime * 0.7f / 6);
    	if (bigEnemy_R.material.color.r >= 1.0f)
    	{
    		if (fog_R.material.color.a <= 0.3f)
    		{
		    	bigEnemy_R.material.color = new Color(1f,1f,1f,1f);
		    	fog_R.material.color = new Color(1f,1f,1f,0.3f);
    			UpdateControl.myEvent -= EnemyFadeIn;
    		}
    	}
    }

    /// <summary>
    /// Once _movedTime passes MyTerrain.timePerMove, speed falls by oMoveSpeed per second, so a
    /// start speed of 5 reaches zero in about one second. Then speed is restored, the handler
    /// unsubscribes, and either the boss sequence or EnterBattleZone follows.
    /// </summary>
    protected override void _UpdateMove()
    {
        _movedTime += Time.deltaTime;
        if (_movedTime > MyTerrain.timePerMove)
        {
        	if(!setY)
        	{
	            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
	            {
	                playerMonsterY[i] = Labyrinth.LevelPlayerMonster[i].myT.position.y;

	            }
        		setY = true;
        		if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave
					&&
					Labyrinth.usingFakeEnemy)
        		{
        			UpdateControl.myEvent += EnemyFadeIn;
        			for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i ++)
	    				Labyrinth.LevelPlayerMonster[i].myT.Translate(0, 0, 5);
        			UpdateControl.myEvent += IconDown;
        		}
        	}
            MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
            if (MyTerrain.moveSpeed <= 0)
            {
            	setY = false;
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                UpdateControl.myEvent -= _UpdateMove;
        		if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave
					&&
        			Labyrinth.usingFakeEnemy)
        		{
		    		CoroutineControl.instance.StartCoroutine(DelayStartBigBossEffect());
	    			return;
        		}
                Labyrinth.instance.EnterBattleZone(true);
                return;
            }
        }
        for (int i = 0; i < 4; i++)
        {
            floor_T[i].position = 
            new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }
        // A segment behind -8.8305 in Z moves to 12.115 ahead of the front one, and the IDs
        // rotate: with lowest 0 and highest 3, segment 0 jumps ahead of segment 3, lowest becomes
        // 1 and highest 0.
        if( floor_T[_lowestFloorID].position.z < -8.8305f)
        {
            floor_T[_lowestFloorID].position = 
                new Vector3(floor_T[_highestFloorID].position.x,
                                floor_T[_highestFloorID].position.y,
                                floor_T[_highestFloorID].position.z + 12.115f);
            if (++_lowestFloorID == 4) _lowestFloorID = 0;
            if (_lowestFloorID == 0) 
                _highestFloorID = 3;
            else 
                _highestFloorID = _lowestFloorID - 1;

        }
    }    
    IEnumerator DelayStartBigBossEffect()
    {
    	yield return new WaitForSeconds(0.4f);
    	// Detaching keeps the road's world position, so BigBossEffect can lower the terrain
    	// without carrying the road down.
    	roadPerfeb.parent = null;
    	UpdateControl.myEvent += BigBossEffect;
    }
    /// <summary>
    /// Lerps the road toward a 40 degree tilt, the terrain toward Y -25.19 and each layer to its
    /// own height. Lerp never reaches -25.19, so the end test uses -25.
    /// </summary>
    public void  BigBossEffect()
    {
    	if (speed < 0.7f) speed +=  0.3f * Time.deltaTime;
  		roadPerfeb.eulerAngles = Vector3.Lerp(roadPerfeb.eulerAngles, new Vector3(40, 0, 0),Time.deltaTime * speed);
  		
  		MyTerrain.myT.position = Vector3.Lerp(MyTerrain.myT.position, new Vector3(MyTerrain.myT.position.x, -25.19f, MyTerrain.myT.position.z),Time.deltaTime * speed);
  		background1_T.localPosition = Vector3.Lerp(background1_T.localPosition, new Vector3(background1_T.localPosition.x, 19f, background1_T.localPosition.z),Time.deltaTime * speed);
  		background5_T.localPosition = Vector3.Lerp(background5_T.localPosition, new Vector3(background5_T.localPosition.x, 8.75f, background5_T.localPosition.z),Time.deltaTime * speed);
  		background7_T.localPosition = Vector3.Lerp(background7_T.localPosition, new Vector3(background7_T.localPosition.x, -56f, background7_T.localPosition.z),Time.deltaTime * speed);
  		bigEnemy_T.localPosition = Vector3.Lerp(bigEnemy_T.localPosition, new Vector3(bigEnemy_T.localPosition.x, 15.77f, bigEnemy_T.localPosition.z),Time.deltaTime * speed);
  		
  		if (MyTerrain.myT.position.y < -25f)
  		{
    		Labyrinth.instance.EnterBattleZone(true);
	    	UpdateControl.myEvent -= BigBossEffect;
	    	UpdateControl.myEvent += IconUp;
	    	SwapBoss();
	    	
			// In guild warfare, an enemy-specific track plays if one exists; otherwise the floor's
			// boss music plays, and _isPlayingSpecialBGM records which.
			if( GuildWarfareManager.GetInstance().isGuildWarfareGamePlay 
			&& Labyrinth.instance.CheckEnemyMonsterBGM() != Sound1.EnemyMonsterBGM.None ) {
				AudioController.bgm.Play( Labyrinth.instance.CheckEnemyMonsterBGM(), true );
				Labyrinth.instance._isPlayingSpecialBGM = true;
			}
			else {
				AudioController.bgm.Play( Game.runtimeData.currentFloor.bossMusic, true );
	    		Labyrinth.instance._isPlayingSpecialBGM = false;
			}
  		}
    }
    
    /// <summary>
    /// Needs BattleZoneEnemy[0]. That enemy's material gets a 1x1 fully transparent texture and its
    /// shadow is hidden, while bigEnemy_R takes its shader and becomes its renderer, so effects on
    /// the enemy now show on the big image.
    /// </summary>
    void SwapBoss()
    {
    	
    	Texture2D tex = new Texture2D(1,1);
    	tex.SetPixel(0,0,new Color(0,0,0,0));
    	tex.Apply();
    	Labyrinth.BattleZoneEnemy[0].myR.sharedMaterial.mainTexture = tex;
    	Labyrinth.BattleZoneEnemy[0].shadowGO.SetActive(false);
    	bigEnemy_R.sharedMaterial.shader = Labyrinth.BattleZoneEnemy[0].myR.sharedMaterial.shader;
    	Labyrinth.BattleZoneEnemy[0].myR = bigEnemy_R;
    	// The helper copies the old parent's world pose, and each parent assignment keeps world
    	// placement, so the big image stays where it is but then follows monsterFaceT.
    	var tempTransform = new GameObject().transform;
    	tempTransform.position = bigEnemy_T.parent.position;
    	tempTransform.rotation = bigEnemy_T.parent.rotation;
    	tempTransform.localScale = bigEnemy_T.parent.localScale;
    	tempTransform.parent = Labyrinth.BattleZoneEnemy[0].monsterFaceT;
		bigEnemy_T.parent = tempTransform;
		
		eventHandler.AddDieEvent(EnemyDie);
    }
    /// <summary>
    /// Returns the big image to the terrain when the enemy dies; the check covers an image already
    /// destroyed.
    /// </summary>
    void EnemyDie(EnemyInstance ei = null)
    {
    	if (bigEnemy_T != null)
    		bigEnemy_T.parent = MyTerrain.myT;
    }
    
	/// <summary>
	/// Registered in Create through AddMergedMonsterEvent; re-adds every handler held by
	/// eventHandler.
	/// </summary>
	void monsterMergeEvent()
	{
		eventHandler.ReAddAll();
	}
    void OnDestroy()
    {
        UpdateControl.myEvent -= UpdateRoad;
        GameObject.Destroy(roadPerfeb.gameObject);
        RenderSettings.fogStartDistance = 20;
        RenderSettings.fogEndDistance = 40;
    }
    
    /// <summary>
    /// Packs wordTex into one atlas with 2 pixels of padding and one shared material. Each road
    /// segment gets a particle set that takes uvRect[0] to [3], so wordTex needs at least four
    /// textures.
    /// </summary>
    void InitParticle()
    {
        Texture2D wordTexture = new Texture2D(256, 256);
        Rect[] uvRect = wordTexture.PackTextures(wordTex, 2);
        var mat = new Material(ShaderLib.instance.vertexTex2Side);
        mat.mainTexture = wordTexture;
		
        roadParticle = new TopTowerRoadParticle[floor_T.Length];
        for (int i = 0; i < floor_T.Length; i ++)
        {
        	
        	roadParticle[i] = new TopTowerRoadParticle().Init(mat, uvRect, floor_T[i], aniParentT);
        }
    	
    }
}
