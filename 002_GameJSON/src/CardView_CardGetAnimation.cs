/*
 * Plays the reveal of an obtained card: a lazily loaded card object falls into place while its
 * shadow widens and darkens, then it hovers, explodes, and a white overlay fades in before the
 * card is hidden and the caller's callback runs. Play stores the card and callback and starts the
 * first of three chained coroutines, each started from the end of the previous one or from its
 * tween's completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using TOS;

public class CardView_CardGetAnimation : iMonoBehaviour {
	///////////////////////////////////////////////////////////////////////////////////////
	// Parameters

	Action _onComplete;
	CardView_CardObject _cardObject;
	public tk2dSprite cardObjectShadow;
	public tk2dSprite overlay_Sprite;

	Card _card;


	///////////////////////////////////////////////////////////////////////////////////////
	// Interface

	public void Start() {

	}





	/// <summary>
	/// Loads the card prefab under this transform on first access and reuses it afterwards, so
	/// every later step works on the one instance placed at (320, 50, 200).
	/// </summary>
	private CardView_CardObject cardObject{
		get{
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
        AudioController.sfx.Play(SfxId.MONSTER_EVOLVE_03);

		yield return null;
		cardObject.Rotate(2,2);

		// Each check is independent, so a card passing several thresholds plays every matching
		// particle set.
		if(_card.rare >= TOS.Rarity.RARE )
			cardObject.PlayDropParticles();

		if(_card.rare >= TOS.Rarity.SR )
			cardObject.PlayShinningParticles();

		if(_card.rare >= TOS.Rarity.UR )
			cardObject.PlaySparkingParticles();

		if(_card.star >= 7)
			cardObject.PlayRainbowParticles();


		cardObjectShadow.gameObject.SetActive(true);
		// The tween value drives _MoveCardObject over 1.5 s; the landing coroutine starts only
		// when this tween completes.
		Common.iTweenTo(cardObject.gameObject, 1.5f, (offset)=>{
			_MoveCardObject(offset);
		}, ()=>{
			StartCoroutine(_CardDropped());
		}, iTween.EaseType.easeOutCirc);
	}



	IEnumerator _CardDropped(){
        
		AudioController.sfx.Play(SfxId.MONSTER_EVOLVE_01);
		yield return null;

		cardObject.StopDropParticles();
		// Ping-pong hover: the value 0..1 maps to offset 1..0.96, so y moves between -420 and
		// -403.2 and the card bobs just above where it landed.
		iTween.ValueTo(cardObject.gameObject, iTween.Hash( 
			"from", 0f, 
			"to", 1f,
			"looptype", iTween.LoopType.pingPong,
			"onupdate" , (System.Action<object>)( (object newVal) => {
				_MoveCardObject(1-(float)newVal*0.04f);
			})));

		// Starts at once without waiting for the hover, which keeps running underneath.
		StartCoroutine(_CardChange());
	}


	IEnumerator _CardChange(){
		cardObject.PlayExplosionParticles();

		yield return new WaitForSeconds(0.9f);	

		// Overlay alpha follows the tween over 0.3 s; on completion the card and shadow are
		// hidden, particles cleared and the caller notified.
		Common.iTweenTo(overlay_Sprite.gameObject, 0.3f, (alpha)=>{
			overlay_Sprite.color = new Color(1,1,1, alpha);
		}, ()=>{			
			cardObject.SetActive(false);
			cardObjectShadow.gameObject.SetActive(false);
			cardObject.shinning_PS.Stop();
			cardObject.sparking_PS.Stop();
			cardObject.shinning_PS.Clear();
			cardObject.sparking_PS.Clear();
			cardObject.rainbow_PS.Clear();
			_onComplete.Invoke();
			
		}, iTween.EaseType.easeOutExpo);


		// Runs right after the overlay tween is launched, not when it completes.
		AudioController.bgm.FadeIn();
	}


	void _MoveCardObject(float offset){
		// Offset 1 puts the card at y -420 and offset 0 at y 0.
		cardObject.transform.localPosition = new Vector3(cardObject.transform.localPosition.x, offset*-420, cardObject.transform.localPosition.z);
		// Shadow x scale is 1 at offset 1 and 4 at offset 0; its alpha is half of |offset|, so 0.5
		// once landed.
		float scale = (1-offset) * 3 + 1;
		cardObjectShadow.scale = new Vector3(scale, 1, 1);
		if(offset > -1){
			float alpha = Mathf.Abs(offset) * 0.5f;
			cardObjectShadow.color = new Color(1,1,1,alpha);
		}
	}



}
