using UnityEngine;

/// <summary>
/// Scroll bar for a scrolling menu: sizes its thumb to the visible share of the content and, unless
/// always shown, fades out shortly after the last scroll.
/// </summary>
public class ScrollBarDialog : iMonoBehaviour
{
    public static ScrollBarDialog _instance = null;
    public static ScrollBarDialog GetInstance()
    {
        return _instance;
    }

    /// <summary>
    /// The last created bar becomes the static instance, so GetInstance returns only the most
    /// recent one.
    /// </summary>
    public static ScrollBarDialog Create(GameObject scrollMenuCanvas_GO, float canvasHeight, float menuHeight, bool in_alwaysShow = true, bool neverShowAtStartTime = false)
    {
        GameObject newDialogObject = Object.Instantiate(Boot_Prefab_Library.instance.ScrollBarDialog as GameObject) as GameObject;
        ScrollBarDialog objScrollBarDialog = newDialogObject.GetComponent<ScrollBarDialog>();

        objScrollBarDialog._Setup(scrollMenuCanvas_GO, canvasHeight, menuHeight);
        objScrollBarDialog.alwaysShow = in_alwaysShow;

        // SCROLL BAR DISAPPEAR CRUCIAL!!!!!! ==========================================================
        if (!in_alwaysShow)
        {
            if (neverShowAtStartTime)
            {
                objScrollBarDialog.HideImmediately();
            }
            else
            {
                objScrollBarDialog.Hide();
            }
        }

        _instance = objScrollBarDialog;
        return objScrollBarDialog;
    }

    /// <summary>
    /// The bar as a scroll area names it. These bars only run vertically (isHorizontal: nothing settles a
    /// horizontal one). Without hideWhenAllWontScroll the bar (its background: nothing to
    /// scroll) stays shown when the menu fits the canvas.
    /// The trailing neverShowAtStartTime, passed on, keeps this form apart from the one above.
    /// </summary>
    public static ScrollBarDialog Create(GameObject scrollMenuCanvas_GO, float canvasHeight, float menuHeight, bool isHorizontal, bool hideWhenAllWontScroll, bool neverShowAtStartTime = false)
    {
        ScrollBarDialog bar = Create(scrollMenuCanvas_GO, canvasHeight, menuHeight, true, neverShowAtStartTime);
        if (!hideWhenAllWontScroll && !bar._isAvailable)
        {
            iTween.Stop(bar.gameObject);
            bar.HideImmediately();
            bar.scrollBarBackground_9Sprite.color = Color.white;
        }
        return bar;
    }

    public tk2dSlicedSprite scrollBarBackground_9Sprite;
    public tk2dSlicedSprite scrollBarScroll_9Sprite;

    float _canvasHeight;
    float _menuHeight;
    bool _isAvailable;
    float _ratio;
    float _scrollBarScrollHeight;
    bool alwaysShow;

    float scrollBufferX;
    float lastPos = 0;


    public void _Setup(GameObject scrollMenuCanvas_GO, float canvasHeight, float menuHeight)
    {
        scrollBufferX = Common.SCROLL_BUFFER_X;
        lastPos = 0;

        _canvasHeight = canvasHeight;
        // The bar is only active when the content is taller than the visible canvas; otherwise
        // both sprites go transparent and MoveY does nothing.
        _isAvailable = _canvasHeight < menuHeight;

        if (_isAvailable)
        {
            // The thumb is canvas height divided by the content ratio, e.g. canvas 400 and menu
            // 1000 give ratio 2.5 and a 160 tall thumb.
            _ratio = menuHeight / _canvasHeight;

            _scrollBarScrollHeight = _canvasHeight / _ratio;

            transform.parent = scrollMenuCanvas_GO.transform;
            // Placed at the right edge of the canvas collider, inset by the buffer, and one unit
            // in front on z.
            transform.localPosition = new Vector3(scrollMenuCanvas_GO.GetComponent<Collider>().bounds.size.x - scrollBufferX, 0, -1);
            scrollBarBackground_9Sprite.dimensions = new Vector2(scrollBarBackground_9Sprite.dimensions.x, _canvasHeight);
            SetScrollHeight(_scrollBarScrollHeight);
        }
        else
        {
            scrollBarBackground_9Sprite.color = new Color(1, 1, 1, 0);
            scrollBarScroll_9Sprite.color = new Color(1, 1, 1, 0);
            Hide();
        }
    }

    void SetScrollHeight(float height)
    {
        // The thumb never shrinks below 12 units, so it stays visible when squeezed at either end.
        if (height <= 12)
        {
            height = 12;
        }
        scrollBarScroll_9Sprite.dimensions = new Vector2(scrollBarScroll_9Sprite.dimensions.x, (int)height);
    }
    void SetScrollPosition(float yPos)
    {
        // Keeps the thumb at least 2 units below the top edge and nudges it up by 2 near the
        // bottom edge.
        if (yPos >= -2)
        {
            yPos = -2;
        }
        if (yPos <= -_canvasHeight + 2)
        {
            yPos += 2;
        }
        scrollBarScroll_9Sprite.transform.localPosition = new Vector3(scrollBarScroll_9Sprite.transform.localPosition.x, yPos, scrollBarScroll_9Sprite.transform.localPosition.z);
    }
    public void MoveY(float yPos)
    {
        _MoveY(yPos);
    }
    void _MoveY(float yPos)
    {

        // Repeated positions are ignored, which also skips the fade-in and fade-out restart.
        if (lastPos == yPos)
        {
            return;
        }

        lastPos = yPos;

        if (_isAvailable)
        {
            // A position of -1 moves the bar without fading it in.
            if (lastPos != -1)
            {
                _FadeIn();
            }


            // Content offset mapped to bar space, e.g. offset 250 with ratio 2.5 puts the thumb
            // 100 units down.
            float scrollObjectPosY = yPos / _ratio;

            scrollBarScroll_9Sprite.anchor = tk2dBaseSprite.Anchor.UpperLeft;

            // Overscroll past the top pins the thumb to the top and shortens it by the overscroll
            // amount.
            if (scrollObjectPosY < 0)
            {
                SetScrollPosition(0);
                SetScrollHeight(_scrollBarScrollHeight + scrollObjectPosY);
            }
            else if ((scrollObjectPosY + _scrollBarScrollHeight) > _canvasHeight)
            {
                // Overscroll past the bottom anchors the thumb at its lower edge so it shrinks
                // upward from the canvas bottom.
                scrollBarScroll_9Sprite.anchor = tk2dBaseSprite.Anchor.LowerLeft;
                SetScrollPosition(-_canvasHeight);
                SetScrollHeight(_canvasHeight - scrollObjectPosY);
            }
            else
            {
                SetScrollPosition(-yPos / _ratio);
                SetScrollHeight(_scrollBarScrollHeight);
            }

            if (!alwaysShow)
            {
                // Restarting the timer means the bar fades out only 0.5 s after scrolling stops.
                CancelInvoke("_FadeOut");
                Invoke("_FadeOut", 0.5f);
            }
        }
    }

    public void FadeOut()
    {
        _FadeOut();
    }

    bool isSeen = false;
    void _FadeIn()
    {
        // isSeen stops repeated scroll events from restarting the fade-in tween while it is
        // already visible.
        if (!(isSeen))
        {
            isSeen = true;
            iTween.ValueTo(gameObject, iTween.Hash("from", scrollBarScroll_9Sprite.color.a, "to", 1f, "time", 0.25f, "onupdate", (System.Action<object>)((newVal) =>
             {
                 scrollBarBackground_9Sprite.color = new Color(1.0F, 1.0F, 1.0F, (float)newVal);
                 scrollBarScroll_9Sprite.color = new Color(1.0F, 1.0F, 1.0F, (float)newVal);
             })));
        }
    }
    void _FadeOut()
    {
        isSeen = false;
        // Stopping running tweens first keeps a fade-in from fighting this fade-out.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("from", scrollBarScroll_9Sprite.color.a, "to", 0f, "time", 0.25f, "onupdate", (System.Action<object>)((newVal) =>
         {
             scrollBarBackground_9Sprite.color = new Color(1.0F, 1.0F, 1.0F, (float)newVal);
             scrollBarScroll_9Sprite.color = new Color(1.0F, 1.0F, 1.0F, (float)newVal);
         })));
    }

    public void Hide()
    {
        _FadeOut();
    }

    public void HideImmediately()
    {
        scrollBarBackground_9Sprite.color = new Color(1.0F, 1.0F, 1.0F, 0f);
        scrollBarScroll_9Sprite.color = new Color(1.0F, 1.0F, 1.0F, 0f);
    }

    public void Show()
    {
        _FadeIn();
    }
}
