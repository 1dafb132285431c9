/*
 * Lays out a list of item objects as a grid inside a container and, when the laid-out list is
 * taller than the canvas collider, hands the container to an iScroll that is driven by finger
 * events and per-frame updates. Subclasses fill _items and call buildView, which clears old
 * children, measures the first item's collider, positions the items row by row and decides whether
 * scrolling is needed. A finger down subscribes the move handler only while a scroller exists, and
 * the global finger up passes the release to the scroller and unsubscribes the handler.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public abstract class ScrollGridView : View
{
    /// <summary>
    /// Null whenever the content fits the canvas; Update and each finger handler check it before
    /// forwarding.
    /// </summary>
    private iScroll _iScroll;
    public FingerDownButton draggableDetection_Btn;
    protected List<GameObject> _items;
    protected int _itemsCount, _availableRows;
    protected float _itemHeight, _itemWidth, _itemMargin, _listHeight;
    public GameObject scrollMenuContainer_GO, scrollMenuCanvas_GO;
    public Collider scrollMenuCanvas_Collider;
    public int itemsPerRow;

    private void Awake()
    {
        scrollMenuCanvas_Collider = scrollMenuCanvas_GO.GetComponent<Collider>();
    }

    ScrollBar scrollBarInstance;

    private Transform _cachedScrollMenuContainer_T;

    /// <summary>
    /// Looks up the container's Transform once and reuses it afterwards.
    /// </summary>
    private Transform _scrollMenuContainer_T
    {
        get
        {
            if (_cachedScrollMenuContainer_T == null)
            {
                _cachedScrollMenuContainer_T = scrollMenuContainer_GO.GetComponent<Transform>();
            }
            return _cachedScrollMenuContainer_T;
        }
    }

    public override void Setup(ViewData data = null)
    {
        // Drops any previous scroller, so no stale one receives input until buildView runs again.
        _iScroll = null;
        draggableDetection_Btn.onFingerDown += _OnFingerDown;
        iTouch.onGlobalFingerUp += _OnFingerUp;
        base.Setup(data);
    }

    void Update()
    {
        if (_iScroll != null)
        {
            _iScroll.OnUpdate();
        }
    }

    /// <summary>
    /// Every item is treated as having the first item's collider size; margin and row height are
    /// derived from it.
    /// </summary>
    public virtual void buildView()
    {
        foreach (Transform child in _scrollMenuContainer_T)
        {
            Destroy(child.gameObject);
        }
        // Puts the container back to zero in x and y, so a rebuilt list starts unscrolled.
        _scrollMenuContainer_T.localPosition = new Vector3(0f, 0f, 50f);

        _itemsCount = _items.Count;
        Collider _firstItem_C = _itemsCount > 0 ? _items[0].GetComponent<Collider>() : null;
        if (_itemsCount > 0 && itemsPerRow > 0)
        {
            _itemHeight = _firstItem_C.bounds.size.y;
            _itemWidth = _firstItem_C.bounds.size.x;
            // Half of the spare width in each column, scaled to 80%; e.g. canvas width 600, three
            // per row and item width 150 give (200 - 150) / 2 = 25, then 20.
            _itemMargin = ((scrollMenuCanvas_Collider.bounds.size.x / itemsPerRow) - _itemWidth) / 2;
            _itemMargin *= 0.8f;  //use for reducing the left-right padding

            _availableRows = (int)Mathf.Ceil(_itemsCount / itemsPerRow);
            // Each row takes the item height plus a margin above and below, and the total counts
            // one row beyond _availableRows.
            _listHeight = (_availableRows + 1) * (_itemHeight + _itemMargin * 2f);

            _PositioningItems(_items);
        }

        // A scroller is created only when the list is taller than the canvas; otherwise the list
        // stays fixed.
        if (_listHeight > scrollMenuCanvas_Collider.bounds.size.y)
        {
            _iScroll = new iScroll(scrollMenuContainer_GO, _listHeight, scrollMenuCanvas_Collider.bounds.size.y, () =>
            {

            });
        }
        else
        {
            _iScroll = null;
        }
    }

    private void _PositioningItems(List<GameObject> items, bool isAnimation = false)
    {
        Vector3 _basePosition = Vector3.zero;
        int _items_count = 0;
        // Walks _items itself, advancing x by margin, item width and margin, and moving down one
        // row when the next item would not fit.
        foreach (GameObject item_GO in _items)
        {
            _items_count++;
            //... now placing items (plus the spacing between ...)
            item_GO.transform.parent = _scrollMenuContainer_T;
            _basePosition.x += _itemMargin;
            item_GO.transform.localPosition = _basePosition;
            _basePosition.x += _itemWidth + _itemMargin;  // add the size + padding between (margin not include)
            // Wraps when the next item's right edge would reach the canvas width; with the numbers
            // above, x after three items is 3 * 190 = 570 and 570 + 150 >= 600, while after two it
            // is 380 + 150 = 530, so three items fit per row.
            if (_basePosition.x + _itemWidth >= scrollMenuCanvas_Collider.bounds.size.x)
            {
                _basePosition.x = 0f;
                _basePosition.y -= (_itemHeight + _itemMargin * 2f);  //set to next row and add padding above
            }
        }
    }

    /// <summary>
    /// Reverses the stored order in place and re-places the same objects without rebuilding them.
    /// </summary>
    public void ReverseList()
    {
        _items.Reverse();
        _PositioningItems(_items, true);
    }

    public override float OnEnter()
    {
        // Stopping earlier tweens first keeps them from competing with the slide-in, which starts
        // the container 640 units to the left and moves it to x = 0 over 0.3.
        iTween.Stop(scrollMenuContainer_GO);
        _scrollMenuContainer_T.localPosition = new Vector3(-640f, _scrollMenuContainer_T.localPosition.y, _scrollMenuContainer_T.localPosition.z);
        iTween.MoveTo(scrollMenuContainer_GO, iTween.Hash("x", 0f, "islocal", true, "time", 0.3f));
        return base.OnEnter();
    }

    public override float OnExit()
    {
        // Empties the item list and destroys the container's children, so the next build starts
        // from nothing.
        _items.Clear();
        foreach (Transform child in _scrollMenuContainer_T)
        {
            Destroy(child.gameObject);
        }
        return base.OnExit();
    }

    private void _OnFingerDown(Vector2 fingerPos)
    {
        if (_iScroll != null)
        {
            // Move events are listened to only between a finger down on the detection button and
            // the next global finger up.
            iTouch.onGlobalFingerMove += _OnFingerMove;
            _iScroll.OnFingerDown(SF.getRelativeVector(fingerPos));
        }
    }

    private void _OnFingerMove(Vector2 fingerPos)
    {
        if (_iScroll != null)
        {
            _iScroll.OnFingerMove(SF.getRelativeVector(fingerPos), false);
        }
    }

    private void _OnFingerUp()
    {
        if (_iScroll != null)
        {
            _iScroll.OnFingerUp();
        }

        // Runs even when no scroller exists; removing a handler that was never added has no
        // effect.
        iTouch.onGlobalFingerMove -= _OnFingerMove;
    }
}
