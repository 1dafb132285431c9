/*
 * Connects touch input to an iScroll for one scrolling area. SetUp builds the scroller, adds a
 * Button on the given object for finger-down, subscribes to global finger move and up, and hooks
 * Update onto UpdateControl. OnDestroy removes the global and update hooks.
 */
using UnityEngine;

public class ScrollMenuItem : iMonoBehaviour
{
	iScroll scroll;
	float _containerHeight;
	int _lastUpdateFrame = -1;
	public void SetUp( GameObject go, float containerHeight, float canvasHeight )
	{
		scroll = new iScroll( go, containerHeight, canvasHeight );
		Button goBtn = go.AddComponent<Button>();
		goBtn.onFingerDown += _OnFingerDown;
		iTouch.onGlobalFingerMove += _OnFingerMove;
		iTouch.onGlobalFingerUp += _OnFingerUp;

		UpdateControl.myEvent += Update;
		
		_containerHeight = containerHeight; 
	}

	void Update()
	{
		// Update can be called both by Unity and by UpdateControl's event. The frame check makes
		// the scroller update only once per frame.
		if ( scroll != null && _lastUpdateFrame != Time.frameCount ) 
		{ 
			_lastUpdateFrame = Time.frameCount;
			scroll.OnUpdate ();
		}
	}

	void OnDestroy()
	{
		iTouch.onGlobalFingerMove -= _OnFingerMove;
		iTouch.onGlobalFingerUp -= _OnFingerUp;
		
		UpdateControl.myEvent -= Update;
	}

	void _OnFingerDown( Vector2 fingerPos )
	{
		scroll.OnFingerDown( fingerPos.getRelativeVector(null) );
	}

	void _OnFingerMove( Vector2 fingerPos )
	{
		// Finger moves are ignored while the container is shorter than this object's collider
		// bounds.
		if (_containerHeight < collider.bounds.size.y)
			return;
		
		scroll.OnFingerMove( fingerPos.getRelativeVector(null) );
	}

	void _OnFingerUp()
	{
		scroll.OnFingerUp();
	}
}
