/*
 * Shows a vertical list of items built from a DailyUpdateListAdapter and lets the user drag it
 * through an iScroll. Create loads and parents the prefab, then Setup clones a template item per
 * adapter entry, stacks them downward by collider height, and has _CheckScrolling decide whether
 * scrolling and a scroll bar are needed. Every container move, from dragging, inertia or a tween,
 * ends in _PositionChange. It reports the new y, recycles items that leave the canvas as a ring
 * tracked by _firstItemIndex, _lastItemIndex and _currentCursor, and rebuilds the visible list
 * that OnEnter and OnExit animate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DailyUpdateListPrefab : iMonoBehaviour
{
    /// <summary>
    /// Called with the tapped item's adapter data and its ScrollMenuOption, after the adapter's own
    /// action has run; taps made while the scroller is moving are dropped.
    /// </summary>
    public Action<object, ScrollMenuOption> onItemTapped;

    /// <summary>
    /// Called with the adapter data of the item whose button was pressed, wired through each
    /// entry's Extra.onButtonClicked; ignored while the scroller is moving.
    /// </summary>
    public Action<object, ScrollMenuOption> onButtonClicked;

    /// <summary>
    /// Receives the container's local y on each _PositionChange that finds items; it is invoked
    /// without a null check, so Create must be given a callback.
    /// </summary>
    protected Action<float> _OnPositionChange;

    protected DailyUpdateListAdapter _adapter = new DailyUpdateListAdapter();
    /// <summary>
    /// Null whenever the content fits the viewport or no item is visible; the drag, tween and query
    /// methods then do nothing or return defaults.
    /// </summary>
    protected iScroll _iScroll;
    
    protected GameObject _itemTemplatePrefab;

    /// <summary>
    /// Each rect is x, y measured downward from the parent, width and height, and is placed by
    /// _SetObjectColliderPosition; the setters below only store a new rect, which takes effect at
    /// the next Setup or RefreshScrollArea.
    /// </summary>
    protected Rect _dragDetectionLayerRect = new Rect(0, 500, 640, 920);
    protected Rect _scrollAreaRect = new Rect(0, 220, 640, 480);
    protected Rect _canvasAreaRect = new Rect(0, 500, 640, 460);
    /// <summary>
    /// World-space height of the canvas collider; an item counts as seen only while its offset from
    /// the canvas top stays above minus this height.
    /// </summary>
    protected float _canvasAreaHeight;

    protected float _itemsContainerHeight;
    protected float _itemHeight;

    /// <summary>
    /// Number of ring slots cycled by _SetupAllData and the visibility scan; Setup makes it the
    /// adapter count, and RefreshScrollArea recomputes it from the canvas height.
    /// </summary>
    protected int _itemShowCount;
    /// <summary>
    /// Ring positions in _itemList of the topmost and bottommost items; they always move together
    /// and are wrapped by _AdjustIndex.
    /// </summary>
    protected int _firstItemIndex;
    protected int _lastItemIndex;
    /// <summary>
    /// Adapter index bound to the item at _firstItemIndex; it rises or falls by one per recycled
    /// item and is where Refresh starts rebinding.
    /// </summary>
    protected int _currentCursor;

    protected List<GameObject> _itemList = new List<GameObject>();

    /// <summary>
    /// Items inside the canvas after the latest _PositionChange, in ring order from the top; it
    /// drives OnEnter and OnExit and decides whether _CheckScrolling keeps a scroller.
    /// </summary>
    protected List<GameObject> _seenItemList = new List<GameObject>();

    /// <summary>
    /// Set when _PositionChange moved an item, which makes it call itself again until no more items
    /// need moving.
    /// </summary>
    protected bool _isIndexChanged;

    public GameObject dragDetectionLayer;
    public GameObject scrollArea;
    public GameObject canvasArea;
    public GameObject itemsContainer;

    /// <summary>
    /// Created on the first scrollable layout and reconfigured, not recreated, on later ones.
    /// </summary>
    private ScrollBar scrollBarInstance;

    public Rect dragDetectionLayerRect
    {
        set
        {
            _dragDetectionLayerRect = value;
        }
    }

    public Rect scrollAreaRect
    {
        set
        {
            _scrollAreaRect = value;
        }
    }

    public Rect canvasAreaRect
    {
        set
        {
            _canvasAreaRect = value;
        }
    }

    /// <summary>
    /// The loaded prefab is parented under t at its local origin; the position callback is stored
    /// here, before Setup, so the first _PositionChange can call it.
    /// </summary>
    public static DailyUpdateListPrefab Create(Transform t, Action<float> OnPositionChange)
    {
        DailyUpdateListPrefab result = ResourcesManager.PrefabLoader.Load<DailyUpdateListPrefab>(ResourcesManager.PrefabLoader.ID.DailyUpdateList_Prefab);
        result.transform.parent = t;
        result.transform.localPosition = new Vector3(0f, 0f, 0f);
        result._OnPositionChange = OnPositionChange;

        return result;
    }

    // Use this for initialization
    public void Setup(DailyUpdateListAdapter adapter, ResourcesManager.PrefabLoader.ID templatePrefabId, float restoredPosition)
    {
        // The template is loaded, measured and cloned once per adapter entry, then destroyed at
        // the end, so only the clones remain. Clones are stacked from y 0 downward by the height
        // _SetupItem returns: with heights of 100 each, items sit at 0, -100 and -200. An entry
        // whose data is null returns 0, so the next item takes the same y. The three collider
        // layers get z -50, 0 and -10.
        GameObject previewPrefab = ResourcesManager.PrefabLoader.Load<MonoBehaviour>(templatePrefabId).gameObject;
        _itemTemplatePrefab = previewPrefab;

        _adapter = adapter;

        _SetObjectColliderPosition(dragDetectionLayer, _dragDetectionLayerRect, -50);
        _SetObjectColliderPosition(scrollArea, _scrollAreaRect, 0);
        _SetObjectColliderPosition(canvasArea, _canvasAreaRect, -10);

        _canvasAreaHeight = canvasArea.GetComponent<Collider>().bounds.size.y;
        // The template's collider height, the item height RefreshScrollArea counts by.
        _itemHeight = _GetItemHeight(previewPrefab);

        // The show count ends equal to the adapter count, so every entry has its own item and the
        // ring covers the whole list.
        _itemShowCount = 0;

        float h = 0f;

        _itemList = new List<GameObject>();

        //item show count
        for (int i = 0; i < _adapter.Count; i++)
        {
            GameObject itemObject = Instantiate(previewPrefab) as GameObject;

            itemObject.transform.parent = itemsContainer.transform;
            itemObject.transform.localPosition = new Vector3(0f, -h, 0f);

            _itemList.Add(itemObject);

            float height = _SetupItem(itemObject, i);

            h += height;

            _itemShowCount++;
        }

        _firstItemIndex = 0;
        // With an empty adapter this leaves _lastItemIndex at -1 and _itemList empty;
        // _PositionChange then returns at once and no scroller is made.
        _lastItemIndex = _itemShowCount - 1;

        _currentCursor = 0;

        _CheckScrolling(restoredPosition);

        DestroyObject(previewPrefab);
    }

    /// <summary>
    /// Runs a first _PositionChange at the current container position to fill _seenItemList, then
    /// builds an iScroll whose callback is _PositionChange. The scroller is kept only if some item
    /// is visible and the content height exceeds the viewport; otherwise it is set to null.
    /// Example: three entries with fullHeight 150 give 450 + 215 = 665, above a 480 viewport, so
    /// scrolling stays on.
    /// </summary>
    private void _CheckScrolling(float restoredPosition)
    {
        _PositionChange(true, true);

        _iScroll = new iScroll(itemsContainer, _GetScrollContentHeight(), _scrollAreaRect.height, delegate()
        {
            _PositionChange();
        });

        bool checkScroll = false;

        if (_seenItemList.Count > 0)
        {
            if (_GetScrollContentHeight() > _scrollAreaRect.height)
            {
                checkScroll = true;
            }

            // The restored y is applied before the scroller's first update so that recycling and
            // the visible list match it; it is applied even when scrolling is then turned off.
            itemsContainer.transform.localPosition = new Vector3(itemsContainer.transform.localPosition.x, restoredPosition, itemsContainer.transform.localPosition.z);
            _PositionChange();

            if (!checkScroll)
            {
                _iScroll = null;
            }
            else
            {
                // The bar sits on the left of the scroll area with 35 as its last argument, and is
                // tied to the scroller before a forced update.
                if (scrollBarInstance == null)
                {
                    scrollBarInstance = ScrollBar.Create(scrollArea, _scrollAreaRect, _GetScrollContentHeight(), ScrollAlign.LEFT, 35);
                }
                else
                {
                    scrollBarInstance.Setup(scrollArea, _scrollAreaRect, _GetScrollContentHeight(), ScrollAlign.LEFT, 35);
                }
                _iScroll.SetScrollBar(scrollBarInstance);

                _iScroll.OnUpdate(true, true);
            }
        }
        else
        {
            _iScroll = null;
        }
    }

    private void _UpdateItemPositions()
    {
        int firstIndex = _firstItemIndex;
        int lastIndex = _lastItemIndex;

        for (int i = 0; i < _itemList.Count; i++)
        {
            firstIndex++;
            lastIndex++;

            if (firstIndex < 0)
            {
                firstIndex = _itemList.Count - 1;
            }

            if (firstIndex >= _itemList.Count)
            {
                firstIndex = 0;
            }

            if (lastIndex < 0)
            {
                lastIndex = _itemList.Count - 1;
            }

            if (lastIndex >= _itemList.Count)
            {
                lastIndex = 0;
            }

            _GetItemHeight(_itemList[firstIndex]);
        }
    }

    /// <summary>
    /// Restacks every item in list order from y 0 downward by collider height, the same layout
    /// Setup builds, ignoring ring order.
    /// </summary>
    private void _UpdateAllPosition()
    {
        float h = 0f;

        for (int i = 0; i < _itemList.Count; i++)
        {
            GameObject itemObject = _itemList[i];

            itemObject.transform.localPosition = new Vector3(0f, -h, 0f);

            float height = _GetItemHeight(itemObject);

            h += height;
        }
    }

    /// <summary>
    /// Rebinding starts from _currentCursor, so items keep their slots and only their data changes;
    /// _CheckScrolling then reuses the container's current y as the restored position, and the
    /// final restack puts items back in list order.
    /// </summary>
    public virtual void Refresh(DailyUpdateListAdapter adapter)
    {
        _adapter = adapter;

        _SetupAllData(_currentCursor);

        _CheckScrolling(itemsContainer.transform.localPosition.y);

        _UpdateAllPosition();
    }

    public virtual void Refresh()
    {
        Refresh(_adapter);
    }

    /// <summary>
    /// Reapplies the current rects to the three colliders, for use after the rect setters. It
    /// changes only _itemShowCount; _itemList is not rebuilt, and _itemHeight must already have
    /// been set by Setup.
    /// </summary>
    public void RefreshScrollArea()
    {
        _SetObjectColliderPosition(dragDetectionLayer, _dragDetectionLayerRect, -50);
        _SetObjectColliderPosition(scrollArea, _scrollAreaRect, 0);
        _SetObjectColliderPosition(canvasArea, _canvasAreaRect, -10);

        _canvasAreaHeight = canvasArea.GetComponent<Collider>().bounds.size.y;
        // Enough items to fill the canvas plus one partly shown, e.g. 460 / 100 gives 5 + 1 = 6,
        // capped at the adapter count; _itemHeight is the template's, set in Setup.
        _itemShowCount = Mathf.CeilToInt(_canvasAreaHeight / _itemHeight) + 1;
        if(_itemShowCount > _adapter.Count)
        {
            _itemShowCount = _adapter.Count;
        }
    }

    /// <summary>
    /// Binds _itemShowCount ring slots, starting at _firstItemIndex, to consecutive adapter indices
    /// from startIndex. A slot past the list end wraps modulo the show count, and an index at or
    /// past the adapter count hides its slot through _SetupItem(-1). Example: 6 items, first 4,
    /// startIndex 2 and 7 entries: slots 4, 5, 0, 1, 2 get indices 2 to 6, and slot 3 gets 7, which
    /// is hidden.
    /// </summary>
    private void _SetupAllData(int startIndex)
    {
        for (int i = 0; i < _itemShowCount; i++)
        {
            int idx = i + _firstItemIndex;

            if (idx >= _itemList.Count)
            {
                idx %= _itemShowCount;
            }

            if (startIndex < _adapter.Count)
            {
                _SetupItem(_itemList[idx], startIndex);
            }
            else
            {
                _SetupItem(_itemList[idx], -1);
            }

            startIndex++;
        }
    }

    /// <summary>
    /// The object goes to (x, -y, z), so rect y counts downward, and its BoxCollider is sized to
    /// the rect with the center offset so the box runs right and down from the object's origin.
    /// Example: (0, 220, 640, 480) places the object at (0, -220) with center (320, -240).
    /// </summary>
    protected void _SetObjectColliderPosition(GameObject go, Rect rect, float z)
    {
        go.transform.localPosition = new Vector3(rect.x, -rect.y, z);

        BoxCollider collider = go.GetComponent<BoxCollider>();
        collider.size = new Vector3(rect.width, rect.height, 0f);
        collider.center = new Vector3(rect.width / 2f, rect.height / -2f, 0f);
    }

    /// <summary>
    /// Recycles at most one item per call, then calls itself until no move is needed, so a fast
    /// drag can shift several items in one frame. Offsets are an item's world y minus the canvas
    /// top's world y. The flags stop a run from reversing: a move down clears checkMoveUp for the
    /// rest of the run, and a move up clears checkMoveDown.
    /// </summary>
    protected void _PositionChange(bool checkMoveDown = true, bool checkMoveUp = true)
    {
        // With no items nothing is reported, not even the position.
        if (_itemList.Count <= 0)
        {
            return;
        }

        _OnPositionChange.Invoke(itemsContainer.transform.localPosition.y);

        _isIndexChanged = false;

        float canvasAreaY = canvasArea.transform.position.y;

        // The top item has scrolled more than its own height above the canvas and data remains
        // past the last bound index. It moves under the bottom item, the ring indices advance, and
        // it is queued to show adapter index _currentCursor + _itemShowCount. Example: cursor 0, 6
        // slots and 10 entries: the moved item will show index 6 and the cursor becomes 1.
        if (_itemList[_firstItemIndex].transform.position.y - canvasAreaY > _GetItemHeight(_itemList[_firstItemIndex]) && _currentCursor + _itemShowCount < _adapter.Count && checkMoveDown)
        {
            _isIndexChanged = true;
            checkMoveUp = false;

            Vector3 v = _itemList[_lastItemIndex].transform.localPosition;
            v.y -= _GetItemHeight(_itemList[_lastItemIndex]);


            _itemList[_firstItemIndex].transform.localPosition = v;
            
            _firstItemIndex++;
            _lastItemIndex++;

            _AdjustIndex();

            GameObject temp = _itemList[_lastItemIndex];

            int _index = _currentCursor + _itemShowCount;

            // The rebinding is handed to SetupAction instead of running here; the final call of
            // the run then sends RunSetup to every item. temp and _index are locals, so each
            // delegate captures its own item and index.
            temp.GetComponent<ScrollMenuOption>().SetupAction(delegate {
                _SetupItem(temp,_index);
            });

            _currentCursor++;
        }


        // The top item has slid below the canvas top and earlier data exists: the bottom item is
        // moved above it, the indices and cursor step back, and it is queued to show the new
        // _currentCursor.
        if (_itemList[_firstItemIndex].transform.position.y - canvasAreaY < 0f && _currentCursor > 0 && checkMoveUp)
        {
            _isIndexChanged = true;
            checkMoveDown = false;
            Vector3 v = _itemList[_firstItemIndex].transform.localPosition;
            float test = v.y;
            v.y += _GetItemHeight(_itemList[_lastItemIndex]);

            _itemList[_lastItemIndex].transform.localPosition = v;

            _firstItemIndex--;
            _lastItemIndex--;

            _AdjustIndex();

            _currentCursor--;

            GameObject temp = _itemList[_firstItemIndex];

            int _index = _currentCursor;

            temp.GetComponent<ScrollMenuOption>().SetupAction(delegate {
                    _SetupItem(temp, _index);
            });

            // The moved item is placed again from the old top's y plus its own height, so it sits
            // exactly one item height above the previous top.
            v.y = test + _GetItemHeight(_itemList[_firstItemIndex]);

            _itemList[_firstItemIndex].transform.localPosition = v;
        }

        //Calculate viewing item
        _seenItemList = new List<GameObject>();

        // An item is seen when its offset lies between minus the canvas height and its own height.
        // Example: canvas 460, item 100: offsets 50 and -400 are seen, 120 and -470 are not.
        for (int i = _firstItemIndex; i < (_firstItemIndex + _itemShowCount); i++)
        {
            int idx = i;

            if (idx >= _itemList.Count)
            {
                idx %= _itemShowCount;
            }

            if (_itemList[idx].transform.position.y - canvasAreaY < _GetItemHeight(_itemList[idx]))
            {
                if (_itemList[idx].transform.position.y - canvasAreaY > -_canvasAreaHeight)
                {
                    _seenItemList.Add(_itemList[idx]);
                }
            }
        }

        // Only the innermost call, where nothing moved, sends RunSetup, once per run and to all
        // items, not just the recycled ones; receivers are optional.
        if (_isIndexChanged)
        {
            _PositionChange(checkMoveDown, checkMoveUp);
        }
        else
        {
            foreach (GameObject item in _itemList)
            {
                item.SendMessage("RunSetup", SendMessageOptions.DontRequireReceiver);
            }
        }        
    }

    /// <summary>
    /// Binds one item to an adapter index, or hides and clears it for a negative index, and returns
    /// its collider height. Handlers are replaced, not added: Extra.onButtonClicked is reassigned,
    /// and CleanTap runs before onTap is added, so a recycled item reacts only for its current
    /// index. Null data returns 0 before Init and tap wiring, leaving the item active.
    /// </summary>
    protected float _SetupItem(GameObject go, int index)
    {
        ScrollMenuOption smo = go.GetComponent<ScrollMenuOption>();

        if (index < 0)
        {
            smo.CleanTap();
            smo.data = null;
            smo.gameObject.SetActive(false);
        }
        else if (smo != null)
        {
            smo.gameObject.SetActive(true);

            object data = _adapter.GetData(index);

            DailyUpdateListAdapter.DataWithAction.Extra extra = _adapter.GetExtra(index);
            extra.onButtonClicked = null;
            extra.onButtonClicked = delegate
            {
                OnButtonClicked(index, smo);
            };

            if (data == null)
            {
                return 0f;
            }

            smo.data = data;
            smo.Init(data, extra);

            smo.CleanTap();
            smo.onTap += delegate {
                // Taps during a drag or inertia are ignored; otherwise the adapter's action runs
                // first, then the item's Clicked, then onItemTapped with the data read again from
                // the adapter.
                if (_iScroll == null || !_iScroll.moving)
                {
                    Action action = _adapter.GetAction(index);
                    if (action != null)
                    {
                        action();
                    }

                    smo.Clicked();
                    if (onItemTapped != null)
                    {
                        onItemTapped(_adapter.GetData(index), smo);
                    }
                }
            };
        }
        else
        {
            smo.data = null;
        }

        float fixedY = go.GetComponent<BoxCollider>().size.y;

        return fixedY;
    }

    private void OnButtonClicked(int index, ScrollMenuOption smo)
    {
        if (_iScroll == null || !_iScroll.moving)
        {
            if (onButtonClicked != null)
            {
                onButtonClicked(_adapter.GetData(index), smo);
            }
        }
    }

    /// <summary>
    /// Wraps each index by one step only: below 0 goes to the last position, and at or past the
    /// count goes to 0. With 6 items, -1 becomes 5 and 6 becomes 0. One step is enough because
    /// callers move the indices by one.
    /// </summary>
    protected void _AdjustIndex()
    {
        if (_firstItemIndex < 0)
        {
            _firstItemIndex = _itemList.Count - 1;
        }
        
        if (_firstItemIndex >= _itemList.Count)
        {
            _firstItemIndex = 0;
        }
        
        if (_lastItemIndex < 0)
        {
            _lastItemIndex = _itemList.Count - 1;
        }
        
        if (_lastItemIndex >= _itemList.Count)
        {
            _lastItemIndex = 0;
        }
    }

    /// <summary>
    /// Starts each visible item's enter animation with a delay of 0.25 plus 0.05 per earlier item,
    /// and returns 0.025 per item plus 0.25. Example: 4 items get 0.25, 0.30, 0.35 and 0.40, and
    /// the result is 0.35; with no visible items the result is 0.
    /// </summary>
    public float OnEnter()
    {
        float time = 0f;

        if (_seenItemList.Count > 0)
        {
            int count = 0;

            foreach (GameObject item in _seenItemList)
            {
                ScrollMenuOption smo = item.GetComponent<ScrollMenuOption>();
                if (smo != null)
                {
                    time += 0.025f;

                    smo.OnEnter(0f, 0.25f + 0.05f * (float)count);
                    count++;
                }
            }

            time += 0.25f;
        }

        return time;
    }

    /// <summary>
    /// Stops tweens on every item, hidden ones included, and snaps its x back to 0 while keeping y
    /// and z.
    /// </summary>
    public void AllResetX()
    {
        foreach (GameObject item in _itemList)
        {
            ScrollMenuOption smo = item.GetComponent<ScrollMenuOption>();
            if (smo != null)
            {
                iTween.Stop(item);
                smo.transform.localPosition = new Vector3(0f, smo.transform.localPosition.y, smo.transform.localPosition.z);
            }
        }
    }

    /// <summary>
    /// The scroller is stopped before the items animate out; the delays and the returned time are
    /// computed as in OnEnter.
    /// </summary>
    public float OnExit()
    {
        if (_iScroll != null)
        {
            _iScroll.Stop();
        }

        float time = 0f;

        if (_seenItemList.Count > 0)
        {
            int count = 0;

            foreach (GameObject item in _seenItemList)
            {
                ScrollMenuOption smo = item.GetComponent<ScrollMenuOption>();
                if (smo != null)
                {
                    time += 0.025f;

                    smo.OnExit(0f, 0.25f + 0.05f * (float)count);
                    count++;
                }
            }

            time += 0.25f;
        }

        return time;
    }

    /// <summary>
    /// Finger-down is taken only from the drag layer's Button, while finger-up is global, so a drag
    /// released anywhere still ends; finger-move is added per press in _OnFingerDown.
    /// </summary>
    void OnEnable()
    {
        dragDetectionLayer.GetComponent<Button>().onFingerDown += _OnFingerDown;
        iTouch.onGlobalFingerUp += _OnFingerUp;
    }

    /// <summary>
    /// The null check covers a drag layer that is already gone when the component is disabled.
    /// </summary>
    void OnDisable()
    {
        if (dragDetectionLayer != null)
        {
            dragDetectionLayer.GetComponent<Button>().onFingerDown -= _OnFingerDown;
        }
        iTouch.onGlobalFingerUp -= _OnFingerUp;
    }

    void Update()
    {
        if (_iScroll != null)
        {
            _iScroll.OnUpdate();
        }
    }

    /// <summary>
    /// Finger-move is subscribed only when a scroller exists at the press; _OnFingerUp removes it
    /// whether or not a scroller exists.
    /// </summary>
    protected void _OnFingerDown(Vector2 fingerPos)
    {
        if (_iScroll != null)
        {
            iTouch.onGlobalFingerMove += _OnFingerMove;

            _iScroll.OnFingerDown(SF.getRelativeVector(fingerPos));
        }
    }

    protected void _OnFingerMove(Vector2 fingerPos)
    {
        if (_iScroll != null)
        {
            _iScroll.OnFingerMove(SF.getRelativeVector(fingerPos));
        }
    }

    protected void _OnFingerUp()
    {
        if (_iScroll != null)
        {
            _iScroll.OnFingerUp();
        }
        iTouch.onGlobalFingerMove -= _OnFingerMove;
    }

    /// <summary>
    /// Tweens the container to y 0 over 0.6 seconds, rerunning _PositionChange and moving the bar
    /// on every update. Nothing happens, and onComplete is not called, when there is no scroller or
    /// the list is already at the top.
    /// </summary>
    public virtual void goTop(Action onComplete = null)
    {
        if (_iScroll == null)
        {
            return;
        }

        if(itemsContainer.transform.localPosition.y != 0f)
        {
            _iScroll.Stop();
            iTween.Stop(itemsContainer);
            iTween.MoveTo(itemsContainer, iTween.Hash(new object[] {
                                                        "y", 0f,
                                                        "time", 0.6f,
                                                        "islocal", true,
                                                        "onupdate", delegate(object newVal)
                                                        {
                                                            _PositionChange();
                                                            scrollBarInstance.MoveY(itemsContainer.transform.localPosition.y);

                                                        },
                                                        "oncomplete", delegate(object newVal)
                                                        {
                                                            if (onComplete != null)
                                                            {
                                                                onComplete();
                                                            }
                                                        }
                                                })
            );
        }
    }

    /// <summary>
    /// Tweens to the last position, content height minus viewport height, but only when the list is
    /// exactly at the top; otherwise, or with no scroller, nothing happens and onComplete is not
    /// called. Example: content 1115 and viewport 480 give y 635.
    /// </summary>
    public virtual void goBot(Action onComplete = null)
    {
        if (_iScroll == null)
        {
            return;
        }

        float scrollContentHeight = _GetScrollContentHeight();

        if (itemsContainer.transform.localPosition.y == 0f)
        {
            _iScroll.Stop();
            iTween.Stop(itemsContainer);
            iTween.MoveTo(itemsContainer, iTween.Hash(new object[] {
                                                        "y", scrollContentHeight - _scrollAreaRect.height,
                                                        "time", 0.6f,
                                                        "islocal", true,
                                                        "onupdate", delegate(object newVal)
                                                        {
                                                            _PositionChange();
                                                            scrollBarInstance.MoveY(itemsContainer.transform.localPosition.y);
                                                        },
                                                        "oncomplete", delegate(object newVal)
                                                        {
                                                            if (onComplete != null)
                                                            {
                                                                onComplete();
                                                            }
                                                        }
                                                })
            );
        }
    }

    /// <summary>
    /// Jumps to the top without a tween or a scroller check, then updates recycling and moves the
    /// bar.
    /// </summary>
    public void ForceTop()
    {
        if(itemsContainer.transform.localPosition.y != 0f)
        {
            itemsContainer.transform.localPosition = new Vector3(itemsContainer.transform.localPosition.x, 0f, itemsContainer.transform.localPosition.z);
            
            _PositionChange();
            scrollBarInstance.MoveY(itemsContainer.transform.localPosition.y);
        }
    }

    /// <summary>
    /// The target is clamped to 0 through content minus viewport, a valid range because a scroller
    /// is kept only when the content is taller. If the list is already there, onComplete runs at
    /// once and 0 is returned. Otherwise the tween runs and 0.90000004 is returned, the same value
    /// returned with no scroller, when nothing moves and onComplete never runs. Example: content
    /// 665, viewport 480 and a request of 500 give 185.
    /// </summary>
    public float GoToPosition(float position, Action onComplete = null)
    {
        if (_iScroll != null)
        {
            _iScroll.Stop();
            iTween.Stop(itemsContainer);

            float scrollContentHeight = _GetScrollContentHeight();

            position = Mathf.Clamp(position, 0f, (scrollContentHeight - _scrollAreaRect.height));

            if (itemsContainer.transform.localPosition.y == position)
            {
                if (onComplete != null)
                {
                    onComplete();
                }
                return 0.0f;
            }

            iTween.MoveTo(itemsContainer, iTween.Hash(new object[] {
                                                        "y", position,
                                                        "time", 0.6f,
                                                        "islocal", true,
                                                        "onupdate", delegate(object newVal)
                                                        {
                                                            _PositionChange();
                                                            scrollBarInstance.MoveY(itemsContainer.transform.localPosition.y);
                                                        },
                                                        "oncomplete", delegate(object newVal)
                                                        {
                                                            if (onComplete != null)
                                                            {
                                                                onComplete();
                                                            }
                                                        }
                                                })
            );
        }

        return 0.90000004f;
    }

    /// <summary>
    /// This and IsMouseDown report false when there is no scroller.
    /// </summary>
    public bool IsMoving()
    {
        if (_iScroll != null)
        {
            return _iScroll.moving;
        }
        else
        {
            return false;
        }
    }

    public bool IsMouseDown()
    {
        if (_iScroll != null)
        {
            return _iScroll.mouseDown;
        }
        else
        {
            return false;
        }
    }

    //Page specific calcluations
    private float _GetItemHeight(GameObject item_GO)
    {
        // Item height is the item's local BoxCollider height; every layout and visibility step
        // uses it.
        return item_GO.GetComponent<BoxCollider>().size.y;
    }

    /// <summary>
    /// Sums each entry's Extra.fullHeight plus a fixed 215 rather than the item colliders,
    /// recomputed over the whole adapter on each call.
    /// </summary>
    private float _GetScrollContentHeight()
    {
        float endY = 0;
        for (int i = 0; i < _adapter.Count; i++)
        {
            endY += _adapter.GetExtra(i).fullHeight;
        }

        return endY + 215f;
    }
}
