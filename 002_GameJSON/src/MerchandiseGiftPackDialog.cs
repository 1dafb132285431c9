/*
 * Builds a scrollable gift-pack dialog that lists one prefab row per merchandise. Callers add
 * items with AddMerchandise and then call Show. Show lays out the background rects, the title, the
 * stacked rows and the back button. It then sizes the drag, scroll and canvas colliders, decides
 * on scrolling and positions the masks before animating the dialog open. Finger events from the
 * drag layer and the global finger-up event drive an iScroll, which Update advances every frame.
 * Dismiss animates the dialog closed, then unsubscribes those handlers, releases the view locks
 * and destroys the dialog with its backdrop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TOS;
using UnityEngine;

public class MerchandiseGiftPackDialog : iMonoBehaviour
{
    public BoxCollider backdropCollider;
    public GameObject dialogBase;
    public tk2dSlicedSprite dialogBackgroundSlicedSprite;
    public tk2dUIMask UpperUIMask;
    public tk2dUIMask LowerUIMask;
    public GameObject DragDetectionLayer;
    public GameObject scrollArea;
    private Collider ScrollArea_Collider;
    public GameObject CanvasArea;
    private Collider CanvasArea_Collider;
    public GameObject itemContainer;
    protected Rect _dragDetectionLayerRect;
    protected Rect _scrollAreaRect;
    protected Rect _canvasAreaRect;
    public float scrollContainerWidth;
    public float scrollContainerHeight;
    public float zIndexOfMasking;
    public float spacingBetweenTitleNSubview;
    public float spacingBetweenSubviewNButton;
    private float _heightOfDialogTitle;
    protected iScroll _iScroll;
    private bool _moved;
    private float _heightOfLinearSubviewInScrollContent;
    private float _heightOfItem;
    public TextContent title_TC;
    public SingleButton confirmButton;
    public List<MerchandiseGiftPackDialogItem> listOfMerchandiseDialogItem;
    private ScrollBar scrollBarInstance;

    /// <summary>
    /// These are starting values only. The -110 title offset is what SetUpDialogBackground sees,
    /// because Show calls it before SetupScrollContent recomputes the offset.
    /// </summary>
    public MerchandiseGiftPackDialog()
    {
        this.scrollContainerWidth = 500f;
        this.scrollContainerHeight = 500f;
        this._heightOfDialogTitle = -110f;
        this.listOfMerchandiseDialogItem = new List<MerchandiseGiftPackDialogItem>();
    }

    /// <summary>
    /// Lifts dialogBase by half the background height. All three rects share the background's
    /// centre x and the current title offset as their top y. The drag rect's height is the current
    /// gap between the upper and lower masks, read before SetupMasking moves them.
    /// </summary>
    public void SetUpDialogBackground()
    {
        this.dialogBase.transform.localPosition = new Vector3(0f, this.dialogBackgroundSlicedSprite.dimensions.y / 2f, base.gameObject.transform.localPosition.z);
        this._dragDetectionLayerRect = new Rect(this.dialogBackgroundSlicedSprite.GetBounds().center.x, this._heightOfDialogTitle, this.dialogBackgroundSlicedSprite.dimensions.x, this.UpperUIMask.transform.localPosition.y - this.LowerUIMask.transform.localPosition.y);
        this._scrollAreaRect = new Rect(this.dialogBackgroundSlicedSprite.GetBounds().center.x, this._heightOfDialogTitle, this.dialogBackgroundSlicedSprite.dimensions.x, this.scrollContainerHeight);
        this._canvasAreaRect = new Rect(this.dialogBackgroundSlicedSprite.GetBounds().center.x, this._heightOfDialogTitle, this.scrollContainerWidth, this.scrollContainerHeight);
    }

    public void SetTitle(string title)
    {
        if (this.title_TC != null)
        {
            this.title_TC.Text = title;
        }
    }

    /// <summary>
    /// Each call loads a fresh row prefab and fills it from the merchandise. The row is only
    /// parented and placed later, by SetupScrollContent.
    /// </summary>
    public void AddMerchandise(Merchandise merchandise)
    {
        MerchandiseGiftPackDialogItem item = ResourcesManager.PrefabLoader.Load<MerchandiseGiftPackDialogItem>(ResourcesManager.PrefabLoader.ID.MerchandiseGiftPackDialogItem_Prefab);
        item.Setup(merchandise);
        this.listOfMerchandiseDialogItem.Add(item);
    }

    /// <summary>
    /// The title offset becomes the title's y minus its text height minus the spacing, or 0 without
    /// a title, so it marks where the rows start. This needs at least one item, because the row
    /// height is read from index 0 and an empty list throws there.
    /// </summary>
    public void SetupScrollContent()
    {
        this._heightOfDialogTitle = 0f;
        if (this.title_TC != null)
        {
            this._heightOfDialogTitle += this.title_TC.gameObject.transform.localPosition.y;
            this._heightOfDialogTitle -= Common.GetAccurateBoundHeight(this.title_TC.textmesh);
            this._heightOfDialogTitle -= this.spacingBetweenTitleNSubview;
        }
        this._heightOfLinearSubviewInScrollContent = 0f;
        this._heightOfItem = this.listOfMerchandiseDialogItem[0].GetComponent<Renderer>().bounds.size.y;
        // Rows stack downward with a uniform height taken from the first row. With a height of
        // 100, rows sit at 0, -100 and -200.
        for (int i = 0; i < this.listOfMerchandiseDialogItem.Count; i++)
        {
            this.listOfMerchandiseDialogItem[i].transform.parent = this.itemContainer.gameObject.transform;
            this.listOfMerchandiseDialogItem[i].transform.localPosition = new Vector3(0f, this._heightOfLinearSubviewInScrollContent, 0f);
            this.listOfMerchandiseDialogItem[i].transform.localScale = Vector3.one;
            this._heightOfLinearSubviewInScrollContent -= this._heightOfItem;
        }

        if (this.DragDetectionLayer != null)
        {
            this.DragDetectionLayer.GetComponent<Button>().onFingerDown += this._OnFingerDown;
            this.DragDetectionLayer.GetComponent<Button>().onFingerMove += this._OnFingerMove;
            // This is a static event, so Dismiss must remove the handler or it outlives the
            // destroyed dialog.
            iTouch.onGlobalFingerUp += this._OnFingerUp;
        }
    }

    private void Update()
    {
        if (this._iScroll != null)
        {
            this._iScroll.OnUpdate();
            // _moved is set by any finger move and cleared here once the scroller reports it has
            // stopped.
            if (this._moved && !this.IsMoving())
            {
                this._moved = false;
            }
        }
    }

    public void SetDialogButton(string buttonLabel, Action onClick)
    {
        this.confirmButton = SingleButton.Create(base.gameObject.transform);
        this.confirmButton.SetUp(buttonLabel);
        // The button's centre sits below the scroll area: half the background height, plus the
        // title offset, minus the container height, the spacing and half the button's own height.
        // It is built under this object, not under dialogBase, with a z that is 200 lower.
        this.confirmButton.transform.localPosition = new Vector3(this.dialogBackgroundSlicedSprite.GetBounds().center.x, this.dialogBackgroundSlicedSprite.dimensions.y / 2f + this._heightOfDialogTitle - this.scrollContainerHeight - this.spacingBetweenSubviewNButton - (this.confirmButton.GetComponent<Renderer>().bounds.size.y / 2f), base.gameObject.transform.localPosition.z - 200f);
        // Dismiss only starts the closing tween, so onClick runs while the dialog still exists.
        this.confirmButton.onTap = delegate {
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            this.Dismiss();
            if (onClick != null)
            {
                onClick();
            }
        };
    }

    public void SetupMasking()
    {
        if (this.UpperUIMask != null)
        {
            this.UpperUIMask.gameObject.SetActive(true);
            // The upper mask sits at the top of the scroll area and the lower mask one container
            // height below it. Each mask's z is pulled back by half its depth from
            // zIndexOfMasking.
            this.UpperUIMask.transform.localPosition = new Vector3(this.UpperUIMask.transform.localPosition.x, this._heightOfDialogTitle, this.zIndexOfMasking - (((float) this.UpperUIMask.depth) / 2f));
        }
        if (this.LowerUIMask != null)
        {
            this.LowerUIMask.gameObject.SetActive(true);
            this.LowerUIMask.gameObject.transform.localPosition = new Vector3(0f, this._heightOfDialogTitle - this.scrollContainerHeight, this.zIndexOfMasking - (((float) this.LowerUIMask.depth) / 2f));
        }
    }

    public void Show()
    {
        // The order matters here. The rects use the title offset and mask positions from before
        // SetupScrollContent and SetupMasking change them, and the button and masks need the
        // recomputed offset.
        this.SetUpDialogBackground();
        this.SetTitle(Locale.t("DIALOG_428"));
        this.SetupScrollContent();
        this.SetDialogButton(Locale.t("LABEL_BACK"), delegate {
        });
        float restoredPosition = 0f;
        this._SetObjectColliderPosition(this.DragDetectionLayer, this._dragDetectionLayerRect, this.zIndexOfMasking);
        // As written, CanvasArea receives the full-background-width rect and scrollArea receives
        // the container-width rect.
        this._SetObjectColliderPosition(this.CanvasArea, this._scrollAreaRect, this.zIndexOfMasking);
        this._SetObjectColliderPosition(this.scrollArea, this._canvasAreaRect, this.zIndexOfMasking);
        this._CheckScrolling(restoredPosition);
        this.SetupMasking();
        // The dialog starts at zero scale and grows to full size over 0.25 seconds.
        base.gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
        iTween.ScaleTo(base.gameObject, iTween.Hash(new object[] { "scale", new Vector3(1f, 1f, 1f), "time", 0.25f }));
    }

    public void Dismiss()
    {
        this.scrollBarInstance.FadeOut();
        iTween.ScaleTo(base.gameObject, iTween.Hash(new object[] { 
            "scale", new Vector3(0f, 0f, 1f), "time", 0.25f, "oncomplete", new Action<object>(delegate (object newVal) {
                if (this.DragDetectionLayer != null)
                {
                    this.DragDetectionLayer.GetComponent<Button>().onFingerDown -= this._OnFingerDown;
                    this.DragDetectionLayer.GetComponent<Button>().onFingerMove -= this._OnFingerMove;
                    iTouch.onGlobalFingerUp -= this._OnFingerUp;
                }
                ViewController.dialogBlock = false;
                ViewController.SetScrollLock(false);
                this.backdropCollider.gameObject.transform.parent = base.gameObject.transform;
                UnityEngine.Object.Destroy(base.gameObject);
                Watchdog.Log("[Dialog] Dismissed");
            })
         }));
    }

    private void _CheckScrolling(float restoredPosition)
    {
        bool needsScrolling = false;
        // This compares the bottom edge of the last row with the container height. With three rows
        // of 100, the last row sits at -200, so its bottom is -300, which is less than 500, so
        // scrolling is set up.
        if ((this.listOfMerchandiseDialogItem[this.listOfMerchandiseDialogItem.Count - 1].transform.localPosition.y - this._heightOfItem) < this.scrollContainerHeight)
        {
            needsScrolling = true;
        }

        // The scroller is given content height rows × row height and viewport height
        // scrollContainerHeight. It is built before the check and discarded when no scrolling is
        // needed, which leaves IsMoving false and the finger handlers inert.
        this._iScroll = new iScroll(this.itemContainer, this._heightOfItem * this.listOfMerchandiseDialogItem.Count, this.scrollContainerHeight, delegate {
        }, null);
        this.itemContainer.transform.localPosition = new Vector3(this.itemContainer.transform.localPosition.x, restoredPosition, this.itemContainer.transform.localPosition.z);
        if (!needsScrolling)
        {
            this._iScroll = null;
        }
        else
        {
            // A scroll bar is created on the first pass and reconfigured on later ones, placed at
            // half the container width on the left.
            if (this.scrollBarInstance == null)
            {
                this.scrollBarInstance = ScrollBar.Create(this.scrollArea.transform, this.scrollContainerWidth / 2f, this.scrollContainerHeight, this._heightOfItem * this.listOfMerchandiseDialogItem.Count, ScrollAlign.LEFT, 35f);
            }
            else
            {
                this.scrollBarInstance.Setup(this.scrollArea.transform, this.scrollContainerWidth / 2f, this.scrollContainerHeight, this._heightOfItem * this.listOfMerchandiseDialogItem.Count, ScrollAlign.LEFT, 35f);
            }
            this._iScroll.SetScrollBar(this.scrollBarInstance);
            this._iScroll.OnUpdate(true, true);
        }
    }

    /// <summary>
    /// The object is placed at the rect's top-left corner (x, y). The collider's centre is shifted
    /// down by half the height, so it spans from y downward. A height of 500 gives a centre of -250
    /// and coverage from 0 to -500.
    /// </summary>
    private void _SetObjectColliderPosition(GameObject go, Rect rect, float z)
    {
        go.transform.localPosition = new Vector3(rect.x, rect.y, z);
        BoxCollider boxCollider = go.GetComponent<BoxCollider>();
        boxCollider.size = new Vector3(rect.width, rect.height, 0f);
        boxCollider.center = new Vector3(0f, rect.height / -2f, 0f);
    }

    public bool IsMoving()
    {
        return ((this._iScroll != null) && this._iScroll.moving);
    }

    protected void _OnFingerDown(Vector2 fingerPos)
    {
        if (this._iScroll != null)
        {
            // The screen position is converted with SF.getRelativeVector before it reaches the
            // scroller. The same conversion is used for finger moves.
            this._iScroll.OnFingerDown(SF.getRelativeVector(fingerPos, null, false));
        }
    }

    protected void _OnFingerMove(Vector2 fingerPos)
    {
        this._moved = true;
        if (this._iScroll != null)
        {
            this._iScroll.OnFingerMove(SF.getRelativeVector(fingerPos, null, false), false);
        }
    }

    protected void _OnFingerUp()
    {
        if (this._iScroll != null)
        {
            this._iScroll.OnFingerUp();
        }
    }
}
