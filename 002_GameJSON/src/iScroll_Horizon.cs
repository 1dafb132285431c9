/*
 * Horizontal drag-and-fling scroller with two settling modes: OnUpdate(bool) eases overshoot back
 * within the content range, and OnUpdate(float) pulls the container to a target x. Finger events
 * move x, can be disabled through SetEnable, and can require one move step to reach
 * OMIT_MOVE_X_LIMIT before dragging starts. Public finger vectors record the drag for callers, and
 * every position change goes through one adjust method.
 */
using UnityEngine;
using System;

public class iScroll_Horizon {
 
 float _canvasWidth;
 float _scrollContainerWidth;
 
 public float SPEED_SPRINGNESS{
  get{
   return _SPEED_SPRINGNESS;
  }
  set{
   _SPEED_SPRINGNESS = value;
  }
 }
 /// <summary>
 /// Velocity keeps 85% per frame after release and 60% while held; half the remaining distance to
 /// the range or target is covered each frame.
 /// </summary>
 float _DECAY = 0.85f;
 float _MOUSE_DOWN_DECAY = 0.6f;
 float _SPEED_SPRINGNESS = 1.0f;
 float _REPOSITION_BOUNCING = 0.5f;

 Vector2 _mouseStartPosition = Vector2.zero;
 Vector2 _mouseLastPosition = Vector2.zero;
 Vector3 _containerPosition = Vector3.zero;
 Vector2 _velocity = Vector2.zero;
 
 GameObject _scrollContainer;
 Transform _scrollContainer_T;

 /// <summary>
 /// Used only when limitMovePosition is set; defaults are wide enough to leave x effectively free.
 /// </summary>
 public Vector2 MIN_LIMIT_MOVE_POS = new Vector2(-99999f,-99999f);
 public Vector2 MAX_LIMIT_MOVE_POS = new Vector2(99999f,99999f);
 Action _onPositionChange;


 private bool __started;
 private bool _started {
  get {
   return __started;
  }
  set {
   __started = value;
   if(!value) {
    _moving = false;
   }
  }
 }
 public bool isAutoMoving;

 /// <summary>
 /// Public drag record: down point, last accepted move point, latest move step, and total drag set
 /// on finger up.
 /// </summary>
 public Vector2 startPosition_FG_Down = Vector3.zero;
 public Vector2 deltaPosition_FG_UP = Vector3.zero;
 public Vector2 deltaPosition_FG_Move = Vector3.zero;
 public Vector2 lastPosition_FG_Move = Vector3.zero;
 public float OMIT_MOVE_X_LIMIT;
 bool isOverMoveXLimit;

 private bool _mouseDown;
 private bool _moving;
 public bool limitMovePosition;
 public bool moving {
  get {
   return _moving;
  }
 }

 public iScroll_Horizon(GameObject scrollContainer, float scrollContainerWidth, float canvasWidth,  Action onPositionChange = null) {
  _scrollContainer = scrollContainer;
  _scrollContainer_T = scrollContainer.transform;
  _scrollContainerWidth = scrollContainerWidth;
  _canvasWidth = canvasWidth;
  _onPositionChange += onPositionChange;
 }

 /// <summary>
 /// Does nothing while disabled, so no drag can begin; it also clears the limit latch and the
 /// public drag record.
 /// </summary>
 public void OnFingerDown(Vector2 fingerPos) {
  if(_scrollContainer == null) return;
  if(!enable) return;
  _started = true;
  _moving = false;
  _mouseDown = true;
  isOverMoveXLimit = false;
  _mouseStartPosition = fingerPos;
  _mouseLastPosition = fingerPos;
  _containerPosition = _scrollContainer_T.localPosition;
  startPosition_FG_Down = fingerPos;
  deltaPosition_FG_UP = Vector3.zero;
  deltaPosition_FG_Move = Vector3.zero;
  lastPosition_FG_Move = fingerPos;
 }

 public void OnFingerMove(Vector2 fingerPos) {
  
  if(!_mouseDown) return;
  float deltaX = _mouseStartPosition.x - fingerPos.x;
  float deltaY = _mouseStartPosition.y - fingerPos.y;
  
  // Under 2 units horizontally from the down point nothing changes, not even the step record.
  if(Mathf.Abs(deltaX) < 2f) return;
  
  deltaPosition_FG_Move = fingerPos - lastPosition_FG_Move;
  lastPosition_FG_Move = fingerPos;
  
  
  
  // Until one step from the previous call reaches OMIT_MOVE_X_LIMIT, moves are ignored; the first
  // that does latches dragging on until finger up. The default 0 filters nothing.
  if(Mathf.Abs(deltaPosition_FG_Move.x) < OMIT_MOVE_X_LIMIT && !isOverMoveXLimit) return;
  isOverMoveXLimit = true;
  
  
  _moving = true;
  float newX = _containerPosition.x - deltaX;
  float newY = _containerPosition.y + deltaY;
  
  // Together with the subtraction below, velocity becomes (finger - last) * SPEED_SPRINGNESS: a
  // 20-unit step right at 1.0 gives velocity.x = 20.
  float vx = _velocity.x + (_mouseLastPosition.x - fingerPos.x) * _SPEED_SPRINGNESS;
  float vy = _velocity.y + (_mouseLastPosition.y - fingerPos.y) * _SPEED_SPRINGNESS;
  _AdjustContainerPosition(new Vector2(newX, newY));
  _velocity -= new Vector2(vx, vy);
  _mouseLastPosition = fingerPos;
 }

 public void OnFingerUp() {
  if (_mouseDown) {
   _mouseDown = false;
  }
  
  // Runs even without a preceding down; the total is last accepted move point minus down point,
  // zero if no move passed the 2-unit check.
  deltaPosition_FG_UP =  lastPosition_FG_Move - startPosition_FG_Down;
  isOverMoveXLimit = false;
 }
 
 /// <summary>
 /// Zeros the four public drag vectors; internal drag state is untouched.
 /// </summary>
 public void ResetFingerPostion(){
  startPosition_FG_Down = Vector3.zero;
  deltaPosition_FG_UP = Vector3.zero;
  deltaPosition_FG_Move = Vector3.zero;
  lastPosition_FG_Move = Vector3.zero;
 }
 
 public void Stop() {
  _velocity = Vector2.zero;
  _started = false;
 }
 
 public void ResetVelocity(){
  _velocity = Vector2.zero;
 }
 
 private bool enable=true;

 /// <summary>
 /// In the forced branch x is snapped into 0..(real - canvas); after release the settle branch
 /// instead pulls x back into -(real - canvas)..0 by half the overshoot per frame.
 /// </summary>
 public void OnUpdate(bool clampLR,bool forceUpdate=false) {
  if(_scrollContainer == null) return;
  if(!_started && !forceUpdate) return;
  if(!enable) return;
  float bounceness = 0.0f;
  if (forceUpdate) {
   _containerPosition = _scrollContainer_T.localPosition;
   float realContainerWidth = (_scrollContainerWidth < _canvasWidth) ? _canvasWidth : _scrollContainerWidth;
   if (_containerPosition.x < 0) {
    bounceness = -_containerPosition.x;
   } else if (realContainerWidth - _containerPosition.x < _canvasWidth) {
    bounceness = (realContainerWidth - _containerPosition.x - _canvasWidth);
   }
   float newX = _containerPosition.x + bounceness;
   float newY = _containerPosition.y;
   _AdjustContainerPosition(new Vector2(newX, newY));
  } else {
   if(_mouseDown) _velocity = new Vector2(_velocity.x * _MOUSE_DOWN_DECAY, _velocity.y * _MOUSE_DOWN_DECAY);
   if(!_mouseDown) {
    _containerPosition = _scrollContainer_T.localPosition;
    
    _velocity = new Vector2(_velocity.x * _DECAY, _velocity.y * _DECAY);
    
    
    float realContainerWidth = (_scrollContainerWidth < _canvasWidth) ? _canvasWidth : _scrollContainerWidth;
    
    
    if (_containerPosition.x > 0) {
     bounceness = -_containerPosition.x * _REPOSITION_BOUNCING;
    } else if (realContainerWidth - (Mathf.Abs(_containerPosition.x)) - _canvasWidth < 0) {
     // With real width 1000 and canvas 400, x = -700 gives -100 here, so bounceness is +50 and x
     // moves to -650 before velocity is added.
     bounceness = -(realContainerWidth - Mathf.Abs(_containerPosition.x) - _canvasWidth) * _REPOSITION_BOUNCING;
    } else if(Mathf.Abs(_velocity.x) < 0.1 && Mathf.Abs(_velocity.y) < 0.1) {
     _started = false;
    }
    float newX = _containerPosition.x + _velocity.x+ bounceness;
    float newY = _containerPosition.y - _velocity.y;
    _AdjustContainerPosition(new Vector2(newX , newY));
   }
  }
 }

 /// <summary>
 /// Snaps toward targetX: while held, velocity decays and is capped at ±420 in x; after release it
 /// moves with decaying velocity plus half the remaining distance each frame.
 /// </summary>
 public void OnUpdate(float targetX,bool forceUpdate=false) {
  if(_scrollContainer == null) return;
  if(!_started && !forceUpdate) return;
  float bounceness = 0.0f;
  if (forceUpdate) {
   _containerPosition = _scrollContainer_T.localPosition;
   float realContainerWidth = (_scrollContainerWidth < _canvasWidth) ? _canvasWidth : _scrollContainerWidth;
   if (_containerPosition.x < 0) {
    bounceness = -_containerPosition.x;
   } else if (realContainerWidth - (Mathf.Abs(_containerPosition.x)) < _canvasWidth) {
    bounceness = (realContainerWidth - Mathf.Abs(_containerPosition.x)) - _canvasWidth;
   }
   float newX = _containerPosition.x + bounceness;
   float newY = _containerPosition.y;
   _AdjustContainerPosition(new Vector2(newX, newY));
  } else {
   if(_mouseDown) {
    referenceX = 0;
    moved = 0;
    _velocity = new Vector2(_velocity.x * _MOUSE_DOWN_DECAY, _velocity.y * _MOUSE_DOWN_DECAY);
    if(_velocity.x > 420)
     _velocity = new Vector2(420, _velocity.y);
    if(_velocity.x < -420)
     _velocity = new Vector2(-420, _velocity.y);
   }
   if(!_mouseDown) {
    isAutoMoving = true;
    
    // The first released frame stores targetX; any later frame whose target differs from that
    // stored value zeroes x velocity, since referenceX is not updated.
    if(moved == 0) {
     referenceX = targetX;
     moved ++;
    } else {
     if(referenceX != targetX) {
      _velocity = new Vector2(0, _velocity.y);
      moved ++;
     }
    }
    _containerPosition = _scrollContainer_T.localPosition;
    _velocity = new Vector2(_velocity.x * _DECAY, _velocity.y * _DECAY);

    if((int)_containerPosition.x < targetX) {
     bounceness = ((float)targetX - _containerPosition.x) * _REPOSITION_BOUNCING;
    } else if((int)_containerPosition.x > targetX) {
     bounceness = -(_containerPosition.x - (float)targetX) * _REPOSITION_BOUNCING;
    } else {
     _started = false;
     _velocity = Vector2.zero;
     isAutoMoving = false;
    }
    // Also stops once bounceness is under 1 in size, i.e. within 2 units of the target; the move
    // below still applies that last fraction. For example 1.5 units left gives 0.75, which floors
    // to 0.
    if(Math.Floor(Math.Abs(bounceness)) == 0) {
     _started = false;
     _velocity = Vector2.zero;
     isAutoMoving = false;
    }
    float newX = _containerPosition.x + _velocity.x + bounceness;
    float newY = _containerPosition.y - _velocity.y;
    _AdjustContainerPosition(new Vector2(newX , newY));
   }
  }
 }
 
 private float referenceX;
 private int moved;
 
 public void SetEnable(bool enable){
  this.enable = enable;
 }
 
 public bool GetEnable(){
  return enable;
 }
	
 /// <summary>
 /// With limitMovePosition, x is clamped to MIN..MAX; a y outside its limits also enters the
 /// branch, but only x is ever changed and written, truncated toward zero.
 /// </summary>
 private void _AdjustContainerPosition(Vector2 newPosition) {
  if(_scrollContainer == null) return;

  if(limitMovePosition) {
   if(newPosition.x < MIN_LIMIT_MOVE_POS.x || newPosition.x > MAX_LIMIT_MOVE_POS.x ||
      newPosition.y < MIN_LIMIT_MOVE_POS.y || newPosition.y > MAX_LIMIT_MOVE_POS.y) {
    float newPositionX = newPosition.x;
    if(newPosition.x < MIN_LIMIT_MOVE_POS.x) newPositionX = MIN_LIMIT_MOVE_POS.x;
    if(newPosition.x > MAX_LIMIT_MOVE_POS.x) newPositionX = MAX_LIMIT_MOVE_POS.x;
    
    newPosition = new Vector2(newPositionX, newPosition.y);
   }
  }

  Vector3 newLocalContainerPosition =  _scrollContainer_T.localPosition;
  newLocalContainerPosition.x = (int)newPosition.x;
  _scrollContainer_T.localPosition = newLocalContainerPosition;
  if(_onPositionChange != null) _onPositionChange();
 }
}
