/*
 * Opens a popup with four ranking tabs and rebuilds a scrolling ListPrefab whenever a tab is
 * picked. GetInstance loads one shared instance from a prefab. Setup must then run to size the
 * list areas, animate the popup in and wire the tab, close and outside-tap buttons. _RenewAdapter
 * fills each tab's list from Game.runtimeData.userExpressInfo and writes the time the tab was
 * viewed to PlayerPrefs. UpdateSelectedTab compares those times with each tab's last update time
 * to show or hide its new badge. Close shrinks the popup and then destroys the shared instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WorldMap_TOSExpress : MonoBehaviour
{
	public class MonsterRanking
	{
		public int monsterId; // 原始圖鑑ID
		public int rank; // 名次
		public int prevRank; // 上次公布的名次
	}
	public class FloorRanking
	{
		public Floor floorId; // 挑戰樓層
		public int floorType;
	}

	/// <summary>
	/// Static, so the last list scroll position reported by the ListPrefab callback survives
	/// closing and reopening the popup.
	/// </summary>
	private static float _storedPosition = 0;
	public GameObject container;
	public tk2dSprite titleSprite;
	public TextContent subTitle_TC;
	public TextContent update_TC;
	public enum TabExpress {
		LEADERS,
		MONSTERS,
		NUTURE,
		STAGE,
	}

	/// <summary>
	/// Label colour for the selected tab; unselected labels are yellow.
	/// </summary>
	Color chosenColor = new Color(0.2941176f, 0.1137255f, 0.0000000f, 1.0000000f);
	public Button xButton;
	public Button outsideArea;
	public TextContent[] tabNames;
	public MeshRenderer[] tabs;
	public tk2dSprite[] newTabs;
	public Button[] tabsButton;

	private float bufferY;
	private ListPrefab listPrefab;
	private Button titleBar;
	private ListViewAdapter adapter;
	private int _lastTopTime;
	private int tabIndexSelected;
	private List<Game.UserExpressDetail> selectedTabData;
	private List<Stage> stageData;
	protected Vector3 tmpV3;
	private TabExpress selectedTab;
	public bool setupComplete;
	private ResourcesManager.PrefabLoader.ID selectedSO;
	public Transform canvasTransform;
	/// <summary>
	/// Defaults for the list areas; SetRatio replaces all three with values from Common.
	/// </summary>
	protected Rect _dragDetectionLayerRect = new Rect(0, 0, 640, 960);
	protected Rect _scrollAreaRect = new Rect(0, 220f, 640, 540);
	protected Rect _canvasAreaRect = new Rect(0, 100, 640, 780);
	private float multiplier;
	public static WorldMap_TOSExpress instance;

	public ResourcesManager.TextureLoader.LiquidableAssets[] liquidableAssets;

	public static WorldMap_TOSExpress GetInstance()
	{
		// A destroyed object compares equal to null under Unity's object equality, so after
		// _Destroy a fresh popup is loaded here.
		if (instance == null)
		{
			instance = ResourcesManager.PrefabLoader.Load<WorldMap_TOSExpress>(ResourcesManager.PrefabLoader.ID.WorldMap_TOSExpress_Prefab);
		}
		return instance;
	}

	public void SetGoTopAction(System.Action action){
		// Replaces the tap handler that _listPrefabUpdate puts on titleBar.
		titleBar.onTap = action;
	}

	public void SetRatio(){
		_dragDetectionLayerRect = new Rect(
			Common.WORLDMAP_EXPRESS_PREFAB_DRAG_X,
			Common.WORLDMAP_EXPRESS_PREFAB_DRAG_Y,
			Common.WORLDMAP_EXPRESS_PREFAB_DRAG_WIDTH,
			Common.WORLDMAP_EXPRESS_PREFAB_DRAG_HEIGHT);
		_canvasAreaRect = new Rect(
			Common.WORLDMAP_EXPRESS_PREFAB_CANVAS_X,
			Common.WORLDMAP_EXPRESS_PREFAB_CANVAS_Y,
			Common.WORLDMAP_EXPRESS_PREFAB_CANVAS_WIDTH,
			Common.WORLDMAP_EXPRESS_PREFAB_CANVAS_HEIGHT);
		_scrollAreaRect = new Rect(
			Common.WORLDMAP_EXPRESS_PREFAB_SCROLL_X,
			Common.WORLDMAP_EXPRESS_PREFAB_SCROLL_Y,
			Common.WORLDMAP_EXPRESS_PREFAB_SCROLL_WIDTH,
			Common.WORLDMAP_EXPRESS_PREFAB_SCROLL_HEIGHT);
		multiplier = Common.WORLDMAP_EXPRESS_PREFAB_SCROLL_MULTIPLIER;
		bufferY = Common.WORLDMAP_EXPRESS_PREFAB_SCROLL_BUFFER_Y;
	}

	public void Setup()
    {
        _CheckAssets();
        SetRatio();
        // The original scale is kept in tmpV3 so the popup can grow from zero back to it, and
        // _Destroy restores it.
        tmpV3 = container.transform.localScale;
        container.transform.localScale = Vector3.zero;
        container.transform.parent.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X, Common.SCREEN_SAFE_AREA_CENTER_Y, container.transform.parent.position.z);
		adapter = new ListViewAdapter();
        iTween.ScaleTo(container, iTween.Hash(
            "scale", tmpV3,
            "delay", 0.2f,
            "time", 0.25f
            ));
  		titleSprite.SetSprite("Title-ZH");
  		selectedTab = TabExpress.LEADERS;
		// The leader list is shown first; tabIndexSelected starts at 0 to match.
		selectedTabData = Game.runtimeData.userExpressInfo.topLeaderList;
		stageData = Game.runtimeData.userExpressInfo.recommendedFloorList;
  		selectedSO = ResourcesManager.PrefabLoader.ID.ScrollMenuOptionExpress_Prefab;
			  
		foreach(Game.UserExpressDetail userExpress in selectedTabData){
			adapter.Add(userExpress);
		}


		//building UI
		_listPrefabUpdate();

		for (int i = 0; i < tabs.Length; i++) {
			// tempI copies i so each handler keeps its own tab number instead of sharing the loop
			// variable.
			int tempI = i;
			tabsButton[tempI].onTap = delegate() {
				tabIndexSelected = tempI;
				UpdateSelectedTab();
				_listPrefabUpdate();

				// UpdateSelectedTab ran before _listPrefabUpdate stamped this tab as viewed, so
				// the badge is hidden here directly.
				newTabs[tempI].gameObject.SetActive(false);
			};
		}
		// Runs after the list is built, so the first tab's badge already sees the time just
		// stored.
		UpdateSelectedTab();
  		xButton.onTap = Close;
        outsideArea.onTap = Close;
        setupComplete = true;
    }

	private void UpdateSelectedTab(){
		for (int i = 0; i < tabs.Length; i++) {
			int update = 0;
			int lastUpdateTime = 0;
			tabNames[i].textmesh.characterSize = 10f;
			switch (i) {
			case 0:
				tabNames[i].Text = Locale.t("LABEL_1526");
				lastUpdateTime = Game.runtimeData.userExpressInfo.topLeaderlastUpdateTime;
				update = PlayerPrefs.GetInt("EXPRESS_LEADER_IS_NEW");
				break;
			case 1:
				tabNames[i].Text = Locale.t("LABEL_1527");
				lastUpdateTime = Game.runtimeData.userExpressInfo.topMonsterlastUpdateTime;
				update = PlayerPrefs.GetInt("EXPRESS_MONSTERS_IS_NEW");
				break;
			case 2:
				tabNames[i].Text = Locale.t("LABEL_1528");
				lastUpdateTime = Game.runtimeData.userExpressInfo.topNurtureslastUpdateTime;
				update = PlayerPrefs.GetInt("EXPRESS_NUTURE_IS_NEW");
				break;
			case 3:
				tabNames[i].Text = Locale.t("LABEL_1529");
				lastUpdateTime = Game.runtimeData.userExpressInfo.topStageslastUpdateTime;
				update = PlayerPrefs.GetInt("EXPRESS_STAGE_IS_NEW");
				break;
			default:
				break;
			}
			if (i == tabIndexSelected) {
				if (tabs[i] != null) {
					tabs[i].enabled = true;
				}
				if (tabNames[i] != null) {
					tabNames[i].color = chosenColor;
					if (tabNames[i].textmesh != null) {
						tabNames[i].textmesh.color = chosenColor;
					}
					if (tabNames[i].shadowText != null
						&& tabNames[i].shadowText.textmesh != null
						&& tabNames[i].shadowText.textmesh.text != null) {
						tabNames[i].shadowText.textmesh.text = string.Empty;
					}
				}

			} else {
				tabs[i].enabled = false;
				tabNames[i].color = Color.yellow;
				tabNames[i].textmesh.color = Color.yellow;
			}
			
			// The badge shows when the tab was updated after it was last viewed; GetInt returns 0
			// for a missing key, so a tab never opened shows it whenever its update time is above
			// 0.
			newTabs[i].gameObject.SetActive(lastUpdateTime > update);
		}
		
		
	}
    

    void OnDestroy()
    {
    }

	private void _RefreshList()
	{
		// Called from _listPrefabUpdate before the list's rectangles and Setup are applied.
		_RenewAdapter();
		listPrefab.Refresh(adapter);
		listPrefab.ForceTop();
	}

	private void _RenewAdapter()
	{
		adapter = new ListViewAdapter();
		subTitle_TC.textmesh.characterSize = 9f;
		update_TC.textmesh.characterSize = 7f;
		// Opening a tab stamps its PlayerPrefs key with Watchdog.GetTimeStamp(), the value
		// UpdateSelectedTab later compares with the tab's update time.
		switch (tabIndexSelected) {
		case 0:
			selectedSO = ResourcesManager.PrefabLoader.ID.ScrollMenuOptionExpress_Prefab;
			selectedTabData = Game.runtimeData.userExpressInfo.topLeaderList;
			subTitle_TC.Text = Locale.t("LABEL_1513");
			update_TC.Text = Locale.t("LABEL_1514");
			PlayerPrefs.SetInt("EXPRESS_LEADER_IS_NEW", Watchdog.GetTimeStamp());
			break;
		case 1:
			selectedSO = ResourcesManager.PrefabLoader.ID.ScrollMenuOptionExpress_Prefab;
			selectedTabData = Game.runtimeData.userExpressInfo.topMonsterList;
			subTitle_TC.Text = Locale.t("LABEL_1515");
			update_TC.Text = Locale.t("LABEL_1516");
			PlayerPrefs.SetInt("EXPRESS_MONSTERS_IS_NEW", Watchdog.GetTimeStamp());
			break;
		case 2:
			selectedSO = ResourcesManager.PrefabLoader.ID.ScrollMenuOptionExpress_Prefab;
			selectedTabData = Game.runtimeData.userExpressInfo.topNurturesList;
			subTitle_TC.Text = Locale.t("LABEL_1517");
			update_TC.Text = Locale.t("LABEL_1518");
			PlayerPrefs.SetInt("EXPRESS_NUTURE_IS_NEW", Watchdog.GetTimeStamp());
			break;
		// The stage tab keeps the previous selectedTabData and lists stageData instead.
		case 3:
			selectedSO = ResourcesManager.PrefabLoader.ID.ScrollMenuOptionExpressStage_Prefab;
			subTitle_TC.Text = Locale.t("LABEL_1519");
			update_TC.Text = Locale.t("LABEL_1520");
			PlayerPrefs.SetInt("EXPRESS_STAGE_IS_NEW", Watchdog.GetTimeStamp());
			break;
		default:
			selectedSO = ResourcesManager.PrefabLoader.ID.ScrollMenuOptionExpress_Prefab;
			break;
		}
		if (selectedSO == ResourcesManager.PrefabLoader.ID.ScrollMenuOptionExpress_Prefab) {
			// Sort is in place, so the runtime list itself ends up ordered by ascending rank.
			selectedTabData.Sort(delegate(Game.UserExpressDetail x, Game.UserExpressDetail y) {
				return x.rank.CompareTo(y.rank);
			});
			foreach(Game.UserExpressDetail userExpress in selectedTabData){
				adapter.Add(userExpress);
			}
		}
		else {
			// Only stages with isAvailable set are listed.
			foreach(Stage s in stageData)
			{
				if (s.isAvailable)
				{
					adapter.Add(s);
				}
			}
		}
		// The new viewed times are saved before MenuLayer reloads the user info.
		PlayerPrefs.Save();
		MenuLayer.GetInstance().ReloadUserInfo();
	}

	public void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		
	}

	public void Close()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		// oncomplete fires after the 0.25 s shrink, so the popup is destroyed only after it has
		// visibly closed.
		iTween.ScaleTo(container, iTween.Hash(
			"scale", Vector3.zero,
			"time", 0.25f,
			"oncomplete", (System.Action<object>)delegate(object newVal) {
				_Destroy();
			}
		));
	}

	private void _Destroy()
	{
		setupComplete = false;
		listPrefab.ForceTop();
		base.gameObject.SetActive(false);
		base.gameObject.transform.localScale = tmpV3;
		// Destroying the shared instance makes GetInstance load a new popup next time.
		if (instance != null)
        {
            GameObject.Destroy(instance.gameObject);
        }
	}

    private void _listPrefabUpdate()
    {
		//list prefab
		if (listPrefab != null) {
			// Each tab change destroys the old list and creates a new one rather than refilling
			// it.
			GameObject.Destroy(listPrefab.gameObject);
		}
		// The callback keeps the scroll position in the static _storedPosition, which is passed to
		// Setup below.
		listPrefab = ListPrefab.Create(transform, delegate(float position) {
			_storedPosition = position;
		});
		_RefreshList();
		listPrefab.dragDetectionLayerRect = _dragDetectionLayerRect;
		listPrefab.scrollAreaRect = _scrollAreaRect;
		listPrefab.canvasAreaRect = _canvasAreaRect;
		listPrefab.Setup(adapter, selectedSO, _storedPosition);
        listPrefab.transform.parent = canvasTransform;
		listPrefab.transform.localScale = Vector3.one * multiplier;
		listPrefab.transform.localPosition = new Vector3(0f, 0f, -36f);

		if (listPrefab != null) {
			if (titleBar != null) {
				titleBar.onTap = delegate() {
					// Example: with _lastTopTime at 100, a tap at timestamp 100 gives 101 > 100
					// and jumps to the bottom; at 101 the test fails and it goes to the top.
					if (_lastTopTime + 1 > Common.getTimeStamp() ) {
						_lastTopTime = 0;
						listPrefab.goBot();
					} else {
						listPrefab.goTop();
					}
					_lastTopTime = Common.getTimeStamp();
				};
			}

			listPrefab.onItemTapped += OnItemTapped;
		}

		listPrefab.ForceTop();
    }

    private void _CheckAssets()
    {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets, false);
    }

    private void _UnloadAssets()
    {
        ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets, true);
    }
}
