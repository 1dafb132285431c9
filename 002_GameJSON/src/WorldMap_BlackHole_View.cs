/*
 * Runs the black-hole world selection screen: six slot buttons mapped to world IDs, a sliding
 * panel of title, description and progress text, and a right-hand menu button that enters the
 * chosen world. ShouldEnterScene rebuilds the slots from Game.database.worlds and picks a starting
 * world. OnEnter and OnExit slide the slot and text panel in or out, and taps go through
 * OnDectectionUp to ChangeCurrentWorld. _currentWorldID is the shared selection that the text, the
 * stone colouring and EnterWorld all read, with 0 meaning nothing chosen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using TOS;

public class WorldMap_BlackHole_View : View {
	
	/// <summary>
	/// Maps slot index to world ID; a slot whose ID isn't a key in worldList is hidden. For
	/// example, slot 1 shows world 3 and slot 4 shows world 2.
	/// </summary>
	private Dictionary<int, int> worldIconDict = new Dictionary<int, int> {
			{0, -1},
			{1, 3},
			{2, -1},
			{3, 1},
			{4, 2},
			{5, -1}
		};
	
	/// <summary>
	/// 0 means no world is selected; _SetDescTxt, _SetWorldStoneColor and EnterWorld each branch on
	/// it.
	/// </summary>
	private int _currentWorldID = 0;
	private Dictionary<int, World> worldList = new Dictionary<int, World>();
	
	public Button rightButton;
	public TextContent rightButtonTitle_TC;
	
	public Transform worldSlot;
	/// <summary>
	/// Indexed in step with worldDimSpr and worldIconDict. ShouldEnterScene walks slots 0 to 5 in
	/// all three, so each needs six entries.
	/// </summary>
	public BlackHoleWorldButton[] worldBtn = new BlackHoleWorldButton[6];
	public tk2dSprite[] worldDimSpr = new tk2dSprite[6];
	public TextContent title_TC;
	public TextContent desc_TC;
	public TextContent progress_TC;
	
	
	public float worldSlotOriginX = -168f;
	public float worldSlotFinalX = 139f;
	public float textOriginX = 700f;
	public float textFinalX = 347;
	public float titleOriginX = 700f;
	public float titleFinalX = 347;
	
	public float fadeInDelay = 0.0f;
	
	/// <summary>
	/// Set by EnterWorld so that OnExit starts the black-hole transition instead of sliding the
	/// panel back.
	/// </summary>
	private bool isEnteringMap = false;
	/// <summary>
	/// When true, ShouldEnterScene places the panel at its final x and OnEnter skips the slide-in.
	/// </summary>
	private bool isComingFromMap;
	
	public GameObject iconNew_Prefab;
	/// <summary>
	/// NEW badges spawned in ShouldEnterScene; they are destroyed and rebuilt on each entry.
	/// </summary>
	public List <GameObject> bounsAndNew_GOs = new List<GameObject>();

	private float bufferY = Common.WOLRDMAP_BLACKHOLE_BUFFER_Y;

	public override void Setup(ViewData data) {
		this._titleName = Locale.t("LABEL_1342");
		this._rightBtnName = Locale.t("MENU_248");
		
		// Without view data, the screen is entered as a plain entry and slides in from the origin
		// x.
		if(data != null)
		{
			isComingFromMap = data.paramObject<bool>("FROM_MAP");
		}
		else
		{
			isComingFromMap = false;
		}
		
		base.Setup(data);
	}	

	public override void SetupTitleBar() {
		base.SetupTitleBar();
	}

	public override void WillEnter() {
		this._CheckAssets();
		base.WillEnter();
	}
	
	void OnDestroy() {
		this._UnloadAssets();
	}

	public override bool ShouldEnterScene() {
		worldList.Clear();
		worldList = Game.database.worlds;
		// Selection order: the runtime current world if it is listed; otherwise the first world
		// when there is only one slot or one world; otherwise 0, which leaves nothing selected.
		if (Game.runtimeData.currentWorld != null && worldList.ContainsKey(Game.runtimeData.currentWorld.worldId)) {
			_currentWorldID = Game.runtimeData.currentWorld.worldId;
		} else if (worldBtn.Length == 1 || worldList.Count == 1) {
			foreach (var item in worldList) {
				_currentWorldID = item.Key;
				break;
			}
		} else {
			_currentWorldID = 0;
		}
		
		
		// Coming from the map, the panel is placed straight at its final x because OnEnter won't
		// animate it. Otherwise it starts at the origin x, ready to slide. Both branches shift y
		// by bufferY.
		if (isComingFromMap) {
			worldSlot.localPosition = new Vector3(worldSlotFinalX, worldSlot.localPosition.y + bufferY, worldSlot.localPosition.z);		
			desc_TC.transform.localPosition = new Vector3(textFinalX, desc_TC.transform.localPosition.y + bufferY, desc_TC.transform.localPosition.z);
			title_TC.transform.localPosition = new Vector3(titleFinalX, title_TC.transform.localPosition.y + bufferY, title_TC.transform.localPosition.z);
			progress_TC.transform.localPosition = new Vector3(titleFinalX, progress_TC.transform.localPosition.y + bufferY, progress_TC.transform.localPosition.z);
		} else {
			worldSlot.localPosition = new Vector3(worldSlotOriginX, worldSlot.localPosition.y + bufferY, worldSlot.localPosition.z);		
			desc_TC.transform.localPosition = new Vector3(textOriginX, desc_TC.transform.localPosition.y + bufferY, desc_TC.transform.localPosition.z);
			title_TC.transform.localPosition = new Vector3(titleOriginX, title_TC.transform.localPosition.y + bufferY, title_TC.transform.localPosition.z);
			progress_TC.transform.localPosition = new Vector3(titleOriginX, progress_TC.transform.localPosition.y + bufferY, progress_TC.transform.localPosition.z);
		}
		
		
		// Removes the previous entry's NEW badges before new ones are created.
		foreach(GameObject go in bounsAndNew_GOs) {
			DestroyImmediate(go);
		}
		
		bounsAndNew_GOs = new List<GameObject>();
		
		//set world stones
		for(int i = 0; i < 6; i++) {
			// Null slots are skipped. For a listed world, the button is set up and shown, but its
			// collider is re-enabled only if the world is available.
			if(worldBtn[i] != null) {
				// no world data, hide and disable
				if(!worldList.ContainsKey(worldIconDict[i])) {
					worldBtn[i].collider.enabled = false;
					worldBtn[i].renderer.enabled = false;
					worldDimSpr[i].GetComponent<Renderer>().enabled = false;
					continue;
				}else {
					World world = worldList[worldIconDict[i]];
					worldBtn[i].Setup(world);
					worldBtn[i].collider.enabled = false;
					worldBtn[i].renderer.enabled = true;
					if(world.isAvailable) {
						// Copies the button into a local because the for-loop variable i is shared
						// across iterations. Each tap handler therefore reports its own button.
						BlackHoleWorldButton btn = worldBtn[i];
						btn.collider.enabled = true;
						btn.CleanFingerUp();
						btn.onFingerUp += (Vector2 fingerPos) => {OnDectectionUp(btn);};
						if(world.isNew) {
							// The badge is parented to worldSlot so it slides with the stones; it
							// sits 150 units left of and 50 below its button, at z -60.
							GameObject newGO = (GameObject)Instantiate(iconNew_Prefab);
							newGO.transform.parent = worldSlot;
							newGO.transform.localPosition = new Vector3(btn.transform.localPosition.x - 150f, btn.transform.localPosition.y - 50f, -60f);
							bounsAndNew_GOs.Add(newGO);
						}
					}else {
						worldBtn[i].collider.enabled = false;
						worldBtn[i].renderer.enabled = false;
					}
				}
			}
		}
		
		// Clears any leftover enter flag so that a later exit slides normally.
		this.isEnteringMap = false;
		this._SetDescTxt();
		this._SetWorldStoneColor();
		
		// Runs after the slots are built, so the first-visit dialog appears over a filled screen.
		ShowFirstEntryInfo();
		return base.ShouldEnterScene();
	}
	
	public override void OnEnterDidFinish() {
		base.OnEnterDidFinish();
	}
	
	public override void WillExit() {
		base.WillExit();
	}

	public override void Setup_MenuBtn_R() {
		base.Setup_MenuBtn_R();
		// The right menu button enters the selected world.
		menuBtn_R.onTap += EnterWorld;
	}	
	
	public override float OnEnter() {
		base.OnEnter();
		
		float moveTime = 0.5f;
		
		// skip this for mid transition
		if (!this.isComingFromMap) {
			
			// Slides all four elements to their final x after fadeInDelay. The title and progress
			// text share titleFinalX.
			iTween.MoveTo(this.worldSlot.gameObject, iTween.Hash(
			new object[]{
					"delay", fadeInDelay,
					"x", worldSlotFinalX,
					"islocal", true,
					"time", moveTime,
				}));
			
			iTween.MoveTo(this.desc_TC.gameObject, iTween.Hash(
			new object[]{
					"delay", fadeInDelay,
					"x", textFinalX,
					"islocal", true,
					"time", moveTime,
				}));
			
			iTween.MoveTo(this.title_TC.gameObject, iTween.Hash(
			new object[]{
					"delay", fadeInDelay,
					"x", titleFinalX,
					"islocal", true,
					"time", moveTime,
				}));
			iTween.MoveTo(this.progress_TC.gameObject, iTween.Hash(
			new object[]{
					"delay", fadeInDelay,
					"x", titleFinalX,
					"islocal", true,
					"time", moveTime,
				}));
		} 
		else {
			// The flag is used once; the next entry reads it again from view data.
			isComingFromMap = false;
		}
		
		// The return value is the transition length; with fadeInDelay 0 it is 0.5 seconds.
		return moveTime + fadeInDelay; 
	}
	
	public override float OnExit() {
		base.OnExit();
		
		float moveTime = 0.5f;
		
		// skip this for mid transition
		if (!this.isEnteringMap) {
			// Slides everything back to the origin x, mirroring OnEnter.
			iTween.MoveTo(this.worldSlot.gameObject, iTween.Hash(
			new object[]{
					"delay", fadeInDelay,
					"x", worldSlotOriginX,
					"time", moveTime,
					"islocal", true,
				}));
			iTween.MoveTo(this.desc_TC.gameObject, iTween.Hash(
			new object[]{
					"delay", fadeInDelay,
					"x", textOriginX,
					"time", moveTime,
					"islocal", true,
				}));
			
			iTween.MoveTo(this.title_TC.gameObject, iTween.Hash(
			new object[]{
					"delay", fadeInDelay,
					"x", titleOriginX,
					"time", moveTime,
					"islocal", true,
				}));
			
			iTween.MoveTo(this.progress_TC.gameObject, iTween.Hash(
			new object[]{
					"delay", fadeInDelay,
					"x", titleOriginX,
					"time", moveTime,
					"islocal", true,
				}));
			
		}
		else {
			// this is for the "backup button"
			// When entering BH maps, we did not let transition go from bottom camera to top camera
			// However, when going to other maps (Force close BH world), the transition did not handle correctly
			// User will pass by top camera when going to other maps.
			BlackHoleWorld_Transition.StartTransition(this.transform.parent);
			
			// Reset so that a later exit to another view slides normally.
			this.isEnteringMap = false;
		}
		
		return moveTime + fadeInDelay; 
	}

	public override void BackPressed() {
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		// Goes back to dataFromOther.backViewIndex when one was given, and otherwise to the world
		// map.
		if (dataFromOther != null) {
			if (dataFromOther.backViewIndex == ViewIndex.NULL) {
				ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, null);
			} else {
				ViewController.SwitchView(dataFromOther.backViewIndex, null);
			}
		} else {
			ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, null);
		}

		base.BackPressed();
	}
	
	
	

	private void OnDectectionUp(BlackHoleWorldButton btn)
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		// Routes every slot tap through ChangeCurrentWorld; tapping the selected world again does
		// nothing.
		this.ChangeCurrentWorld(btn.world.worldId);
		
		Debug.Log("Current World ID: " + this._currentWorldID);
		 			
	}

	private void ChangeCurrentWorld(int id)
	{
		// Re-selecting the same world would replay the slide for no change, so it returns early.
		if (id == this._currentWorldID) {
			return;
		}
		
		this._currentWorldID = id;
		this._SetWorldStoneColor();
		
		float _duration = 0.5f;
		// A hidden description means no world was shown before, so the text is filled and slid
		// straight in.
		if (!this.desc_TC.gameObject.activeSelf) {
			this._SetDescTxt();
			iTween.MoveTo(this.desc_TC.gameObject, 
			              iTween.Hash("delay",fadeInDelay,
			            	"x",textFinalX, 
			            	"islocal",true,
			            	"time",_duration));
			
			iTween.MoveTo(this.title_TC.gameObject, 
			              iTween.Hash("delay",fadeInDelay,
			            	"x",titleFinalX, 
			            	"islocal",true,
			            	"time",_duration));
			iTween.MoveTo(this.progress_TC.gameObject, 
			              iTween.Hash("delay",fadeInDelay,
			            	"x",titleFinalX, 
			            	"islocal",true,
			            	"time",_duration));
			
		}
		else {
			// The panel slides out to the origin, swaps its text and slides back. Only this
			// callback calls _SetDescTxt, which also refills the title and progress.
			iTween.MoveTo(this.desc_TC.gameObject, 
			              iTween.Hash("delay",fadeInDelay,
			            	"x",textOriginX, 
			            	"islocal",true,
			            	"time",_duration,
			            	"oncomplete", (Action<System.Object>)((newVal) => 
			        {
						this._SetDescTxt();
						iTween.MoveTo(this.desc_TC.gameObject,iTween.Hash(
							"x",textFinalX,
							"islocal",true, 
							"time",_duration
						));
					})));
			
			// The title and progress callbacks only slide back in, because the description
			// callback has already changed their text.
			iTween.MoveTo(this.title_TC.gameObject, 
			              iTween.Hash("delay",fadeInDelay,
			            	"x",titleOriginX, 
			            	"islocal",true,
			            	"time",_duration,
			            	"oncomplete", (Action<System.Object>)((newVal) => 
			        {
						iTween.MoveTo(this.title_TC.gameObject,iTween.Hash(
							"x",titleFinalX,
							"islocal",true, 
							"time",_duration
						));
					})));
			iTween.MoveTo(this.progress_TC.gameObject, 
			              iTween.Hash("delay",fadeInDelay,
			            	"x",titleOriginX, 
			            	"islocal",true,
			            	"time",_duration,
			            	"oncomplete", (Action<System.Object>)((newVal) => 
			        {
						
						iTween.MoveTo(this.progress_TC.gameObject,iTween.Hash(
							"x",titleFinalX,
							"islocal",true, 
							"time",_duration
						));
					})));
		}
	}
	

	private void _SetDescTxt() {
		// With no selection or an unknown ID, all three text objects are hidden.
		// ChangeCurrentWorld later reads that hidden state to choose slide-in over swap.
		if(this._currentWorldID == 0 || !this.worldList.ContainsKey(_currentWorldID)) {
			this.desc_TC.gameObject.SetActive(false);
			this.title_TC.gameObject.SetActive(false);
			this.progress_TC.gameObject.SetActive(false);
			
		}
		else {
			World w = this.worldList[_currentWorldID];
			this.desc_TC.gameObject.SetActive(true);	
			this.desc_TC.Text = w.description;
			this.title_TC.gameObject.SetActive(true);	
			this.title_TC.Text = w.name;
			this.progress_TC.gameObject.SetActive(true);	
			// Fills the localized progress template: completed floors for @num1, total floors for
			// @num2 and the percentage for @num3.
			this.progress_TC.Text = Locale.t("LABEL_1602", "@num1", w.numOfCompleteFloors, "@num2", w.totalFloors, "@num3", w.progressPercentage);
		}
	}

	
	private void _SetWorldStoneColor() {
		// With a world selected, its stone is shown bright and every other stone is covered by its
		// dim sprite.
		if(this._currentWorldID != 0) {
			for(int i = 0; i < this.worldBtn.Length; i++) {
				if(this.worldBtn[i] != null) {
					// Slots hidden in ShouldEnterScene never had Setup called, so their world is
					// null and they are left untouched.
					if(this.worldBtn[i].world == null) {
						continue;
					}
					if(worldBtn[i].world.worldId == _currentWorldID) {
						this.worldBtn[i].renderer.enabled = true;
						this.worldDimSpr[i].GetComponent<Renderer>().enabled = false;
					}
					else {
						this.worldBtn[i].renderer.enabled = false;
						this.worldDimSpr[i].GetComponent<Renderer>().enabled = true;
					}
				}
			}
		}
		else {
			// With nothing selected, every listed world is shown bright and undimmed, and unlisted
			// slots stay hidden.
			for(int i = 0; i < this.worldBtn.Length; i++) {
				if(this.worldBtn[i] != null) { 
					if(!worldList.ContainsKey(worldIconDict[i])) {
						worldBtn[i].collider.enabled = false;
						worldBtn[i].renderer.enabled = false;
						worldDimSpr[i].GetComponent<Renderer>().enabled = false;
						continue;
					}else {
						worldBtn[i].renderer.enabled = true;
						worldDimSpr[i].GetComponent<Renderer>().enabled = false;
					}
				}
			}
		}
	}

	private void EnterWorld() {
		ViewData viewData = new ViewData();
		// The map view gets this screen as its back target.
		viewData.backViewIndex = ViewIndex.WORLDMAP_BLACKHOLE;
		
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		
		if (this._currentWorldID != 0) {
			// Set before the view switch so that OnExit takes the transition branch.
			this.isEnteringMap = true;
			Game.SetCurrentWorld(this._currentWorldID, false);
			ViewController.SwitchView(ViewIndex.BLACKHOLE_MAP, viewData);
		}
		else { // Not selected world yet, lead to BH world welcome
			DialogBuilder bld = new DialogBuilder()
				.SetTitle(Locale.t("LABEL_1386"))
				.AddButton(Locale.t("LABEL_OK"));

			bld.Show();
		}
	}

	// worldmap_blackhole should show instructions the first time reached
	private void ShowFirstEntryInfo() {

		// Shown once: the config flag is set right after the dialog opens, not when it is
		// dismissed. The owl is created first and killed by the dialog's button.
		if(!Game.Config.BlackHoleEntryInfoChecked) {
			DialogBuilder bld = new DialogBuilder();

			Owl.Create();
			bld.SetTitle(Locale.t("LABEL_1625"))
				.AddButton(string.Empty, delegate{
					Owl.instance.Kill();}
				);

			bld.Show(true);

			Game.Config.BlackHoleEntryInfoChecked = true;
		}
	}

	
	
	private void _CheckAssets() {
		// Textures load on WillEnter and are released in OnDestroy.
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets);
	}
	
	private void _UnloadAssets() {
		ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets, true);
	}
	
}
