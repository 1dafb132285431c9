/*
 * Draws a vertical scroll indicator beside a scrolling menu. The background sprite spans the
 * visible area, and the thumb is sized and moved by the ratio of menu height to visible height.
 * Create instantiates the prefab, runs setup and stores the new bar in a static slot. The public
 * TempStop, MoveY and FadeOut forward to that slot. Each accepted move fades the bar in, places
 * the thumb and schedules a fade-out half a second later.
 */
using UnityEngine;

public class ScrollBar : iMonoBehaviour
{
	public tk2dSlicedSprite scrollBarBackground_9Sprite;
	public tk2dSlicedSprite scrollBarScroll_9Sprite;

	private float _canvasHeight;
	private float _menuHeight;
	private bool _isAvailable;

	private float _ratio;
	private float _scrollBarScrollHeight;
	protected float _overrideScrollBarPosX;
		
	private ScrollAlign _scrollAlign;


	private float scrollBufferX;

	private float lastPos = 0f;

	/// <summary>
	/// Holds the bar from the latest Create, so forwarded calls act on it rather than on the
	/// instance they were called on.
	/// </summary>
	public static ScrollBar _instance = null;

	public static ScrollBar GetInstance()
	{
		return _instance;
	}

	public static ScrollBar Create(GameObject scrollMenuCanvas_GO, Rect scrollAreaRect, float menuHeight, ScrollAlign scrollAlign = ScrollAlign.LEFT, float overrideScrollBarPosX = 35 )
	{
        ScrollBar _instance = Instantiate( Boot_Prefab_Library.instance.ScrollBar ).GetComponent<ScrollBar>();
        _instance.Setup( scrollMenuCanvas_GO, scrollAreaRect, menuHeight, scrollAlign, overrideScrollBarPosX );
		ScrollBar._instance = _instance;
		return _instance;
	}

	public static ScrollBar Create(Transform parent, float x, float height, float menuHeight, ScrollAlign scrollAlign = ScrollAlign.LEFT, float overrideScrollBarPosX = 35 )
	{
		ScrollBar _instance = Instantiate( Boot_Prefab_Library.instance.ScrollBar ).GetComponent<ScrollBar>();
		_instance._Setup( parent, x, height, menuHeight, scrollAlign, overrideScrollBarPosX );
		ScrollBar._instance = _instance;
		return _instance;
	}

	public void Setup( GameObject scrollMenuCanvas_GO, Rect scrollAreaRect, float menuHeight, ScrollAlign scrollAlign = ScrollAlign.LEFT, float overrideScrollBarPosX = 35 )
	{
		float scrollAreaX = scrollAreaRect.size.x;
		float scrollAreaY = scrollAreaRect.size.y;
		_Setup( scrollMenuCanvas_GO.transform, scrollAreaX, scrollAreaY, menuHeight , scrollAlign, overrideScrollBarPosX );
	}

	public void Setup( Transform parent, float x, float height, float menuHeight, ScrollAlign scrollAlign = ScrollAlign.LEFT, float overrideScrollBarPosX = 35 )
	{
		this._Setup( parent, x, height, menuHeight , scrollAlign, overrideScrollBarPosX );
	}

	private void _Setup( Transform parent, float x, float height, float menuHeight, ScrollAlign scrollAlign = ScrollAlign.LEFT, float overrideScrollBarPosX = 35)
	{
		scrollBufferX = Common.SCROLL_BUFFER_X;

		_canvasHeight = height;
		lastPos = 0f;

		// The bar is usable only when the menu is taller than the visible area; otherwise nothing
		// is parented or sized.
		_isAvailable = ( height < menuHeight );
		_scrollAlign = scrollAlign;
		_overrideScrollBarPosX = overrideScrollBarPosX;

		// For RIGHT alignment the passed x is replaced by overrideScrollBarPosX.
		switch (_scrollAlign)
		{
		case ScrollAlign.RIGHT:
			x = _overrideScrollBarPosX;
			break;
		}

		if ( _isAvailable )
		{
			// Example: menuHeight 1000 and canvas 400 give a ratio of 2.5 and a thumb height of
			// 160.
			_ratio = menuHeight / _canvasHeight;
			_scrollBarScrollHeight = _canvasHeight / _ratio;

			transform.parent = parent;
			transform.localPosition = new Vector3( x - scrollBufferX, 0f , 0f );
			transform.localScale = Vector3.one;

			scrollBarBackground_9Sprite.dimensions = new Vector2( scrollBarBackground_9Sprite.dimensions.x , _canvasHeight );
			SetScrollHeight( _scrollBarScrollHeight );
		}
	}

	private void SetScrollHeight( float height)
	{
		// The thumb never drops below 50 units, and the height is truncated to a whole number.
		if ( height <= 50 )
		{
			height = 50;
		}

		scrollBarScroll_9Sprite.dimensions = new Vector2( scrollBarScroll_9Sprite.dimensions.x , (int)height );
	}

	private void SetScrollPosition( float yPos )
	{
		// Positions run downward from 0. For example, with a canvas of 400, values at or above -2
		// become -2, and -400 becomes -398.
		if ( yPos >= -2f  )
		{
			yPos = -2f;
		}
		if ( yPos <= -_canvasHeight + 2f )
		{
			yPos += 2f;
		}
		scrollBarScroll_9Sprite.transform.localPosition = new Vector3( scrollBarScroll_9Sprite.transform.localPosition.x , yPos, scrollBarScroll_9Sprite.transform.localPosition.z );
	}


	public void TempStop( bool isForceStop )
	{
		if( _instance != null  )
		{
			_instance._TempStop(isForceStop);
		}
	}

	private void _TempStop( bool isForceStop )
	{
		if( _instance != null  )
		{
			_instance._isAvailable = ! isForceStop;
		}
	}
	
	public void MoveY( float yPos )
	{
		if( _instance != null  )
		{
			_instance._MoveY( yPos );
		}
	}

	private void _MoveY( float yPos )
	{
		// When a ScrollBarDialog exists, only the bar on that dialog's GameObject responds.
		if( ScrollBarDialog.GetInstance() != null && ScrollBarDialog.GetInstance().gameObject != this.gameObject ) return;
		// lastPos changes only past the 2-unit threshold, so small drags add up until they cross
		// it.
		if ( Mathf.Abs( lastPos - yPos ) < 2 ) return;

		lastPos = yPos;

		if ( _isAvailable )
		{
			if ( lastPos != -1)
			{
				_FadeIn();
			}

			// Example: yPos 100 at ratio 2.5 puts the thumb at -40.
			float newValue = yPos / _ratio;
			// The anchor is reset on every move because the bottom-overscroll branch switches it.
			scrollBarScroll_9Sprite.anchor = tk2dBaseSprite.Anchor.MiddleCenter;
			if ( newValue < 0 )
			{
				// For overscroll above the top, the thumb is pinned at the top and shortened, e.g.
				// newValue -20 turns 160 into 140.
				SetScrollPosition( 0 );
				SetScrollHeight( _scrollBarScrollHeight + newValue );
			}
			else if ( newValue + _scrollBarScrollHeight > _canvasHeight )
			{
				// Example: canvas 400, thumb 160 and newValue 260 give a height of 140.
				scrollBarScroll_9Sprite.anchor = tk2dBaseSprite.Anchor.UpperCenter;
				SetScrollPosition( -_canvasHeight );
				SetScrollHeight( _canvasHeight - newValue);
			}
			else
			{
				SetScrollPosition( -yPos/_ratio );
				SetScrollHeight( _scrollBarScrollHeight );
			}

			// Restarting the timer makes the fade-out run 0.5 s after the last accepted move.
			CancelInvoke("_FadeOut");
			Invoke("_FadeOut", 0.5f);
		}
	}

	public void FadeOut()
	{
		if( _instance != null  )
		{
			_instance._FadeOut();
		}
	}

    /// <summary>
    /// isSeen keeps repeated moves from starting new fade-in tweens; _FadeOut clears it.
    /// </summary>
    private bool isSeen = false;
    private void _FadeIn()
    {
        if(!isSeen)
        {
            isSeen = true;
            iTween.ValueTo(this.gameObject, iTween.Hash(
               "from", this.scrollBarScroll_9Sprite.color.a,
               "to", 1f,
               "time", 0.25f,
               "onupdate", (System.Action<object>)((newVal) => {
                   this.scrollBarBackground_9Sprite.color = new Color(1, 1, 1, (float)newVal);
                   this.scrollBarScroll_9Sprite.color = new Color(1, 1, 1, (float)newVal);
               })));
        }
    }

    private void _FadeOut()
    {
        isSeen = false;
        // Stopping tweens on this object first keeps a running fade-in from fighting the fade-out
        // over alpha.
        iTween.Stop(this.gameObject);
        iTween.ValueTo(this.gameObject, iTween.Hash(
           "from", this.scrollBarScroll_9Sprite.color.a,
           "to", 0f,
           "time", 0.25f,
           "onupdate", (System.Action<object>)((newVal) => {
               this.scrollBarBackground_9Sprite.color = new Color(1, 1, 1, (float)newVal);
               this.scrollBarScroll_9Sprite.color = new Color(1, 1, 1, (float)newVal);
           })));
    }
}
