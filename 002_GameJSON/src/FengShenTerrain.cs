/*
 * Builds and scrolls a layered stage scene: four road segments are recycled as they slide toward
 * the camera, while a stack of backdrop prefabs is instantiated once behind them. Awake patches
 * shared materials and registers the component in MyTerrain.instance. Create sets the shared
 * MyTerrain speed, camera clip and fog, builds the road through CreateRoad, and wraps each
 * backdrop with GUI3DLib at a depth that falls layer by layer. _UpdateMove moves the segments each
 * frame and brakes after MyTerrain.timePerMove. It then removes itself from UpdateControl.myEvent
 * and calls Labyrinth.instance.EnterBattleZone(true).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FengShenTerrain : RepeatTerrain
{   
    /// <summary>
    /// Backdrop prefabs. Create instantiates backGround11T first at depth 60 and steps down to
    /// backGround0T at depth 49, so higher-numbered fields get larger depth values.
    /// </summary>
    public Transform backGround0T;
    public Transform backGround1T;
    public Transform backGround2T;
    public Transform backGround3T;
    public Transform backGround4T;
    public Transform backGround5T;
    public Transform backGround6T;
    public Transform backGround7T;
    public Transform backGround8T;
    public Transform backGround9T;
    public Transform backGround10T;
    public Transform backGround11T;
    /// <summary>
    /// Create overwrites background1_GO for every backdrop, so after Create it holds the wrapper of
    /// the backGround0T layer.
    /// </summary>
    public GameObject background1_GO;
    public GameObject background2_GO;
    /// <summary>
    /// Lays four road segments 19.78 units apart along z, from 3.2845 to 62.6245 (3.2845 + 19.78 *
    /// 3). It marks index 3 as the farthest one so _UpdateMove can recycle the segments in ring
    /// order.
    /// </summary>
    protected void CreateRoad()
	{
		floor_T = new Transform[4];
		_highestFloorID = 3;
		for(int i = 0; i < 4; i++)
		{
            floor_T[i] = Instantiate(roadPrefab, new Vector3(-10f, 8f, 3.2845f + 19.78f * i), Quaternion.Euler(-90, 0f, 0f));
            // GetComponentsInChildren returns the segment root and its active descendants; each
            // one named ChainObject gets its own delayed animation start.
            Transform[] tmpTs = floor_T[i].GetComponentsInChildren<Transform>();
            foreach(Transform t in tmpTs)
            {
                if(t.name == "ChainObject")
                {
                    StartCoroutine(DelayPlayAnimation(t));
                }
            }
			// Scaling the root does not move its position, so the spacing set above holds.
			// Assigning parent keeps world position, so segments stay where placed but now move
			// with MyTerrain.myT.
			floor_T[i].localScale = new Vector3(1.6f, 1.6f, 1.6f);
			floor_T[i].parent = MyTerrain.myT;
		}
	}
    /// <summary>
    /// Waits a random 0 to 1 second and plays at 0.8 to 1 times speed so the chains do not swing in
    /// step. The object must carry an Animation component with a clip named FengShenChainAnimation,
    /// or the indexer and Play calls fail.
    /// </summary>
    private IEnumerator DelayPlayAnimation(Transform t)
    {   
        yield return new WaitForSeconds(Random.Range(0f, 1f));
        Animation t_Animation = t.GetComponent<Animation>();
        t_Animation["FengShenChainAnimation"].speed = Random.Range(0.8f, 1f);
        t_Animation.Play("FengShenChainAnimation");
    }
    void Awake()
    {
        // sharedMaterial is the asset used by every renderer that references it, so these stage
        // textures reach each backGround1T copy that Create instantiates.
        Material background_Mat = backGround1T.GetComponent<Renderer>().sharedMaterial;
        background_Mat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
        background_Mat.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);

        SetRoadTexture();
        // The true argument includes inactive children. The renderer at index 1 receives the main
        // texture of index 0 after SetRoadTexture has run, so the prefab needs at least two
        // renderers.
        Renderer[] _renderers = roadPrefab.GetComponentsInChildren<Renderer>(true);
        _renderers[1].GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", _renderers[0].GetComponent<Renderer>().sharedMaterial.mainTexture);
        
        MyTerrain.instance = this;
    }

	public override void Create()
	{
        // Set before anything else, because CreateRoad and every backdrop below parent their
        // objects under MyTerrain.myT.
        MyTerrain.myT = transform;
		MyTerrain.moveSpeed = 5f;
		// oMoveSpeed keeps the starting speed. _UpdateMove uses it both as the braking rate and as
		// the value restored when the movement stops.
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
		LabyrinthCamera.thisCamera.farClipPlane = 600;
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(0.3529412f, 0.39607843f, 0.39607843f, 1f);
        CreateRoad();
        towerZDifference = 3;

        //反射
        GUI3DLib.changeDepth(60f);
        // The reflection layer only shifts the root mesh pivot by -420 on z and moves the root
        // +420, with no child loop, before GUI3DLib wraps it at depth 60.
        Transform backGround = (Transform)Instantiate(backGround11T);
        Transform[] allBackGroundChild = new Transform[4];
        allBackGroundChild = backGround.GetComponentsInChildren<Transform>();
        // MeshFilter.mesh returns a per-object mesh copy, so moving the pivot leaves the prefab's
        // shared mesh untouched.
        ModifyMesh.ChangePivotPoint(backGround.GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -420f));
        Transform t_T = GUI3DLib.addGO(-0.0005f, -0.05f, 1.001f, 0.7f, backGround);
        backGround.Translate(0, 0, 420);
        t_T.parent = MyTerrain.myT;
        
        //背景砖
        GUI3DLib.changeDepth(59f);
        backGround = (Transform)Instantiate(backGround10T);
        allBackGroundChild = new Transform[4];
        allBackGroundChild = backGround.GetComponentsInChildren<Transform>();
        // Index 0 of GetComponentsInChildren is the root itself, so the loop covers the root plus
        // childCount further entries. The root also moves +400 here and again after wrapping.
        for (int i = 0; i < backGround.transform.childCount + 1; i++)
        {
            if (i != 0)
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -400f));
            else
            {
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -400f));
                allBackGroundChild[i].Translate(0, 0, 400);
            }
        }
        t_T = GUI3DLib.addGO(-0.0005f, 0.2f, 1.001f, 0.2f, backGround);
        backGround.Translate(0, 0, 400);
        t_T.parent = MyTerrain.myT;
        background1_GO = t_T.gameObject;
        background1_GO.AddComponent<moveBackground>();
        // Both size arguments are 1024 times the wrapper's local x scale. Only this layer and the
        // backGround9T, 1T and 0T layers get moveBackground, with last arguments 0.0075, 0.005,
        // 0.0025 and 0.0025.
        background1_GO.GetComponent<moveBackground>().Mystart(1024f * background1_GO.transform.localScale.x, 1024f * background1_GO.transform.localScale.x, 1, 0.0075f);
        // Only the instantiated root is put on layer 10; its children and the GUI3DLib wrapper
        // keep their layers.
        backGround.gameObject.layer = 10;

        //主体背景
        GUI3DLib.changeDepth(58);
        backGround = (Transform)Instantiate(backGround9T);
        allBackGroundChild = new Transform[4];
        allBackGroundChild = backGround.GetComponentsInChildren<Transform>();
        for (int i = 0; i < backGround.transform.childCount + 1; i++)
        {
            if (i != 0)
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -400f));
            else
            {
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -400f));
                allBackGroundChild[i].Translate(0, 0, 400);
            }
        }
        t_T = GUI3DLib.addGO(-0.0005f, 0.25f, 1.001f, 0.25f, backGround);
        backGround.Translate(0, 0, 400);
        t_T.parent = MyTerrain.myT;
        background1_GO = t_T.gameObject;
        background1_GO.AddComponent<moveBackground>();
        background1_GO.GetComponent<moveBackground>().Mystart(1024f * background1_GO.transform.localScale.x, 1024f * background1_GO.transform.localScale.x, 1, 0.005f);
        backGround.gameObject.layer = 10;

        //竹子
        GUI3DLib.changeDepth(57);
        backGround = (Transform)Instantiate(backGround8T);
        allBackGroundChild = new Transform[4];
        allBackGroundChild = backGround.GetComponentsInChildren<Transform>();
        // From this layer on, the root moves -200 inside the loop and +200 after wrapping, equal
        // and opposite along its local z, while every mesh pivot stays shifted by -200.
        for (int i = 0; i < backGround.transform.childCount + 1; i++)
        {
            if (i != 0)
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
            else
            {
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
                allBackGroundChild[i].Translate(0, 0, -200);
            }
        }
        t_T = GUI3DLib.addGO(-0.0005f, 0.3f, 1.001f, 0.25f, backGround);
        backGround.Translate(0, 0, 200);
        t_T.parent = MyTerrain.myT;
        // This layer gets no moveBackground component.
        background1_GO = t_T.gameObject;
        backGround.gameObject.layer = 10;

        //莲花
        GUI3DLib.changeDepth(56);
        backGround = (Transform)Instantiate(backGround7T);
        allBackGroundChild = new Transform[4];
        allBackGroundChild = backGround.GetComponentsInChildren<Transform>();
        for (int i = 0; i < backGround.transform.childCount + 1; i++)
        {
            if (i != 0)
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
            else
            {
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
                allBackGroundChild[i].Translate(0, 0, -200);
            }
        }
        t_T = GUI3DLib.addGO(-0.0005f, 0.3f, 1.001f, 0.25f, backGround);
        backGround.Translate(0, 0, 200);
        t_T.parent = MyTerrain.myT;
        background1_GO = t_T.gameObject;
        backGround.gameObject.layer = 10;

        //先知
        GUI3DLib.changeDepth(55f);
        backGround = (Transform)Instantiate(backGround6T);
        allBackGroundChild = new Transform[4];
        allBackGroundChild = backGround.GetComponentsInChildren<Transform>();
        for (int i = 0; i < backGround.transform.childCount + 1; i++)
        {
            if (i != 0)
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
            else
            {
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
                allBackGroundChild[i].Translate(0, 0, -200);
            }
        }
        t_T = GUI3DLib.addGO(-0.0005f, 0.35f, 1.001f, 0.2f, backGround);
        backGround.Translate(0, 0, 200);
        t_T.parent = MyTerrain.myT;
        background1_GO = t_T.gameObject;
        backGround.gameObject.layer = 10;

        //丹炉
        GUI3DLib.changeDepth(54f);
        backGround = (Transform)Instantiate(backGround5T);
        allBackGroundChild = new Transform[4];
        allBackGroundChild = backGround.GetComponentsInChildren<Transform>();
        for (int i = 0; i < backGround.transform.childCount + 1; i++)
        {
            if (i != 0)
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
            else
            {
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
                allBackGroundChild[i].Translate(0, 0, -200);
            }
        }
        // Unlike the other layers, this wrapper uses 0.1 and 0.8 for its first and third arguments
        // instead of -0.0005 and 1.001.
        t_T = GUI3DLib.addGO(0.1f, 0.25f, 0.8f, 0.4f, backGround);
        backGround.Translate(0, 0, 200);
        t_T.parent = MyTerrain.myT;
        background1_GO = t_T.gameObject;
        backGround.gameObject.layer = 10;

        //鲲
        GUI3DLib.changeDepth(53f);
        backGround = (Transform)Instantiate(backGround4T);
        allBackGroundChild = new Transform[4];
        allBackGroundChild = backGround.GetComponentsInChildren<Transform>();
        for (int i = 0; i < backGround.transform.childCount + 1; i++)
        {
            if (i != 0)
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
            else
            {
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
                allBackGroundChild[i].Translate(0, 0, -200);
            }
        }
        t_T = GUI3DLib.addGO(-0.0005f, 0.4f, 1.001f, 0.3f, backGround);
        backGround.Translate(0, 0, 200);
        t_T.parent = MyTerrain.myT;
        background1_GO = t_T.gameObject;
        backGround.gameObject.layer = 10;

        //乾坤图
        GUI3DLib.changeDepth(52f);
        backGround = (Transform)Instantiate(backGround3T);
        allBackGroundChild = new Transform[4];
        allBackGroundChild = backGround.GetComponentsInChildren<Transform>();
        for (int i = 0; i < backGround.transform.childCount + 1; i++)
        {
            if (i != 0)
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
            else
            {
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
                allBackGroundChild[i].Translate(0, 0, -200);
            }
        }
        t_T = GUI3DLib.addGO(-0.0005f, -0.05f, 1.001f, 0.85f, backGround);
        backGround.Translate(0, 0, 200);
        t_T.parent = MyTerrain.myT;
        background1_GO = t_T.gameObject;
        backGround.gameObject.layer = 10;

        //仙鹤
        GUI3DLib.changeDepth(51f);
        backGround = (Transform)Instantiate(backGround2T);
        allBackGroundChild = new Transform[4];
        allBackGroundChild = backGround.GetComponentsInChildren<Transform>();
        for (int i = 0; i < backGround.transform.childCount + 1; i++)
        {
            if (i != 0)
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
            else
            {
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
                allBackGroundChild[i].Translate(0, 0, -200);
            }
        }
        t_T = GUI3DLib.addGO(-0.0005f, 0.2f, 1.001f, 0.4f, backGround);
        backGround.Translate(0, 0, 200);
        t_T.parent = MyTerrain.myT;
        background1_GO = t_T.gameObject;
        backGround.gameObject.layer = 10;

        GUI3DLib.changeDepth(50f);
        backGround = (Transform)Instantiate(backGround1T);
        allBackGroundChild = new Transform[4];
        allBackGroundChild = backGround.GetComponentsInChildren<Transform>();
        for (int i = 0; i < backGround.transform.childCount + 1; i++)
        {
            if (i != 0)
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
            else
            {
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
                allBackGroundChild[i].Translate(0, 0, -200);
            }
        }
        t_T = GUI3DLib.addGO(-0.0005f, 0.3f, 1.001f, 0.3f, backGround);
        backGround.Translate(0, 0, 200);
        t_T.parent = MyTerrain.myT;
        background1_GO = t_T.gameObject;
        background1_GO.AddComponent<moveBackground>();
        background1_GO.GetComponent<moveBackground>().Mystart(1024f * background1_GO.transform.localScale.x, 1024f * background1_GO.transform.localScale.x, 1, 0.0025f);
        backGround.gameObject.layer = 10;

        GUI3DLib.changeDepth(49f);
        backGround = (Transform)Instantiate(backGround0T);
        allBackGroundChild = new Transform[4];
        allBackGroundChild = backGround.GetComponentsInChildren<Transform>();
        for (int i = 0; i < backGround.transform.childCount + 1; i++)
        {
            if (i != 0)
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
            else
            {
                ModifyMesh.ChangePivotPoint(allBackGroundChild[i].GetComponent<MeshFilter>().mesh, new Vector3(0f, 0f, -200f));
                allBackGroundChild[i].Translate(0, 0, -200);
            }
        }
        t_T = GUI3DLib.addGO(-0.0005f, 0.15f, 1.001f, 0.3f, backGround);
        backGround.Translate(0, 0, 200);
        t_T.parent = MyTerrain.myT;
        background1_GO = t_T.gameObject;
        background1_GO.AddComponent<moveBackground>();
        background1_GO.GetComponent<moveBackground>().Mystart(1024f * background1_GO.transform.localScale.x, 1024f * background1_GO.transform.localScale.x, 1, 0.0025f);
        backGround.gameObject.layer = 10;

        // Leaves GUI3DLib depth at 5 for whatever is added after the backdrops.
        GUI3DLib.changeDepth(5f);
    }

	/// <summary>
	/// Each frame first advances _movedTime. Once it exceeds MyTerrain.timePerMove, speed drops by
	/// oMoveSpeed per second, so from 5 it reaches zero after about one second of frames. At zero
	/// the speed is reset, the handler unsubscribes and the battle zone starts, returning before
	/// the floors move that frame.
	/// </summary>
	protected override void _UpdateMove()
	{
		_movedTime += Time.deltaTime;
		if(_movedTime > MyTerrain.timePerMove)
		{
			MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
			if(MyTerrain.moveSpeed <= 0)
			{
				MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
				UpdateControl.myEvent -= _UpdateMove;
                Labyrinth.instance.EnterBattleZone(true);
				return;
			}
		}

		for(int i = 0; i < 4; i++)
        {
            // All four segments move toward negative z by speed times frame time; x and y stay
            // fixed.
            floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
        }

		// -16.4955 is the start z 3.2845 minus one spacing of 19.78, so a segment is recycled once
		// it has slid a full length past the first slot.
		if(floor_T[_lowestFloorID].position.z < -16.4955f)
		{
			// The lowest segment is placed one spacing beyond the highest. Example: with lowest 0
			// and highest 3, segment 0 moves to segment 3's z + 19.78, lowest becomes 1 and
			// highest becomes 0, which keeps highest just before lowest in the ring.
			floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 19.78f);
			_lowestFloorID += 1;
			if(_lowestFloorID == 4) _lowestFloorID = 0;
			
			if(_lowestFloorID == 0) _highestFloorID = 3;
			else _highestFloorID = _lowestFloorID - 1;
		}
    }
}
