/*
 * Turns touch drags along a sprite bar into a value from 0 to 1. Setup sizes the bar and its touch
 * collider. Start hooks finger-down on the detection area plus global finger-up and finger-move
 * events, and Destroy unhooks them. During a drag, each move clamps the touch x to the bar's
 * usable span, resizes the fill, moves the knob and reports the value rounded to two decimals when
 * it changes. SetValue places the knob from a value.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;

public class UtilitySlider : MonoBehaviour {

	public Action<float> onValueChanged;
	public delegate void isMoving(bool isMoving);
	public isMoving isMovingListener;

	public tk2dSlicedSprite sliderBar_9Sprite;
	public tk2dSlicedSprite sliderBarFill_9Sprite;
	public tk2dSprite sliderButton_9Sprite;
	public Button detecionArea;

	/// <summary>
	/// Right end of the usable span, measured from the bar's origin: scaled bar width minus
	/// paddingX. With width 300 and scale 1 this is 280, and the left end is paddingX, 20.
	/// </summary>
	private int maxX { get {return (int)(sliderBar_9Sprite.dimensions.x * ratio - paddingX);} } 
	private int paddingX = 20;
	private bool _start;
	private float ratio { get { return sliderBar_9Sprite.scale.x; } }
	private Vector3 _storedPosition = Vector3.zero;
	private Vector2 _storedSliderPosition = Vector3.zero;

	private float acceptableMin { get { return _sliderPosition.x + paddingX; } }
	private float accptableMax { get { return _sliderPosition.x + maxX; } }

	/// <summary>
	/// The bar's origin, projected to the screen, minus the offset of a 640 by 960 area scaled by
	/// screenRatio and centered on screen, then divided by screenRatio. It is recomputed only when
	/// the bar's world position changes.
	/// </summary>
	private Vector2 _sliderPosition {
		get {
			if(_storedPosition != sliderBar_9Sprite.transform.position) {
				_storedPosition = sliderBar_9Sprite.transform.position;
				Vector3 absPosition = MenuLayer.getCamera().WorldToScreenPoint(sliderBar_9Sprite.transform.position);
				Vector2 _offset = new Vector2(Screen.width/2f - 640 * CameraAdjust.screenRatio / 2, Screen.height/2f - 960 * CameraAdjust.screenRatio / 2);
				_storedSliderPosition = new Vector2( (absPosition.x - _offset.x) / CameraAdjust.screenRatio, (absPosition.y - _offset.y) /CameraAdjust.screenRatio );
			}

			return _storedSliderPosition;
		}
	}

	/// <summary>
	/// Starts at -1, outside the reported 0 to 1 range, so the first move always reports.
	/// </summary>
	private float _lastValue = -1;

	// Use this for initialization
	public void Setup(float length){

		// length is in scaled units, so the width is divided by the x scale. The collider adds 60
		// in width and 20 in height and is centered on the bar's midpoint.
		sliderBar_9Sprite.dimensions = new Vector2(length / ratio, sliderBar_9Sprite.dimensions.y);
		BoxCollider boxCollider = detecionArea.GetComponent<BoxCollider>();
		if(boxCollider == null) {
			boxCollider = detecionArea.gameObject.AddComponent<BoxCollider>();
		}

		boxCollider.size = new Vector3(sliderBar_9Sprite.dimensions.x * ratio + 60, sliderBar_9Sprite.dimensions.y * ratio + 20, 1);
		boxCollider.center = new Vector3(sliderBar_9Sprite.dimensions.x / 2 * ratio, 0, 0);
	}

	public void Start() {
		// Up and move are global, so a drag continues off the bar. Destroy must be called to
		// remove these global handlers.
		detecionArea.onFingerDown = FingerDown;
		iTouch.onGlobalFingerUp += FingerUp;
		iTouch.onGlobalFingerMove += FingerMove;
	}

	public void Destroy() {
		iTouch.onGlobalFingerUp -= FingerUp;
		iTouch.onGlobalFingerMove -= FingerMove;
	}

	public void FingerUp() {
		_start = false;
		if(isMovingListener != null) {
			isMovingListener(false);
		}
	}

	public void FingerDown(Vector2 currentPos) {
		_start = true;
		// Applies the touch right away, so a tap alone moves the knob.
		FingerMove(currentPos);
		if(isMovingListener != null) {
			isMovingListener(true);
		}
	}

	public void FingerMove(Vector2 currentPos) {
		if(_start == false) {
			return;
		}

		currentPos = SF.getRelativeVector(currentPos);
		
		// Example with the bar origin at x 100 and maxX 280: a touch at x 250 stays 250, the knob
		// goes to local 150 and the value is (150 - 20) / (280 - 20) = 0.5.
		float currentX = Mathf.Clamp(currentPos.x, acceptableMin, accptableMax);
		_SetPosition(currentX - _sliderPosition.x);

		float newValue = (currentX - _sliderPosition.x - paddingX) / (maxX - paddingX);
		//update value
		if (onValueChanged != null && _lastValue != newValue) {
			_lastValue = newValue;

			// Only the reported value is rounded. _lastValue keeps full precision, so small moves
			// can report the same rounded value twice.
			onValueChanged((float)Math.Round(_lastValue, 2));
		}
	}

	/// <summary>
	/// Inverse of the FingerMove mapping: with maxX 280, 0.5 gives x 150. The value is reported
	/// unrounded, so onValueChanged must be set.
	/// </summary>
	public void SetValue(float val) {
		val = Mathf.Clamp (val, 0f, 1f);
		
		float newX = val * (maxX - paddingX) + paddingX;
		_SetPosition(newX);

		onValueChanged(val);
	}

	private void _SetPosition(float x) {
		// x is local to the bar. The fill width is divided by the scale so its scaled width equals
		// x.
		sliderBarFill_9Sprite.dimensions = new Vector2(x / ratio, sliderBarFill_9Sprite.dimensions.y);
		sliderButton_9Sprite.transform.localPosition = new Vector3(x, sliderButton_9Sprite.transform.localPosition.y, sliderButton_9Sprite.transform.localPosition.z);
	}
}
