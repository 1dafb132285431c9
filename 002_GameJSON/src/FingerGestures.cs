using System;
using UnityEngine;

/// <summary>
/// Drag gestures of the finger (or mouse) in screen pixels: a drag begins once the finger has moved
/// DRAG_THRESHOLD pixels from where it went down (OnDragBegin: where it is, where it started), goes on each frame
/// it moves (OnDragMove: where it is, how far since the last frame) and ends when it comes up (OnDragEnd). A
/// hidden object reads the input while anyone listens.
/// </summary>
public class FingerGestures : MonoBehaviour {

	public delegate void DragBeginHandler(Vector2 fingerPos, Vector2 startPos);
	public delegate void DragMoveHandler(Vector2 fingerPos, Vector2 delta);
	public delegate void DragEndHandler(Vector2 fingerPos);

	public const float DRAG_THRESHOLD = 10f;

	static DragBeginHandler _onDragBegin;
	static DragMoveHandler _onDragMove;
	static DragEndHandler _onDragEnd;
	static FingerGestures _instance;

	public static event DragBeginHandler OnDragBegin {
		add { Ensure(); _onDragBegin += value; }
		remove { _onDragBegin -= value; }
	}

	public static event DragMoveHandler OnDragMove {
		add { Ensure(); _onDragMove += value; }
		remove { _onDragMove -= value; }
	}

	public static event DragEndHandler OnDragEnd {
		add { Ensure(); _onDragEnd += value; }
		remove { _onDragEnd -= value; }
	}

	static void Ensure() {
		if (_instance == null) {
			GameObject go = new GameObject("[FingerGestures]");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<FingerGestures>();
		}
	}

	bool _down;
	bool _dragging;
	Vector2 _start;
	Vector2 _last;

	void Update() {
		Vector2 pos = InputHandler.mousePosition;
		if (InputHandler.GetMouseButtonDown()) {
			_down = true;
			_dragging = false;
			_start = _last = pos;
		} else if (InputHandler.GetMouseButtonUp()) {
			if (_dragging && _onDragEnd != null) {
				_onDragEnd(pos);
			}
			_down = false;
			_dragging = false;
		} else if (_down && InputHandler.GetMouseButton()) {
			if (!_dragging) {
				if ((pos - _start).magnitude >= DRAG_THRESHOLD) {
					_dragging = true;
					_last = pos;
					if (_onDragBegin != null) {
						_onDragBegin(pos, _start);
					}
				}
			} else if (pos != _last) {
				Vector2 delta = pos - _last;
				_last = pos;
				if (_onDragMove != null) {
					_onDragMove(pos, delta);
				}
			}
		}
	}
}
