/*
 * Animates a three-part bar, such as a value bar, whose middle child is scaled to show
 * currentValue out of maxValue. It is shrunk from its right side so its left edge stays put. init
 * must run first to capture the transforms, renderers and original scale and width. changeSlowly
 * subscribes one per-frame handler to UpdateControl.myEvent that moves the shown value toward the
 * target. _isUpdating records which handler is subscribed, so a reversal of direction swaps it
 * rather than adding a second one.
 */
using UnityEngine;

public class GUIBar : AnimateEffect {

	public Transform myT;
	public Transform myT2;
	public Renderer myR;
	public Renderer myR2;

	public Transform myT3;
	public Renderer myR3;

	public float _oriXScale;
	private float maxValue;
	private float currentValue;
	private Vector3 _oriMiddleBarPos;
	private float oriWidth;

	/// <summary>
	/// The value currently drawn. The handlers move it toward currentValue.
	/// </summary>
	private float _currentValueBeforeAnimate;
	private int _isUpdating;	//0 no 1 shrink 2 enlarge
	private float _overHowMuchTime;
	private float _currentValueDifference;

	/// <summary>
	/// GetComponentsInChildren lists the root first, so myT is this object and myT2, myT3 are the
	/// next two in hierarchy order. At least three transforms are needed. oriWidth is the middle
	/// bar's world-space bounds width.
	/// </summary>
	public GUIBar init(float currentValue, float maxValue){
		this.maxValue = maxValue;
		this.currentValue = currentValue;
		_currentValueBeforeAnimate = currentValue;

		JO.tmpTArray = GetComponentsInChildren<Transform>();
		myT = JO.tmpTArray[0];
		myT2 = JO.tmpTArray[1];
		myT3 = JO.tmpTArray[2];
		
		_oriMiddleBarPos = myT2.localPosition;
		myR = myT.GetComponent<Renderer>();
		myR2 = myT2.GetComponent<Renderer>();
		myR3 = myT3.GetComponent<Renderer>();
		
		_oriXScale = myT2.localScale.x;
		oriWidth = myR2.bounds.size.x;
		
		return this;
	}
	
	public void changeSlowly(float newValue, float overHowMuchTime = 0.8f){
		_overHowMuchTime = overHowMuchTime;
		// Clamping: below 0 becomes 0, from 0 up to 1% of max becomes 1% of max, and above max
		// becomes max. With max 100, -5 gives 0, 0 gives 1 and 150 gives 100.
		if(newValue < 0){
			newValue = 0;
		}else if(newValue < maxValue * 0.01f){
			newValue = maxValue * 0.01f;
		}else if(newValue > maxValue){
			newValue = maxValue;
		}
		
		// Measured from the value shown right now, so the speed is difference / overHowMuchTime:
		// from 80 to 40 over 0.8s it moves 50 per second downward.
		_currentValueDifference = newValue - _currentValueBeforeAnimate;
		currentValue = newValue;
		
		if(_isUpdating == 0){
			if(_currentValueDifference > 0){
				UpdateControl.myEvent += _UpdateEnlarging;
				_isUpdating = 2;
			}else{
				UpdateControl.myEvent += _UpdateShrinking;
				_isUpdating = 1;
			}
		}else if(_isUpdating == 1 && _currentValueDifference > 0){
			UpdateControl.myEvent -= _UpdateShrinking;
			UpdateControl.myEvent += _UpdateEnlarging;
			_isUpdating = 2;
		}else if(_isUpdating == 2 && _currentValueDifference < 0){
			UpdateControl.myEvent -= _UpdateEnlarging;
			UpdateControl.myEvent += _UpdateShrinking;
			_isUpdating = 1;
		}
	}
	
	/// <summary>
	/// Does not unsubscribe a running animation, which carries on from this value.
	/// </summary>
	public void ChangeImmediate(float currentValue){
		// Scale is the value's fraction of the original x scale. Shifting left by half the lost
		// width keeps the left edge fixed: oriXScale 1, oriWidth 2, value 50 of 100 gives scale
		// 0.5 and an offset of 0.5.
		JO.tmpFloat = currentValue / maxValue * _oriXScale;
		myT2.localScale = new Vector3(JO.tmpFloat, myT2.localScale.y, 1);
		myT2.localPosition = new Vector3(_oriMiddleBarPos.x - (_oriXScale - JO.tmpFloat) / 2 * oriWidth, _oriMiddleBarPos.y, _oriMiddleBarPos.z);

		_currentValueBeforeAnimate = currentValue;
	}
	
	private void _ChangeImmediate(float currentValue){
		JO.tmpFloat = currentValue / maxValue * _oriXScale;
		// If the middle bar's object is already destroyed, this component removes itself instead
		// of drawing.
		if(myT2 == null){
			Destroy(this);
			return;
		}
		myT2.localScale = new Vector3(JO.tmpFloat, myT2.localScale.y, 1);
		myT2.localPosition = new Vector3(_oriMiddleBarPos.x - (_oriXScale - JO.tmpFloat) / 2 * oriWidth, _oriMiddleBarPos.y, _oriMiddleBarPos.z);
	}
	
	private void _UpdateEnlarging(){
		_currentValueBeforeAnimate += _currentValueDifference / _overHowMuchTime * Time.deltaTime;
		float newCurrentValue = _currentValueBeforeAnimate;
		// Once the step passes the target, the bar snaps to it, unsubscribes and goes idle.
		if(newCurrentValue > currentValue){
			UpdateControl.myEvent -= _UpdateEnlarging;
			
			_ChangeImmediate(currentValue);
			_currentValueBeforeAnimate = currentValue;
			_isUpdating = 0;
		}else{
			_ChangeImmediate(newCurrentValue);
		}
	}
	
	private void _UpdateShrinking(){
		_currentValueBeforeAnimate += _currentValueDifference / _overHowMuchTime * Time.deltaTime;
		if(_currentValueBeforeAnimate < currentValue){
			UpdateControl.myEvent -= _UpdateShrinking;
			
			_ChangeImmediate(currentValue);
			_currentValueBeforeAnimate = currentValue;
			_isUpdating = 0;
		}else{
			_ChangeImmediate(_currentValueBeforeAnimate);
		}
	}

	/// <summary>
	/// Unsubscribes both handlers, since either may be active, then destroys the bar's root object.
	/// </summary>
	public void destroy(){
		UpdateControl.myEvent -= _UpdateEnlarging;
		UpdateControl.myEvent -= _UpdateShrinking;
		Destroy(myT.gameObject);
	}

	/// <summary>
	/// Stops any animation where it is and hides all three parts. Enable only shows them again.
	/// </summary>
	public void Disable(){
		UpdateControl.myEvent -= _UpdateEnlarging;
		UpdateControl.myEvent -= _UpdateShrinking;
		_isUpdating = 0;
		myR.enabled = false;
		myR2.enabled = false;
		myR3.enabled = false;
	}

	public void Enable(){
		myR.enabled = true;
		myR2.enabled = true;
		myR3.enabled = true;
	}
}
