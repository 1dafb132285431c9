/*
 * Shows an element picker as a lazily created singleton with six gem buttons, each drawn a second
 * time additively as its glow. Show sets each button from canSelect using the light material or
 * the half-transparent dark one, then passes control to GamePlaySelect_UI; the bool[] overload
 * converts and forwards. Show_ForMultipleSelect first prepares the
 * GamePlaySelectElement_MultipleInfo panel, whose instance must already exist, and then starts the
 * base multiple selection.
 */
using UnityEngine;

public class GamePlaySelectElement_UI : GamePlaySelect_UI
{
	
	private static GamePlaySelectElement_UI _instance;
	public static GamePlaySelectElement_UI instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = ((GameObject)Instantiate(Resources.Load("GamePlaySelect_UI/Prefab/GamePlaySelectElement_UI_Prefab"), new Vector3(2f, -3f, GUILib.getLayerZPos(GUIDepthLayer.additionalHelperIcon)), Quaternion.Euler(Vector3.zero))).GetComponent<GamePlaySelectElement_UI>();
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

	public Transform    	    multipleSelectInfoT;
	
	private Material 	puzzleLightMat;
	private Material 	puzzleDarkMat;
	private Material	puzzleGlowkMat;

	public override void Init()
	{
		base.Init();

		selectType = GamePlaySelect_UI.Type.SelectElement;
		gameObject.SetActive(false);

		buttons = new GamePlaySelect_Button[7];

		puzzleLightMat = new Material(ShaderLib.monsterDieShader);
		puzzleDarkMat = new Material(ShaderLib.monsterDieShader);
		puzzleGlowkMat = new Material(ShaderLib.monsterDieShader);
		puzzleLightMat.mainTexture = MaterialLib.puzzleMat.mainTexture;
		puzzleDarkMat.mainTexture = MaterialLib.puzzleMat.mainTexture;
		puzzleGlowkMat.mainTexture = MaterialLib.puzzleMat.mainTexture;

		puzzleLightMat.color = new Color(1f, 1f, 1f, 1f);
		// The dark copy differs only in its half alpha, and all three materials share the puzzle
		// texture.
		puzzleDarkMat.color = new Color(1f, 1f, 1f, 0.5f);
		puzzleGlowkMat.shader = ShaderLib.instance.additive_Shader;
		puzzleGlowkMat.color = new Color(1f, 1f, 1f, 1f);

		Vector3 glowScale = new Vector3(1.13f, 1.13f, 1.13f);
		// Slot 0 stays null. Button id i matches gem UV i and canSelect[i], so both Show methods
		// read canSelect[1] through canSelect[6].
		for(int i = 1; i < buttons.Length; i++)
		{
			buttons[i] = gameObject.AddComponent<GamePlaySelect_Button>();
			
			buttons[i].Init(this, i
			    , GUILib.addPicRelateToWidth(7f, -7f, 1f/6f, puzzleLightMat, MaterialLib.orilv1GemUV[i])
			    , GUILib.addPicRelateToWidth(7f, -7f, 1f/6f, puzzleGlowkMat, MaterialLib.orilv1GemUV[i]))
			;
			// Makes the glow 13% larger than the gem.
			buttons[i].puzzleGlow_T.localScale = glowScale;
			buttons[i].puzzle_T.parent = buttonsParent[i];
			buttons[i].puzzle_T.localPosition = Vector3.zero;
		}
		
		transform.parent = RestoreGameplay.gameObjectDisableEachGameT;
	}

	public void Show(OBDEZA.MBoolArray canSelect, VoidDelegateInt actionForSignleChoose)
	{
		for(int i=1; i<buttons.Length; i++)
		{
			buttons[i].SetUp(canSelect[i], puzzleLightMat, puzzleDarkMat);
		}

		base.Show(canSelect, actionForSignleChoose);
	}
	public void Show(bool[] canSelect, VoidDelegateInt actionForSignleChoose)
	{
		Show(OBDEZA.MBoolArray.ConvertFromBoolArray(canSelect), actionForSignleChoose);
	}
	
	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void Show_ForMultipleSelect(OBDEZA.MBoolArray canSelect, int selectTimes, string titleLabel, OBDEZA.MIntArray displayNumberForEachTap, VoidDelegateMIntArray actionForMultipleChoose)
	{
		for(int i=1; i<buttons.Length; i++)
		{
			buttons[i].SetUp(canSelect[i], puzzleLightMat, puzzleDarkMat);
		}

		// The panel gets its title and per-tap table before the base multiple selection starts.
		GamePlaySelectElement_MultipleInfo.instance.Init(titleLabel, displayNumberForEachTap);

		base.Show_ForMutlipleSelect(canSelect, selectTimes, actionForMultipleChoose);
	}
}
