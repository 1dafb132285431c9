/*
 * Shows a column picker over the puzzle board as a lazily created singleton, with six invisible
 * button areas, an outline around each column and a hand sprite pointing at choices. The instance
 * getter instantiates the prefab and runs Init once. Show enables the colliders of selectable
 * columns, hands the choice over to GamePlaySelect_UI.Show and starts the hand coroutine. That
 * coroutine reschedules itself every second until Disable clears showHandSprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GamePlaySelectColumn_UI : GamePlaySelect_UI {
	private static GamePlaySelectColumn_UI _instance;
	public static GamePlaySelectColumn_UI instance {
		get {
			if(_instance == null)
			{
				_instance = ((GameObject)Instantiate(Resources.Load("GamePlaySelect_UI/Prefab/GamePlaySelectColumn_UI_Prefab"), new Vector3(2f, -3f, GUILib.getLayerZPos(GUIDepthLayer.additionalHelperIcon)), Quaternion.Euler(Vector3.zero))).GetComponent<GamePlaySelectColumn_UI>();
				_instance.Init();
			}
			return _instance;
		}
	}
	public static void DestroyIfNotNull()
	{
		if(_instance != null)
		{
			Destroy(_instance.gameObject);
		}
	}
	
	private GameObject 	effectGO;
	private Texture		effectTex;
	private Vector2[]	effectSquareUV;
	private Vector2[]  	effectRectUV;
	private Vector2[]	effectRectRotatedUV;
	private Material	effectSquareMat;
	
	private List<GameObject> periphery_GO = new List<GameObject>();
	
	private bool[] _canSelect;

	private GameObject hand_GO;
	private int handAppearIndex;
	private bool showHandSprite;

	private const float arrowHalfWidth = 0.08f;
	private const float additionalLengthMultiplierConst = 1.2f;

	public override void Init()
	{
		base.Init();
		
		gameObject.SetActive(false);

		hand_GO = (GameObject)Instantiate(Puzzle.instance.handTKPrefab.gameObject);
		hand_GO.transform.localScale = new Vector3(1f/160f, 1f/160f, 1f);
		hand_GO.transform.parent = transform;
		
		buttons = new GamePlaySelect_Button[6];
		
		effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_T128_RGBA4");
		effectSquareMat = new Material(ShaderLib.normalShader);
		effectSquareMat.mainTexture = effectTex;
		effectSquareUV = MaterialLib.GetUV(20.5f, 64f , 33f, 33f, 128);
		effectRectUV = MaterialLib.GetUV(110.5f, 64.5f , 40f, 129f, 128);
		// Shifting the four UV corners by one place lets the same bar image be mapped onto
		// horizontal segments.
		effectRectRotatedUV = new Vector2[]
		{
			  effectRectUV[1] 
			, effectRectUV[2]
			, effectRectUV[3]
			, effectRectUV[0]
		};

		Puzzle.InitGetBorderObject();
		
		for(int i=0; i<buttons.Length; i++)
		{
			buttons[i] = gameObject.AddComponent<GamePlaySelect_Button>();
			
			// Button ids start at 1. The second argument moves one sixth per column and back one
			// sixth for each board line above five: with vertLineCount 6 and i 0 it is -1/6 + 4/6
			// = 0.5.
			buttons[i].Init(this, i + 1, GUILib.addPicRelateToWidth(0f, (float)-(Puzzle.vertLineCount - 5) / 6f + (float)(i + 4) / 6f, 1f/6f, 5f/6f, null, null), GUILib.addPicRelateToWidth(0f, (float)-(Puzzle.vertLineCount - 5) / 6f + (float)(i + 4) / 6f, 1f/6f, 5f/6f, null, null));
			buttons[i].puzzle_T.parent = buttonsParent[i];
			buttons[i].puzzle_T.localPosition = Vector3.zero;
		}
		
		for(int i = 0; i < 6; i++)
			DrawArrow(Puzzle.GetborderPoint(new int[]{i, i + 6, i + 12, i + 18, i + 24}));
		
		transform.parent = RestoreGameplay.gameObjectDisableEachGameT;
	}

	public void Show(bool[] canSelect, VoidDelegateInt actionForSignleChoose)
	{
		_canSelect = canSelect;
		
		for(int i=0; i<buttons.Length; i++)
		{
			buttons[i].HideButtonRenderer();
			buttons[i].puzzle_BC.enabled = true;
			if(_canSelect != null && _canSelect.Length > i && !_canSelect[i])
			{
				buttons[i].puzzle_BC.enabled = false;
			}
			else
			{
				buttons[i].puzzle_BC.enabled = true;
			}
		}
		
		base.Show(canSelect, actionForSignleChoose);
		showHandSprite = true;
		handAppearIndex = 0;
		StartCoroutine(ChangeHandPos(1f));
	}
	
	private IEnumerator ChangeHandPos(float time)
	{
		// The do-while always advances at least once and then skips columns marked false: from
		// index 0 with canSelect {true, false, true, …} the hand lands on 2.
		do{
			handAppearIndex = (handAppearIndex + 1) % buttonsParent.Length;
			hand_GO.transform.position = buttonsParent[handAppearIndex].position;
		}while(_canSelect != null && _canSelect.Length > handAppearIndex && !_canSelect[handAppearIndex]);
		
		yield return new WaitForSeconds(time);
		
		if(showHandSprite)
		{
			StartCoroutine(ChangeHandPos(time));
		}
	}
	
	public void Disable()
	{
		showHandSprite = false;
		gameObject.SetActive(false);
	}

	private void NewCurrentShape(int[] overrideShape = null)
	{
	}

	public void DrawArrow(Vector3[] pos)
	{
		Transform tmpT;
		GameObject tmpGO;
		float x = 0f, y = 0f;

		effectSquareMat.color = new Color(1f, 1f, 1f, 1f);
		// Each pair of neighbouring points gets a square at the first point, moved -0.1 along its
		// local z, and a bar centred between the two; the last point gets no square of its own.
		for(int i = 0; i < pos.Length - 1; i ++)
		{
			tmpGO = CreateRect.Create(arrowHalfWidth, effectSquareMat, effectSquareUV);
			periphery_GO.Add(tmpGO);
			tmpGO.transform.parent = transform;
			tmpGO.layer = 8;
			tmpT = tmpGO.transform;
			tmpT.position = pos[i];
			tmpT.Translate(0f, 0f, -0.1f);
			x += tmpT.position.x;
			y += tmpT.position.y;

			// Equal x means a vertical segment; otherwise the bar is horizontal and uses the
			// shifted UVs. Its length argument is half the gap less 0.08 / 1.2: for points 1
			// apart, 0.5 - 0.0667 ≈ 0.433.
			if(Mathf.Approximately(pos[i].x, pos[i + 1].x))
				tmpGO = CreateRect.Create(arrowHalfWidth, Mathf.Abs(pos[i].y - pos[i + 1].y)  / 2f - arrowHalfWidth / additionalLengthMultiplierConst, effectSquareMat, effectRectUV, 64);
			else
				tmpGO = CreateRect.Create(Mathf.Abs(pos[i].x - pos[i + 1].x) / 2f - arrowHalfWidth / additionalLengthMultiplierConst, arrowHalfWidth, effectSquareMat, effectRectRotatedUV, 64);
			tmpGO.layer = 8;
			periphery_GO.Add(tmpGO);
			tmpGO.transform.parent = transform;
			tmpT = tmpGO.transform;
			tmpT.position = (pos[i] + pos[i + 1]) / 2f;
			x += tmpT.position.x;
			y += tmpT.position.y;
		}
	}
}
