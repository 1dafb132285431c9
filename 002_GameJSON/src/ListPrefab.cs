/*
 * Shows a long vertical list with a small pool of reused item objects, filled from a
 * ListViewAdapter. Create instantiates the prefab and stores a position callback. Setup then sizes
 * the drag, scroll and canvas colliders from rects, clones just enough items to cover the canvas,
 * and lets _CheckScrolling build an iScroll when the content is taller than the scroll area.
 * Finger events from the drag layer and the global touch hooks feed that iScroll, which Update
 * advances each frame and whose update delegate calls _PositionChange. _PositionChange treats
 * _itemList as a ring whose top and bottom slots are _firstItemIndex and _lastItemIndex, moving
 * the item that left one edge to the other and rebinding it to the adapter row that _currentCursor
 * tracks. OnEnter and OnExit stagger the visible items' animations and return the total delay to
 * the owning view.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ListPrefab : iMonoBehaviour {
    /// <summary>
    /// Raised only for a tap made while the list is not scrolling, after the row's adapter action
    /// and ScrollMenuOption.Clicked have run; the data is re-read from the adapter at tap time.
    /// </summary>
    public System.Action<object, ScrollMenuOption> onItemTapped;
    /// <summary>
    /// Null when the content fits the scroll area, when the pool is empty, or after
    /// SetScrollLock(true); every scroll, finger and tween path checks it first.
    /// </summary>
    public iScroll _iScroll;

    protected ListViewAdapter _adapter = new ListViewAdapter();
    protected GameObject _itemTemplatePrefab;

    /// <summary>
    /// Receives the container's local y on every _PositionChange over a non-empty pool; it is
    /// invoked without a null check, so Create must be given a callback.
    /// </summary>
    protected Action<float> _OnPositionChange;

    protected float _canvasAreaHeight;
    protected float _itemsContainerHeight;
    protected float _itemHeight;
    /// <summary>
    /// Becomes the container's x only with ScrollAlign.RIGHT; LEFT keeps the container's existing
    /// x.
    /// </summary>
    protected float _overrideItemInitPosX;

    /// <summary>
    /// Pool size, which is the number of clones Setup made; RefreshScrollArea may lower it but
    /// never raises it above _itemList.Count.
    /// </summary>
    protected int _itemShowCount;
    /// <summary>
    /// Pool slots currently at the top and bottom of the list; the two step together and wrap
    /// around _itemList as a ring.
    /// </summary>
    protected int _firstItemIndex;
    protected int _lastItemIndex;
    /// <summary>
    /// Adapter row shown in the top slot; the bottom slot shows row _currentCursor + _itemShowCount
    /// - 1.
    /// </summary>
    protected int _currentCursor;

    /// <summary>
    /// Slots of the first and last item inside the canvas, as found by the last _PositionChange;
    /// OnEnter and OnExit also animate the slot after the last one.
    /// </summary>
    protected int _firstSeenListItemIndexInItemList;
    protected int _lastSeenListItemIndexInItemList;

    /// <summary>
    /// Set when a recycle step moved an item, which makes _PositionChange call itself again.
    /// </summary>
    protected bool _isIndexChanged;

    protected bool _showGototopButton;

    public GameObject dragDetectionLayer;
    public GameObject scrollArea;
    public GameObject canvasArea;
    public GameObject itemsContainer;
    public Button gotoTopButton;

	/// <summary>
	/// Defaults for a 640 by 960 layout; SetRatio replaces all three unless Setup is told to keep
	/// them.
	/// </summary>
	protected Rect _dragDetectionLayerRect = new Rect( 0, 0, 640, 960 );
    protected Rect _scrollAreaRect = new Rect( 0, 220, 640, 540 );
    protected Rect _canvasAreaRect = new Rect( 0, 100, 640, 780 );

    protected List<GameObject> _itemList = new List<GameObject>();
    /// <summary>
    /// Rebuilt by every _PositionChange; OnEnter and OnExit animate only these items.
    /// </summary>
    protected List<GameObject> _seenItemList = new List<GameObject>();

    private ScrollAlign _scrollAlign;

    private GameObject _itemTemplate;
    private ScrollBar scrollBarInstance;

    public float itemHeight {
        get {
            return _itemHeight;
        }
    }

    public Rect dragDetectionLayerRect {
        set {
            _dragDetectionLayerRect = value;
        }
    }

    public Rect scrollAreaRect {
        get {
            return _scrollAreaRect;
        }
        set {
            _scrollAreaRect = value;
        }
    }

    public Rect canvasAreaRect {
        get {
            return _canvasAreaRect;
        }
        set {
            _canvasAreaRect = value;
        }
    }

    /// <summary>
    /// Setup calls this unless overrideRect, vHardMode or postSetup is set, so rects assigned
    /// before Setup survive only when one of those flags is passed.
    /// </summary>
    public void SetRatio() {

        _dragDetectionLayerRect = new Rect( Common.LIST_PREFAB_DRAG_X, Common.LIST_PREFAB_DRAG_Y, Common.LIST_PREFAB_DRAG_WIDTH, Common.LIST_PREFAB_DRAG_HEIGHT );
        _scrollAreaRect = new Rect( Common.LIST_PREFAB_SCROLL_X, Common.LIST_PREFAB_SCROLL_Y, Common.LIST_PREFAB_SCROLL_WIDTH, Common.LIST_PREFAB_SCROLL_HEIGHT );
        _canvasAreaRect = new Rect( Common.LIST_PREFAB_CANVAS_X,  Common.LIST_PREFAB_CANVAS_Y, Common.LIST_PREFAB_CANVAS_WIDTH, Common.LIST_PREFAB_CANVAS_HEIGHT );

	}

    // Create
    public static ListPrefab Create(Transform t, Action<float> OnPositionChange) {

        // The instance is attached to t with zero local position and unit scale; Setup must still
        // be called before the list shows anything.
        ListPrefab inst = ResourcesManager.PrefabLoader.Load<ListPrefab>(ResourcesManager.PrefabLoader.ID.List_Prefab);
        inst.transform.parent = t;
        inst.transform.localPosition = new Vector3(0f, 0f, 0f);
        inst.transform.localScale = Vector3.one;

        inst._OnPositionChange = OnPositionChange;

        return inst;

    }

    // for setup prefab, any view can use it, and it will make list adapted
    // vHardMode / postSetup: passed only by the arena views that set the three rects just before and
    // apply them again after (RefreshScrollArea), so they keep those rects as overrideRect does.
    // spacing / spaceBetweenOption (the guild, reward and arena buff lists): the space between two
    // options, added to the item height that places and scrolls them.
    public void Setup(ListViewAdapter adapter, ResourcesManager.PrefabLoader.ID templatePrefabId, float restoredPosition, bool showGototopButton = false, ScrollAlign alignment = ScrollAlign.LEFT, float overrideItemInitPosX = 35, bool overrideRect = false, bool vHardMode = false, bool postSetup = false, float spacing = 0, float spaceBetweenOption = 0) {
        if ( overrideRect == false && !vHardMode && !postSetup ) {
            SetRatio();
        }

        // The loaded template is only measured and cloned; Setup destroys it at the end, after all
        // clones exist.
        _itemTemplate = ResourcesManager.PrefabLoader.Load<MonoBehaviour>(templatePrefabId).gameObject;

        _showGototopButton = showGototopButton;
        _scrollAlign = alignment;
        _overrideItemInitPosX = overrideItemInitPosX;

        // Template
        _itemTemplatePrefab = _itemTemplate;

        // Set Adapter
        _adapter = adapter;

        // Block empty item
        _SetObjectColliderPosition(this.dragDetectionLayer, _dragDetectionLayerRect, -50);

        // Set and Reset colider to over cards.
        _SetObjectColliderPosition(this.scrollArea, this._scrollAreaRect, 0);

        // Set DummyColider where items is not seeable
        _SetObjectColliderPosition(this.canvasArea, _canvasAreaRect, -10);

        // calculate the itemHeight through calculate colide values

        _itemHeight = _itemTemplate.GetComponent<BoxCollider>().size.y + spacing + spaceBetweenOption;

        // using colider as items scope area
        _canvasAreaHeight = this.canvasArea.GetComponent<Collider>().bounds.size.y;
        // calculate items shown count
        _itemShowCount = Mathf.CeilToInt(_canvasAreaHeight / _itemHeight) + 1;


        // if shown item count > actual items count
        if (_itemShowCount > _adapter.Count) {
            // Example: a canvas collider 780 high and items 100 high give CeilToInt(7.8) + 1 = 9
            // clones, one extra so that partial items at both edges are covered; with only 5
            // adapter rows the pool shrinks to 5, and with 0 rows no item is made.
            _itemShowCount = _adapter.Count;
        }

        // Create and locate items into their position
        _itemList = new List<GameObject>();
        for( int i=0; i<_itemShowCount; ++i) {
            GameObject itemGo = GameObject.Instantiate(_itemTemplate) as GameObject;
            itemGo.transform.parent = itemsContainer.transform;
            // Items hang downward from the container's origin: with height 100, slots sit at y 0,
            // -100, -200 and so on.
            itemGo.transform.localPosition = new Vector3(0f, i * -_itemHeight, 0f);
            _itemList.Add(itemGo);
        }

        // Binds rows 0 upward in ring order from _firstItemIndex, which is still 0 on a newly
        // created instance, because the index reset comes after this call.
        _SetupAllData(0);

        // mark index
        _firstItemIndex = 0;
        // With an empty adapter this is -1, but _PositionChange returns early on an empty pool, so
        // the value is never used as an index.
        _lastItemIndex = _itemShowCount - 1;

        // mark cursor
        _currentCursor = 0;

        // checking is need to scroll
        _CheckScrolling(restoredPosition);

        // Clean tmp prefab
        GameObject.DestroyObject(_itemTemplate);
    }

    void _GotoTopButtonOnTapAction() {
        goTop();
    }

    /// <summary>
    /// Builds a new iScroll for the current adapter, restores the container to restoredPosition and
    /// decides whether scrolling stays enabled; Setup and Refresh both end here.
    /// </summary>
    void _CheckScrolling(float restoredPosition) {

        this._PositionChange();

        // Update iScroll
        this._iScroll = new iScroll( this.itemsContainer, (_itemHeight) * _adapter.Count, _scrollAreaRect.height, delegate {
            // Update delegate given to the iScroll; recycling is allowed in both directions.
            this._PositionChange(true, true);

        });

        bool needsScrolling = false;

        if (_itemList.Count > 0) {

            // Scrolling is needed when the bottom of the last pooled item falls below the scroll
            // area. With height 100 and a 540 high area, 4 items end at -300 - 100 = -400 (no
            // scrolling), while 6 end at -600 (scrolling).
            if (_itemList[_itemList.Count - 1].transform.localPosition.y - _itemHeight < - _scrollAreaRect.height) {
                needsScrolling = true;
            }

            float newItemInitPosX = itemsContainer.transform.localPosition.x;

            switch (_scrollAlign) {
                case ScrollAlign.LEFT:
                    // OnLeft do nothing
                break;

                case ScrollAlign.RIGHT:
                    newItemInitPosX = _overrideItemInitPosX;
                break;
            }

            // The y comes from the caller, such as the position a view restored or the current y
            // on Refresh, and z is kept as it was.
            itemsContainer.transform.localPosition = new Vector3( newItemInitPosX, restoredPosition, itemsContainer.transform.localPosition.z );

            if( !needsScrolling ) {
                // The content fits, so the iScroll just built is dropped; dragging, goTop, goBot
                // and GoToPosition then do nothing.
                this._iScroll = null;
            } else {
                // The scroll bar is created once and set up again on later calls instead of being
                // duplicated.
                if( this.scrollBarInstance == null ) {
                    this.scrollBarInstance = ScrollBar.Create( this.scrollArea, _scrollAreaRect, ( _itemHeight ) * _adapter.Count, _scrollAlign, 35);
                } else {
                    this.scrollBarInstance.Setup( this.scrollArea, _scrollAreaRect, ( _itemHeight ) * _adapter.Count, _scrollAlign, 35 );
                }
                this._iScroll.SetScrollBar( this.scrollBarInstance );
                this._iScroll.OnUpdate( true, true );
            }
            // The first _PositionChange ran at the old container position; this one recycles items
            // for the restored y.
            this._PositionChange();

        } else {
            // An empty pool never scrolls.
            this._iScroll = null;
        }

    }

    // after that the view already got OnDataReady event, it can re-setup list in this way
    virtual public void Refresh(ListViewAdapter adapter, bool forceTop = true) {

		// The pool is not rebuilt: the clones and _itemShowCount stay as Setup made them, rows
		// past the new adapter's end are hidden through index -1, and the fill resumes at
		// _currentCursor in the current ring order.
		_adapter = adapter;

        _SetupAllData(_currentCursor);

        // Re-checks scrolling at the current y, so the scroll position survives unless forceTop is
        // set.
        _CheckScrolling( itemsContainer.transform.localPosition.y );
        if( forceTop ) {
            ForceTop();
        }
    }

    virtual public void Refresh(bool forceTop = true) {
        Refresh(_adapter, forceTop);
    }

    // after that the list already built, it can re-setup scrollArea into other size(rect) or other position through the method
    public void RefreshScrollArea() {

        // Only the colliders and the counts change; items are not moved, and the iScroll keeps the
        // viewport height it was built with until the next Refresh.
        _SetObjectColliderPosition(dragDetectionLayer, _dragDetectionLayerRect, -50);

        // Set and Reset colider to overf cards.
        _SetObjectColliderPosition(scrollArea, _scrollAreaRect, 0);

        // Set DummyColider where items is not seeable
        _SetObjectColliderPosition(canvasArea, _canvasAreaRect, -10);

        // using colider as items scope area
        _canvasAreaHeight = canvasArea.GetComponent<Collider>().bounds.size.y;

        // calculate items shown count
        _itemShowCount = Mathf.CeilToInt(_canvasAreaHeight / _itemHeight) + 1;

        // if shown item count > actual items count
        if (_itemShowCount > _adapter.Count) {
            _itemShowCount = _adapter.Count;
        }

        // the pool cannot grow after setup
        _itemShowCount = Mathf.Min(_itemShowCount, _itemList.Count);

    }

    // Setup all items data
    private void _SetupAllData(int startIndex) {
        // Setup all data
        for (int i=0; i<_itemShowCount; ++i) {

            // Walks the ring from the top slot. With 9 slots and _firstItemIndex 7, i = 0, 1, 2
            // visits slots 7, 8 and 9 % 9 = 0.
            int showIndex = i + _firstItemIndex;

            if (showIndex >= _itemList.Count) {
                showIndex %= _itemShowCount;
            }

            // Rows past the adapter's end get -1, which hides that slot.
            if (startIndex < _adapter.Count) {
                _SetupItem(_itemList[showIndex], startIndex);
            } else {
                _SetupItem(_itemList[showIndex], -1);
            }

            startIndex++;
        }
    }

	protected void _SetObjectColliderPosition(GameObject go, Rect rect, float z) {
		// The rect's top-left becomes the object's origin and the box extends right and down. For
		// example, (0, 220, 640, 540) places the object at (0, -220) with a 640 by 540 box centred
		// at (320, -270).
		go.transform.localPosition = new Vector3(rect.x, - rect.y, z);

		BoxCollider collider = go.GetComponent<BoxCollider>();
		collider.size = new Vector3(rect.width, rect.height, 0);
		collider.center = new Vector3(rect.width / 2, rect.height / -2, 0);
	}

    /// <summary>
    /// Unlike _SetObjectColliderPosition, this leaves the transform where it is and puts z into the
    /// collider's centre.
    /// </summary>
    public void SetObjectColliderDepth( GameObject go, Rect rect, float z) {

		BoxCollider collider = go.GetComponent<BoxCollider>();
		collider.size = new Vector3(rect.width, rect.height, 0);
		collider.center = new Vector3(rect.width / 2, rect.height / -2, z);
    }

    // Check the scroll position of scrolling area
    protected void _PositionChange(bool checkMoveDown = true, bool checkMoveUp = true) {

		// An empty pool has nothing to recycle, and the position callback is not called either.
		if (_itemList.Count <= 0) {
			return;
		}

        // update target position into container's top
        this._OnPositionChange( this.itemsContainer.transform.localPosition.y );

        // use flag or obvious space checking
        _isIndexChanged = false;

        // below the canvasArea space, because the canvasArea refresh value into false height, so it's not reliable.
        float canvasAreaHeight = this.canvasArea.transform.position.y;

        // if the position of item's top >  top of scroll area
        if (_itemList[_firstItemIndex].transform.position.y - canvasAreaHeight > _itemHeight
            && _currentCursor + _itemShowCount < _adapter.Count //already reversed the lastitem index
            && checkMoveDown) {

            // Move-down step (canvasAreaHeight above holds the canvas's world y, which is its top
            // edge): the top item has risen more than one item height above the canvas top and
            // adapter rows remain below the bottom slot. Clearing checkMoveUp keeps this pass and
            // its recursion from undoing the step.
            _isIndexChanged = true;
            checkMoveUp = false;
            // Move firstItem to bottom
            Vector3 pos = _itemList[_lastItemIndex].transform.localPosition;
            pos.y = pos.y - _itemHeight;
            // The top item goes one item height below the current bottom item; for example, a
            // bottom item at -800 with height 100 puts it at -900.
            _itemList[_firstItemIndex].transform.localPosition = pos;

            // inc index of first item
            _firstItemIndex++;

            // inc index of last item
            _lastItemIndex++;

            // The indexes move by one, so _AdjustIndex only has to wrap -1 and Count back into
            // range.
            _AdjustIndex();

            // After the increment, _lastItemIndex is the slot that was just moved to the bottom.
            GameObject recycledItem = (_itemList[_lastItemIndex]);

            // this cursor is the cursor we hoped to refresh data
            int _cursor = _currentCursor + _itemShowCount;

            // use scrollmenuoption's set action instead.
            recycledItem.GetComponent<ScrollMenuOption>().SetupAction(delegate
            {
                // _cursor was taken before _currentCursor increments, and each closure keeps its
                // own copy: with cursor 0 and 9 slots, the moved item gets row 9 and the cursor
                // becomes 1. The binding is handed to SetupAction instead of being run here.
                _SetupItem(recycledItem, _cursor);
            });


            // move cursor downward
            _currentCursor++;
        }

        // if the position of the item's top <  top of scroll area
        if (_itemList[_firstItemIndex].transform.position.y - canvasAreaHeight < 0f
            && _currentCursor > 0
            && checkMoveUp) {

            // Move-up step: the top item's world y is below the canvas top, leaving a gap, and
            // rows exist above the cursor; clearing checkMoveDown blocks the opposite step.
            _isIndexChanged = true;
            checkMoveDown = false;
            // Move lastItem to top
            Vector3 pos = _itemList[_firstItemIndex].transform.localPosition;
            pos.y = pos.y + _itemHeight;
            // The bottom item goes one item height above the current top item.
            _itemList[_lastItemIndex].transform.localPosition = pos;

            // dec index of firstitem
            _firstItemIndex--;

            // dec index of lastItem
            _lastItemIndex--;

            _AdjustIndex();

            // move cursor upward
            _currentCursor--;

            // _currentCursor was decremented first, so the item now in the top slot gets the new
            // cursor; for example, cursor 1 becomes 0 and the item shows row 0.
            GameObject recycledItem = (_itemList[_firstItemIndex]);

            // cursor is now the items top index, since it's needed to increase the top item and move it to the bottom
            int _cursor = _currentCursor;

            // use scrollmenuoption's set action instead.
            recycledItem.GetComponent<ScrollMenuOption>().SetupAction(delegate
            {
                _SetupItem(recycledItem, _cursor);
            });

        }

        // if the item is in the scroll area, add it to the list of seened items
        _seenItemList = new List<GameObject>();
        // An item counts as seen while its top is less than one item height above the canvas top
        // and still above the canvas bottom (canvas top minus _canvasAreaHeight). The scan starts
        // at the top slot, so the first hit is the topmost seen item.
        bool hasDone_firstSeenListItemIndexInItemList = true;
        for (int i = _firstItemIndex; i < _firstItemIndex + _itemShowCount; i++) {

            int index = i;
            if (index >= _itemList.Count) { // 超過陣列數量取餘數
                index %= _itemShowCount;
            }

            if ((_itemList[index].transform.position.y - canvasAreaHeight) < _itemHeight) { //top
                if ((_itemList[index].transform.position.y - canvasAreaHeight) > -_canvasAreaHeight) { //bottom

                    if (hasDone_firstSeenListItemIndexInItemList) {
                        _firstSeenListItemIndexInItemList = index;
                        hasDone_firstSeenListItemIndexInItemList = false;
                    }

                    _seenItemList.Add(_itemList[index]);
                    _lastSeenListItemIndexInItemList = index;
                }
            }
        }

        // dirty _PositionChange
        if (_isIndexChanged == true) {

            // Recursing with the narrowed flags repeats the step in one direction until nothing
            // moves, so a jump of several item heights, such as ForceTop setting y to 0, recycles
            // several items.
            _PositionChange(checkMoveDown, checkMoveUp);
        } else {
            foreach (GameObject eachGO in _itemList) {
                // RunSetup is sent once the recursion has settled, not after each recycle step;
                // DontRequireReceiver tolerates items that lack the method.
                eachGO.SendMessage("RunSetup", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    // setup item content and it's events
    protected void _SetupItem(GameObject go, int index) {
        ScrollMenuOption smo = go.GetComponent<ScrollMenuOption>();
        // Index -1 hides the item, detaches its tap handlers and clears its data.
        if (index < 0) {
            smo.CleanTap();
            smo.data = null;
            smo.gameObject.SetActive(false);
            smo.gameObject.transform.localScale = Vector3.one;
        } else if (smo != null) {
            smo.gameObject.SetActive(true);
            smo.gameObject.transform.localScale = Vector3.one;
            object data = _adapter.GetData(index);
            if (data == null) {
                return;
            }
            smo.data = data;
            smo.Init(data, false);
            // Clearing before adding keeps a recycled item from firing handlers of rows it showed
            // before.
            smo.CleanTap();
            // Taps are ignored while the iScroll is moving, so lifting a finger after a drag does
            // not select the item; index is fixed per binding and is replaced on the next rebind.
            smo.onTap +=
                delegate {

                    // check is it scrolling
                    if( this._iScroll == null || this._iScroll.moving == false ) {

                        // tapAction.
                        System.Action tapAction = _adapter.GetAction(index);
                        if (tapAction != null) {
                            tapAction();
                        }

                        // Each smo have clicked internal action, to develop in prefab.
                        smo.Clicked();

                        // onClickAction is set in list prefab, if it's needed, implement.
                        if (onItemTapped != null) {
                            onItemTapped(_adapter.GetData(index), smo);
                        }
                    }
                };
        } else {
            smo.data = null;
        }
    }

	/// <summary>
	/// Wraps the ring indexes; with 9 slots, 9 becomes 0 and -1 becomes 8.
	/// </summary>
	protected void _AdjustIndex() {

        if (_firstItemIndex < 0) {
            _firstItemIndex = _itemList.Count - 1;
        }

        if (_firstItemIndex >= _itemList.Count) {
            _firstItemIndex = 0;
        }

        if (_lastItemIndex < 0) {
            _lastItemIndex = _itemList.Count - 1;
        }

        if (_lastItemIndex >= _itemList.Count) {
            _lastItemIndex = 0;
        }
    }

    // get seen item list amount
    public int GetSeenItemListCount() {
        if (_seenItemList == null) {
            return 0;
        }
        return _seenItemList.Count;
    }

    // Enter all
    public float OnEnter() {

        // Seen items get a second argument of 0.25 + 0.05 per item (0.25, 0.30, 0.35 and so on),
        // and the return value adds 0.025 per animated item plus 0.25; 6 seen items plus the extra
        // one give 7 × 0.025 + 0.25 = 0.425.
        float maxDelayTime = 0.0f;

        if (_seenItemList.Count > 0) {
            // plus start local index of each smo and run OnEnter
            int index = 0;
            foreach (GameObject eachGo in _seenItemList) {
                ScrollMenuOption smo = eachGo.GetComponent<ScrollMenuOption>();
                if (smo != null) {

                    maxDelayTime += 0.025f;

                    smo.OnEnter(0f, 0.25f + (0.05f * index));
                    ++index;
                }
            }

            // show a not seen smo from top of the visible seen item list
            int onTopOfSeenListItemIndex = _lastSeenListItemIndexInItemList + 1;
            // The slot after the last seen one is the item just below the visible area; it is
            // skipped when the last seen item sits in the final slot, because this index is not
            // wrapped.
            if (onTopOfSeenListItemIndex < _itemList.Count && _itemList[onTopOfSeenListItemIndex] != null) {
                ScrollMenuOption smo = _itemList[onTopOfSeenListItemIndex].GetComponent<ScrollMenuOption>();
                if (smo != null) {

                    maxDelayTime += 0.025f;

                    smo.OnEnter(0f, 0.25f + (0.05f * index));
                }
            }

            maxDelayTime += 0.25f;
        }

        if (_showGototopButton) {
            // The goto-top button appears only after the returned delay, through a coroutine on
            // this object.
            DelayAction( maxDelayTime, delegate {
                ShowGotoTopButton();
            });
        }
        return maxDelayTime;
    }

    public void DelayAction( float time, Action onComplete ) {
        StartCoroutine( DelayActionCoroutine( time, onComplete ) );
    }

    public IEnumerator DelayActionCoroutine( float time, Action onComplete ) {
        yield return new WaitForSeconds( time );
        onComplete();
    }

    public void ShowGotoTopButton() {
        if (_showGototopButton) {
            if (gotoTopButton != null) {
                this.gotoTopButton.gameObject.SetActive(true);
                this.gotoTopButton.CleanTap();
                // CleanTap first, so repeated calls keep one handler.
                this.gotoTopButton.onTap += delegate {
                    _GotoTopButtonOnTapAction();
                };
            }
        } else {
            HideGotoTopButton();
        }
    }

    public void HideGotoTopButton() {
        if (gotoTopButton != null) {
            this.gotoTopButton.gameObject.SetActive(false);
        }
    }

    // set all in list x to zero for effectC
    public void AllResetX(){

        foreach( GameObject eachGO in _itemList ){

            ScrollMenuOption smo = eachGO.GetComponent<ScrollMenuOption>();

            if( smo != null ){
                iTween.Stop( eachGO );
                smo.transform.localPosition = new Vector3(0, smo.transform.localPosition.y, smo.transform.localPosition.z);
            }
        }
    }

    public void WillExit() {
        foreach(GameObject eachGO in _itemList) {
            ScrollMenuOption smo = eachGO.GetComponent<ScrollMenuOption>();
            if (smo != null) {
                smo.WillExit();
            }
        }
    }

    // Exit all
    public float OnExit() {

        if (this._iScroll != null) {
            // Any scrolling is stopped before the exit animations start.
            this._iScroll.Stop();
        }

        float maxDelayTime = 0.0f;

        if (_seenItemList.Count > 0) {
            // plus start local index of each smo and run OnExit
            int index = 0;
            foreach (GameObject eachGo in _seenItemList) {
                ScrollMenuOption smo = eachGo.GetComponent<ScrollMenuOption>();
                if (smo != null) {

                    maxDelayTime += 0.025f;

                    // Uses the same stagger and the same total delay as OnEnter.
                    smo.OnExit(0f, 0.25f + (0.05f * index));
                    ++index;
                }
            }

            // hide a not seen smo from top of the visible seen item list
            int onTopOfSeenListItemIndex = _lastSeenListItemIndexInItemList + 1;
            if (onTopOfSeenListItemIndex < _itemList.Count && _itemList[onTopOfSeenListItemIndex] != null) {
                ScrollMenuOption smo = _itemList[onTopOfSeenListItemIndex].GetComponent<ScrollMenuOption>();
                if (smo != null) {

                    maxDelayTime += 0.025f;

                    smo.OnExit(0f, 0.25f + (0.05f * index));
                }
            }

            maxDelayTime += 0.25f;
        }

        if (_showGototopButton) {
            if (gotoTopButton != null) {
                // The button is hidden at once, not after the delay.
                this.gotoTopButton.gameObject.SetActive(false);
            }
        }
        return maxDelayTime;
    }

    // for Exit move to top or other action which need 0 timestamp
    public void OnExitDidFinish()
    {
        foreach (GameObject eachGO in _itemList)
        {
            ScrollMenuOption smo = eachGO.GetComponent<ScrollMenuOption>();
            if (smo != null)
            {
                smo.OnExitDidFinish();
            }
        }
    }

    void OnEnable() {
        // OnEnable and OnDisable pair these subscriptions so that a disabled list gets no touch
        // events; the move handler is added only on finger down while an iScroll exists.
        dragDetectionLayer.GetComponent<Button>().onFingerDown += this._OnFingerDown;
        iTouch.onGlobalFingerUp += this._OnFingerUp;
    }

    void OnDisable() {
        if( this.dragDetectionLayer != null ) {
            dragDetectionLayer.GetComponent<Button>().onFingerDown -= this._OnFingerDown;
        }
        iTouch.onGlobalFingerUp -= this._OnFingerUp;
    }

    void Update() {
        if( this._iScroll != null ) {
            // Advances scrolling each frame while an iScroll exists.
            this._iScroll.OnUpdate();
        }
    }

    protected void _OnFingerDown( Vector2 fingerPos ) {
        if( this._iScroll != null ) {
            iTouch.onGlobalFingerMove += this._OnFingerMove;
            this._iScroll.OnFingerDown( SF.getRelativeVector( fingerPos, null, false ) );
        }
    }


    protected void _OnFingerMove( Vector2 fingerPos ) {
        if( this._iScroll != null ) {
            this._iScroll.OnFingerMove( SF.getRelativeVector( fingerPos, null, false ), false );
        }

    }

    protected void _OnFingerUp() {
        if( this._iScroll != null ) {
            this._iScroll.OnFingerUp();
        }
        // Detached even when _iScroll is null, so locking the list during a drag still removes the
        // move handler.
        iTouch.onGlobalFingerMove -= this._OnFingerMove;
    }

    virtual public void goTop(Action onComplete = null) {
        if( this._iScroll == null ) {
            return;
        }
        // When already at 0 nothing runs and onComplete is not called.
        if (itemsContainer.transform.localPosition.y != 0f) {
            this._iScroll.Stop();
            iTween.Stop(itemsContainer);
            // Each tween step recycles items and moves the scroll bar; scrollBarInstance is set
            // whenever _iScroll survives _CheckScrolling.
            iTween.MoveTo(itemsContainer, iTween.Hash ("y", 0f, "time", 0.6f, "islocal", true, "onupdate", (Action<object>)delegate( object newVal ) {
                this._PositionChange();
                this.scrollBarInstance.MoveY( itemsContainer.transform.localPosition.y );
            }, "oncomplete", (Action<object>)delegate( object newVal ) {
                if( onComplete != null ) {
                    onComplete();
                }
            }));
        }
    }

    virtual public void goBot(Action onComplete = null) {
        if( this._iScroll == null ) {
            return;
        }
        // Bottom target is content height minus viewport height; for example, 20 rows of 100 in a
        // 540 high area gives 1460.
        float bottomY = ( _itemHeight ) * _adapter.Count;
        // Acts only from exactly y 0; from anywhere else nothing runs and onComplete is not
        // called.
        if (itemsContainer.transform.localPosition.y == 0f) {
            this._iScroll.Stop();
            iTween.Stop(itemsContainer);
            iTween.MoveTo(itemsContainer, iTween.Hash ("y", bottomY - _scrollAreaRect.height, "time", 0.6f, "islocal", true, "onupdate", (Action<object>)delegate( object newVal ) {
                this._PositionChange();
                this.scrollBarInstance.MoveY( itemsContainer.transform.localPosition.y );
            }, "oncomplete", (Action<object>)delegate( object newVal ) {
                if( onComplete != null ) {
                    onComplete();
                }
            }));
        }
    }

    public void ForceTop() {
        if (itemsContainer.transform.localPosition.y != 0f) {
            // Jumps without a tween and without stopping the iScroll; _PositionChange then
            // recycles the pool back to the first rows.
            itemsContainer.transform.localPosition = new Vector3(itemsContainer.transform.localPosition.x ,0f, itemsContainer.transform.localPosition.z);
            this._PositionChange();
            if( this.scrollBarInstance != null ) {
                this.scrollBarInstance.MoveY( itemsContainer.transform.localPosition.y );
            }
        }
    }

    public float GoToPosition(float position, Action onComplete = null) {
        if( this._iScroll != null ) {
            this._iScroll.Stop();
            iTween.Stop(itemsContainer);
            float bottomY = ( _itemHeight ) * _adapter.Count;
            // Limits the target to between 0 and content minus viewport; for example, asking for
            // 5000 with 20 rows of 100 and a 540 high area gives 1460.
            position = Mathf.Clamp( position, 0, bottomY - _scrollAreaRect.height );
            // Nothing to do
            if( itemsContainer.transform.localPosition.y == position ) {
                if( onComplete != null ) {
                    onComplete();
                }
                return 0;
            }
            iTween.MoveTo(itemsContainer, iTween.Hash ("y", position, "time", 0.6f, "islocal", true, "onupdate", (Action<object>)delegate( object newVal ) {
                this._PositionChange();
                this.scrollBarInstance.MoveY( itemsContainer.transform.localPosition.y );
            }, "oncomplete", (Action<object>)delegate( object newVal ) {
                if( onComplete != null ) {
                    onComplete();
                }
            }));
        }
        // Returns 0 only when the container is already at the clamped target; otherwise this fixed
        // value is returned, including when no iScroll exists, in which case onComplete is never
        // called.
        return 0.90000004f;
    }

    public float GetItemPosition( int index ) {
        // Uses the same units as GoToPosition: row 3 with height 100 gives 300, and passing that
        // scrolls row 3 to the top edge, clamped near the end.
        return ( _itemHeight ) * index;
    }

    public bool IsMoving() {
        if( this._iScroll != null ) {
            return this._iScroll.moving;
        }
        return false;
    }

    public bool IsMouseDown() {
        if( this._iScroll != null ) {
            return this._iScroll.mouseDown;
        }
        return false;
    }

    public void SetScrollLock( bool isLock ) {
        if( isLock == true ) {
            // Dropping the iScroll stops Update, the finger handlers and the go-to methods from
            // scrolling.
            this._iScroll = null;
        } else {
            // Unlocking rebuilds the iScroll through Refresh, whose default forceTop jumps the
            // list back to the top.
            this.Refresh();
        }
    }

}
