using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The touch dispatcher. Each frame it reads the first finger (or the mouse), casts its ray through the camera
/// and hands down, move and up to the Buttons the ray hits, front to back: a Button marked passThrough lets the
/// touch reach the ones behind it. The global handlers hear every finger whatever it hits. Positions given to
/// handlers are in world space, where the buttons' colliders are.
/// </summary>
public class iTouch : MonoBehaviour {

	public static bool enable = true;
	public static bool isBlockedByGuildOption = false;

	public static Action<Vector2> onGlobalFingerDown;
	public static Action<Vector2> onGlobalFingerMove;
	public static Action<Vector2> onGlobalFingerStationary;
	public static Action onGlobalFingerUp;

	public Camera touchCamera;

	private List<Button> _pressed = new List<Button>();
	private bool _fingerDown;
	private Vector3 _lastScreenPos;

	/// <summary>
	/// Input is taken while touches are on and no guild option panel holds the screen.
	/// </summary>
	public static bool IsInputAvailable() {
		return enable && !isBlockedByGuildOption;
	}

	void Awake() {
		if (touchCamera == null) {
			touchCamera = GetComponent<Camera>();
		}
	}

	void Update() {
		bool down, held;
		Vector3 screenPos;
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			screenPos = touch.position;
			down = touch.phase == TouchPhase.Began;
			held = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
		} else {
			screenPos = Input.mousePosition;
			down = Input.GetMouseButtonDown(0);
			held = Input.GetMouseButton(0);
		}

		if (!enable) {
			// Touches switched off drop what was pressed, so nothing fires when they come back.
			_Release();
			_fingerDown = false;
			return;
		}

		Camera cam = touchCamera != null ? touchCamera : Camera.main;
		if (cam == null) {
			return;
		}
		Vector2 worldPos = cam.ScreenToWorldPoint(screenPos);

		if (down && !_fingerDown) {
			_fingerDown = true;
			_lastScreenPos = screenPos;
			_pressed = _ButtonsUnder(cam, screenPos);
			foreach (Button button in _pressed) {
				button.FingerDown(worldPos);
			}
			if (onGlobalFingerDown != null) {
				onGlobalFingerDown(worldPos);
			}
		} else if (held && _fingerDown) {
			foreach (Button button in _pressed.ToArray()) {
				if (button != null) {
					button.FingerHeld();
				}
			}
			bool moved = screenPos != _lastScreenPos;
			_lastScreenPos = screenPos;
			if (moved) {
				List<Button> under = _ButtonsUnder(cam, screenPos);
				foreach (Button button in _pressed.ToArray()) {
					if (button == null) {
						_pressed.Remove(button);
						continue;
					}
					button.FingerMove(worldPos);
					// A finger that slides off a button leaves it: its tap is cancelled.
					if (!under.Contains(button)) {
						_pressed.Remove(button);
						button.FingerLeave();
					}
				}
				if (onGlobalFingerMove != null) {
					onGlobalFingerMove(worldPos);
				}
			} else if (onGlobalFingerStationary != null) {
				onGlobalFingerStationary(worldPos);
			}
		} else if (!held && _fingerDown) {
			_fingerDown = false;
			List<Button> released = _pressed;
			_pressed = new List<Button>();
			foreach (Button button in released) {
				if (button != null) {
					button.FingerUp(worldPos);
				}
			}
			if (onGlobalFingerUp != null) {
				onGlobalFingerUp();
			}
		}
	}

	void _Release() {
		foreach (Button button in _pressed) {
			if (button != null) {
				button.FingerLeave();
			}
		}
		_pressed.Clear();
	}

	/// <summary>
	/// The enabled Buttons hit by the ray, nearest first, up to and including the first one that is not
	/// passThrough.
	/// </summary>
	List<Button> _ButtonsUnder(Camera cam, Vector3 screenPos) {
		List<Button> result = new List<Button>();
		RaycastHit[] hits = Physics.RaycastAll(cam.ScreenPointToRay(screenPos), float.PositiveInfinity);
		Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
		foreach (RaycastHit hit in hits) {
			Button button = hit.transform.GetComponent<Button>();
			if (button == null || !button.enable || !button.gameObject.activeInHierarchy || result.Contains(button)) {
				continue;
			}
			result.Add(button);
			if (!button.passThrough) {
				break;
			}
		}
		return result;
	}
}
