/*
 * Builds a guild stage from sky and tower backdrops, textured model materials and four floor
 * segments 16.38 apart under floorParent. Each MoveToNextPoint tweens floorParent back 32.76, two
 * spacings, over 3.5s. During the tween, onupdate recycles a segment that has passed behind and
 * sets every segment's alpha from its z, and oncomplete enters battle. _UpdateMove does nothing
 * because the tween drives the motion.
 */
using UnityEngine;

public class FairyTailGuildTerrain : RepeatTerrain
{
	public Material bg1_Mat, bg3_Mat, bg2_Mat;
	
	public Transform floorParent;
	public Material[] modelMat;
	/// <summary>
	/// Four materials per segment at index i*4+j: the three mesh materials plus the material of the
	/// "girudo_001_alpha" child.
	/// </summary>
	private Material[] floorMat = new Material[16];
	public GameObject[] fogs = new GameObject[3];

	private float startAppearZ, endAppearZ;

	public override void Create()
	{
		MyTerrain.myT = transform;
		MyTerrain.moveSpeed = 5f;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
		LabyrinthCamera.thisCamera.farClipPlane = 500f;

		int id = (int)Game.runtimeData.currentFloor.stage.scene;
		
		Texture2D sky = ResourcesManager.StageTextureLoader.Load(id,"GuildSky");
		Texture2D tower_color = ResourcesManager.StageTextureLoader.Load(id,"GuildTower_RGB4");
		Texture2D tower_alpha = ResourcesManager.StageTextureLoader.Load(id,"GuildTower_Alpha8");
		
		SetBG(350f, false, sky, bg3_Mat);
		SetBG(60f, false, tower_color, bg1_Mat, tower_alpha);
		
		modelMat[0].SetTexture("_MainTex",ResourcesManager.StageTextureLoader.Load(id,"GuildModel_1_RGB4"));
		modelMat[1].SetTexture("_MainTex",ResourcesManager.StageTextureLoader.Load(id,"GuildModel_2_RGB4"));
		modelMat[2].SetTexture("_MainTex",ResourcesManager.StageTextureLoader.Load(id,"GuildModel_3_RGB4"));
		modelMat[3].SetTexture("_MainTex",ResourcesManager.StageTextureLoader.Load(id,"GuildModel_3_RGB4"));
		modelMat[3].SetTexture("_AlphaTex",ResourcesManager.StageTextureLoader.Load(id,"GuildModel_3_Alpha8"));

		floor_T = new Transform[4];

		_highestFloorID = 3;

		//初始化地板
		for(int i = 0; i < 4; i++)
		{
			// z = 3.7845 + 16.38*i, giving 3.7845, 20.1645, 36.5445 and 52.9245, each turned 180
			// degrees around y.
			floor_T[i] = (Transform)Instantiate(roadPrefab, new Vector3(-9f, 3f, 3.2845f + 16.38f * i + 0.5f), Quaternion.Euler(0f, 180f, 0f));
			floor_T[i].localScale = new Vector3(48.5f, 28.5f, 17.25f);
			floor_T[i].name = "floor";
			floor_T[i].parent = floorParent;

			MeshRenderer floor = floor_T[i].gameObject.GetComponent<MeshRenderer>();
			// Renderer.materials returns per-renderer instances, so one segment's alpha does not
			// change the others.
			floorMat[i * 4] = floor.materials[0];
			floorMat[i * 4 + 1] = floor.materials[1];
			floorMat[i * 4 + 2] = floor.materials[2];
			floorMat[i * 4 + 3] = floor_T[i].Find("girudo_001_alpha").gameObject.GetComponentInChildren<MeshRenderer>().material;
		}

		startAppearZ = floor_T[3].position.z;
		// startAppearZ is 52.9245, and endAppearZ is the midpoint of segments 2 and 3, 44.7345.
		// Alpha = (start - z)/8.19 gives 0 for segment 3, 2 for segment 2 and 6 for segment 0.
		endAppearZ = (floor_T[3].position.z - floor_T[2].position.z)/2f + floor_T[2].position.z;

		for(int i = 0; i < 4; i++){
			for(int j = 0; j < 4; j++){
				floorMat[i * 4 + j].SetColor("_Color", new Color(1f,1f,1f,(startAppearZ - floor_T[i].position.z)/(startAppearZ - endAppearZ)));
			}
		}
		
		GUI3DLib.changeDepth(5f);
	
	}
	
	private GameObject SetBG(float depth, bool needTransparent, Texture2D tex, Material mat, Texture2D alphaTex = null, float alpha = 0f)
	{
		GUI3DLib.changeDepth(depth);
		Material mat2 = new Material(mat);
		mat2.SetTexture("_MainTex", tex);
		mat2.SetTexture("_AlphaTex", alphaTex != null ? alphaTex : tex);
		if(needTransparent){
			mat.SetTexture("_MainTexTop", tex);
			mat.SetTexture("_AlphaTexTop", tex);
			mat2.color = new Color(1f,1f,1f,alpha);
		}
		GUI3DLib.addPic(0f, 0f, 1f, 1f, mat2, new Float4(0f, 0f, 1f, 1f));
		JO.tmpT.parent = MyTerrain.myT;
		JO.tmpGO.layer = 10;
		JO.tmpT.localScale = new Vector3(1.1f, 1.4f, 1f);
		// Offset scales with depth/60: (-0.35, 23.465) at depth 60 and about (-2.04, 136.88) at
		// depth 350.
		JO.tmpT.localPosition += new Vector3(-0.35f * depth/60f, 23.465f * depth/60f, 0f);
		
		return JO.tmpGO;
	}

	public override void MoveToNextPoint()
	{
		iTween.MoveBy(floorParent.gameObject, iTween.Hash("z", -32.76f, "time", 3.5f, "easetype", iTween.EaseType.easeInOutSine, "islocal", true, 
		                          "onupdate", new System.Action<object>( (object newVal) => { 

			// -13.095499 is 3.2845 - 16.38, one spacing behind the first segment's start. At most
			// one segment is recycled per update.
			if(floor_T[_lowestFloorID].position.z < -13.095499f)
			{

				floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 16.38f);
				if(++_lowestFloorID == 4)
					_lowestFloorID = 0;
				
				if(_lowestFloorID == 0)
					_highestFloorID = 3;
				else
					_highestFloorID = _lowestFloorID - 1;
				
			}
			
			// Recomputes every segment's alpha on each tween step, so segments fade in as they
			// move toward endAppearZ.
			for(int i = 0; i < 4; i++){
				for(int j = 0; j < 4; j++){
					floorMat[i * 4 + j].SetColor("_Color", new Color(1f,1f,1f,(startAppearZ - floor_T[i].position.z)/(startAppearZ - endAppearZ)));
				}
			}

		}), "oncomplete", new System.Action<object>( (object newVal) => { 
			Labyrinth.instance.EnterBattleZone(true);
		})));
	}
	
	protected override void _UpdateMove()
	{
		//用動畫來做移動
	}
}
