/*
 * Plays the reveal of a newly created card: the card appears already at its resting height, hovers
 * with sparkle particles, then explodes under a fading white overlay before it is hidden and the
 * callback runs. Play loads the shared card object on first use, stores the card and callback, and
 * starts _CardDrop, which after one second starts _CardChange.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TOS;
using System;

public class CardView_CardNewAnimation : iMonoBehaviour {
	///////////////////////////////////////////////////////////////////////////////////////
	// Parameters

	Action _onComplete;
	CardView_CardObject _cardObject;
	public tk2dSprite cardObjectShadow;
	public tk2dSprite overlay_Sprite;

	Card _card;


	///////////////////////////////////////////////////////////////////////////////////////
	// Interface

	private CardView_CardObject cardObject{
		get{
			// Loads and positions the card prefab once; later accesses reuse it.
			if(_cardObject == null){
                _cardObject = ResourcesManager.PrefabLoader.Load<CardView_CardObject>(ResourcesManager.PrefabLoader.ID.CardViewObject_Prefab, transform);
				_cardObject.transform.localPosition = new Vector3(320, 50, 200);
			}
			return _cardObject;
		}
	}


	public void Play(Card card, Action onComplete){
		_card = card;
		cardObject.Setup(card);
		_onComplete = onComplete;
		StartCoroutine(_CardDrop());
	}


	IEnumerator _CardDrop(){

		cardObject.Rotate(-2,2);
		// Sparkle particles play for every card, rainbow only for 7 stars or more.
		cardObject.PlaySparkingParticles();
		if(_card.star >= 7)
			cardObject.PlayRainbowParticles();


		cardObjectShadow.gameObject.SetActive(true);

		yield return null;
		// Snaps to offset 1, y -410, then the ping-pong hover moves offset between 1 and 0.96, so
		// y moves between -410 and -393.6.
		_MoveCardObject(1);
		iTween.ValueTo(cardObject.gameObject, iTween.Hash( 
			"from", 0f, 
			"to", 1f,
			"looptype", iTween.LoopType.pingPong,
			"onupdate" , (System.Action<object>)( (object newVal) => {
				_MoveCardObject(1-(float)newVal*0.04f);
			})));
		AudioController.sfx.Play(SfxId.MONSTER_EVOLVE_01);

		// The hover keeps running while _CardChange starts after one second.
		yield return new WaitForSeconds(1);
		StartCoroutine(_CardChange());
	}





	IEnumerator _CardChange(){
		cardObject.PlayExplosionParticles();
		
		yield return new WaitForSeconds(0.9f);	
		
		// Over 0.3 s the overlay fades in; on completion the card and shadow are hidden, all three
		// particle systems stopped and cleared, and the caller notified.
		Common.iTweenTo(overlay_Sprite.gameObject, 0.3f, (alpha)=>{
			overlay_Sprite.color = new Color(1,1,1, alpha);
		}, ()=>{			
			cardObject.SetActive(false);
			cardObjectShadow.gameObject.SetActive(false);
			cardObject.shinning_PS.Stop();
			cardObject.shinning_PS.Clear();
			cardObject.sparking_PS.Stop();
			cardObject.sparking_PS.Clear();
			cardObject.rainbow_PS.Stop();
			cardObject.rainbow_PS.Clear();
			_onComplete.Invoke();
			
		}, iTween.EaseType.easeOutExpo);
		
		// Starts as soon as the overlay tween is launched.
		AudioController.bgm.FadeIn();
	}



	void _MoveCardObject(float offset){
		cardObject.transform.localPosition = new Vector3(cardObject.transform.localPosition.x, offset*-410, cardObject.transform.localPosition.z);
		// Shadow x scale is 1 at offset 1 and 4 at offset 0; alpha is half of |offset|, 0.5 at
		// rest and 0.48 at offset 0.96.
		float scale = (1-offset) * 3 + 1;
		cardObjectShadow.scale = new Vector3(scale, 1, 1);
		if(offset > -1){
			float alpha = Mathf.Abs(offset) * 0.5f;
			cardObjectShadow.color = new Color(1,1,1,alpha);
		}
	}
}
