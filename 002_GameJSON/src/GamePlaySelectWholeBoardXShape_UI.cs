/*
 * Shows a full-board selection overlay with five buttons, an outline drawn along puzzle border
 * points, and a looping hand hint. The instance property builds it once from a Resources prefab
 * and runs Init. Show hides the button renderers, then hands the choice flags and callback to the
 * base class and starts the hand coroutine, which repeats until Disable clears its flag.
 * ReturnValue passes a single positive choice on to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePlaySelectWholeBoardXShape_UI : GamePlaySelect_UI
{
	public static void DestroyIfNotNull()
	{
		if (_instance != null)
		{
			UnityEngine.Object.Destroy(_instance.gameObject);
		}
	}

	public static GamePlaySelectWholeBoardXShape_UI instance
	{
		get
		{
			if (_instance == null)
			{
				// Created at the helper-icon depth layer; Init then reparents and repositions it.
				_instance = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("GamePlaySelect_UI/Prefab/GamePlaySelectWholeBoardXShape_UI_Prefab"), new Vector3(2f, -3f, GUILib.getLayerZPos(GUIDepthLayer.additionalHelperIcon)), Quaternion.Euler(Vector3.zero))).GetComponent<GamePlaySelectWholeBoardXShape_UI>();
				_instance.Init();
			}
			return _instance;
		}
	}

	public override void Init()
	{
		base.Init();
		base.gameObject.SetActive(false);
		hand_GO = UnityEngine.Object.Instantiate<GameObject>(Puzzle.instance.handTKPrefab.gameObject);
		hand_GO.transform.localScale = new Vector3(0.00625f, 0.00625f, 1f);
		hand_GO.transform.parent = base.transform;
		// Button values run from 1 to 5 (i + 1), which is why ReturnValue can reject values of 0
		// or below.
		buttons = new GamePlaySelect_Button[5];
		effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_T128_RGBA4");
		effectSquareMat = new Material(ShaderLib.normalShader);
		effectSquareMat.mainTexture = effectTex;
		effectSquareUV = MaterialLib.GetUV(20.5f, 64f, 33f, 33f, 128f);
		effectRectUV = MaterialLib.GetUV(110.5f, 64.5f, 40f, 129f, 128f);
		// Shifting the corner order by one turns the texture a quarter turn, for the horizontal
		// bars in DrawArrow.
		effectRectRotatedUV = new Vector2[]
		{
			effectRectUV[1],
			effectRectUV[2],
			effectRectUV[3],
			effectRectUV[0]
		};
		Puzzle.InitGetBorderObject();
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i] = base.gameObject.AddComponent<GamePlaySelect_Button>();
			buttons[i].Init(this, i + 1, GUILib.addPicRelateToWidth(0f, 0f, 1f, 0.16666667f, null, null), GUILib.addPicRelateToWidth(0f, 0f, 1f, 0.16666667f, null, null));
			// Each button's puzzle transform moves under the matching buttonsParent slot, so
			// buttonsParent needs at least five entries.
			buttons[i].puzzle_T.parent = buttonsParent[i];
			buttons[i].puzzle_T.localPosition = Vector3.zero;
			buttons[i].puzzle_T.gameObject.layer = 8;
		}
		// Each border index yields a polyline that DrawArrow outlines.
		this.DrawArrow(Puzzle.GetborderPoint(new int[] { 0 }));
		this.DrawArrow(Puzzle.GetborderPoint(new int[] { 5 }));
		this.DrawArrow(Puzzle.GetborderPoint(new int[] { 7 }));
		this.DrawArrow(Puzzle.GetborderPoint(new int[] { 10 }));
		this.DrawArrow(Puzzle.GetborderPoint(new int[] { 14 }));
		this.DrawArrow(Puzzle.GetborderPoint(new int[] { 15 }));
		this.DrawArrow(Puzzle.GetborderPoint(new int[] { 19 }));
		this.DrawArrow(Puzzle.GetborderPoint(new int[] { 22 }));
		this.DrawArrow(Puzzle.GetborderPoint(new int[] { 24 }));
		this.DrawArrow(Puzzle.GetborderPoint(new int[] { 29 }));
		base.transform.parent = RestoreGameplay.gameObjectDisableEachGameT;
		base.transform.parent = GamePlaySelectCamera.GetInstance().transform;
		// The final parent is the selection camera, so this offset and the scale of 160 are
		// relative to it.
		base.transform.localPosition = new Vector3(0f, 0f, 100f);
		base.transform.localScale = new Vector3(160f, 160f, 1f);
	}

	public void Show(bool[] canSelect, VoidDelegateInt actionForSignleChoose)
	{
		for (int i = 0; i < this.buttons.Length; i++)
		{
			this.buttons[i].HideButtonRenderer();
		}
		base.Show(canSelect, actionForSignleChoose);
		this.showHandSprite = true;
		this.handAppearIndex = 0;
		// 0.2 s is one hand cycle: tilt after 0.1 s, reset after another 0.1 s.
		base.StartCoroutine(this.ChangeHandPos(0.2f));
	}

	private IEnumerator ChangeHandPos(float time)
	{
		// Wraps over buttonsParent.Length, e.g. 4 goes to 0 with five parents.
		this.handAppearIndex = (this.handAppearIndex + 1) % this.buttonsParent.Length;
		yield return new WaitForSeconds(time / 2f);
		this.hand_GO.transform.eulerAngles = new Vector3(0f, 0f, 30f);
		yield return new WaitForSeconds(time / 2f);
		this.hand_GO.transform.eulerAngles = Vector3.zero;
		this.hand_GO.transform.localPosition = new Vector3(0.21f, -1.47f, this.hand_GO.transform.localPosition.z);
		// The coroutine restarts itself each cycle while showHandSprite is true; Disable clears
		// the flag and deactivates the object, which also stops running coroutines.
		if (this.showHandSprite)
		{
			base.StartCoroutine(this.ChangeHandPos(time));
		}
		yield break;
	}

	public void Disable()
	{
		this.showHandSprite = false;
		base.gameObject.SetActive(false);
		this.StopAllSelectedEffect();
	}

	private void NewCurrentShape(int[] overrideShape = null)
	{
	}

	public void DrawArrow(Vector3[] pos)
	{
		// The material is shared by every segment, so this colour applies to all of them.
		this.effectSquareMat.color = new Color(1f, 1f, 1f, 1f);
		GameObject gameObject;
		// Each pair of consecutive points gets a square at the first point and a bar centred
		// between the two; the last point gets no square.
		for (int i = 0; i < pos.Length - 1; i++)
		{
			gameObject = CreateRect.Create(0.08f, this.effectSquareMat, this.effectSquareUV);
			this.periphery_GO.Add(gameObject);
			gameObject.transform.parent = base.transform;
			gameObject.layer = 8;
			Transform transform = gameObject.transform;
			transform.position = pos[i];
			transform.Translate(0f, 0f, -0.1f);
			// Equal x means a vertical bar whose length argument is half the gap minus 0.0667,
			// e.g. a gap of 1 gives 0.4333; otherwise the bar is horizontal with rotated UVs.
			if (Mathf.Approximately(pos[i].x, pos[i + 1].x))
			{
				gameObject = CreateRect.Create(0.08f, Mathf.Abs(pos[i].y - pos[i + 1].y) / 2f - 0.06666666f, this.effectSquareMat, this.effectRectUV, 64);
			}
			else
			{
				gameObject = CreateRect.Create(Mathf.Abs(pos[i].x - pos[i + 1].x) / 2f - 0.06666666f, 0.08f, this.effectSquareMat, this.effectRectRotatedUV, 64);
			}
			gameObject.layer = 8;
			this.periphery_GO.Add(gameObject);
			gameObject.transform.parent = base.transform;
			transform = gameObject.transform;
			transform.position = (pos[i] + pos[i + 1]) / 2f;
		}
	}

	public void StopAllSelectedEffect()
	{
		for (int i = 0; i < this.selectedEffect_PS.Length; i++)
		{
			this.selectedEffect_PS[i].gameObject.SetActive(false);
		}
	}

	public void PlaySelectedEffect(int index)
	{
		// index must lie within selectedEffect_PS; the object is activated before Play.
		this.selectedEffect_PS[index].gameObject.SetActive(true);
		this.selectedEffect_PS[index].Play();
	}

	public override void ReturnValue()
	{
		// Fires only for exactly one chosen value above zero.
		if (this.value.Length == 1 && this.value[0] > 0)
		{
			this._actionForSignleChoose(this.value[0]);
		}
	}

	private static GamePlaySelectWholeBoardXShape_UI _instance;

	private GameObject effectGO;

	private Texture effectTex;

	private Vector2[] effectSquareUV;

	private Vector2[] effectRectUV;

	private Vector2[] effectRectRotatedUV;

	private Material effectSquareMat;

	private GameObject hand_GO;

	private int handAppearIndex;

	private bool showHandSprite;

	public ParticleSystem[] selectedEffect_PS;

	private const float arrowHalfWidth = 0.08f;

	private const float additionalLengthMultiplierConst = 1.2f;

	private List<GameObject> periphery_GO = new List<GameObject>();
}
