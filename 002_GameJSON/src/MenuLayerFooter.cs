/*
 * Runs the main menu footer. It shows badges on the tab buttons, fades two event icons in and out
 * in turn, keeps a ball-tank stamina display that tweens toward new values, and slides the footer
 * between two y positions. A repeating one-second timer feeds SetStamina. SetStamina compares new
 * values with the _stored fields, and then either sets or tweens the displayed _sta fields; each
 * displayed change remeasures the text widths and recentres the labels. OnEnter and OnExit move
 * the footer between startPositionY and targetPositionY, and the Force methods snap it there
 * without animation.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class MenuLayerFooter : iMonoBehaviour {
	
	/// <summary>
	/// The object that iTween.ValueTo runs on for the three stamina tweens in SetStamina.
	/// </summary>
	public GameObject tweening_GO = null;
	
	public GameObject ballTank_GO = null;
	public GameObject ballTankText_GO = null;
	
	public BallTankShaderControl ballTankShaderControl = null;
	
	/// <summary>
	/// A value of -1 means nothing has been displayed yet, so the first SetStamina call sets these
	/// directly instead of tweening from a sentinel.
	/// </summary>
	private int _staMax = -1;
	private int _staCurrent = -1;
	/// <summary>
	/// The last measured widths of the current and max labels; a change in either triggers
	/// repositionStamina.
	/// </summary>
	private float _staCurrentSizeX;
	private float _staMaxSizeX;
	private float _staPercent = -1;
	
	public tk2dTextMesh staminaCurrent_TM;
	public tk2dTextMesh staminaMax_TM;
	public tk2dTextMesh staminaRenewTime_TM;
	public tk2dSprite fullStamina_Sprite;
	
	public Badge team_Badge = null;
	public Badge inventory_Badge = null;
	public Badge shop_Badge = null;
	public Badge social_Badge = null;
	public Badge checkin_Badge = null;
	
	public tk2dSprite expUpEvent_Sprite = null;
	public tk2dSprite soupUpEvent_Sprite = null;
    public tk2dSprite shopEvent_Sprite = null;
    public tk2dSprite socialEvent_Sprite = null;
    public GameObject newMessage_GO;
	
	public Renderer teamHover_R = null;
	public Renderer inventoryHover_R = null;
	public Renderer shopHover_R = null;
	public Renderer socialHover_R = null;
	public Renderer ballTankHover_R = null;
	public Renderer announcementPopUp_R = null;
	
	private float startPositionY;
	private float targetPositionY;
	
	/// <summary>
	/// The last target values passed to SetStamina, so an identical call returns early. The _sta
	/// fields, by contrast, hold the value shown at each tween step.
	/// </summary>
	private int _storedStaMax = -1;
	private int _storedStaCurrent = -1;
	
	/// <summary>
	/// Kept so SetEventIcon can stop the previous fade coroutine before starting a new one.
	/// </summary>
	private Coroutine _eventIconAnimation = null;

	void OnEnable () {
		Game.UserInfoUpdated();
		
		// Both event icons are hidden in tutorial mode, which also stops any fade loop, since that
		// loop requires both objects to be active.
		if(Game.tutorialMode)
		{	
			expUpEvent_Sprite.gameObject.SetActive(false);
			soupUpEvent_Sprite.gameObject.SetActive(false);
		}
		else
		{	expUpEvent_Sprite.gameObject.SetActive(true);
			soupUpEvent_Sprite.gameObject.SetActive(true);
		}
	}
	
	public void ReloadBadge()
	{
		SetEventIcon();
		// The team badge gets -1 when a new slot flag is set and 0 otherwise.
		team_Badge.SetBadge(Game.runtimeData.user.newSlot ? -1 : 0);
		
		int numNewMonster = 0;
		// The isNewCount of each new stackable monster is added to the new card, rune and essence
		// counts for the inventory badge.
		if (Game.runtimeData.newStackableMonsterList.Count > 0)
		{
			foreach (Game.NewStackableMonster newStackableMonster in Game.runtimeData.newStackableMonsterList)
			{
				numNewMonster += newStackableMonster.isNewCount;
			}
		}
		inventory_Badge.SetBadge(Game.runtimeData.user.newCard +
			Game.runtimeData.user.newRune +
			Game.runtimeData.user.newEssence +
			numNewMonster);
		
		shop_Badge.SetBadge(Game.runtimeData.user.newLuckyDraw);

		bool isFiltered = false;

		isFiltered = FeaturesComm.isFeaturesFiltered("checkin");
		// The check-in badge shows only when a daily check-in is pending and the feature is not
		// filtered; both branches skip a missing badge.
		if (Game.runtimeData.isNewList.dailyCheckin != 0 && !isFiltered) {
			if(checkin_Badge != null)
				checkin_Badge.gameObject.SetActive(true);
		} else {
			if(checkin_Badge != null)
				checkin_Badge.gameObject.SetActive(false);
		}

		// Social state is checked in order: a package reward shows -1 and hides the message
		// object; otherwise new mail shows the message object with badge 0; otherwise guild,
		// questionnaire, reward and friend counts decide.
		if(Game.runtimeData.isNewList.newPackageReward > 0)
		{
			newMessage_GO.SetActive(false);
			social_Badge.SetBadge(-1);
		}
		else
		{
			if (Game.runtimeData.user.newMail != 0)
			{
				newMessage_GO.SetActive(true);
				social_Badge.SetBadge(0);
			}
			else
			{
				newMessage_GO.SetActive(false);
				if(Game.runtimeData.isNewGuildMissionAvailable || Game.runtimeData.isNewList.questionnaire != 0)
				{
					social_Badge.SetBadge(-1);
				}
				
				if(Game.runtimeData.isNewList.newTimelimitedReward > 0 ||  Game.runtimeData.isNewList.newMissionReward > 0 || Game.runtimeData.isNewList.newNormalReward > 0)
				{
					social_Badge.SetBadge(-1);
				}
				else
				{
					social_Badge.SetBadge(Game.runtimeData.user.newFriendRequest + Game.runtimeData.user.newFriend);
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the two event icons one at a time: the active one fades in at 2 alpha per second, so
	/// about 0.5 s, stays at full alpha for about 1 s, then fades out, and the other icon takes
	/// over. The loop ends once either sprite's object is inactive or its component disabled.
	/// SetEventIcon only turns renderers on or off, so it does not end the loop.
	/// </summary>
	private IEnumerator SoulUpAndExpUpAnimation()
	{
		if(!Game.tutorialMode)
		{
			bool animatingExpUp = false;
			bool alphaGoingUp = true;
			float currentAlphaValue = 0;
			soupUpEvent_Sprite.color = new ColorInt(255, 255, 255, 0).color;
			expUpEvent_Sprite.color = new ColorInt(255, 255, 255, 0).color;
			float alpha1StayingTime = 0;
			
			while(soupUpEvent_Sprite.gameObject != null &&  expUpEvent_Sprite.gameObject != null &&
				soupUpEvent_Sprite.gameObject.activeSelf && expUpEvent_Sprite.gameObject.activeSelf && 
				soupUpEvent_Sprite.enabled && expUpEvent_Sprite.enabled)
			{
				// Waits about one frame's time before each step.
				yield return new WaitForSeconds(Time.deltaTime);
				
				if(alphaGoingUp==true)
				{
					currentAlphaValue += Time.deltaTime*2;
					soupUpEvent_Sprite.color = animatingExpUp ? 
						new ColorInt(255, 255, 255, 0).color :
						new ColorInt(255, 255, 255, (int)(currentAlphaValue*255)).color;
					expUpEvent_Sprite.color = animatingExpUp ? 
						new ColorInt(255, 255, 255, (int)(currentAlphaValue*255)).color :
						new ColorInt(255, 255, 255, 0).color;
					
					
					
					// Clamps alpha at 1, then adds up frame time until the one-second hold has
					// passed before the fade-out begins.
					if(currentAlphaValue >= 1)
					{
						currentAlphaValue = 1;
						soupUpEvent_Sprite.color = animatingExpUp ? 
							new ColorInt(255, 255, 255, 0).color :
							new ColorInt(255, 255, 255, 255).color;
						expUpEvent_Sprite.color = animatingExpUp ? 
							new ColorInt(255, 255, 255, 255).color :
							new ColorInt(255, 255, 255, 0).color;
						
						//keep alpha=1 for 1 second
						if(alpha1StayingTime >= 1)
						{
							alpha1StayingTime = 0;
							alphaGoingUp = !alphaGoingUp;
						}
						else
						{
							alpha1StayingTime+= Time.deltaTime;
						}
					}
				}
				else
				{
					currentAlphaValue -= Time.deltaTime*2;
					soupUpEvent_Sprite.color = animatingExpUp ? 
						new ColorInt(255, 255, 255, 0).color :
						new ColorInt(255, 255, 255, (int)(currentAlphaValue*255)).color;
					expUpEvent_Sprite.color = animatingExpUp ? 
						new ColorInt(255, 255, 255, (int)(currentAlphaValue*255)).color:
						new ColorInt(255, 255, 255, 0).color;
					
					// Once fully faded out, the direction flips and animatingExpUp switches which
					// icon the next cycle shows.
					if(currentAlphaValue <= 0 )
					{
						currentAlphaValue = 0;
						alphaGoingUp= !alphaGoingUp;
						animatingExpUp = !animatingExpUp;
						soupUpEvent_Sprite.color = new ColorInt(255, 255, 255, 0).color;
						expUpEvent_Sprite.color = new ColorInt(255, 255, 255, 0).color;
					}
				}
			}
		}
	}
	
	public void SetEventIcon()
	{
		if(!Game.tutorialMode)
		{
			//SoulUp
			expUpEvent_Sprite.GetComponent<Renderer>().enabled = Game.runtimeData.upgradeBonus.HasUpgradeBonus();
			soupUpEvent_Sprite.GetComponent<Renderer>().enabled = Game.runtimeData.soulBonus.HasSoulBonus();
			
			// Each call while both icons are active replaces any running animation, so only one
			// runs at a time.
			if(soupUpEvent_Sprite.gameObject.activeSelf && expUpEvent_Sprite.gameObject.activeSelf && soupUpEvent_Sprite.enabled && expUpEvent_Sprite.enabled)
			{
				if(_eventIconAnimation != null)
					StopCoroutine(_eventIconAnimation);
				_eventIconAnimation = StartCoroutine(SoulUpAndExpUpAnimation());
			}
			
			
			//LuckyDraw
			
			bool hasEvent = false;
			
			foreach(LuckydrawOption luckydrawOption in Game.runtimeData.eventLuckyDrawOptions)
			{
				// A lucky-draw option counts as an event only when its bonus has more than one
				// message.
				if(luckydrawOption.bonus != null && luckydrawOption.bonus.messageList.Count > 1)
				{					
					hasEvent = true;
					break;
				}
			}
			
			// The shop event icon shows if any lucky-draw event, any listed bonus or the merchant
			// flag applies.
			shopEvent_Sprite.GetComponent<Renderer>().enabled = hasEvent || 
				Game.runtimeData.luckyDrawBonus.isAvailable ||	
				Game.runtimeData.diamondStoreBonus.isAvailable ||	
				Game.runtimeData.friendDrawBonus.isAvailable ||	
				Game.runtimeData.staminaBonus.isAvailable ||	
				Game.runtimeData.multiplayStaminaBonus.isAvailable ||
                Game.runtimeData.shouldShowMerchant;
			
			//Social	
			
			socialEvent_Sprite.GetComponent<Renderer>().enabled = Game.runtimeData.inviteOldUserAvailable;
		}
	}
	
	public void SetStaminaTimer() {
		// Cancelling first keeps repeated calls from running more than one timer; the timer ticks
		// at once and then every second.
		CancelInvoke("_AutoRechargeTimer");
		InvokeRepeating("_AutoRechargeTimer", 0, 1);
	}
	private void _AutoRechargeTimer()
	{
		if (Game.runtimeData.user.isStaminaFull == false) {
			// While stamina is not full, nothing is updated during gameplay.
			if (Game.runtimeData.inGamePlay==false) {
                // The countdown is split into minutes and seconds; for example 125 seconds gives
                // "02:05".
                var totalSeconds = Game.runtimeData.user.timeBetweenNextRecharge.TotalSeconds;
					int sec = (int)(totalSeconds % 60);
					int min = (int)(totalSeconds / 60);
					staminaRenewTime_TM.text = string.Format("{0:00}", min) + ":" + string.Format("{0:00}", sec);
					staminaRenewTime_TM.Commit();
	                SetStamina(Game.runtimeData.user.maxStamina, Game.runtimeData.user.currentStamina);
	                
				// The countdown replaces the full-stamina sprite the first time a tick finds
				// stamina not full.
				if (staminaRenewTime_TM.GetComponent<Renderer>().enabled == false) {
					staminaRenewTime_TM.GetComponent<Renderer>().enabled = true;
					fullStamina_Sprite.GetComponent<Renderer>().enabled = false;
				}
			}
		}
		else {
            // When stamina is full, the values are still pushed and the full sprite replaces the
            // countdown.
            SetStamina(Game.runtimeData.user.maxStamina, Game.runtimeData.user.currentStamina);
			if (Game.runtimeData.user.isStaminaFull) {
				fullStamina_Sprite.GetComponent<Renderer>().enabled = true;
				staminaRenewTime_TM.GetComponent<Renderer>().enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Each of max, current and fill percent is set at once the first time (sentinel below 0) and
	/// tweened over 0.4 s after that. For example, current 30 and max 40 give a percent of 0.75,
	/// and a later change to 35 tweens the shown value from 30 to 35.
	/// </summary>
	public void SetStamina(int staMax, int staCurrent) {
		if (_storedStaMax != staMax || _storedStaCurrent != staCurrent) {
			_storedStaMax = staMax;
			_storedStaCurrent = staCurrent;
			var staPercent = (float)staCurrent / (float)staMax;
			if(_staMax < 0) {
				OnStaminaMaxUpdate(staMax);	
			} else if (_staMax != staMax) {
				// iTween passes the boxed tweened value, which is cast back to float and sent to
				// the matching update method.
				iTween.ValueTo(tweening_GO, iTween.Hash("from", _staMax, "to", staMax, "time", 0.4f, "onupdate",new Action<object>(newVal =>{
						OnStaminaMaxUpdate((float)newVal);
					})));
			}
			if (_staCurrent < 0) {
				OnStaminaCurrentUpdate(staCurrent);	
			} else if (_staCurrent != staCurrent) {
				iTween.ValueTo(tweening_GO, iTween.Hash("from", _staCurrent, "to", staCurrent, "time", 0.4f, "onupdate",new Action<object>(newVal =>{
						OnStaminaCurrentUpdate((float)newVal);
					})));
			}
			if (_staPercent < 0 ) {
				OnStaminaPercentUpdate(staPercent);	
			} else if (_staPercent != staPercent) {
				iTween.ValueTo(tweening_GO, iTween.Hash("from", _staPercent, "to", staPercent, "time", 0.4f, "onupdate",new Action<object>(newVal =>{
						OnStaminaPercentUpdate((float)newVal);						
					})));
			}
		}
	}
	
	private void SetStaminaCurrent() {
		// A current value above the max uses a different colour pair from the normal one.
		if(_staCurrent > _staMax ) {
			staminaCurrent_TM.color = new Color(1f,37f/255f,0f);	
			staminaCurrent_TM.color2 = new Color(1f,145f/255f,62f/255f);	
		} else {
			staminaCurrent_TM.color = new Color(206f/255f,193f/255f,138f/255f);	
			staminaCurrent_TM.color2 = new Color(1,1,1);
		}
		staminaCurrent_TM.text =_staCurrent + string.Empty;
		staminaCurrent_TM.Commit();
		
		// Three-digit values shrink the text so it fits the tank.
		if(_staCurrent >= 100) {
			staminaCurrent_TM.transform.localScale = new Vector3(0.42f, 0.42f, 1f);
		}
		
		// The width is read after Commit so it reflects the new text, and the labels are recentred
		// only when it changed.
		if(_staCurrentSizeX != staminaCurrent_TM.GetComponent<Renderer>().bounds.size.x) {
			_staCurrentSizeX = staminaCurrent_TM.GetComponent<Renderer>().bounds.size.x;
			repositionStamina();
		}
	}
	
	private void SetStaminaMax() {
		staminaMax_TM.text = "/" + _staMax;
		staminaMax_TM.Commit();
		
		if(_staMax >= 100) {
			staminaMax_TM.transform.localScale = new Vector3(0.42f, 0.42f, 1f);
		}
		if(_staMaxSizeX != staminaMax_TM.GetComponent<Renderer>().bounds.size.x) {
			_staMaxSizeX = staminaMax_TM.GetComponent<Renderer>().bounds.size.x;
			repositionStamina();
		}
	}
	
	private void SetStaminaPercent() {	
		ballTankShaderControl.AjustFilledPercent(_staPercent);	
	}
	
	/// <summary>
	/// Centres the two labels together inside the tank's width. For example, a tank 100 wide with
	/// labels 20 and 30 wide starts at 25, and the max label goes at 45 plus the
	/// WORLDMAP_STAMINA_MAX_X gap.
	/// </summary>
	private void repositionStamina() {
		float contentSize = _staCurrentSizeX + _staMaxSizeX;
		float startPosition = (ballTank_GO.GetComponent<Renderer>().bounds.size.x - contentSize) / 2;
		Vector3 staminaMax_TM_local = staminaMax_TM.transform.localPosition;
		Vector3 staminaCurrent_TM_local = staminaCurrent_TM.transform.localPosition;
		staminaCurrent_TM.transform.localPosition = new Vector3(
			startPosition, 
			staminaCurrent_TM_local.y,
			staminaCurrent_TM_local.z);
		staminaMax_TM.transform.localPosition = new Vector3(
			startPosition + _staCurrentSizeX + Common.WORLDMAP_STAMINA_MAX_X, 
			staminaMax_TM_local.y,
			staminaMax_TM_local.z);
	}
	
	private void OnStaminaCurrentUpdate(float staCurrent) {
		// Tweened floats are truncated, so 47.8 shows as 47.
		_staCurrent = (int)staCurrent;	
		SetStaminaCurrent();	
	}
	
	private void OnStaminaMaxUpdate(float staMax) {
		_staMax = (int)staMax;
		SetStaminaMax();
	}
	
	private void OnStaminaPercentUpdate(float staPercent) {
		_staPercent = staPercent;
		SetStaminaPercent();
	}
	
	public void OnExit(float delay){
		
		// Stopping tweens first lets the footer snap to its shown position and then ease to
		// startPositionY over 0.3 s after the delay.
		iTween.Stop(gameObject);
		
		transform.localPosition = new Vector3(transform.localPosition.x,targetPositionY, transform.localPosition.z);
		iTween.MoveTo(gameObject,iTween.Hash("y",startPositionY,"islocal",true,"time", 0.3f, "easetype",iTween.EaseType.easeInCubic, "delay", delay));
	}
	
	public void ForceOut(){
		
		iTween.Stop(gameObject);
		
		// Snaps straight to startPositionY with no animation.
		transform.localPosition = new Vector3(transform.localPosition.x,startPositionY, transform.localPosition.z);
	}
	
	/// <summary>
	/// Returns the 0.3 s move time, which does not include the delay, so callers can schedule what
	/// follows.
	/// </summary>
	public float OnEnter(float delay){
		Vector3 localPosition = transform.localPosition;
		iTween.Stop(gameObject);
		
		transform.localPosition = new Vector3(localPosition.x,startPositionY, localPosition.z);
		iTween.MoveTo(gameObject,iTween.Hash("y",targetPositionY,"islocal",true,"time", 0.3f, "easetype",iTween.EaseType.easeOutCubic, "delay", delay));
		return 0.3f;
	}
	
	public void ForceIn(){
		iTween.Stop(gameObject);
		
		// Snaps straight to targetPositionY with no animation.
		transform.localPosition = new Vector3(transform.localPosition.x,targetPositionY, transform.localPosition.z);
	}
}
