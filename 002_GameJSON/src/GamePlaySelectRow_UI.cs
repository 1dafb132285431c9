/*
 * Shows a row picker as a lazily created singleton, with one button area per board row, an outline
 * around each row, a tilting hand that cycles through the rows and a particle effect per row. Init
 * sizes everything from Puzzle.vertLineCount. ShowRows hides the button renderers, hands control
 * to GamePlaySelect_UI.Show and starts the hand loop. Disable stops the loop and hides the object
 * and the effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GamePlaySelectRow_UI : GamePlaySelect_UI {
	private static GamePlaySelectRow_UI _instance;
	public static GamePlaySelectRow_UI instance {
		get {
			if(_instance == null)
			{
				_instance = ((GameObject)Instantiate(Resources.Load("GamePlaySelect_UI/Prefab/GamePlaySelectRow_UI_Prefab"), new Vector3(2f, -3f, GUILib.getLayerZPos(GUIDepthLayer.additionalHelperIcon)), Quaternion.Euler(Vector3.zero))).GetComponent<GamePlaySelectRow_UI>();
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
	
	private GameObject hand_GO;
	private int handAppearIndex;
	private bool showHandSprite;

	/*private*/public ParticleSystem[] selectedEffect_PS;
	
	private const float arrowHalfWidth = 0.08f;
	private const float additionalLengthMultiplierConst = 1.2f;

	private List<GameObject> periphery_GO = new List<GameObject>();

	public override void Init()
	{
		base.Init();
		
		gameObject.SetActive(false);
		
		hand_GO = (GameObject)Instantiate(Puzzle.instance.handTKPrefab.gameObject);
		hand_GO.transform.localScale = new Vector3(1f/160f, 1f/160f, 1f);
		hand_GO.transform.parent = transform;
		
		// Boards with more than five lines drop three rows: vertLineCount 8 gives 5 buttons, 6
		// gives 3, and 5 gives 5.
		int startOffset = Puzzle.vertLineCount > 5 ? 3 : 0;
		buttons = new GamePlaySelect_Button[Puzzle.vertLineCount - startOffset];
		
		effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_T128_RGBA4");
		effectSquareMat = new Material(ShaderLib.normalShader);
		effectSquareMat.mainTexture = effectTex;
		effectSquareUV = MaterialLib.GetUV(20.5f, 64f , 33f, 33f, 128);
		effectRectUV = MaterialLib.GetUV(110.5f, 64.5f , 40f, 129f, 128);
		effectRectRotatedUV = new Vector2[]
		{
			effectRectUV[1] 
			, effectRectUV[2]
			, effectRectUV[3]
			, effectRectUV[0]
		};
		
		Puzzle.InitGetBorderObject();
		
		for(int i=0; i < buttons.Length; i++)
		{
			buttons[i] = gameObject.AddComponent<GamePlaySelect_Button>();
			
			// Ids start at 1, and both pictures are built with the same arguments.
			buttons[i].Init(this, i + 1, GUILib.addPicRelateToWidth(0f, 0f, 1f, 1f/6f, null, null), GUILib.addPicRelateToWidth(0f, 0f, 1f, 1f/6f, null, null));
			buttons[i].puzzle_T.parent = buttonsParent[i];
			buttons[i].puzzle_T.localPosition = Vector3.zero;
			
			// Layer 8 is one of the two layers covered by GamePlaySelectCamera's raycast mask.
			buttons[i].puzzle_T.gameObject.layer = 8;
		}
		
		for(int i = 0; i < Puzzle.vertLineCount - startOffset; i++)
			DrawArrow(Puzzle.GetborderPoint(new int[]{i * 6, i * 6 + 1, i * 6 + 2, i * 6 + 3, i * 6 + 4, i * 6 + 5}));
		
		transform.parent = RestoreGameplay.gameObjectDisableEachGameT;
	}
	
	public void ShowRows(bool[] canSelect, VoidDelegateInt actionForSignleChoose)
	{
		for(int i=0; i < buttons.Length; i++)
		{
			buttons[i].HideButtonRenderer();
		}
		
		base.Show(canSelect, actionForSignleChoose);
		showHandSprite = true;
		handAppearIndex = 0;
		StartCoroutine(ChangeHandPos(0.2f));
	}
	
	private IEnumerator ChangeHandPos(float time)
	{
		// The hand moves before the index advances, so it starts on row 0 and visits every row
		// whether selectable or not.
		hand_GO.transform.position = buttonsParent[handAppearIndex].position;
		handAppearIndex = (handAppearIndex + 1) % buttonsParent.Length;
		
		yield return new WaitForSeconds(time / 2f);
		
		// Each cycle splits time in two, upright for the first half and tilted 30 degrees for the
		// second; with 0.2 each half lasts 0.1 seconds.
		hand_GO.transform.eulerAngles = new Vector3(0f, 0f, 30f);
		
		yield return new WaitForSeconds(time / 2f);
		
		hand_GO.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		
		if(showHandSprite)
		{
			StartCoroutine(ChangeHandPos(time));
		}
	}
	
	public void Disable()
	{
		showHandSprite = false;
		gameObject.SetActive(false);
		StopAllSelectedEffect();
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
		// It draws the same outline as the column picker: a square at each point but the last,
		// moved -0.1 on local z, and a bar centred between neighbours. The bar is vertical when x
		// matches, and its length argument is half the gap less 0.08 / 1.2.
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
	
	public void StopAllSelectedEffect()
	{
		for(int i = 0; i < selectedEffect_PS.Length; i ++)
		{
			selectedEffect_PS[i].gameObject.SetActive(false);
		}
	}
	public void PlaySelectedEffect(int index)
	{
		// The object is activated first because a particle system on an inactive GameObject does
		// not play.
		selectedEffect_PS[index].gameObject.SetActive(true);
		selectedEffect_PS[index].Play();
	}
	
	public override void ReturnValue()
	{
		// A value of 0 or below, or more than one entry, calls nothing.
		if(value.Length == 1 && value[0] > 0)
		{
			_actionForSignleChoose(value[0]);
		}
	}
}
