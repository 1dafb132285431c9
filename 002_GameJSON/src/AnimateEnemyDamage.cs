/*
 * Counts a label from one value toward another while scaling it. ReInit stores the values, then
 * after a 0.5 s wait enables Update. Update steps the number, writes it truncated to the JText and
 * scales the transform. It disables itself once the target is met or passed, or once a second has
 * elapsed. Init must run first to cache the transform, text and base scale.
 */
using UnityEngine;
using System.Collections;

public class AnimateEnemyDamage : MonoBehaviour
{
	float aimDisplay;
	float currentDisplay;

	float changeRate;
	JText mText;
	Transform myT;
	float oScale;

	float timePassed;
	bool _isEnlarge = false;
	
	public void Init()
	{
		myT = transform;
		mText = GetComponent<JText>();
		oScale = myT.localScale.x;
		enabled = false;
	}

	public void ReInit( float aim , float current )
	{
		aimDisplay = aim;
		currentDisplay = current;
		// Update adds twice this amount per second, so going from 0 to 100 finishes after half a
		// second of updates.
		changeRate = aimDisplay - currentDisplay;
		// Each run starts from the scale read at Init, not from where the last run left it.
		myT.localScale = new Vector3(oScale,oScale,oScale);
		timePassed = 0;
		if (changeRate > 0) {
			_isEnlarge = true;
		} else {
			_isEnlarge = false;
		}
		StartCoroutine(ActualReInit ());
	}

	IEnumerator ActualReInit()
	{
		yield return new WaitForSeconds (0.5f);
		enabled = true;
		timePassed = 0.51f;
		myT.position = new Vector3(myT.position.x,myT.position.y,GUILib.getLayerZPos( GUIDepthLayer.fakePuzzleGem ));
	}

	void Update()
	{
		float dt = Time.deltaTime;
		timePassed += dt;
		if( currentDisplay == aimDisplay )
		{
			mText.text = ((long)aimDisplay).ToString();
			enabled = false;
			return;
		}
		
		currentDisplay += changeRate * dt * 2;
		
		if( changeRate > 0 && currentDisplay > aimDisplay )
		{
			mText.text = ((long)aimDisplay).ToString();
			enabled = false;
			return;
		}
		
		if( changeRate < 0 && currentDisplay < aimDisplay )
		{
			mText.text = ((long)aimDisplay).ToString();
			currentDisplay = aimDisplay;
			return;
		}
		
		mText.text = ((long)currentDisplay).ToString();
		float shouldScale;
		if (_isEnlarge) {
			shouldScale = oScale * 1f + (timePassed  - 0.5f) * 1f;
		} else {
			// Shrink case: the factor is about 1.09 at 0.51 s and 0.7 at 1 s. The grow case
			// instead adds one unit per second on top of oScale.
			shouldScale = oScale * (1.5f - timePassed * 0.8f);
		}
		myT.localScale = new Vector3(shouldScale,shouldScale,shouldScale);
		
		if( timePassed > 1f )
		{
			mText.text = ((long)aimDisplay).ToString();
			enabled = false;
		}
	}
}
