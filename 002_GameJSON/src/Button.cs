using System;
using UnityEngine;

/// <summary>
/// A touch target on a collider. iTouch reports the finger going down on it, moving, sliding off and coming up;
/// the button turns these into its handlers: down, move and up with the finger's position, tap when the finger
/// comes up on it, long tap when it is held, leave when it slides off or comes up. While pressed it shows its hover look
/// (the hover sprite of the tk2d sprite on it), and the normal one again afterwards.
/// </summary>
public class Button : iMonoBehaviour {

	public const float LONG_TAP_TIME = 0.5f;

	public Action<Vector2> onFingerDown;
	public Action<Vector2> onFingerMove;
	public Action<Vector2> onFingerUp;
	public Action onTap;
	public Action onLongTap;
	public Action onLeave;

	public bool enable = true;
	public bool enableHover = true;
	public bool enableLongTap = true;
	public bool passThrough = false;

	public int _tk2dNormalSpriteId = -1;
	public int _tk2dHoverSpriteId = -1;

	private bool _isPressed;
	private bool _longTapped;
	private float _pressTime;

	public virtual void Hover() {
		if (!enableHover) {
			return;
		}
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null && _tk2dHoverSpriteId >= 0) {
			if (_tk2dNormalSpriteId < 0) {
				_tk2dNormalSpriteId = sprite.spriteId;
			}
			sprite.spriteId = _tk2dHoverSpriteId;
		}
	}

	public virtual void Leave() {
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null && _tk2dNormalSpriteId >= 0 && sprite.spriteId == _tk2dHoverSpriteId) {
			sprite.spriteId = _tk2dNormalSpriteId;
		}
	}

	public void FingerDown(Vector2 fingerPos) {
		if (!enable) {
			return;
		}
		_isPressed = true;
		_longTapped = false;
		_pressTime = Time.time;
		Hover();
		if (onFingerDown != null) {
			onFingerDown(fingerPos);
		}
	}

	public void FingerMove(Vector2 fingerPos) {
		if (!enable) {
			return;
		}
		if (onFingerMove != null) {
			onFingerMove(fingerPos);
		}
	}

	/// <summary>
	/// The finger came up on this button: the up handler, then the tap, unless a long tap was taken, then the leave.
	/// </summary>
	public void FingerUp(Vector2 fingerPos) {
		if (!enable) {
			return;
		}
		bool longTapped = _longTapped;
		_isPressed = false;
		_longTapped = false;
		Leave();
		if (onFingerUp != null) {
			onFingerUp(fingerPos);
		}
		if (!longTapped && onTap != null) {
			onTap();
		}
		if (onLeave != null) {
			onLeave();   // the finger is off the button as it comes up (a slider takes its tap here)
		}
	}

	/// <summary>
	/// The finger slid off the button (or touches were switched off): no tap.
	/// </summary>
	public void FingerLeave() {
		_isPressed = false;
		_longTapped = false;
		Leave();
		if (onLeave != null) {
			onLeave();
		}
	}

	/// <summary>
	/// The finger is still down on the button: once held LONG_TAP_TIME the long tap is taken (and the tap is not).
	/// </summary>
	public void FingerHeld() {
		if (_isPressed && !_longTapped && enable && enableLongTap && onLongTap != null && Time.time - _pressTime >= LONG_TAP_TIME) {
			_longTapped = true;
			onLongTap();
		}
	}

	/// <summary>Does what a tap on the button does (the tap handler), when the button takes touches.</summary>
	public void Tap() {
		if (enable && onTap != null) {
			onTap();
		}
	}

	/// <summary>Does what a long tap does (the long-tap handler), when the button takes long taps.</summary>
	public void LongTap() {
		if (enable && enableLongTap && onLongTap != null) {
			onLongTap();
		}
	}

	public void CleanEvents() {
		onFingerDown = null;
		onFingerMove = null;
		onFingerUp = null;
		onTap = null;
		onLongTap = null;
		onLeave = null;
	}

	public void CleanTap() {
		onTap = null;
	}

	public void CleanLongTap() {
		onLongTap = null;
	}

	public void CleanFingerMove() {
		onFingerMove = null;
	}

	public void CleanFingerUp() {
		onFingerUp = null;
	}
}
