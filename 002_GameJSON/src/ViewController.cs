/// <summary>
/// The controller of the application,which includes view instances,business logic of each view
/// and a render engine to render the scene.
/// </summary>
using UnityEngine;
using System.Collections;
using TOS;
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.InteropServices;
public partial class ViewController : MonoBehaviour
{
    private static ViewController _instance;

    public Action onDialogBackPress;
    public Action onOverlayCardInfoBackPress;
    public Action onOverlayCardOptionBackPress;
    public Action onOverlayGuildOptionBackPress;
    public delegate bool OnBackPressedListener();
    public OnBackPressedListener onBackPressedListener;
    private Action _onBackPressed;
    public Action onBackPressed
    {
        get { return _onBackPressed; }
        set { _onBackPressed = value; }
    }
    private Action _onInfoPressed;
    public Action onInfoPressed
    {
        get { return _onInfoPressed; }
        set { _onInfoPressed = value; }
    }
    public Action onRightPressed;
    public Action onLeftPressed;
    
    public Action onScrollLock;
    public Action onScrollUnlock;
    public static List<ViewIndex> lastViewIndexs = new List<ViewIndex>();
    
    public static View currentView;
	public static ViewIndex currentViewIndex
	{
		get
		{
			if (currentView == null)
			{
				return ViewIndex.None;
			}
			return currentView.viewIdentifier;
		}
	}
	public static ViewIndex nextViewIndex
	{
		get
		{

			if (_instance == null || _instance.nextView == null)
			{
				return ViewIndex.None;
			}
			return _instance.nextView.viewIdentifier;
		}
	}
    private bool _waiting;
	public static bool waiting
    {
        get { return _instance != null ? _instance._waiting : false ; }
		set{ _instance._waiting = value; }

    }
    public View nextView;
    public View lastView;
    public Transform standByViewsArea_T;
    public Transform overlayLayer_T;
    public Transform currentViewLayer_T;
    public static void DestoryNextView()
	{
		if (_instance.nextView != null)
            UnityEngine.Object.Destroy(_instance.nextView.gameObject);
	}
    
    public static bool block = false;
    private static bool _dialogBlock = false;
    public static bool dialogBlock
    {
        get
        {
            return _dialogBlock;
        }
        set
        {
            _dialogBlock = value;
            if (Game.runtimeData.inGamePlay)
            {
                if (value)
                {
                    GUILibObject.DisableGUIButton();
                }
                else
                {
                    GUILibObject.EnableGUIButton();
                }
            }
        }
    }

    private static bool _progressDialogBlock = false;
    public static bool progressDialogBlock
    {
        get
        {
            return _progressDialogBlock;
        }
        set
        {
            _progressDialogBlock = value;
            if (Game.runtimeData.inGamePlay)
            {
                if (value)
                {
                    GUILibObject.DisableGUIButton();
                }
                else
                {
                    GUILibObject.EnableGUIButton();
                }
            }
        }
    }
    public static MenuTitleBar titleBar;
    public static MenuTitleBarBackButton backBtn;
    public static MenuTitleBarInfoButton infoBtn;
    public static MenuButton_Prefab menuBtn_Right;
    public static MenuButton_Prefab menuBtn_Left;
    public GameObject menuBackButton_Prefab;
    public GameObject menuInfoButton_Prefab;
    public GameObject menuBtn_Right_Prefab;
    public GameObject menuBtn_Left_Prefab;
    public GameObject menuTitleBar_Prefab;
	public static Transform currentViewContainer
	{
		get
        {
			if (_instance.currentViewLayer_T == null)
			{
				return null;
			}
			return _instance.currentViewLayer_T;
		}
	}

	public static bool isEnable()
	{
		return _instance != null;
	}
    /// <summary>
    /// Initialize every UI  elements when a view controller start.
    /// </summary>
	public void Setup()
    {
		_instance = this;
		
		GameObject go = UnityEngine.Object.Instantiate(menuTitleBar_Prefab) as GameObject;
        #if UNITY_IOS || UNITY_IPHONE || UNITY_ANDROID || UNITY_EDITOR
		go.transform.parent = transform;
        #else
		go.transform.parent = currentViewLayer_T;
        #endif
        go.transform.localPosition = new Vector3(200f, 0f, 0f);
        titleBar = go.GetComponent<MenuTitleBar>();
        titleBar.Setup("");
        
		go = UnityEngine.Object.Instantiate(menuBackButton_Prefab) as GameObject;
        #if UNITY_IOS || UNITY_IPHONE || UNITY_ANDROID || UNITY_EDITOR
		go.transform.parent = transform;
        #else
		go.transform.parent = currentViewLayer_T;
        #endif
        go.transform.localPosition = new Vector3(200f, 0f, 0f);
        backBtn = go.GetComponent<MenuTitleBarBackButton>();
        backBtn.Setup();
        
		go = UnityEngine.Object.Instantiate(menuInfoButton_Prefab) as GameObject;        
        #if UNITY_IOS || UNITY_IPHONE || UNITY_ANDROID || UNITY_EDITOR
		go.transform.parent = transform;
        #else
		go.transform.parent = currentViewLayer_T;
        #endif
        go.transform.localPosition = new Vector3(200f, 0f, 0f);
        infoBtn = go.GetComponent<MenuTitleBarInfoButton>();
        infoBtn.Setup();
        
        go = UnityEngine.Object.Instantiate(menuBtn_Right_Prefab) as GameObject;
        #if UNITY_IOS || UNITY_IPHONE || UNITY_ANDROID || UNITY_EDITOR
		go.transform.parent = transform;
        #else
		go.transform.parent = currentViewLayer_T;
        #endif
        go.transform.localPosition = new Vector3(200f, 0f, 0f);
        menuBtn_Right = go.GetComponent<MenuButton_Prefab>();
        
        go = UnityEngine.Object.Instantiate(menuBtn_Left_Prefab) as GameObject;
        #if UNITY_IOS || UNITY_IPHONE || UNITY_ANDROID || UNITY_EDITOR
		go.transform.parent = transform;
        #else
		go.transform.parent = currentViewLayer_T;
        #endif
        go.transform.localPosition = new Vector3(200f, 0f, 0f);
        menuBtn_Left = go.GetComponent<MenuButton_Prefab>();
        
		#if UNITY_IOS || UNITY_IPHONE || UNITY_ANDROID || UNITY_EDITOR
        Native.Input.onBackPressed += Back;
		#endif
    }
	
    /// <summary>
    /// Move a given gameObject into the background of scene
    /// </summary>
    /// <param name="go">given gameObject</param>
    public static void MoveViewToStandByViewsArea(GameObject go)
    {
        #if UNITY_IOS || UNITY_IPHONE || UNITY_ANDROID || UNITY_EDITOR
		go.transform.parent = _instance.standByViewsArea_T;
        #else
		go.transform.parent = _instance.currentViewLayer_T;
        #endif
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
    }
	/// <summary>
	/// Moves the view to stand by views area.
	/// </summary>
	/// <param name="view">View.</param>
	public static void MoveViewToStandByViewsArea(View view)
	{

        #if UNITY_IOS || UNITY_IPHONE || UNITY_ANDROID || UNITY_EDITOR
		view.transform.parent = _instance.standByViewsArea_T;
        #else
		view.transform.parent = _instance.currentViewLayer_T;
        #endif
		view.transform.localPosition = Vector3.zero;
		view.transform.localScale = Vector3.one;
	}
    /// <summary>
    /// Moved the given view to current layer of scene as foreground.
    /// 
    /// </summary>
    /// <param name="view">given view <see cref="View"/></param>
	public static void MoveViewToCamera(View view)
	{
		view.transform.parent = _instance.currentViewLayer_T;
		view.transform.localPosition = Vector3.zero;
		view.transform.localScale = Vector3.one;

        if (view.viewIdentifier == ViewIndex.INVENTORY_EVOLVE_ANIM)
        {
            view.transform.localPosition = MenuLayer.getCamera().gameObject.transform.localPosition + new Vector3(-320f, 480f, -2000f);
        }
	}

    /// <summary>
    /// Sets the dialog back press,which excute immediately 
    /// 
    /// </summary>
    /// <param name="action">what will happen after press back,if the view controller was initialzed</param>
    public static void SetDialogBackPress(Action action = null)
    {
        if (_instance != null)
        {
            _instance.onDialogBackPress = action;
        }
    }
    /// <summary>
    /// Removes the dialog back press.
    /// </summary>
    public static void RemoveDialogBackPress()
    {
        if (_instance != null)
        {
            _instance.onDialogBackPress = null;
        }
    }
    //Card options

    public static void SetOverlayCardInfoBackPress(Action action)
    {
        if (_instance != null)
        {
            _instance.onOverlayCardInfoBackPress = action;
        }
    }
	
    public static void SetOverlayCardOptionBackPress(Action action)
    {
        if (_instance != null)
        {
            _instance.onOverlayCardOptionBackPress = action;
        }
    }
    public static void SetOverlayGuildOptionBackPress(Action action)
    {
        if (_instance != null)
        {
            _instance.onOverlayGuildOptionBackPress = action;
        }
    }
    /// <summary>
    /// Back button pressed global function
    /// </summary>
    public static void Back()
    {
		if (WebView.isShowing())
		{
			WebView.Close();
		}
        
        if (InformationDialog.aliveInstances.Count > 0 && ChatUIController.isEnabled)
        {
            InformationDialog.KillAllInstances();
        }
        if (ChatUIController.isEnabled)
        {
            ChatUIController.Kill();
            return;
        }
        else if (FriendChatUIController.isEnabled)
        {
            if (!FriendChatUIController.isOnHolding)
                FriendChatUIController.Kill(false);
            return;
        }

        if (!iTouch.IsInputAvailable())
        {
			return;
        }

		if (_instance == null)
		{
			return;
        }

        if (_instance.onDialogBackPress != null)
        {
            _instance.onDialogBackPress();
        }
        else if (_instance.onOverlayCardInfoBackPress != null)
        {
            _instance.onOverlayCardInfoBackPress();
            _instance.onOverlayCardInfoBackPress = null;
        }
        else if (_instance.onOverlayCardOptionBackPress != null)
        {
            _instance.onOverlayCardOptionBackPress();
            _instance.onOverlayCardOptionBackPress = null;
        }
        else if (_instance.onOverlayGuildOptionBackPress != null)
        {
            _instance.onOverlayGuildOptionBackPress();
            _instance.onOverlayGuildOptionBackPress = null;
        }
        else if (SortingOptions.isShown)
        {
            AudioController.sfx.Play(SfxId.BACK_PRESS);
            SortingOptions.Dismiss(null);
        }
        else
        {
            //Allow view to register a Back Press Callback
            if (_instance.onBackPressedListener != null)
            {
                bool isListeningContinue = _instance.onBackPressedListener();
                if (!isListeningContinue)
                {
                    _instance.onBackPressedListener = null;
                }
            }
        }
    }

    /// <summary>
    /// Sets the back pressed listener.
    /// </summary>
    /// <param name="listener">If set to <c>true</c> listener.</param>
    public static void SetBackPressedListener(OnBackPressedListener listener)
    {
        _instance.onBackPressedListener = listener;
    }
    /// <summary>
    /// Resets the back button.
    /// </summary>
    public static void ResetBackButton()
    {
        _instance.onBackPressed = null;
        _instance.onBackPressedListener = null;
    }
    /// <summary>
    /// Info buttons the pressed.
    /// </summary>
    public static void InfoPressed()
    {
        if (_instance.onInfoPressed != null)
        {
            _instance.onInfoPressed();
        }
    }
    /// <summary>
    /// Resets the info button.
    /// </summary>
    public static void ResetInfoButton()
    {
        _instance.onInfoPressed = null;
    }
	/// <summary>
	/// Right buttons the pressed.
	/// </summary>
	public static void RightPressed()
    {
		if (_instance.onRightPressed != null)
        {
			_instance.onRightPressed();
        }
    }
    /// <summary>
    /// Resets the right button.
    /// </summary>
    public static void ResetRightButton()
    {
        _instance.onRightPressed = null;
    }
	/// <summary>
	/// Lefts the buttons the pressed.
	/// </summary>
	public static void LeftPressed()
	{
		if (_instance.onLeftPressed != null) 
        {
			_instance.onLeftPressed();
		}
	}
    /// <summary>
    /// Resets the left button.
    /// </summary>
    public static void ResetLeftButton()
    {
        _instance.onLeftPressed = null;
    }
    /// <summary>
    /// Sets the on lock scroll.
    /// </summary>
    /// <param name="action">Action.</param>
    public static void SetOnLockScroll(Action action)
    {
        if (_instance != null)
        {
            _instance.onScrollLock = action;
        }
    }
    /// <summary>
    /// Sets the on unlock scroll.
    /// </summary>
    /// <param name="action">Action.</param>
    public static void SetOnUnlockScroll(Action action)
    {
        if (_instance != null)
        {
            _instance.onScrollUnlock = action;
        }
    }

    /// <summary>
    /// Sets the scroll lock.
    /// 
    /// </summary>
    /// <param name="isLock">if set to <c>true</c> is lock.</param>
    public static void SetScrollLock(bool isLock)
    {
        // Call scroll-related  event listener in action parameter functions 
        // instead of view class in view controller .
        if (isLock)
        {
            if (_instance.onScrollLock != null)
            {
                _instance.onScrollLock();
            }
        }
        else
        {
            if (_instance.onScrollUnlock != null)
            {
                _instance.onScrollUnlock();
            }
        }
    }
	/// <summary>
	/// Gets or sets the switch flow step.
	/// 
	/// </summary>
	/// <value>The switch flow step.</value>
	private static SwitchFlowStep _switchFlowStep = SwitchFlowStep.STAND_BY;
	public static SwitchFlowStep switchFlowStep
	{
		get
		{
			return _switchFlowStep;
		}
		set
		{
			_switchFlowStep = value;
		}
	}

    public static bool isWaitingSwitchAction
    {
        get { return _instance != null ? _instance._waitingSwitchAction : false; }
    }

    public static bool isWaitingLeaveAction
    {
        get { return _instance != null ? _instance._waitingLeaveAction : false; }
    }

    public static int waitingCounter = 0;

    public void Update()
    {
        if (_waitingLeaveAction && !_waiting)
        {
            _waitingLeaveAction = false;
            if (_switchAction != null)
            {
                _waiting = true;
                _switchFlowStep = SwitchFlowStep.WAITING_SWITCH_ACTION;
                _switchAction();
            }
            waitingCounter = 0;
            _waitingSwitchAction = true;
        }

        if (_switchFlowStep == SwitchFlowStep.DAILY_UPDATE && !Game.runtimeData.isDailyUpdate)
        {
            // The daily update's login is done: the view that waited for it enters (none is current).
            _switchFlowStep = SwitchFlowStep.SWITCH_SKIPCURRENT;
            _waitingSwitchAction = true;
        }

        if (_waitingSwitchAction)
        {
            waitingCounter++;
            if (!_waiting)
            {
                _waitingSwitchAction = false;
                StartCoroutine("_executeOnEnter");
            }
        }
		
    }

    private Action _switchAction;
    
    private bool _waitingSwitchAction;
	public static bool waitingLeaveAction = false;
    private bool _waitingLeaveAction;
    public static bool waitingSwitchAction = false;
    public static void UnloadResources(bool forceUnload = false)
    {
        if (_instance != null)
        {
            _instance._UnloadResources(forceUnload);
        }
    }

    public List<ViewIndex> loadedView = new List<ViewIndex>();
    private int _stacks;

	public static List<ViewIndex> RoomSearchBlackList = new List<ViewIndex>
    {
        ViewIndex.EMPTY_VIEW,
        ViewIndex.WORLDMAP_AVG
    };

    public static List<ViewIndex> ChangeSkinWhiteList = new List<ViewIndex>
    {
        ViewIndex.INVENTORY_TAB_LIST,
        ViewIndex.TEAM_TAB_TEAM,
        ViewIndex.PREFERENCES_GALLERY,
        ViewIndex.WORLDMAP_WORLD_MAP
    };
    
    void _UnloadResources(bool force = false)
    {
        if (loadedView.Count > Core.viewPoolSize || force)
        {
            Watchdog.SetTimer("ReloadResource");
            loadedView.Clear();
            Resources.UnloadUnusedAssets();
            Watchdog.ReadTimer("ReloadResource");
        }
    }

    public void UnsetBasicComponents()
    {
        titleBar.SetGoTopAction(null);
        MoveViewToStandByViewsArea(titleBar.gameObject);
        MoveViewToStandByViewsArea(backBtn.gameObject);
        MoveViewToStandByViewsArea(infoBtn.gameObject);
        MoveViewToStandByViewsArea(menuBtn_Right.gameObject);
        MoveViewToStandByViewsArea(menuBtn_Left.gameObject);
    }

	/// <summary>
	/// Switchs the view just by a giving method
	/// </summary>
	/// <param name="switchAction">Switch action.</param>
    public static void SwitchView(Action switchAction)
    {
        _instance._SwitchView(ViewIndex.EMPTY_VIEW, switchAction);
    }
	/// <summary>
	/// Switchs the view by target view index
	/// </summary>
	/// <param name="in_ViewIndex">In_ view index.</param>
	/// <param name="switchAction">Switch action.</param>
    public static void SwitchView(ViewIndex in_ViewIndex, Action switchAction = null, View.ViewData data = null)
    {
        _instance._SwitchView(in_ViewIndex, switchAction, data);
    }
    public static void SwitchView(ViewIndex in_ViewIndex, View.ViewData data)
    {
        _instance._SwitchView(in_ViewIndex, () =>
            {
                waiting = false;
            }, data);
    }

    void _SwitchView(ViewIndex in_ViewIndex, Action switchAction = null, View.ViewData data = null)
    {
		Watchdog.Log("Current Index View  = " + in_ViewIndex);
		Watchdog.Log("Current In PLay view is = " + Game.runtimeData.inGamePlay);

        lastView = currentView;

        if (data == null)
        {
            data = new View.ViewData();
        }
        try
        {
            _stacks++;
            _switchFlowStep = SwitchFlowStep.TRIGGER_SWITCH_VIEW;
            if (in_ViewIndex == ViewIndex.None)
            {
				Watchdog.Log("[VC] Goto None view is not Allowed!!!");
                return;
            }
            StopCoroutine("_executeOnEnter");
            StopCoroutine("_executeOnExit");

            _switchAction = switchAction;

            if (nextView != null)
            {
                Destroy(nextView.gameObject);
            }

            nextView = (Instantiate(GetViewPrefabByIndex(in_ViewIndex)) as GameObject).GetComponent<View>();

            if (nextView == null)
            {
                Debug.LogError("[VC] View not found Exception");
                return;
            }

            if (!loadedView.Contains(in_ViewIndex))
            {
                loadedView.Add(in_ViewIndex);
            }

            MoveViewToStandByViewsArea(nextView);
            nextView.Setup(data);
            
            if (currentView == null)
            {
                _switchFlowStep = SwitchFlowStep.SWITCH_SKIPCURRENT;
                _waiting = false;
                if (_switchAction != null)
                {
                    _waiting = true;
                    _switchAction();
                    _switchAction = null;
                }
                _waitingSwitchAction = true;
            }
            else
            {
                _switchFlowStep = SwitchFlowStep.SWITCH_NORMAL;
                StartCoroutine("_executeOnExit");
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            Watchdog.Log("*** SwitchView Exception ***");
            Watchdog.Log(e.ToString() + "\n" + e.StackTrace);
        }
    }

    IEnumerator _executeOnExit()
    {

        if (!currentView.ShouldExitScene())
        {
            _switchFlowStep = SwitchFlowStep.ON_EXIT_CANCELLED;
            yield return null;
        }
        else
        {
            #region On Exit
            //Tell this view is able to exit
            currentView.WillExit();

            ViewController.block = true;
            yield return null;

            
            //wait for those standby views start to update
            if (!Game.tutorialMode)
            {
                yield return new WaitForSeconds(0.075f);
            }

			_switchFlowStep = SwitchFlowStep.EXECUTE_ON_EXIT;
	       CardOptions_View.Dismiss();
			SortingOptions.Dismiss(() => {
				SortingOptions.DestoryList();
			});
            FilterObject.Clear(true);
            ResetBackButton();
            ResetInfoButton();
            ResetLeftButton();
            ResetRightButton();
            
			float inOutTiming = currentView.OnExit();
            
            if (currentView != null)
            {
                Common.iTweenTo(currentView.gameObject, inOutTiming,
                    (float val) =>
                    {
                        currentView.OnInOut(1f - val);
                    },
                    null, iTween.EaseType.easeOutExpo);
            }
            yield return new WaitForSeconds(inOutTiming);
            MenuLayer.ShowAnnouncemPopUp(false, false);
            _switchFlowStep = SwitchFlowStep.ON_EXIT_DID_FINISH;
            currentView.OnExitDidFinish();
            #endregion
            yield return null;
            
			#region Leave
            _waiting = true;
            _switchFlowStep = SwitchFlowStep.LEAVE_ACTION;

            currentView.SwitchingView();

            UnsetBasicComponents();
            
            if (currentView != null)
            {
                currentView.BeforeDestroy();
            }

            if (currentView != null)
            {
                UnityEngine.Object.Destroy(currentView.gameObject);
            }
            
            currentView = null;

            _waitingLeaveAction = true;
            yield return null;

            UnloadResources();
            #endregion
        }
    }

    IEnumerator _executeOnEnter()
    {
        bool isTriggerDailyUpdate = false;
        if (dailyUpdateWhiteList.Contains(nextView.viewIdentifier))
        {
            isTriggerDailyUpdate = Core.DailyUpdate();
            Core.DownloadScrollMenuBanner();
        }
        if (isTriggerDailyUpdate)
        {
            _switchFlowStep = SwitchFlowStep.DAILY_UPDATE;
        }
        else 
        {
            yield return null;
            #region Enter
            Game.ResetSorting();
            currentView = nextView;
            nextView = null;
            if (!currentView.ShouldEnterScene())
            {
                _switchFlowStep = SwitchFlowStep.ON_ENTER_CANCELLED;
                yield return null;
            }
            else
            {
                currentView.OnInOut(0f);
                currentView.WillEnter();
                
                _switchFlowStep = SwitchFlowStep.EXECUTE_ON_ENTER;
                yield return null;
                
				if (!Game.tutorialMode)
				{
					yield return new WaitForSeconds(0.075f);
				}
				bool needChangeHeader = false; // If current view have diff type of current view, then should walk out the old header 
				if (MenuLayer.currentViewType != currentView.viewType && currentView.isRequireUI)
				{
					needChangeHeader = true;
				}
				
				if (needChangeHeader)
				{
					MenuLayer.WalkOutHeader(()=>{ 
						_ChangeUI();
						if (currentView.noFooter)
						{
							MenuLayer.WalkInHeader(null, true);
						}else{
						MenuLayer.WalkInUI();
						}
						}, true);
						yield return new WaitForSeconds(0f); // 這陀下面兩行Walkin前要Wait in 0.1 秒，不然會有閃爍，但如果Wait的話Header和內容會不同步。if statemet知time taken會longer，但感覺上較流暢
				} else if (currentView.isRequireUI)
				{
					MenuLayer.WalkInUI();
				}
                MoveViewToCamera(currentView);

                MenuLayer.ShowAnnouncemPopUp(currentView.viewIdentifier == ViewIndex.BLACKHOLE_MAP || 
                    (currentView.viewIdentifier == ViewIndex.WORLDMAP_WORLD_MAP &&
                    Game.runtimeData.worldMap_currentMapIndex != 4 && Game.runtimeData.worldMap_currentMapIndex != 0
                    ), Game.tutorialMode);

				if (!Game.tutorialMode)
				{
					MenuLayer.BlockFooter(currentView.blockFooter);
				}
				//此行最初係after OnEnter()，但view的OnEnter()會judge concept後dismiss/show footer
				MenuLayer.DismissFooter(currentView.noFooter);

				float inOutTiming = currentView.OnEnter();

                Common.iTweenTo(currentView.gameObject, inOutTiming,
                    new Action<float>(currentView.OnInOut),
                    null, iTween.EaseType.easeOutExpo);

                yield return new WaitForSeconds(inOutTiming);
                
                if (currentView != null)
                {
                    SetBackPressedListener(new OnBackPressedListener(currentView.BackPressedNShouldContinueListen));
                }
				
                if (currentView != null)
                {
                    onRightPressed += currentView.RightPressed;
                }
				
                if (currentView != null)
                {
                    onInfoPressed += currentView.InfoPressed;
                }
                if (currentView != null)
                {

                    onLeftPressed += currentView.LeftPressed;
                }
                
                yield return null;
                _switchFlowStep = SwitchFlowStep.ON_ENTER_DID_FINISH;
                
                if (currentView != null)
                {
                    currentView.OnEnterDidFinish();
                }
                
				block = false;

                _StartChatBubble(currentView);

				if (currentView != null && Core.Config.enableAnalyticsTracking)
				{
					if (currentView.viewIdentifier != ViewIndex.EMPTY_VIEW)
				    	Google.Analytics.logPageView(currentView.viewIdentifier.ToString());
				}

				_switchFlowStep = SwitchFlowStep.STAND_BY;

				CheckLiquidableAssetsToUnload();
			}
            #endregion
        }

		Game.runtimeData.enterGameplayLoadingFlag = false;
    }

    private void _ChangeUI()
    {
        MenuLayer.currentViewType = currentView.viewType;
    }
	
    /// <summary>
    /// Views the index to prefab.
    /// </summary>
    /// <returns>The index to prefab.</returns>
    /// <param name="viewID">View I.</param>
    public GameObject GetViewPrefabByIndex(ViewIndex viewID)
    {
		Watchdog.Log("VC - GetViewPrefabByIndex(" + viewID + ")");

 		if (_viewDictionary.ContainsKey(viewID))
        {
			return Resources.Load(_viewDictionary[viewID], typeof(GameObject)) as GameObject;

        }
        return null;
    }

	private Dictionary<ViewIndex, HashSet<ResourcesManager.TextureLoader.LiquidableAssets>> toUnload_LiquidableAssets_map = new Dictionary<ViewIndex, HashSet<ResourcesManager.TextureLoader.LiquidableAssets>>();

	public static void SetLiquidableAssetsToUnloadOnView(ViewIndex in_ViewIndex, ResourcesManager.TextureLoader.LiquidableAssets[] assestToUnload)
	{
		for (int i = 0; i < assestToUnload.Length; i++)
		{
			_instance.LiquidableAssetsToUnloadOnView(in_ViewIndex, assestToUnload[i]);
		}
	}

	private void LiquidableAssetsToUnloadOnView(ViewIndex in_ViewIndex, ResourcesManager.TextureLoader.LiquidableAssets assestToUnload)
	{
		if (!toUnload_LiquidableAssets_map.ContainsKey(in_ViewIndex))
		{
			toUnload_LiquidableAssets_map.Add(in_ViewIndex, new HashSet<ResourcesManager.TextureLoader.LiquidableAssets>());
		}
		toUnload_LiquidableAssets_map[in_ViewIndex].Add(assestToUnload);
	}
	private void CheckLiquidableAssetsToUnload()
	{
		if (currentView != null)
		{
			if (toUnload_LiquidableAssets_map.ContainsKey(currentView.viewIdentifier))
			{
				ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(toUnload_LiquidableAssets_map[currentView.viewIdentifier].ToArray(), true);
				toUnload_LiquidableAssets_map[currentView.viewIdentifier].Clear();
				toUnload_LiquidableAssets_map[currentView.viewIdentifier] = new HashSet<ResourcesManager.TextureLoader.LiquidableAssets>();
			}
		}
	}

	public void _StartChatBubble(View currentView)
	{
		if (currentView == null)
		{
			return;
		}

		if (currentView.viewIdentifier == ViewIndex.LANDING_START 
            || currentView.viewIdentifier == ViewIndex.EMPTY_VIEW
            || currentView.viewIdentifier == ViewIndex.GUILD_EXHIBIT
			|| currentView.viewIdentifier == ViewIndex.SHOP_GACHA_COLLECTION
        )
		{
            return;
		}

		if(ChatBubbleController.noBubbleViews.Contains(currentView.viewIdentifier))
		{
			ChatBubbleController.Deactivate();
		}
		else
		{
			ChatBubbleController.Activate(false);
		}
    }
    
	private static readonly List<ViewIndex> dailyUpdateWhiteList = new List<ViewIndex> {
        //Worldmap
        ViewIndex.WORLDMAP_WORLD_MAP,
        ViewIndex.WORLDMAP_STAGE,
        ViewIndex.WORLDMAP_FLOOR,
        ViewIndex.WORLDMAP_HELPER_SELECTION,
        ViewIndex.WORLDMAP_PLAY_CONFIRM,
        //Inventory
        ViewIndex.INVENTORY_TAB_LIST,
        //Shop
        ViewIndex.SHOP_MENU,
        //Social
        ViewIndex.SOCIAL_MENU,
        //Team
        ViewIndex.TEAM_TAB_TEAM
        
    };

	private Dictionary<ViewIndex, string> _viewDictionary = new Dictionary<ViewIndex, string>
    {
        //GamePlayMenu
		{ ViewIndex.OVERLAY_GAMEPLAY_DIAMOND_MENU, "GamePlayMenu/Diamond_VP" },
        {ViewIndex.WORLDMAP_GAME_PLAY, "GamePlayMenu/GamePlayEmpty_VP"},
		{ ViewIndex.OVERLAY_GAMEPLAY_MAINMENU, "GamePlayMenu/MainMenu_VP" },
		{ ViewIndex.OVERLAY_GAMEPLAY_REWARDS, "GamePlayMenu/Reward_VP" },
		{ ViewIndex.OVERLAY_GAMEPLAY_SETTING, "GamePlayMenu/Setting_VP" },
		{ ViewIndex.OVERLAY_GAMEPLAY_TEAM_INFO, "GamePlayMenu/TeamInfo_VP" },
        //General
		{ ViewIndex.ANNOUNCEMENT_VIEW, "General/Announcement_VP" },
		{ ViewIndex.GENERAL_BOXFULL, "General/BoxFull_VP" },
		{ ViewIndex.GENERAL_DOWNLOADCONTENT, "General/DownloadContent_VP" },
		{ ViewIndex.OVERLAY_CARD_INFO, "General/CardInformation_VP" },
		{ ViewIndex.OVERLAY_CARD_OPTIONS, "General/CardOptions_VP" },
		{ ViewIndex.OVERLAY_GAMEPLAY_VIDEORECORD, "GamePlayMenu/VideoRecord_VP" },
        { ViewIndex.INVENTORY_HELPERSELECTION, "General/ChangeHelper_VP" },
        { ViewIndex.EMPTY_VIEW, "General/Empty_VP" },
        { ViewIndex.MESSAGE_VIEW, "General/Message_VP" },
        //Inventory Page
        { ViewIndex.INVENTORY_EVOLVE_ANIM, "Inventory/EvoluteAnimation_VP" },
		{ ViewIndex.INVENTORY_EVOLVE, "Inventory/Evolve_VP" },
        { ViewIndex.INVENTORY_TAB_LIST, "Inventory/InventoryList_VP" },
        { ViewIndex.INVENTORY_SELL, "Inventory/InventorySell_VP" },
		{ ViewIndex.INVENTORY_UPGRADE_RESULT, "Inventory/Upgrade_ResultV2_VP" },
		{ ViewIndex.INVENTORY_UPGRADE, "Inventory/Upgrade_VP" },
		{ ViewIndex.INVENTORY_UPGRADE_ANIM, "Inventory/UpgradeAnimation_VP" },
		{ ViewIndex.INVENTORY_UPGRADE_SELECTION_MULTI_VIEW, "Inventory/UpgradeSelectionMulti_VP" },
		{ ViewIndex.INVENTORY_UPGRADE_SELECTION_SINGLE_VIEW, "Inventory/UpgradeSelectionSingle_VP" },
        //Inventory Page 2
        { ViewIndex.INVENTORY_TAB_INGREDIENT_LIST, "Inventory/IngredientsList_VP" },
		{ ViewIndex.INVENTORY_UPGRADE_SELECTION_MULTI_INGREDIENT_VIEW, "Inventory/UpgradeSelectionMulti_Ingredients_VP" },
		{ ViewIndex.INVENTORY_UPGRADE_SELECTION_SINGLE_INGREDIENT_VIEW, "Inventory/UpgradeSelectionSingle_Ingredients_VP" },
		{ ViewIndex.INVENTORY_SELL_INGREDIENT, "Inventory/InventoryIngredientSell_VP" },
		{ ViewIndex.INVENTORY_CONVERT_INGREDIENT, "Inventory/ConvertIngredients_VP" },
        //Landing
        { ViewIndex.LANDING_START, "Landing/Start_VP" },
        //Preference Page
        { ViewIndex.PREFERENCES_CHANGE_NAME, "Preferences/ChangeName_VP" },
        { ViewIndex.PREFERENCES_CREDITS, "Preferences/Credits_VP" },
        { ViewIndex.PREFERENCES_GALLERY, "Preferences/Gallery_VP" },
        { ViewIndex.PREFERENCES_GAME_MANUAL, "Preferences/GameManual_VP" },
        { ViewIndex.PREFERENCES_GAME_MANUAL_SUB, "Preferences/GameManual_Sub_VP" },
        { ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT, "Preferences/GameManualContent_VP" },
        { ViewIndex.PREFERENCES_MAINMENU, "Preferences/MainMenu_VP" },
        { ViewIndex.PREFERENCES_PRIVACY_POLICY, "Preferences/Policy_VP" },
        { ViewIndex.PREFERENCES_SETTING, "Preferences/Setting_VP" },
        { ViewIndex.PREFERENCES_GAMECENTER, "Preferences/GameCenter_VP" },
		{ ViewIndex.PREFERENCES_SOCIAL_BINDING, "Preferences/SocialBinding_VP"},
        { ViewIndex.PREFERENCES_CONTACT, "Preferences/Contact_VP" },
        { ViewIndex.PREFERENCES_CONTACT_CONTENT, "Preferences/ContactContent_VP" },
        { ViewIndex.PREFERENCES_EMAIL_BINDING, "Preferences/EMail_Binding_VP" },
        { ViewIndex.PREFERENCES_RANKING_STAGE, "Preferences/RankingStage_VP" },
        { ViewIndex.PREFERENCES_RANKING_GROUPED_STAGE, "Preferences/RankingStage_Grouped_VP" },
	    { ViewIndex.PREFERENCES_RANKING_FLOOR, "Preferences/RankingFloor_VP" },
        { ViewIndex.PREFERENCES_GENERIC_MENU, "Preferences/GenericMenu_VP" },	
        { ViewIndex.PREFERENCES_VIDEORECORD, "Preferences/VideoRecrod_VP" },
        { ViewIndex.PREFERENCES_STORYTIMELINE, "Preferences/StoryTimeline_VP"},
        { ViewIndex.PREFERENCES_TITLE, "Preferences/TitleList_VP" },
        { ViewIndex.PREFERENCES_BGMSELECTION_MENU, "Preferences/BGMSelection_VP" },
        { ViewIndex.PREFERENCES_PERSONAL_PROFILE, "Preferences/PersonalProfile_VP" },
        { ViewIndex.PREFERENCES_TITLE_CHANGE, "Preferences/ChangeTitle_VP" },
        { ViewIndex.PREFERENCES_URGENT_FLOOR_TIME, "Preferences/UrgentFLoorSelection_VP" },
        //Register
        { ViewIndex.REGISTER_NAMEINPUT, "Register/Name_VP" },
        { ViewIndex.REGISTER_PARTNERSELECTION, "Register/Parther_VP" },
        { ViewIndex.REGISTER_PARTNERCONFIRM, "Register/PartherConfirm_VP" },
        { ViewIndex.REGISTER_TYPESELECTION, "Register/Register_VP" },
        { ViewIndex.REGISTER_EMAIL, "Register/EMail_VP" },
        //shop
        { ViewIndex.SHOP_DIAMOND_MENU, "Shop/Diamond_VP" },
        { ViewIndex.DRAWCARD_FRIEND_DRAW, "Shop/DrawCard_VP" },
        { ViewIndex.SHOP_GACHA_MENU, "Shop/Gacha_VP" },	
        { ViewIndex.SHOP_MENU, "Shop/MainMenu_VP" },
        { ViewIndex.SHOP_DRAWCARDS_RESULT, "Shop/DrawCardsResult_VP" },
        { ViewIndex.SHOP_MERCHANT_MENU, "Shop/Merchant_VP" },
        { ViewIndex.SHOP_MERCHANT_MULTI_PURCHASE, "Shop/MerchantMultiPurchase_VP" },
        { ViewIndex.SHOP_MERCHANT_MONSTER_PURCHASE, "Shop/MerchantMonsterPurchase_VP" },
        { ViewIndex.SOCIAL_QUESTIONNAIRE, "Social/Questionnaire_VP" },
        { ViewIndex.SHOP_MERCHANT_MONSTER_INGREDIENT_PURCHASE, "Shop/MerchantMonsterPurchaseIngredient_VP" },
        { ViewIndex.SHOP_PACKAGE_PURCHASE, "Shop/Package_Purchase_List_VP" },  
        { ViewIndex.SHOP_EXTEND_MENU, "Shop/Extend_VP" },
        { ViewIndex.SHOP_PURCHASEMERCHANT_MENU, "Shop/PurchaseMerchant_VP" },
        { ViewIndex.SHOP_RECOVER_MENU, "Shop/Recover_VP" },
        { ViewIndex.SHOP_SPECIAL_GACHA_MENU, "Shop/Gacha_Special_VP" },
        { ViewIndex.SHOP_MERCHANT_MENU_14_1, "Shop/MerchantMarket_VP" }, 
        { ViewIndex.SHOP_SOUL_MENU, "Shop/MerchantSoulExchange_VP" }, 
        { ViewIndex.SHOP_GACHA_COLLECTION, "Shop/Gacha_Collection_VP" }, 
        { ViewIndex.SHOP_GACHA_KUJI, "Shop/Gacha_Kuji_VP" }, 
        //Social
        { ViewIndex.TOKEN_SELECT_MONSTER, "Preferences/TokenSelectMonster_VP" },
        { ViewIndex.SOCIAL_CHAT, "Social/Chat_VP" }, 
        { ViewIndex.SOCIAL_FRIENDLIST, "Social/FriendList_VP" },
        { ViewIndex.SOCIAL_FRIENDCONFIRM, "Social/FriendRequest_VP" },
        { ViewIndex.SOCIAL_MENU, "Social/MainMenu_VP" },
        { ViewIndex.SOCIAL_ID, "Social/MyID_VP" },
        { ViewIndex.SOCIAL_REWARD, "Social/Reward_VP" },
        { ViewIndex.SOCIAL_FRIENDMENU, "Social/FriendMenu_VP" },
        { ViewIndex.SOCIAL_FRIENDSELECTOR, "Social/FriendSelector_VP" },
        { ViewIndex.SOCIAL_RANKING_LIST, "Social/RankingList_VP"},
        { ViewIndex.SOCIAL_RANKING_BLACKLIST, "Social/RankingBlackList_VP"},
    	{ ViewIndex.SOCIAL_MAILBOX_LIST, "Social/MailBoxList_VP"},
        { ViewIndex.SOCIAL_CONTACTLIST, "Social/ContactList_VP"},
    	{ ViewIndex.SOCIAL_DAILYCHECKIN, "Social/DailyCheckin_VP"},
        { ViewIndex.SOCIAL_DAILYCHECKIN_V13, "Social/DailyCheckinV13_VP" },
        { ViewIndex.SOCIAL_PACKAGE_LIST, "Social/PackageList_VP" },
        { ViewIndex.SOCIAL_PACKAGE_DETAIL, "Social/PackageDetail_VP" },
        { ViewIndex.SOCIAL_REWARD_HISTORY, "Social/Reward_History_VP" },
        //Teams
        { ViewIndex.TEAM_SELECTION_MULTI, "Team/SelectMultiTeammate_VP" },
        { ViewIndex.TEAM_SELECTION_SINGLE, "Team/SelectSingleTeammate_VP" },
        { ViewIndex.TEAM_SELECTION_LEADER, "Team/SelectionSingleLeader_VP" },
        { ViewIndex.TEAM_TAB_TEAM, "Team/Team_VP" },
        //WorldMap Page
        { ViewIndex.WORLDMAP_FLOOR, "WorldMap/Floor_VP" },
        { ViewIndex.WORLDMAP_PLAY_CONFIRM, "WorldMap/PlayConfirm_VP" },
        { ViewIndex.WORLDMAP_GAME_PLAY_RESULT, "WorldMap/Result_VP" },
        { ViewIndex.WORLDMAP_HELPER_SELECTION, "WorldMap/SelectHelper_VP" },
        { ViewIndex.WORLDMAP_STAGE, "WorldMap/Stage_VP" },
        { ViewIndex.WORLDMAP_WORLD_MAP, "WorldMap/WorldMap_VP" },
        { ViewIndex.WORLDMAP_STORYLIST, "WorldMap/StoryList_VP" },
        { ViewIndex.WORLDMAP_AVG, "WorldMap/AVG_VP" },
        { ViewIndex.WORLDMAP_ROOM, "WorldMap/Room_VP" },
        { ViewIndex.WORLDMAP_ZONE, "WorldMap/Zone_VP" },

        // Seal 8 select seal panel
        { ViewIndex.WORLDMAP_SEAL8_SEALPANEL, "WorldMap/Seal8SealPanel_VP" },

        // Invite friend to join a battle
        { ViewIndex.WORLDMAP_SOCIAL_TEAMMATE_INVITE, "WorldMap/SocialTeammateInvite_VP" },
        // Stage Record
        { ViewIndex.WORLDMAP_FLOOR_RECORD, "WorldMap/FloorRecord_VP" },
        //Mission Progress
        { ViewIndex.WORLDMAP_PLAYER_MISSION_PROGRESS, "WorldMap/PlayerMissionProgress_VP" },
        //Slot Machine
        { ViewIndex.WORLDMAP_SLOTMACHINE, "WorldMap/SlotMachine_VP" },
        //Blackhole
        { ViewIndex.WORLDMAP_BLACKHOLE, "WorldMap/BlackHole_VP" },
        { ViewIndex.BLACKHOLE_MAP, "BlackHole/BlackHole_Map_VP" },

        //Guild
        { ViewIndex.GUILD_MAIN,             "Guild/GuildMain_VP" },          //公會首頁
        { ViewIndex.GUILD_CREATE,           "Guild/GuildCreate_VP" },        //建立公會
        { ViewIndex.GUILD_CREATE_NAMEINPUT, "Guild/GuildCreate_NameInput_VP" },         //建立公會輸公會名稱
        {ViewIndex.GUILD_CREATE_UPLOADAVATAR,  "Guild/GuildCreate_UploadAvatar_VP" },         //建立公會親自上傳群組頭像
        { ViewIndex.GUILD_SEARCH,           "Guild/GuildSearch_VP" },      //公會搜尋畫面
        {ViewIndex.GUILD_EDIT_ANNOUNCEMENT, "Guild/GuildEditAnnouncement_VP" },     //編輯公會公告
	    {ViewIndex.GUILD_EDIT_UPLOADAVATER,   "Guild/GuildEditAvatar_VP" },     //編輯群組親自上傳頭貼
        { ViewIndex.GUILD_REQUEST_CONFIRM,  "Guild/GuildRequestConfirm_VP" },  //公會申請確認
        { ViewIndex.GUILD_QUIT,             "Guild/GuildQuit_VP" },        //退出公會
        { ViewIndex.GUILD_UPGRADE,          "Guild/GuildUpgrade_VP" },       //升級公會
        { ViewIndex.GUILD_MEMBER_LIST,      "Guild/GuildMemberList_VP" },    //成員名單
        { ViewIndex.GUILD_MEMBER_KICK,      "Guild/GuildKick_VP" },  //踢出公會
        { ViewIndex.GUILD_DONATION,         "Guild/GuildDonation_VP" },  //公會捐獻
        { ViewIndex.GUILD_NONGUILD_MENU,    "Guild/GuildNonGuildMenu_VP" },  //公會非會員選單
        { ViewIndex.GUILD_LIST,             "Guild/GuildList_VP" },          //公會清單
        { ViewIndex.GUILD_CHAT,             "Guild/Guild_Chat_VP" },          //公會聊天
        { ViewIndex.GUILD_SETTING,          "Guild/GuildSetting_VP" },       //公會設定
        { ViewIndex.GUILD_DISMISS,          "Guild/GuildDismiss_VP" },       //解散公會
        { ViewIndex.GUILD_MISSION,          "Guild/GuildMission_VP" },        //公會任務清單
        { ViewIndex.GUILD_MISSION_SELECTCARD,"Inventory/GuildMissionCardSelection_VP" },//公會任務上繳卡片選擇畫面
        { ViewIndex.GUILD_MISSION_INGREDIENT_SELECTCARD,"Inventory/GuildMissionIngredientSelection_VP" },//公會任務上繳卡片 Ingredinet 選擇畫面
        { ViewIndex.GUILD_GOLDSTORE_MENU,      "Guild/GuildGoldStoreMenu_VP" },     //公會金礦選單
        { ViewIndex.GUILD_GOLDSTORE_STAGE,     "Guild/GuildGoldStoreStage_VP" },     //公會金礦關卡選擇
        { ViewIndex.GUILD_GOLDSTORE_HELPER,    "Guild/GuildGoldStoreHelper_VP" },    //公會金礦關幫手卡選擇
        { ViewIndex.GUILD_WARFARE_INFO, "GuildWarfare/GuildWarfare_Info_VP" },   //公會戰說明
        { ViewIndex.GUILD_WARFARE_SELECT_SINGLE_ATTACK_TEAMMATE, "GuildWarfare/GuildWarfare_SelectSingleAttackTeammate_VP" },   //選出場隊友
        { ViewIndex.GUILD_WARFARE_SELECT_TEAM, "GuildWarfare/GuildWarfare_SelectTeam_VP" },   //選隊伍
        { ViewIndex.GUILD_WARFARE_SELECT_HELPER, "GuildWarfare/GuildWarfare_SelectHelper_VP" },   //公會戰挑選幫手卡
        { ViewIndex.GUILD_WARFARE_MAP, "GuildWarfare/GuildWarfare_Map_VP" },   //公會戰 - 地圖
        { ViewIndex.GUILD_WARFARE_FLOOR,    "GuildWarfare/GuildWarfare_Floor_VP" },   //公會戰關卡

        { ViewIndex.GUILD_MEMBER_REDREWARD_LIST,"Guild/GuildMemberRedRewardList_VP" },    //公會成員紅利清單

        //Party Mode 組隊模式
        { ViewIndex.PARTY_MODE_MAIN,        "PartyMode/PartyMode_Main_VP" },
        { ViewIndex.PARTY_MODE_FLOOR_SELECT,"PartyMode/PartyMode_Floor_VP" },
        { ViewIndex.PARTY_MODE_SELECT_SINGLE_ATTACK_TEAMMATE,        "PartyMode/PartyMode_SelectSingleAttackTeammate_VP" },
        { ViewIndex.PARTY_MODE_SELECT_TEAM, "PartyMode/PartyMode_SelectTeam_VP" },
        { ViewIndex.PARTY_MODE_SELECT_HELPER,    "PartyMode/PartyMode_SelectHelper_VP" },

        { ViewIndex.BUDO_BATTLE_MAIN,        "BuDoBattle/BuDoBattle_Main_VP" },
        { ViewIndex.BUDO_BATTLE_REWARD_LIST,        "BuDoBattle/BuDoBattle_Reward_List_VP" },
        { ViewIndex.BUDO_BATTLE_TOURNAMENT_BRACKET,        "BuDoBattle/BuDoBattle_Tournament_Bracket_VP" },
		{ ViewIndex.BUDO_BATTLE_SELECT_TEAM, "BuDoBattle/BuDoBattle_SelectTeam_VP" },
		{ ViewIndex.BUDO_BATTLE_SELECT_HELPER,    "BuDoBattle/BuDoBattle_SelectHelper_VP" },
		{ ViewIndex.BUDO_BATTLE_SELECT_SINGLE_ATTACK_TEAMMATE, "BuDoBattle/BuDoBattle_SelectSingleAttackTeammate_VP" },   //選出場隊友

        // Guild exhibit
        { ViewIndex.GUILD_EXHIBIT, "Guild/GuildExhibitOne_VP" },
        { ViewIndex.GUILD_EXHIBIT_LIST, "Guild/GuildExhibitList_VP" },

        // Guild search setting page
        { ViewIndex.GUILD_SEARCH_SETTING, "Guild/GuildSeachSetting_VP" },
        { ViewIndex.GUILD_CHANGE_NAME, "Guild/GuildChangeName_VP" },
        { ViewIndex.GUILD_EDIT_DESCRIPTION, "Guild/GuildEditDescription_VP" },

		//Multiplay
		{ ViewIndex.MULTIPLAY_LOBBY, "MultiPlay/MultiPlay_Lobby_VP" },

		{ ViewIndex.MULTIPLAY_GAMEMODELIST, "MultiPlay/MultiPlay_GameModeList_VP" },
		{ ViewIndex.MULTIPLAY_RG_MODELIST, "MultiPlay/MultiPlay_RG_ModeList_VP" },
        { ViewIndex.MULTIPLAY_NORMALMENU, "MultiPlay/MultiPlay_NormalMenu_Vp" },
		{ ViewIndex.MULTIPLAY_NG_QUICKSTARTMENU, "MultiPlay/MultiPlay_NG_QuickStartMenu_VP" },
		{ ViewIndex.MULTIPLAY_FLOORGROUPLIST, "MultiPlay/MultiPlay_FloorGroupList_VP" },
		{ ViewIndex.MULTIPLAY_FLOORLIST, "MultiPlay/MultiPlay_FloorList_VP" },
		{ ViewIndex.MULTIPLAY_SEARCHROOM, "MultiPlay/MultiPlay_SearchRoom_VP" },
		{ ViewIndex.MULTIPLAY_ROOMSETTING, "MultiPlay/MultiPlay_RoomSetting_VP" },
		{ ViewIndex.MULTIPLAY_RECORD, "MultiPlay/MultiPlay_Record_VP" },
		{ ViewIndex.MULTIPLAY_RECORD_RESULT, "MultiPlay/MultiPlay_Record_Result_VP" },
		{ ViewIndex.MULTIPLAY_RANKMENU, "MultiPlay/MultiPlay_RankMenu_VP" },
		{ ViewIndex.MULTIPLAY_PLAYERINFO, "MultiPlay/MultiPlay_PlayerInfo_VP" },
		{ ViewIndex.MULTIPLAY_REWARD, "MultiPlay/MultiPlay_Reward_VP" },
		{ ViewIndex.MULTIPLAY_RANKLOBBY, "MultiPlay/MultiPlay_RankLobby_VP" },
		{ ViewIndex.MULTIPLAY_SEASON_RECORD, "MultiPlay/MultiPlay_SeasonRecord_VP" },
		{ ViewIndex.MULTIPLAY_SEASON_RECORD_INFO, "MultiPlay/MultiPlay_SeasonRecordInfo_VP" },
		{ ViewIndex.MULTIPLAY_TESTING, "MultiPlay/MultiPlay_Testing_VP" },
		{ ViewIndex.COOPPLAY_LOBBY, "CoopPlay/CoopPlay_Lobby_VP"},
		{ ViewIndex.COOPPLAY_TEAM_SELECTION_SINGLE, "CoopPlay/SelectSingleCoopTeammate_VP"},
		{ ViewIndex.COOPPLAY_FLOORGROUPLIST, "CoopPlay/CoopPlay_FloorGroupList_VP"},
		{ ViewIndex.COOPPLAY_FLOORLIST, "CoopPlay/CoopPlay_FloorList_VP"},
		{ ViewIndex.COOPPLAY_ROOMSETTING, "CoopPlay/CoopPlay_RoomSetting_VP" },
		{ ViewIndex.COOPPLAY_NORMALMENU, "CoopPlay/CoopPlay_NormalMenu_VP" },
		{ ViewIndex.COOPPLAY_SEARCHROOM, "CoopPlay/CoopPlay_SearchRoom_VP"},
        { ViewIndex.COOPPLAY_RANKINGGROUPEDSTAGE, "CoopPlay/CoopPlay_RankingGroupedStage_VP" },
        { ViewIndex.COOPPLAY_RANKINGFLOOR, "CoopPlay/CoopPlay_RankingFloor_VP" },
        { ViewIndex.COOPPLAY_RANKINGLIST, "CoopPlay/CoopPlay_RankingList_VP" },
        { ViewIndex.COOPPLAY_TEAM_SELECTION_MULTI, "CoopPlay/SelectMultiCoopTeammate_VP" },
        { ViewIndex.COOPPLAY_EMOJI_SETTING, "CoopPlay/CoopPlay_Emoji_Setting_VP" },

        { ViewIndex.STAGESELLING_LOBBY, "StageSelling/StageSelling_Lobby_VP"},
        
        { ViewIndex.STAGESELLING_LOBBY_15_0, "StageSelling/StageSelling_Lobby_15_0_VP"},

        { ViewIndex.MERIT_MAIN, "Merit/Merit_Main_VP"},
        { ViewIndex.MERIT_LIST, "Merit/Merit_List_VP"},
        //Acheivement
        { ViewIndex.ACHIEVEMENT_VIEW, "General/Achievement_VP" },
        //Rune
        { ViewIndex.RUNES_EVOLVE, "FeverRunes/Runes_Evolve_VP" },
        { ViewIndex.RUNES_TAB_LIST, "FeverRunes/RunesList_VP" },
        { ViewIndex.RUNES_SELL, "FeverRunes/RunesSell_VP" },
        { ViewIndex.RUNES_UPGRADE, "FeverRunes/Runes_Upgrade_VP" },
        { ViewIndex.RUNES_UPGRADE_SELECTION_MULTI_VIEW, "FeverRunes/Runes_UpgradeSelectionMulti_VP" },
        { ViewIndex.RUNES_UPGRADE_SELECTION_SINGLE_VIEW, "FeverRunes/Runes_UpgradeSelectionSingle_VP" },
        { ViewIndex.RUNES_SELECTION_MULTI, "FeverRunes/SelectMultiRunes_VP" },
        { ViewIndex.RUNES_SELECTION_SINGLE, "FeverRunes/SelectSingleRunes_VP" },
        { ViewIndex.RUNES_HELPERSELECTION, "FeverRunes/Runes_ChangeHelper_VP" },
        { ViewIndex.RUNES_GALLERY, "FeverRunes/Runes_Gallery_VP" },
        { ViewIndex.RUNES_ESSENCE_TAB_LIST, "FeverRunes/RunesEssenceList_VP" },
        { ViewIndex.RUNES_ESSENCE_SELL, "FeverRunes/RunesEssenceSell_VP" },
        { ViewIndex.RUNE_FURNACE, "FeverRunes/Runes_Furnace_VP" },
        { ViewIndex.RUNES_FURNACE_MENU, "FeverRunes/Rune_Furnace_Menu_VP" },
        { ViewIndex.RUNES_FURNACE_ESSENCES_MENU, "FeverRunes/Rune_Furnace_Essences_Menu_VP" },
        { ViewIndex.RUNES_ESSENCE_UPGRADE_SELECTION_MULTI_VIEW, "FeverRunes/RunesEssence_UpgradeSelectionMulti_VP" },
        { ViewIndex.RUNE_EMBED, "FeverRunes/Rune_Embed_VP" },
        { ViewIndex.RUNE_EMBED_SELECTION, "FeverRunes/Rune_Embed_Selection_VP" },
        
        //Embeded New Scene
        { ViewIndex.RUNE_FURNACE_NEW, "FeverRunes/Runes_Furnace_NEW_VP" },
        
        //For RunesEquipment
        { ViewIndex.RUNES_EQUIPMENT_FURNACE, "FeverRunes/RunesEquipment_Furnace_VP" },
        { ViewIndex.RUNES_EQUIPMENT_UPGRADE_SELECTION_MULTI_VIEW, "FeverRunes/RunesEquipment_UpgradeSelectionMulti_VP" },
        
        //Guild PVE
		{ ViewIndex.GUILD_PVE_MAIN, "Guild/PVE/GuildPVE_Main_VP" },
		{ ViewIndex.GUILD_PVE_NEW_MSSIONS, "Guild/PVE/GuildPVE_NewMission_VP" },
		{ ViewIndex.GUILD_PVE_MISSIONS_LIST, "Guild/PVE/GuildPVE_MissionList_VP" },
		{ ViewIndex.GUILD_PVE_REWARD_LIST, "Guild/PVE/GuildPVE_RewardList_VP" },
		{ ViewIndex.GUILD_PVE_RESULT, "Guild/PVE/GuildPVE_Result_VP" },
		{ ViewIndex.GUILD_PVE_MISSION_DETAIL, "Guild/PVE/GuildPVE_MissionDetail_VP" },

        //Single Player Mode PVE
		{ ViewIndex.SINGLE_PLAYER_PVE_MAIN, "SinglePlayerPVE/Prefabs/SinglePlayerPVE_Main_VP" },
		{ ViewIndex.SINGLE_PLAYER_PVE_NEW_MSSIONS, "SinglePlayerPVE/Prefabs/SinglePlayerPVE_NewMissions_VP" },
		{ ViewIndex.SINGLE_PLAYER_PVE_REWARD_LIST, "SinglePlayerPVE/Prefabs/SinglePlayerPVE_RewardList_VP" },
			
        //Arena Part One
		{ ViewIndex.ARENA_SELF_DEFENSE_TEAM_DETAIL, "Arena/Arena_SelfDefenseTeamDetail_VP" },
		{ ViewIndex.ARENA_FACILITY_DETAIL, "Arena/Arena_FacilityDetail_VP" },
		{ ViewIndex.ARENA_MENU, "Arena/Arena_Menu_VP" },
		{ ViewIndex.ARENA_FACILITY_LIST, "Arena/Arena_FacilityList_VP" },
		{ ViewIndex.ARENA_SELF_DEFENSE_TEAM_SETTING, "Arena/Arena_SelfDefenseTeamSetting_VP" },
		{ ViewIndex.ARENA_SELECT_TEAM, "Arena/Arena_SelectTeam_VP" },
		{ ViewIndex.ARENA_SETTING, "Arena/Arena_Setting_VP" },
		{ ViewIndex.ARENA_SELECT_HELPER, "Arena/Arena_SelectHelper_VP" },
		{ ViewIndex.ARENA_SELECT_SINGLE_DEFENSE_TEAMMATE, "Arena/Arena_SelectSingleDefenseTeammate_VP" },
        
		//Arena Part Two
		{ ViewIndex.ARENA_DEFENSE_FACILITY_LIST, "Arena/Arena_DefenseFacilityList_VP" },
		{ ViewIndex.ARENA_PAST_RECORD, "Arena/Arena_PastRecord_VP" },
		{ ViewIndex.ARENA_CURRENT_RECORD, "Arena/Arena_CurrentRecord_VP" },
		{ ViewIndex.ARENA_USER_RECORD, "Arena/Arena_UserRecord_VP" },
        { ViewIndex.ARENA_LAST_SEASON, "Arena/Arena_LastSeason_VP" },
        { ViewIndex.ARENA_CURRENT_SEASON, "Arena/Arena_CurrentSeason_VP" },
		{ ViewIndex.ARENA_COMBAT_REWARD, "Arena/Arena_CombatReward_VP" },
		{ ViewIndex.ARENA_SELECT_MULTI_DEFENSE_TEAMMATE, "Arena/Arena_SelectMultiDefenseTeammate_VP" },
		{ ViewIndex.ARENA_PAST_RECORD_DETAIL, "Arena/Arena_PastRecordDetail_VP" },
		{ ViewIndex.ARENA_CURRENT_RECORD_DETAIL, "Arena/Arena_CurrentRecordDetail_VP" },
		{ ViewIndex.ARENA_DEFAULT_DEFENSE_TEAM_SETTING, "Arena/Arena_DefaultTeamSetting_VP" },
        { ViewIndex.ARENA_BUFF_INFORMATION, "Arena/Arena_BuffInformation_VP"},
        
        //Arena Part Three
		{ ViewIndex.ARENA_AVAILABLE_DEFENSE_CARD, "Arena/Arena_AvailableDefenseCard_VP" },
		{ ViewIndex.ARENA_SELECT_SINGLE_ATTACK_TEAMMATE, "Arena/Arena_SelectSingleAttackTeammate_VP" },

        //Arena DAN
		{ ViewIndex.ARENA_DAN_FACILITY_LIST, "Arena/Arena_DanFacilityList_VP" },

        //mini patcher game
        {ViewIndex.PATCHER, "Prefabs/MiniGame_VP"},

        //Photo Gallery
		{ ViewIndex.PHOTO_GALLERY, "Preferences/Photo_Gallery_VP" },

        //Helper Selection All Function (Expected replace Inventory Helper Selection)
		{ ViewIndex.HELPER_SELECTION_ALL, "HelperSelection/MainMenu_VP" },

        //Offline mode
        { ViewIndex.OFFLINE_MODE_MAIN, "Prefabs/OfflineMode_Main_VP" },
        { ViewIndex.OFFLINE_MODE_FLOOR_LIST, "Prefabs/OfflineMode_Floor_VP" },
        { ViewIndex.OFFLINE_MODE_PW_INPUT, "Prefabs/OfflineMode_PWInput_VP" },
        { ViewIndex.OFFLINE_MODE_REDEEM_LIST, "Prefabs/OfflineMode_Redeem_VP" },
        { ViewIndex.OFFLINE_MODE_FLOOR_RECORD, "Prefabs/OfflineMode_Floor_Record_VP" },
        { ViewIndex.OFFLINE_MODE_FLOOR_RECORD_LIST, "Prefabs/OfflineMode_Floor_Record_List_VP" },
        { ViewIndex.SOCIAL_REWARD_V17_LIST, "Prefabs/V17_0_New_Reward_VP" }, //第十七次改版 - 新收件夾
    };

    public enum SwitchFlowStep
    {
        STAND_BY = 1,
        TRIGGER_SWITCH_VIEW = 2,
        SWITCH_NORMAL = 3,
        SWITCH_SKIPCURRENT = 4,
        ON_EXIT_CANCELLED = 5,
        EXECUTE_ON_EXIT = 6,
        ON_EXIT_DID_FINISH = 7,
        LEAVE_ACTION = 8,
        DAILY_UPDATE = 9,
        ON_ENTER_CANCELLED = 10,
        EXECUTE_ON_ENTER = 11,
        ON_ENTER_DID_FINISH = 12,
        WAITING_SWITCH_ACTION = 13,
    }
}
