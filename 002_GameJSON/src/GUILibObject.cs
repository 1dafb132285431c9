/*
 * Holds the GUI library's shared static state: screen, sub-group and scroll-view bounds, prefab
 * and text references, layer and depth counters, and scratch variables shared by the library's
 * methods. It also gates the main button detector with a counter, so nested disable and enable
 * calls balance out: only the last enable turns input back on. A second detector and the menu
 * collider are switched as a pair, outside that counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GUILibObject : GUILibObjectPlugin
{
	public static float currentFontBoundSizeOffsetY;
	public const int maxNumOfWordForAutoAlignText = 35; //in ChatBubble
	public const int maxNumOfEnabledGUIGroup = 10;
	public const int maxNumOfItemPerGUIGroup = 100;
	public const int maxNumOfWordPerAutoAlignText = 60; //in GUIElement_DynamicJLabelController

	///////////////////////////////////////////////////////////////
	// component
	///////////////////////////////////////////////////////////////
	public static DetectGUIButton detectGUIButton;
	public static DetectGUIButton1 detectGUIButton1;
	
	public static Collider blockControlMaskC;
	public static Camera scrollViewCamera;
	public static Transform scrollViewCameraT;

	/// //////////////////////////////////////////////////////////////
	/// static variable, readonly for user, synchornized with GUIGroup and GUIManager
	/// //////////////////////////////////////////////////////////////
	public static float widthToHeight;
	public static float heightToWidth;
	public static float top;
	public static float bottom;
	public static float left;
	public static float right;
	public static float halfWidth;
	public static float width;
	public static float height;
	public static float halfHeight;
	public static float subGroupTop;
	public static float subGroupBottom;
	public static float subGroupLeft;
	public static float subGroupRight;
	public static float subGroupHalfWidth;
	public static float subGroupWidth;
	public static float subGroupHeight;
	public static float subGroupHalfHeight;
	public static Transform subGroupParent;

	public static float wholeScreenWidth;
	public static float wholeScreenHalfWidth;
	public static float wholeScreenTop;
	public static float wholeScreenBottom;
	public static float wholeScreenLeft;
	public static float wholeScreenRight;
	public static float wholeScreenHeight;
	public static float wholeScreenHalfHeight;
	public static float wholeScreenWidthInPixel;
	public static float wholeScreenHeightInPixel;
	//
	public static float widthInPixel;
	public static float heightInPixel;
	public static float topInPixel;
	public static float leftInPixel;
	public static float bottomInPixel;
	public static float rightInPixel;

	//
	public static float scrollViewTop;
	public static float scrollViewBottom;
	public static float scrollViewLeft;
	public static float scrollViewRight;
	public static float scrollViewWidth;
	public static float scrollViewHeight;

	///////////////////////////////////////////////////////////////
	// prefabs/ real world objects
	///////////////////////////////////////////////////////////////
	public static JText jTextPrefab;
	public static JTextSeparate jTextSeparatePrefab;
	public static GameObject textPrefab;
	public static tk2dTextMesh TKTextMesh; //in custom image text font
	public static tk2dTextMesh TKSpecialTextMesh;
	public static TextMesh textMesh;
	public static Renderer textRenderer;

	/// //////////////////////////////////////////////////////////////
	/// global variable
	/// //////////////////////////////////////////////////////////////
	public static int _currentGUILayer = 0;

	/// <summary>
	/// Any assignment, even of the same layer, resets depth to 0, so depth always counts up within
	/// the current layer.
	/// </summary>
	public static int currentGUILayer{
		get{
			return _currentGUILayer;
		}
		set{
			depth = 0;
			_currentGUILayer = value;
		}
	}

	/// treat depth as addtional layer
	public static float depth = 0;
	public const float depthPerGUIItem = 0.0001f; //0.001f-> unity bug, too small float will cause flickering

	public const int depthPerLayer = 2;

	public static float doubleCameraSize;

	public static float widthRatio = 640f;
	public static float heightRatio = 960f;

	/// <summary>
	/// Virtual3DObj measures each object's distance along z from this point.
	/// </summary>
	public static readonly Vector3 cameraPos = new Vector3(0, 0, -125);
	/// <summary>
	/// Zero means buttons are on. Each counted disable lowers it by one and each enable raises it
	/// back toward zero. Example: two DisableGUIButton calls give -2; the first EnableGUIButton
	/// gives -1 and buttons stay off; the second gives 0 and turns them on.
	/// </summary>
	public static int _enableGUIButtonCounter = 0;

	/// <summary>
	/// The detector is switched off only on the step down from 0. With no detector assigned, the
	/// counter is not touched at all.
	/// </summary>
	public static void DisableGUIButton(){
		if(detectGUIButton != null){
			if(_enableGUIButtonCounter == 0){
				detectGUIButton.enabled = false;
			}
			_enableGUIButtonCounter--;
		}
	}

	/// <summary>
	/// The counter never rises above 0, so extra enables with no matching disable are ignored.
	/// </summary>
	public static void EnableGUIButton(){
		if(detectGUIButton != null && _enableGUIButtonCounter < 0){
			_enableGUIButtonCounter++;
			if(_enableGUIButtonCounter == 0){
				detectGUIButton.enabled = true;
			}
		}
	}

	/// <summary>
	/// Waits, balances one disable, then calls RestoreGameplay.SaveGame(false).
	/// </summary>
	public static IEnumerator EnableGUIButton(float time){
		yield return new WaitForSeconds(time);
		EnableGUIButton();
		RestoreGameplay.SaveGame(false);
	}

	//will check allEnemyDead()
	public static IEnumerator EnableGUIButtonWithCheck(float time = 1f){
		// Waits the given time and then one more frame before checking state.
		yield return new WaitForSeconds(time);
		yield return CoroutineControl.wait0;

		// During a puzzle round it only lowers Labyrinth.blockEndWholeRoundCounter and stops, with
		// no enable and no save.
		if(Puzzle.duringPuzzleRound){
			Labyrinth.blockEndWholeRoundCounter--;
			yield break;
		}
		// The disable is balanced only if no evolve happened this update and at least one
		// battle-zone enemy is not dead and has HP above zero. Otherwise buttons stay off, but the
		// save still runs.
		if(!EnemyInstance.haveEvolveThisUpdate){
			for(int i=0; i<Labyrinth.BattleZoneEnemy.Count; i++){
				if(!Labyrinth.BattleZoneEnemy[i].isDead && Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP > 0){
					EnableGUIButton();
					// Stopping at the first living enemy keeps this to one enable per call.
					break;
				}
			}
		}
		RestoreGameplay.SaveGame(false);
	}

	/// <summary>
	/// Throws away every outstanding disable at once. Unlike the counted methods, it does not check
	/// for a missing detector.
	/// </summary>
	public static void ForceEnableGUIButton(){
		_enableGUIButtonCounter = 0;
		detectGUIButton.enabled = true;
	}

	/// <summary>
	/// When the counter is already negative, the detector is already off and nothing changes.
	/// </summary>
	public static void DisableGUIButtonWithoutCount(){ //for dialog only, user can not reenable GUIButton by EnableGUIButton()
		if(_enableGUIButtonCounter == 0){
			detectGUIButton.enabled = false;
		}
	}

	/// <summary>
	/// The menu's inner detector and Labyrinth.menuC are always switched in opposite directions, so
	/// only one of them takes input.
	/// </summary>
	public static void EnableGUIButton2(){ //for Menu after opening
		detectGUIButton1.enabled = true;
		Labyrinth.menuC.enabled = false;
	}

	public static void DisableGUIButton2(){ //for Menu opening detect button, not menu inner button
		detectGUIButton1.enabled = false;
		Labyrinth.menuC.enabled = true;
	}

	protected static Shader staticGUIShader;
	protected static Shader pureColorShader;
	protected static GUIGroup currentGUIGroup;

	///It was ConcurrentStack<GUIGroup> , but cause bezie problem, bezie cannot work fine while adding more object to Stack class
	protected static GUIGroup[] enabledGUIGroups = new GUIGroup[maxNumOfEnabledGUIGroup];

	protected static int enabledGUIGroupsCounter;
	public static Transform myT;
	protected static Renderer blackMaskR;
	protected static Renderer blackMaskR2;
	public static Camera guiCamera;
	
	/// <summary>
	/// Shared scratch values: any library method may overwrite them, so nothing should be kept in
	/// them across another call.
	/// </summary>
	protected static Bounds tmpBounds;
    public static Transform tmpT;
	protected static int tmpInt;
	protected static int tmp2Int;
	protected static bool tmpBool;
	protected static Rigidbody tmpRB;
	protected static float tmpFloat;
	protected static Transform[] tmpTArray;

	public static GameObject tmpGO;
	public static TextMesh tmpTextMesh;
	public static Renderer tmpR;
	public static JText tmpJText;
	public static JTextSeparate tmpJTextSeparate;
    protected static Vector3 tmpVector3;
    protected static GUI_Button tmpMyGUIButton;

	public static tk2dTextMesh currentTKTextMesh;

	protected static int i;
	
	///////////////////////////////////////////////////////////////
	// Methods
	///////////////////////////////////////////////////////////////
	protected static bool isWithinGUIGroup = false;

	/// <summary>
	/// Each array has one slot per possible enabled GUI group.
	/// </summary>
	protected static float[] tmpSubGroupTop = new float[maxNumOfEnabledGUIGroup];
	protected static float[] tmpSubGroupBottom = new float[maxNumOfEnabledGUIGroup];
	protected static float[] tmpSubGroupLeft = new float[maxNumOfEnabledGUIGroup];
	protected static float[] tmpSubGroupRight = new float[maxNumOfEnabledGUIGroup];
	protected static float[] tmpSubGroupHalfWidth = new float[maxNumOfEnabledGUIGroup];
	protected static float[] tmpSubGroupWidth = new float[maxNumOfEnabledGUIGroup];
	protected static float[] tmpSubGroupHeight = new float[maxNumOfEnabledGUIGroup];
	protected static float[] tmpSubGroupHalfHeight = new float[maxNumOfEnabledGUIGroup];
	protected static int tmpSubGroupCounter = 1;
}
