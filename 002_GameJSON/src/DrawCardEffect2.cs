/*
 * Runs a card-draw machine scene. In mode 1, Update plays the machine's enter animation, then lets
 * a touch that starts in the card's tap area drag the card down, turning gears, fading its shadow
 * and playing a wheel sound. Releasing the card far enough below the machine back plays the draw
 * animation and disables the component. For multi-card draws, SetCardPos spawns dummy cards,
 * StopAnimationCheck plays them in turn through DrawOtherCrdCard and ExtendAllCard, and
 * AddUpdateEvent switches to mode 3 to fan them out. An optional DrawCard_OptionPart gets
 * callbacks for first touch, drag progress and end, and can start the draw itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DrawCardEffect2 : iMonoBehaviour, DrawCard_OptionPart.DrawCardOptionPartDelegate
{
	public Luckydraw luckydraw;
	
	public DrawCard_OptionPart optionPart;
	
    public GameObject card_GO;
	public Transform card_T;
	public Transform specCaseCard_T;
	public Transform allCardT;
	public Transform allCardPrefab;
	public Renderer cardshawdow_R;
	
	public Renderer grow_R;
	public Renderer grow2_R;
	public Renderer growDown_R;
	
	public GameObject machineback_GO;
	public Transform machineback_T;
	
	public GameObject machinetop_GO;
	
	public GameObject machineTopBack_GO;
	
	public GameObject Effect_GO;
	public Animation Effect_Animation;
	
	public Transform[] Gear_T;

	/// <summary>
	/// Screen y where the drag began; _now_pointy is the drag offset from it divided by scaleY,
	/// kept at zero or below and added to _card_positiony to place the card.
	/// </summary>
	public float _begin_pointy = 0.0f;
	public float _now_pointy = 0.0f;
	/// <summary>
	/// Rest height of the card, captured in SetCardPos only when getpositiony is set; a drag can
	/// only start while the card sits exactly at this height.
	/// </summary>
	public float _card_positiony = 0.0f;
	private Vector3 _card_position = Vector3.zero;
	/// <summary>
	/// Per-frame spring-back step, set on release to _now_pointy/20, so -100 becomes -5 and the
	/// card returns in 20 frames; zero means no spring-back is running.
	/// </summary>
	private float _returnspeed = 0.0f;

    public ParticleSystem Effect1_PS;//一代粒子
    public ParticleSystem Effect2_PS;//二代粒子
    public ParticleSystem Effect4_PS;//四代粒子
	
	public ParticleSystem eyeLight;
	public ParticleSystem headLight;
	
	/// <summary>
	/// One dummy per drawn card, filled by SetAllDummyCard; the index matches luckydraw.cards and
	/// angleForExpand.
	/// </summary>
	public List<DummyCard> cardList = new List<DummyCard>();
	public float time = 0.5f;
	public float offset = -0.2f;
	public int rare = 1;
	/// <summary>
	/// Index of the next dummy to animate; StopAnimationCheck bumps it to 1 first, so the chain
	/// starts at cardList[1] and cardList[0] is handled by StopAnimation.
	/// </summary>
	public int drawCardCount = 0;
	public int maxDrawCard = 1;
	/// <summary>
	/// 1 runs the interactive drag, 2 makes Update return at once, and 3 eases the dummy cards
	/// toward their fan angles.
	/// </summary>
	public int mode = 1;
	public float pasty = 0.0f;
	/// <summary>
	/// Accumulates drag movement; each time it passes 60 the gear sound plays and it resets to
	/// zero.
	/// </summary>
	public float moveDistance = 75.0f;
	public float scaleX = 0.0f;
	public float scaleY = 0.0f;
	public Card[] cardListDummy;
	
	public Material growUp_Mat;
	public Material growDown_Mat;
	public Material cardBack;
	public Material backAndRare1;
	public Material rare2And3;
	public Material rare4And5;

	public bool readymachine = false;
	public bool tapCard = false;
	public bool drawcardefect = false;
	public bool drawcard = false;
	public bool getpositiony = false;
	
	public Vector3[] angleForExpand;
	public GameObject drawCardBlackBG;
	public bool isSelectElemRaceReward = false;
	public string _selectedRewardId;

    public GameObject border_GO;

    /// <summary>
    /// Keeps the border hidden until Start and caches the animation and transforms that Update
    /// reads every frame.
    /// </summary>
    void Awake()
    {
        border_GO.SetActive(false);
        drawCardBlackBG.SetActive(true);

		Effect_Animation = Effect_GO.GetComponent<Animation>();
		card_T = card_GO.transform;
		machineback_T = machineback_GO.transform;

		machineback_T.transform.localPosition = new Vector3(
			machineback_T.transform.localPosition.x, machineback_T.transform.localPosition.y,
			
		     machineback_T.transform.localPosition.z);
	}
	
	void Start()
	{
        border_GO.SetActive(true);
	}
	
	/// <summary>
	/// Accepts the pointer only inside a scaled screen band: x between 170 and 460 times scaleX,
	/// and y above 480 times scaleY for THREEKINGDOM, PINBALL, FALLEN and INDIA machines, or above
	/// 630 times scaleY for any other type. scaleX and scaleY must be set before any tap can pass.
	/// </summary>
	bool isTapCard()
	{
		if (luckydraw.drawMachineType == TOS.DrawMachineType.THREEKINGDOM) {
			return (Input.mousePosition.x > 170.0f *scaleX && Input.mousePosition.x <460.0f *scaleX &&
			        Input.mousePosition.y > 480.0f * scaleY);
		} else if(luckydraw.drawMachineType == TOS.DrawMachineType.PINBALL || luckydraw.drawMachineType == TOS.DrawMachineType.FALLEN) {
			return (Input.mousePosition.x > 170.0f *scaleX && Input.mousePosition.x <460.0f *scaleX &&
			        Input.mousePosition.y > 480.0f * scaleY);
		} else if(luckydraw.drawMachineType == TOS.DrawMachineType.INDIA) {
			return (Input.mousePosition.x > 170.0f *scaleX && Input.mousePosition.x <460.0f *scaleX &&
			        Input.mousePosition.y > 480.0f * scaleY);
		} else {
			return (Input.mousePosition.x > 170.0f *scaleX && Input.mousePosition.x <460.0f *scaleX &&
			        Input.mousePosition.y > 630.0f * scaleY);
		}
	}
	
	/// <summary>
	/// Stops the effect animation, records the rest position and spawns dummies for a multi-card
	/// draw; when the special-case card is showing, the work moves to DelaySetCardPos.
	/// </summary>
	public void SetCardPos()
	{
        Effect_Animation.Stop();
		if (specCaseCard_T.gameObject.activeSelf)
		{
			StartCoroutine(DelaySetCardPos());
			return;
		}
		
        if(getpositiony)
		{
			_card_position = card_T.position;
			_card_positiony = card_T.position.y;
		}
		
		BeginSetDummyCard();
	}
	
	/// <summary>
	/// Reparents the special-case card beside the card, waits 0.01 seconds, snaps the card onto it
	/// and hides it, so the captured rest position is the special card's place.
	/// </summary>
	IEnumerator DelaySetCardPos()
	{
		specCaseCard_T.parent = card_T.parent;
		yield return new WaitForSeconds(0.01f);
		card_T.position = specCaseCard_T.position;
		specCaseCard_T.gameObject.SetActive(false);
		
        if(getpositiony)
		{
			_card_position = card_T.position;
			_card_positiony = card_T.position.y;
		}
		
		BeginSetDummyCard();
	}

	void Update()
    {
		
		if (mode == 1)
		{
			// Machine logic waits until no effect animation plays and no draw has fired, so the
			// enter animation blocks input until it ends.
			if(!Effect_Animation.isPlaying && !drawcard)
			{
				// Runs once per setup: the option part may replace the default enter animation and
				// receives this delegate and the draw data; drag state is reset, and gears are
				// visible only for DIAMOND and EVENT machines.
				if(readymachine == false)
				{
					string enterAnimationName = "MixDrawCardMacchine";
					if(optionPart != null)
					{
						enterAnimationName = optionPart.drawCardMachineEnterAnimationName;
					}
					Effect_Animation.Play(enterAnimationName);
					if( optionPart != null ) {
						optionPart.setDelegate( this );
						optionPart.setLuckyDraw( luckydraw );
						StartCoroutine(optionPart.InitAnimation());
					}
					readymachine = true;
					_now_pointy = 0.0f;
					offset = -0.2f;
					
					for(int i = 0; i < Gear_T.Length;i++)
					{
                        if(luckydraw.drawMachineType == TOS.DrawMachineType.DIAMOND ||
                            luckydraw.drawMachineType == TOS.DrawMachineType.EVENT){
														
													Gear_T[i].GetComponent<Renderer>().enabled = true;
												
												}else{
													
														Gear_T[i].GetComponent<Renderer>().enabled = false;
													
												}
					}
					
				}
				
                foreach(Touch touch in Input.touches)
                {   

					if(touch.phase == TouchPhase.Began)
					{
						if(readymachine == true && Effect_Animation.isPlaying == false )
						{
							// A drag starts only when the card is exactly at rest, so a touch
							// during spring-back is ignored.
							if(card_T.position.y == _card_positiony)
							{
								_begin_pointy = Input.mousePosition.y;
								moveDistance = 75.0f;
								pasty = 0.0f;
								tapCard = false;
								
						                    if(isTapCard())
						                    {
												if( optionPart != null ) {
													optionPart.FirstTouch();
												}
						                        tapCard = true;
						                    }
							}
						}
					}	
						
	                    if(tapCard)
	                    {
							
	                        if(touch.phase == TouchPhase.Moved)
	                        {
								
								// v is the previous step's change, sign-flipped when this step
								// moves up, so a steady drag either way adds the step size;
								// offsets -10, -20, -30 add 10.
								float v = pasty - _now_pointy;
								pasty = _now_pointy;
								_now_pointy = (Input.mousePosition.y - _begin_pointy)/scaleY;
								
								if(pasty - _now_pointy < 0.0f)
									v =-v;
								
									moveDistance += v;
								
	                            // The card cannot rise above its rest height, and at rest its
	                            // shadow is fully opaque.
	                            if(_now_pointy > 0.0f)
	                            {
	                                _now_pointy = 0.0f;
	                                _returnspeed = 0.0f;
	                                cardshawdow_R.material.color = new Color(1.0f,1.0f,1.0f,1.0f);
	                            }
	                            else if(_now_pointy < -_card_positiony - 211.0f + machineback_T.position.y)
								{
	                                _now_pointy = -_card_positiony - 210.0f + machineback_T.position.y;
								}
								else if(moveDistance > 60.0f)
								{
									_GearAudio();
	                            	moveDistance = 0.0f;	
								}
								
								
							}
	                	    if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
	                	    {
	                			// Only a single-finger release on a ready machine counts. The card
	                			// springs back unless it was pulled more than 20 units below the
	                			// machine back, which fires the draw; luckydraw.cards must then
	                			// hold at least one card.
	                			if (Input.touchCount == 1 && readymachine == true )
	                			{
	                       		 _returnspeed = _now_pointy/20.0f;
		                         tapCard = false;
		                         if(card_T.position.y < machineback_T.position.y-20.0f && drawcard == false)
		                         {
									Debug.Log("[IOS/ANDROID] monsterID: "+luckydraw.cards[0].monsterId);
									Debug.Log("[IOS/ANDROID] drawMachineEffectType: "+luckydraw.drawMachineEffectType);
									if( optionPart != null ) {
										StartCoroutine(optionPart.EndAnimation());
									}
										// Effect type 1 with SENGOKU or ZODIAC_2017 rarity plays a
										// themed end animation first, and DrawCard is queued
										// behind it rather than cutting it off.
										if(luckydraw.drawMachineEffectType == 1){
											switch(luckydraw.cards[0].rare){
												case Monster.RareType.SENGOKU:
													Effect_Animation.Play("SenGoKuMachineEndAnim");
												break;
												case Monster.RareType.ZODIAC_2017:
													Effect_Animation.Play("Zodiac_2017MachineEndAnim");
												break;

												default: break;
											}

									}
									
										if(Effect_Animation.isPlaying)
										{
											Effect_Animation.PlayQueued("DrawCard");
										}
		                            	else
		                            	{
			                            	Effect_Animation.Play("DrawCard");
		                            	}
		                            	drawcard = true;
		                            	_returnspeed = 0.0f;
		                            	_now_pointy = 0.0f;
		                            	pasty = 0.0f;
										
										if(Game.tutorialMode) {
											DrawCard_FriendDraw_View.KillFinger();
										}
										
		                            	// Disabling stops Update and all drag handling until
		                            	// AddUpdateEvent re-enables it in mode 3; a multi-card
		                            	// draw starts its dummy chain right away.
		                            	enabled = false;
		                            	
		                            	if (maxDrawCard > 1)
		                            		StopAnimationCheck();
		                         }
	                    	}
	                	}
	                }
					
	            }
			}
            // Spring-back: the card moves a fixed step per frame. Once _now_pointy reaches zero,
            // the card is set exactly at rest and the spring-back ends.
            if(_card_positiony != card_T.position.y && _returnspeed != 0.0f && tapCard == false)
            {
                _now_pointy -= _returnspeed;
                // The product becomes non-positive once the offset crosses zero, which clips any
                // overshoot back to rest.
                if(_now_pointy * _returnspeed <= 0.0f)
                {
                    _now_pointy = 0.0f;
                    _returnspeed = 0.0f;
                }
                card_T.position = new Vector3(card_T.position.x,_card_positiony + _now_pointy,card_T.position.z);
				// Spring-back also feeds the gear sound, counted in both directions.
				moveDistance += (_returnspeed);
				if (moveDistance > 60.0f || moveDistance < -60.0f)
				{
					_GearAudio();
					moveDistance = 0.0f;	
				}
            }
			// offset rises 0.2 per second and wraps past 2.5, a 12.5 second cycle: growUp scrolls
			// while below 1, growDown between 0.95 and 1.98 shifted down by one, and neither moves
			// for about 2.6 seconds.
			if(readymachine)
			{
				time+=Time.deltaTime;
                offset += Time.deltaTime/5.0f;
                if (offset > 2.5f)
                {
                    offset = 0.0f;
                }
                if (offset < 1.0f)
                {
					growUp_Mat.SetTextureOffset("_MainTex",new Vector2(0,offset));
                }
                if (offset > 0.95f && offset < 1.98f)
                {
					growDown_Mat.SetTextureOffset("_MainTex",new Vector2(0,offset - 1.0f));
                }
				// Card, shadow and gears follow _now_pointy only while no effect animation runs,
				// leaving the card transform to the animations meanwhile.
				if(!Effect_Animation.isPlaying && getpositiony)
				{
                	card_T.position = new Vector3(card_T.position.x,_card_positiony + _now_pointy,card_T.position.z);
					
					if(drawcard == true)
						cardshawdow_R.enabled = false;
					else if(_now_pointy < 0.0f)
									{
										
										// Shadow alpha stays 1 down to -200 and fades linearly to
										// 0.8 at -300, so -250 gives 1 - 50/100*0.2 = 0.9. Past
										// -300 it keeps fading from 0.8 in proportion to the
										// distance beyond -300, scaled by the rest height and
										// machine back.
										if(_now_pointy > -300.0f)
										{
											if(_now_pointy > -200.0f)
												cardshawdow_R.material.color = new Color(1.0f,1.0f,1.0f,1.0f);
											else if(_now_pointy < -200.0f)
												cardshawdow_R.material.color = new Color(1.0f,1.0f,1.0f,1.0f - (_now_pointy+200.0f)/-100.0f*0.2f);
										}
										else
											cardshawdow_R.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - (0.2f+(_now_pointy+300.0f)/((-_card_positiony + machineback_T.position.y)+200.0f) * 0.8f));
									}
                	
                	// Only DIAMOND and EVENT machines turn gears, so Gear_T needs seven entries
                	// there; gears 3, 4 and 6 turn opposite to the rest, one degree per unit of
                	// drag.
                	if(luckydraw.drawMachineType == TOS.DrawMachineType.DIAMOND || 
                            luckydraw.drawMachineType == TOS.DrawMachineType.EVENT){
					Gear_T[0].eulerAngles = new Vector3(0.0f,0.0f,-_now_pointy+180.0f);
					Gear_T[1].eulerAngles = new Vector3(0.0f,0.0f,-_now_pointy+180.0f);
					Gear_T[2].eulerAngles = new Vector3(0.0f,0.0f,-_now_pointy+180.0f);
					Gear_T[3].eulerAngles = new Vector3(0.0f,0.0f,_now_pointy+180.0f);
					Gear_T[4].eulerAngles = new Vector3(0.0f,0.0f,_now_pointy+180.0f);
					Gear_T[5].eulerAngles = new Vector3(0.0f,0.0f,-_now_pointy+180.0f);
					Gear_T[6].eulerAngles = new Vector3(0.0f,0.0f,_now_pointy+180.0f);
					}
					if( optionPart != null ) {
						optionPart.UpdateAnimation( _now_pointy );
					}
				}
			}
		}
		else if( mode == 2)
		{
			return;
		}
		else if( mode == 3)
        {
			// Eases each dummy's z rotation toward its fan angle by Time.deltaTime*3 of the
			// remaining angle; AddUpdateEvent pre-rotates cards with negative angles to 359.99 so
			// the ease stays short.
			for (int i = 0; i < cardList.Count;i++)
			{
				cardList[i].rotationPrefeb.eulerAngles = new Vector3(0, 0, Mathf.Lerp(cardList[i].rotationPrefeb.eulerAngles.z, angleForExpand[i].z,Time.deltaTime*3.0f));
			}
			drawCardBlackBG.SetActive(true);
        }
    }
	
	/// <summary>
	/// Skips card 0 and starts the chain that plays the remaining dummies immediately.
	/// </summary>
	public void StopAnimationCheck()
	{
		if( maxDrawCard > 1 ) {

	        drawCardCount++;
		    StartCoroutine(DrawOtherCrdCard(0));
	    }
	}
	
	/// <summary>
	/// Jumps the first dummy's animation to 0.6666667 seconds and gives it the real card's
	/// material, UVs and a 0.8 scale, then removes its shadow, so it shows the drawn card's face.
	/// </summary>
	public void StopAnimation()
	{
		if( maxDrawCard > 1 ) {

		    Effect_Animation.Stop();
		    cardList[0].animation["DummyDrawCard"].time = 0.6666667f;
		    cardList[0].animation.Play();
	        cardList[0].card.GetComponent<Renderer>().material = card_GO.GetComponent<Renderer>().material;
		    cardList[0].card.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
	        cardList[0].card.GetComponent<MeshFilter>().mesh.uv = card_GO.GetComponent<MeshFilter>().mesh.uv;
		    cardList[0].DestroyCardShadow();
	    }
	}
	
	/// <summary>
	/// Plays one dummy, then repeats every 0.25 seconds until drawCardCount reaches maxDrawCard,
	/// then gathers the cards; with 3 cards, cards 1 and 2 play 0.25 seconds apart.
	/// </summary>
	IEnumerator DrawOtherCrdCard(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		cardList[drawCardCount].animation.Play();
		drawCardCount++;
		if(drawCardCount != maxDrawCard)
		{
			StartCoroutine(DrawOtherCrdCard(0.25f));
		}
		else
		{
			StartCoroutine(ExtendAllCard());
		}
	}
	
	/// <summary>
	/// After 0.85 seconds, moves the group root to the first card's pivot, reparents every pivot
	/// under allCardT, places the particles 20 units lower in z and parents them to the group,
	/// destroys the main card and plays the group animation with the flash sound.
	/// </summary>
	IEnumerator ExtendAllCard()
	{
		yield return new WaitForSeconds(0.85f);
		allCardPrefab.position = cardList[0].rotationPrefeb.transform.position;
		for(int i = 0; i < cardList.Count; i++)
		{
		cardList[i].rotationPrefeb.transform.parent = allCardT;
		}
		Effect1_PS.transform.position = new Vector3(
                allCardPrefab.position.x,transform.position.y,allCardPrefab.position.z - 20.0f);//一代粒子
        Effect2_PS.transform.position = new Vector3(
                allCardPrefab.position.x,transform.position.y,allCardPrefab.position.z - 20.0f);//二代粒子
        Effect4_PS.transform.position = new Vector3(
                allCardPrefab.position.x, transform.position.y, allCardPrefab.position.z - 20.0f);//四代粒子
        Effect1_PS.transform.parent = allCardPrefab;//一代粒子
        Effect2_PS.transform.parent = allCardPrefab;//二代粒子
        Effect4_PS.transform.parent = allCardPrefab;//四代粒子
		Destroy(card_GO);
		Effect_Animation.Play("AllCardMoveUpAndScale");
        FlashAudio2();
	}

    /// <summary>
    /// WaitForSeconds(0) still yields, deferring the call until a later frame.
    /// </summary>
    private IEnumerator Delay_PlayDrawCardAnimation()
    {
        yield return new WaitForSeconds(0.0f);
        _PlayDrawCardAnimation();
    }
	
	/// <summary>
	/// A single card goes through the card-get view, whose callback opens the after-draw view or,
	/// when an extra card exists, a reward dialog. The dialog's OK builds a DIAMOND Luckydraw from
	/// the extra card and stackable monster and reopens the friend-draw view with it.
	/// </summary>
	public void _PlayDrawCardAnimation()
	{
        if (!luckydraw.isMultiCards)
		{
			CardViewController.CardGet(luckydraw.cards[0],
        		delegate() {
					if(luckydraw.haveExtraCard)
					{
						MenuLayer.WalkInUI(null);


						ViewController.SwitchView( delegate() {
							
							DialogBuilder dialog = new DialogBuilder();

							dialog.AddSubView((MenuIcon.Create( MenuIcon.IconType.REWARD_CARDS )).gameObject);

							dialog.SetMessage(Locale.t("LABEL_180"), 0, 0);
							dialog.AddButton(Locale.t("LABEL_OK"), delegate() {
								List<int> _extraCardList  = luckydraw.extraCard != null
															? new List<int>() { luckydraw.extraCard.cardId }
											                : new List<int>();

								List<int> _extraStackableMonsterList = new List<int>() { luckydraw.extraStackableMonster };

								var luckyDraw_28 = new Luckydraw(
										TOS.DrawMachineType.DIAMOND,
										_extraCardList,
										_extraStackableMonsterList,
										0,
										0,
										luckydraw.afterDrawView,
										false,
										Game.runtimeData.drawMachineEffectType,
										false);
								// isNewCard is checked against the stored collection before
								// AddNewCardList runs.
								Game.runtimeData.isNewCard = !Game.runtimeData.storedCollectedMonstersId.Contains( luckyDraw_28.cards[0].monsterId );                    
								Game.runtimeData.AddNewCardList( luckyDraw_28.cards[0].monsterId );
								var viewData_956 = new View.ViewData();
		                        viewData_956.setParamObject("KEY_LUCKYDRAW_OBJECT", luckyDraw_28 );
			                    ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW, viewData_956);
							});
							dialog.Show();
						});
					}	
					else		
					ViewController.SwitchView(luckydraw.afterDrawView);
        		},
        		false, false);
		}
		else
		{
			// For the element race reward, each drawn card id is removed from the local inventory,
			// and the selection flag and reward id go to the after-draw view; other multi-card
			// draws open the shop results view.
			if(isSelectElemRaceReward)
			{	
				MenuLayer.EnableMenuBackground();
				var viewDataElemRewardCard = new View.ViewData();
				viewDataElemRewardCard.setParamObject("isSelectedReward", isSelectElemRaceReward);
				viewDataElemRewardCard.setParamObject("selectedRewardId", _selectedRewardId);
                List<int> _cards = new List<int>();
                foreach (var _card in luckydraw.cards)
                {
                    Game.runtimeData.user.inventory.cards.Remove(_card.cardId);
                }
				ViewController.SwitchView(luckydraw.afterDrawView, viewDataElemRewardCard);
				
			}
			else 
			{
				var viewData_898 = new View.ViewData();
        		viewData_898.setParamObject("KEY_LUCKYDRAW_OBJECT", luckydraw );
				ViewController.SwitchView(ViewIndex.SHOP_DRAWCARDS_RESULT, viewData_898);
			}
		}
	}
	
	public void PlayEffect()
	{
		// Particles play only for a single-card drag draw or the mode 3 fan; the fourth system is
		// skipped on low-end devices.
		if(mode == 1 && maxDrawCard == 1 || mode == 3)
		{
		Effect1_PS.gameObject.SetActive(true);
        if(!Native.SystemInformation.IsLowEndDevice)//如果不是低端机
        {
            Effect4_PS.Play();
        }
		Effect1_PS.Play();
		Effect2_PS.Play();
		}
	}
	
	public void FlashAudio()
	{
        AudioController.sfx.Play(TOS.SfxId.LUCKYDRAW_DRAW);
	}

    public void FlashAudio2()
    {
        AudioController.sfx.Play(TOS.SfxId.LUCKYDRAW_FLASH);
    }

    public void FlashAudio3()
    {
        AudioController.sfx.Play(TOS.SfxId.LUCKYDRAW_CLOSE);
    }
	
	/// <summary>
	/// Stops the three particle systems, then hides every renderer found under this object.
	/// </summary>
	public void ParticleSystemAndPromptCard()
	{
        Effect1_PS.Stop();//一代粒子
        Effect2_PS.Stop();//二代粒子
        Effect4_PS.Stop();//四代粒子
        Effect1_PS.GetComponent<Renderer>().enabled = false;//一代粒子
        Effect2_PS.GetComponent<Renderer>().enabled = false;//二代粒子
        Effect4_PS.GetComponent<Renderer>().enabled = false;//四代粒子

        Renderer[] tempArray = GetComponentsInChildren<Renderer>();
        
        foreach (Renderer temp in tempArray)
        {
            temp.GetComponent<Renderer>().enabled = false;  	
        }
    }
	
	/// <summary>
	/// Stops Update and hides the border.
	/// </summary>
	public void MenuLayerBack()
	{
        enabled = false;
        border_GO.SetActive(false);
	}
	
	/// <summary>
	/// The option part can take over the wheel sound; otherwise the wheel sound plays on each gear
	/// tick.
	/// </summary>
	private void _GearAudio() {

		if (optionPart != null && optionPart.isOverridingAudio)
			return;

        AudioController.sfx.Play(TOS.SfxId.LUCKYDRAW_WHEEL);
	}
	
	/// <summary>
	/// Starts the eye and head lights 2.6666667 seconds after the coroutine begins.
	/// </summary>
	public IEnumerator EyeLightEffect()
	{
		yield return new WaitForSeconds(2.6666667f);
				eyeLight.Play();
				headLight.Play();
	}
	
	/// <summary>
	/// A single-card draw spawns no dummies.
	/// </summary>
	public void BeginSetDummyCard()
	{
		if( maxDrawCard > 1 ) {
	        SetAllDummyCard(maxDrawCard);
	    }
	}
				
		/// <summary>
		/// Spawns the DummyCardGroup resource number times at the rest position, moving each 132
		/// units down and i units lower in z. Each shadow gets the card-back material mapped to the
		/// left half of its texture, u 0 to 0.5.
		/// </summary>
		void SetAllDummyCard(int number)
		{
			var Gototime = Resources.Load("DummyCardGroup") as GameObject;
			for(int i = 0; i< number;i++)
			{
				GameObject dummyCard = (GameObject)Instantiate(Gototime, _card_position, Quaternion.identity);
				dummyCard.transform.parent = transform;
				dummyCard.transform.Translate(0f, -132f, -i);
				cardList.Add(dummyCard.GetComponent<DummyCard>());
				cardList[i].cardShadow.GetComponent<Renderer>().material = backAndRare1;
				cardList[i].cardShadow.GetComponent<MeshFilter>().mesh.uv = new Vector2[]
                        {
                            new Vector2(0f, 0.0f),
                            new Vector2(0.5f, 0.0f),
                            new Vector2(0f, 1f),
                            new Vector2(0.5f, 1f)
                        };
				
				var rare = Monster.RareType.NORMAL;
                // Rarity comes from the card, or for an ingredient from the monster database; with
                // no cards every dummy is NORMAL, otherwise cards needs at least number entries.
                if (luckydraw.cards.Count > 0)
                {
                    if (!luckydraw.cards[i].isIngredient)
                        rare = luckydraw.cards[i].rare;
                    if(luckydraw.cards[i].isIngredient)
                    	rare = Game.database.monsters[luckydraw.cards[i].monsterId].rare;
                }
            	
				DrawCard_FriendDraw_View.instance.SetCardTexture(cardList[i].card,rare);
				// FAIRYTAIL rarities also texture the shadow.
				switch(rare)
				{
					case Monster.RareType.FAIRYTAIL:
					case Monster.RareType.FAIRYTAIL_NONDIAMOND:
						DrawCard_FriendDraw_View.instance.SetCardTexture(cardList[i].cardShadow,rare);
						break;
				}

            }

        }
		
		/// <summary>
		/// Fan angles are (8 - i*16/count)*maxDrawCard in integer math: 5 cards give 40, 25, 10, -5
		/// and -20. Negatives become 355 and 340 with the card pre-rotated to 359.99. Update is
		/// then re-enabled in mode 3, and ReadyGoToResult plays.
		/// </summary>
		public void AddUpdateEvent()
		{
			
			angleForExpand = new Vector3[cardList.Count];
			for(int i = 0; i < cardList.Count;i++)
			{
				angleForExpand[i] = new Vector3(0, 0, (8 - i*16/cardList.Count)*maxDrawCard);
				if(angleForExpand[i].z < 0)
				{
					cardList[i].rotationPrefeb.eulerAngles = new Vector3 (0, 0, 359.99f);
					angleForExpand[i] = new Vector3(0, 0, 360 + angleForExpand[i].z);
				}
			}
			mode = 3;
			enabled = true;
			animation.Play("ReadyGoToResult");
		}
		
		public void StopFinger()
		{
			DrawCard_FriendDraw_View.KillFinger();
		}
		
		/// <summary>
		/// Lets the option part fire the draw with its own animation, resetting state like a
		/// release past the threshold but without the multi-card chain or the tutorial finger
		/// removal.
		/// </summary>
		public void TriggerDrawCardAction( string animationName ) {

			Effect_Animation.Play(animationName);
            
            drawcard = true;
            _returnspeed = 0.0f;
            _now_pointy = 0.0f;
            pasty = 0.0f;
			enabled = false;
		}
}
