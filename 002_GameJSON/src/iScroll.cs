/*
 * Vertical drag-and-fling scroller: the owner forwards finger events and calls OnUpdate each
 * frame. A drag follows the finger offset from the down point and stores the last step as
 * velocity. After release, OnUpdate continues with decaying velocity and eases overshoot back
 * until motion stops. Both adjust methods write only the transform's y, move any scroll bar and
 * raise the position callback, and a tap with no accepted move can fire the click action.
 */
using UnityEngine;
using System;

public class iScroll {
 float _canvasHeight;
 float _scrollContainerHeight;
 private GameObject _scrollContainer;
 private Transform _scrollContainer_T;
 /// <summary>
 /// Per-frame multipliers: velocity keeps 92% after release and 60% while held; drag steps scale by
 /// 1.5 into velocity; 40% of an overshoot is removed each frame.
 /// </summary>
 float _DECAY = 0.92f;
 float _MOUSE_DOWN_DECAY = 0.6f;
 float _SPEED_SPRINGNESS = 1.5f;
 float _BOUNCING_SPRINGESS = 0.4f;
 private Action _onPositionChange;
 ScrollBar scrollBarInstance;
 ScrollBarDialog scrollBarDialogInstance;
 Vector2 _mouseStartPosition = Vector2.zero;
 Vector2 _mouseLastPosition = Vector2.zero;
 Vector3 _containerStartPosition = Vector3.zero;
 Vector2 _velocity = Vector2.zero;
 private bool _asClick;
 private float _tapTime;

 public iScroll(GameObject scrollContainer, float scrollContainerHeight, float canvasHeight, Action onPositionChange = null, Action asClickAction = null) {
  _scrollContainer = scrollContainer;
  _scrollContainer_T = scrollContainer.transform;
  _scrollContainerHeight = scrollContainerHeight;
  _canvasHeight = canvasHeight;
  _onPositionChange += onPositionChange;
  _asClick = false;
  _tapTime = 0.5f;
  _asClickAction = asClickAction;
 }
 
 private bool __started;
 private bool _started {
  get {
   return __started;
  }
  // Clearing _started also clears _moving, so Stop and the rest check in OnUpdate end the moving
  // state together.
  set {
   __started = value;
   if(!value) {
    _moving = false;
   }
  }
 }
 private bool _mouseDown;
 private bool _moving;
 public bool moving {
  get {
   return _moving;
  }
 }
 public bool mouseDown {
  get {
   return _mouseDown;
  }
 }
 
 public void SetScrollBar(ScrollBar scrollBar) {
  scrollBarInstance = scrollBar;
 }
 
 public void SetScrollBar(ScrollBarDialog scrollBar) {
  scrollBarDialogInstance = scrollBar;
 }

 /// <summary>
 /// Later moves are measured against this recorded origin, not the previous move.
 /// </summary>
 public void OnFingerDown(Vector2 fingerPos) {
  if(_scrollContainer == null) return;
  _started = true;
  _moving = false;
  _mouseDown = true;
  _mouseStartPosition = fingerPos;
  _mouseLastPosition = fingerPos;
  _containerStartPosition = _scrollContainer_T.localPosition;
  
  _tapTime = Time.deltaTime;
  _tapTime = 0f;
  _asClick = true;
 }

 /// <summary>
 /// Drags under 2 units vertically from the down point are ignored and keep the gesture eligible as
 /// a click; horizontal distance alone never starts a move.
 /// </summary>
 public void OnFingerMove(Vector2 fingerPos, bool isSharpCut = false) {
  if(!_mouseDown) return;
  float deltaX = _mouseStartPosition.x - fingerPos.x;
  float deltaY = _mouseStartPosition.y - fingerPos.y;

  if(Mathf.Abs(deltaY) < 2f) {
   return;
  }

  _moving = true;

  float newX = _containerStartPosition.x - deltaX;
  float newY = _containerStartPosition.y + deltaY;
  
  // Combined with the subtraction below, the old velocity cancels out and velocity becomes (finger
  // - last) * 1.5; for example a step from y 100 to 110 leaves velocity.y = 15.
  float vx = _velocity.x + (_mouseLastPosition.x - fingerPos.x) * _SPEED_SPRINGNESS;
  float vy = _velocity.y + (_mouseLastPosition.y - fingerPos.y) * _SPEED_SPRINGNESS;
  if(isSharpCut) {
   _AdjustContainerPositionWithSharpCut(new Vector2(newX, newY));
  } else {
   _AdjustContainerPosition(new Vector2(newX, newY));
  }
  
  _velocity -= new Vector2(vx, vy);
  
  _mouseLastPosition = fingerPos;
  
  _asClick = false;
 }

 public void OnFingerUp() {
  if (_mouseDown) {
   _mouseDown = false;
   
   // The click fires only if no move passed the threshold and the last frame's Time.deltaTime was
   // under 0.5 seconds.
   if(_asClick && Time.deltaTime < 0.5f && _asClickAction != null) _asClickAction();
  }
 }
 
 public void OnUpdate() {
  OnUpdate(false);
 }
 
 public void Stop() {
  _velocity = Vector2.zero;
  _started = false;
 }
 
 /// <summary>
 /// forceUpdate snaps straight into range regardless of _started; otherwise velocity only decays
 /// while held, and after release inertia and bounce move the container.
 /// </summary>
 public void OnUpdate(bool forceUpdate, bool withBounce = true) {
  if(_scrollContainer == null) return;
  if(!_started && !forceUpdate) return;
  
  float bounceness = 0.0f;
  if (forceUpdate) {
   _containerStartPosition = _scrollContainer_T.localPosition;
   // Content shorter than the canvas is treated as canvas height, so the allowed range collapses
   // to y = 0.
   float realContainerHeight = (_scrollContainerHeight < _canvasHeight) ? _canvasHeight : _scrollContainerHeight;
   // Snaps fully: with real height 1000 and canvas 400, y = 700 gives bounceness -100 and lands at
   // 600, the top of the 0..600 range.
   if (_containerStartPosition.y < 0) {
    bounceness = -_containerStartPosition.y;
   } else if (realContainerHeight - _containerStartPosition.y < _canvasHeight) {
    bounceness = (realContainerHeight - _containerStartPosition.y - _canvasHeight);
   }

   float newX = _containerStartPosition.x;
   float newY = _containerStartPosition.y + bounceness;
   _AdjustContainerPosition(new Vector2(newX, newY));
   
  } else {
   if(_mouseDown) _velocity = new Vector2(_velocity.x * _MOUSE_DOWN_DECAY, _velocity.y * _MOUSE_DOWN_DECAY);
   if(!_mouseDown) {
    _containerStartPosition = _scrollContainer_T.localPosition;
    
    _velocity = new Vector2(_velocity.x * _DECAY, _velocity.y * _DECAY);
    

    float realContainerHeight = (_scrollContainerHeight < _canvasHeight) ? _canvasHeight : _scrollContainerHeight;
    
    if (_containerStartPosition.y < 0) {
     bounceness = -_containerStartPosition.y * _BOUNCING_SPRINGESS;
    } else if (realContainerHeight - _containerStartPosition.y < _canvasHeight) {
     bounceness = (realContainerHeight - _containerStartPosition.y - _canvasHeight) * _BOUNCING_SPRINGESS;
    } else if(Mathf.Abs(_velocity.x) < 0.1 && Mathf.Abs(_velocity.y) < 0.1) {
     _started = false;
    }
    
    float newX = _containerStartPosition.x + _velocity.x;
    float newY;
    if (withBounce) {
     newY = _containerStartPosition.y - _velocity.y + bounceness;
     _AdjustContainerPosition(new Vector2(newX , newY));
    } else {
     newY = _containerStartPosition.y - _velocity.y;
     _AdjustContainerPositionWithSharpCut(new Vector2(newX , newY));
    }
   }
  }
 }

 /// <summary>
 /// Rubber band: only when content is taller than the canvas, overshoot below 0 or beyond content
 /// minus canvas is halved; with 1000 and 400, y = 700 becomes 650.
 /// </summary>
 private void _AdjustContainerPosition(Vector2 newPosition) {
  if(_scrollContainer == null) return;

  if (_canvasHeight < _scrollContainerHeight) {
   if (newPosition.y < 0f) {
    newPosition = new Vector2(newPosition.x, newPosition.y * 0.5f);
   } else {
    float limitY  = _scrollContainerHeight - _canvasHeight;
    float needMoveY = newPosition.y - limitY;
    if (needMoveY > 0)
     newPosition = new Vector2(newPosition.x, limitY + needMoveY * 0.5f);
   }
  }
  Vector3 newLocalContainerPosition =  _scrollContainer_T.localPosition;
  // The cast truncates y toward zero; only y is written, and scroll bars get the unrounded value.
  newLocalContainerPosition.y = (int)newPosition.y;
  _scrollContainer_T.localPosition = newLocalContainerPosition;
  if(scrollBarInstance != null) scrollBarInstance.MoveY(newPosition.y);
  if(scrollBarDialogInstance != null) scrollBarDialogInstance.MoveY(newPosition.y);
  if(_onPositionChange != null) _onPositionChange();
 }
	
	public void setscrollContainerHeight(float height)
	{
		_scrollContainerHeight = height;
	}
	
 /// <summary>
 /// Hard clamp with no rubber band: y is kept between canvas minus real height and 0, so with 1000
 /// and 400 it stays within -600..0.
 /// </summary>
 private void _AdjustContainerPositionWithSharpCut(Vector2 newPosition) {
  if(_scrollContainer == null) return;

  if(newPosition.y > 0) {
   newPosition = new Vector2(newPosition.x, 0);
  }

  float realContainerHeight = (_scrollContainerHeight < _canvasHeight) ? _canvasHeight : _scrollContainerHeight;
  
  if(realContainerHeight + newPosition.y < _canvasHeight) {
   newPosition = new Vector2(newPosition.x, _canvasHeight - realContainerHeight);
  }
  
  Vector3 newLocalContainerPosition =  _scrollContainer_T.localPosition;
  newLocalContainerPosition.y = (int)newPosition.y;
  _scrollContainer_T.localPosition = newLocalContainerPosition;
  if(scrollBarInstance != null) scrollBarInstance.MoveY(newPosition.y);
			if(scrollBarDialogInstance != null) scrollBarDialogInstance.MoveY(newPosition.y);
  if(_onPositionChange != null) _onPositionChange();
 }
	
	public Action _asClickAction;
}
