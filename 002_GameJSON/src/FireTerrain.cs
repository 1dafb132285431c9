/*
 * Sets up a fire-themed stage. Awake loads smoke, mask and tower textures into shared materials.
 * Create places the terrain root, four road segments, six towers on each side and two backdrop
 * layers under MyTerrain.myT, and sets the shared MyTerrain speed, camera far clip and black fog.
 */
using UnityEngine;

public class FireTerrain : RepeatTerrain
{
    public Material backgroundMat2;
    public Transform background1T;

    [HideInInspector]
	public Material floor_Mat;

	public float floorTexOffsetY;
	float yTextureScale;
    Vector2[] mouthObjectUV;
    Vector2[] towerObjectUV;
    Vector2[] roadObjectUV;
    void Awake()
    {
        Material background_Mat = background1T.GetComponent<Renderer>().sharedMaterial;
        background_Mat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);

        // The current floor's stage scene, cast to int, picks which stage texture set the tower
        // loads below.
        int fireType = (int)Game.runtimeData.currentFloor.stage.scene;

        backgroundMat2.SetTexture("_MainTex", ResourcesManager.TextureLoader.LoadMiscTexture("smoke(1)_T512_RGBA2_R"));
        backgroundMat2.SetTexture("_Mask", ResourcesManager.TextureLoader.LoadMiscTexture("smoke_maskV2_T128_RGBA4_R"));

        // Writing sharedMaterials changes the prefab's material assets, so each tower instantiated
        // in Create uses these textures; indices 0 and 1 must both exist.
        towerPrefab.GetComponent<Renderer>().sharedMaterials[0].mainTexture = ResourcesManager.StageTextureLoader.Load(fireType, "road_texture3_T128_RGB4");
        towerPrefab.GetComponent<Renderer>().sharedMaterials[1].mainTexture = ResourcesManager.StageTextureLoader.Load(fireType, "road_mouth_T128_RGB4");

        SetRoadTexture();
        MyTerrain.instance = this;
    }

	public override void Create()
	{
		transform.position = new Vector3(-4.794434f, -2.654476f, 9.556231f);
		MyTerrain.instance = this;
        MyTerrain.myT = transform;
		MyTerrain.moveSpeed = 5f;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
		LabyrinthCamera.thisCamera.farClipPlane = 71;
        RenderSettings.fog = true;
        RenderSettings.fogColor = Color.black;
		floor_T = new Transform[4];
		_highestFloorID = 3;
		leftTower_Ts = new Transform[6];
		rightTower_Ts = new Transform[6];
		for(int i = 0; i < 4; i++)
		{
            // Segments are 16.38 apart on z, from 3.2845 to 52.4245 (3.2845 + 16.38 * 3), with
            // index 3 marked highest.
            floor_T[i] = Instantiate(roadPrefab, new Vector3(-10f, 8f, 3.2845f + 16.38f * i), Quaternion.identity);
			floor_T[i].localScale = new Vector3(35f, 30f, 30f);
			floor_T[i].parent = MyTerrain.myT;
		}

		for(int i = 0; i < leftTower_Ts.Length; i++)
        {
            // Towers sit one towerZDifference apart from z 17.2845, each shifted by up to half a
            // spacing either way, with a random yaw. The scale multiplier ranges from 10 to 26.
            leftTower_Ts[i] = Instantiate(towerPrefab, new Vector3(-14.462963f, 7.7f, 17.2845f + i * towerZDifference + Random.Range(-towerZDifference / 2f, towerZDifference / 2f)), Quaternion.Euler(-90f, Random.Range(0f, 360f), 0f));
			leftTower_Ts[i].localScale *= 10f + Random.Range(0f, 16);
			leftTower_Ts[i].parent = MyTerrain.myT;
		}
		for(int i = 0; i < rightTower_Ts.Length; i++)
        {
            rightTower_Ts[i] = Instantiate(towerPrefab, new Vector3(-5.537037f, 7.7f, 17.2845f + i * towerZDifference + Random.Range(-towerZDifference / 2f, towerZDifference / 2f)), Quaternion.Euler(-90f, Random.Range(0f, 360f), 0f));
			rightTower_Ts[i].localScale *= 10f + Random.Range(0f, 16);
			rightTower_Ts[i].parent = MyTerrain.myT;
		}

        //背景
        GUI3DLib.changeDepth(50);
        GUI3DLib.addGO(-0.0005f, 0, 1.001f, 0.66666f, (Transform)Instantiate(background1T)).parent = MyTerrain.myT;

        GUI3DLib.changeDepth(49);
        Float4 rect = new Float4(0f, 0f, 1f, 0.88f);
        // The return value of addPic is not used; the code reads JO.tmpT and JO.tmpGO afterwards
        // to parent the smoke layer and put it on layer 10.
        GUI3DLib.addPic(-0.0005f, 0, 1.001f, 0.78f, backgroundMat2, rect);
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;

        GUI3DLib.changeDepth(5f);

        // The offset speed is set on the shared material, so it applies to every renderer using
        // backgroundMat2.
        backgroundMat2.SetFloat("_OffSetSpeedY", 0.7f);
    }

    void Update()
    {
    }
}
