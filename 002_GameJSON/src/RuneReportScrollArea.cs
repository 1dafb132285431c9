/*
 * Gives a content object drag scrolling with a scroll bar and a "more below" arrow, but builds
 * them only when the requested height is larger than the visible height yMaxBound. Setup rebuilds
 * the scroll bar and iScroll. It also rewires input: a finger down on the button starts a drag,
 * and global finger move and up events carry the drag on and end it. Update then drives iScroll
 * every frame, moves the bar to match and toggles the arrow. Setup can be called again, because it
 * removes each handler before adding it. OnDestroy removes the global handlers and the scroll bar.
 */
using UnityEngine;

public class RuneReportScrollArea : MonoBehaviour
{
    public Button button;
    public Transform center;

    public iScroll scroll;
    public ScrollBarDialog scrollBar;
    public float ScrollBarX;   // 卷轴上滑块的横坐标
    public GameObject content;

    public float yMaxBound;
    public float xMaxBound;
    public float yBound;

    public tk2dSprite scrollAreaArrow;

    public void Setup(int Bound = 6, bool showScrollBar = true)
    {
        // Each bound unit is 80 units of height, so the default of 6 gives 480.
        yBound = (Bound) * 80;  //滚动范围
        // When the content fits, nothing is rebuilt here, but a scroller kept from an earlier call
        // is still reset below.
        if (yBound > yMaxBound)
        {
            if (button != null)
            {
                button.onFingerDown -= _OnFingerDown;
            }
            if (scrollBar != null)
            {
                Destroy(scrollBar.gameObject);
            }
            // The bar's track is 94 units shorter than the visible height, and it spans the full
            // content height yBound.
            scrollBar = ScrollBarDialog.Create(
                this.gameObject,
                (yMaxBound - 94f),
                yBound,
                isHorizontal: false, // 是否横向滑动
                hideWhenAllWontScroll: false // 不能滑动时候自动隐藏
            );
            scrollBar.gameObject.transform.parent = center;
            // A ScrollBarX of 0 means "use the default" of half the width plus 5, so an xMaxBound
            // of 600 puts the bar at x 305.
            scrollBar.gameObject.transform.localPosition = Vector3.zero + new Vector3(ScrollBarX == 0f ? xMaxBound / 2f + 5f : ScrollBarX, yMaxBound / 2f, -5f);
            // Only the renderers are turned off, so a hidden bar still exists and MoveY in Update
            // keeps working on it.
            scrollBar.scrollBarBackground_9Sprite.GetComponent<Renderer>().enabled = showScrollBar;
            scrollBar.scrollBarScroll_9Sprite.GetComponent<Renderer>().enabled = showScrollBar;

            if (scroll != null)
            {
                iTouch.onGlobalFingerMove -= _OnFingerMove;
                iTouch.onGlobalFingerUp -= _OnFingerUp;
            }

            // The scrollable height gets 10 units of slack beyond yBound.
            scroll = new iScroll(
                content,    // item 所在的父节点
                yBound + 10f,  // 实际使用的高度
                yMaxBound,       // 显示的高度
                null,
                null
            );
            // The drag starts on the button, but move and up are global so the drag follows a
            // finger that leaves the button.
            button.onFingerDown += _OnFingerDown;
            iTouch.onGlobalFingerMove += _OnFingerMove;
            iTouch.onGlobalFingerUp += _OnFingerUp;

            scrollAreaArrow.gameObject.SetActive(true);
        }

        // Runs after a fresh build and after a repeat Setup alike, snapping content to y 5,
        // stopping any motion and hiding the arrow until Update decides again.
        if (scroll != null)
        {
            // 如果重新进入这个页面，panel立即恢复滚动之前的位置
            Vector3 pos = content.transform.localPosition;
            content.transform.localPosition = new Vector3(pos.x, 5f, pos.z);
            scroll.Stop();
            scrollAreaArrow.gameObject.SetActive(false);
        }
    }

    public void OnDestroy()
    {
        iTouch.onGlobalFingerMove -= _OnFingerMove;
        iTouch.onGlobalFingerUp -= _OnFingerUp;

        if (scrollBar != null)
        {
            Destroy(scrollBar.gameObject);
        }
    }

    void Update()
    {
        if (scroll != null)
        {
            scroll.OnUpdate();
            scrollBar.MoveY(content.transform.localPosition.y);

            // The arrow hides near the bottom: with yBound 480 and yMaxBound 300 it hides once y
            // passes 170.
            if (content.transform.localPosition.y > yBound - yMaxBound - 10f)
            {
                scrollAreaArrow.gameObject.SetActive(false);
            }
            else
            {
                scrollAreaArrow.gameObject.SetActive(true);
            }
        }
    }

    void _OnFingerDown(Vector2 fingerPos)
    {
        scroll.OnFingerDown(SF.getRelativeVector(fingerPos,null,false));
    }

    void _OnFingerMove(Vector2 fingerPos)
    {
        // Moves are ignored when the content is shorter than the view, which can happen when a
        // later Setup shrinks yBound but keeps the earlier scroller.
        if (yBound < yMaxBound)
        {
            return;
        }
        scroll.OnFingerMove(SF.getRelativeVector(fingerPos,null,false), false);
    }

    void _OnFingerUp()
    {
        scroll.OnFingerUp();
    }
}
