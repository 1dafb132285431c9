/*
 * Drives a guild header UI: guild name, level, experience bar, member-count bar, emblem icon with
 * a join-request badge, and one shared counter label that shows gold, keys or a guild-warfare
 * score. Awake stores the single instance in a static field and wires three tap toggles. Outside
 * code then pushes data through the static UpdateInfo overloads, which forward to the instance.
 * Most setters cache their last value and skip redrawing when nothing changed. Two static flags
 * record which counter is shown, so the choice carries over to a later header instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MenuLayerGuildHeader : iMonoBehaviour{
	/// <summary>
	/// Set by Awake. The static entry points route through it, so they need Awake to have run
	/// first.
	/// </summary>
	static MenuLayerGuildHeader _instance;
	public MenuLayerGuildHeader instance;
	public Button expInfo_Btn;
	public Button activeRateInfo_Btn;
	public Button keyGoldInfo_Btn;
	/// <summary>
	/// isKeyShow true with isScoreShow false means keys are shown, both false means gold, and
	/// isScoreShow true means the warfare score.
	/// </summary>
	static bool isKeyShow = true;
	
	public TextContent	activeRateInfo;
	public TextContent	guildName_TC;

	public tk2dTextMesh level_TM;
	public tk2dTextMesh exp_TM;
	public tk2dTextMesh activeRate_TM;
	public tk2dTextMesh expPercentage_TM;
	public tk2dTextMesh gold_TM;

	EmblemIcon			emblemIcon;
	public tk2dSprite gold_sprite;
	public tk2dSprite key_sprite;
	public tk2dSprite warFareScore_sprite;
	public Transform menuIconContainer_T;
	public ProgressBar expProgressBar;
	public bool expBarSetupDone = false;
	public ProgressBar activeRateProgressBar;
	public bool activeRateBarSetupDone = false;
	public ParticleSystem activeRate_PS;
	public tk2dSprite		activeRate_Deco;
	Badge badge;
	public ResourcesManager.TextureLoader.LiquidableAssets[] guildAssets;
	Guild guild;
	public void Awake( ) {
		_instance = this;

		// The percentage starts visible and the absolute count hidden. Each tap copies one
		// renderer's state onto the other and inverts the second, so the two swap.
		exp_TM.GetComponent<Renderer>().enabled = false;
		expPercentage_TM.GetComponent<Renderer>().enabled = true;
		expInfo_Btn.onTap += ()=>{
			AudioController.sfx.Play(TOS.SfxId.OPTION_ON);
			exp_TM.GetComponent<Renderer>().enabled = expPercentage_TM.GetComponent<Renderer>().enabled;
			expPercentage_TM.GetComponent<Renderer>().enabled = !exp_TM.GetComponent<Renderer>().enabled;
		};
		
		// The info text starts hidden. Each tap flips the member count and gives the info text the
		// count's old state, so the two alternate.
		activeRateInfo.renderer.enabled = false;
		activeRateInfo_Btn.onTap += ()=>{
			AudioController.sfx.Play(TOS.SfxId.OPTION_ON);
			activeRateInfo.renderer.enabled = activeRate_TM.GetComponent<Renderer>().enabled;
			activeRate_TM.GetComponent<Renderer>().enabled = !activeRate_TM.GetComponent<Renderer>().enabled;
		};

		// Taps go from keys to gold and from gold to keys, both drawn without animation. While the
		// score is shown, a tap redraws the score. Nothing happens when the user has no guild.
		keyGoldInfo_Btn.onTap += ()=>{
			AudioController.sfx.Play(TOS.SfxId.OPTION_ON);
			if (Game.runtimeData.user.guild != null) {
				if (isKeyShow) {
					SetGold(Game.runtimeData.user.guild.coins,false);
				}
				else if(isScoreShow){
					SetGuildWarfareScore(GuildWarfareManager.GetInstance().warfareUser.guildScore);
				}
				else {
					SetKey(Game.runtimeData.user.guild,false);
				}
			}
		};
	}

	/// <summary>
	/// A null guild is ignored, and the header keeps its current contents.
	/// </summary>
	public static void UpdateInfo(Guild guild){
		if(guild == null)
			return;
		_instance._UpdateInfo(guild);
	}

	/// <summary>
	/// Forces the texture reload, unlike the unforced check inside each guild update.
	/// </summary>
	public static void UpdateTexture(){
		_instance._CheckAssets(true);
	}

	public static void UpdateInfo(GuildWarfareUser warfareUser){
		if(warfareUser == null)
			return;
		_instance._UpdateInfo(warfareUser);
	}
	
	void _UpdateInfo(Guild guild){
		_CheckAssets(false);
		SetTitle(guild.name,guild.emblem.isLighten);
		// AS WORLD GUILD
		if (guild.isWorldGuild) {
			_UpdateAsWorldGuild(guild);
		}
		else {
			_UpdateAsNormalGuild(guild);
			SetRank(guild.level);
			// Keeps the current counter mode. Keys and gold animate from the old value, while a
			// shown score is replaced by the key count drawn directly, which also clears the score
			// flag.
			if (isKeyShow) {
				SetKey(guild,true);
			}
			else if (isScoreShow) {
				SetKey(guild,false);
			}
			else {
				SetGold(guild.coins,true);				
			}
			SetExp(guild.exp,guild.maxExp);
			SetOnlineCount(guild.memberCount, guild.maxMember);
		}
		// Runs before the tap handler and badge because both use emblemIcon, which SetIcon creates
		// on its first non-null emblem.
		SetIcon(guild.emblem);
		// Assigned rather than added, so each update replaces the handler and a tap opens the
		// panel for the latest guild.
		emblemIcon.onTap = ()=>{
			_PromptGuildInfoPanel(guild);
		};

		SetBadgeForEmblem(GetGuildRequest());

	}

	void _UpdateInfo(GuildWarfareUser warfareUser){
		SetGuildWarfareScore (warfareUser.guildScore);
	}
	
	/// <summary>
	/// Reads the total from the user's JSON guild, not from the guild passed to the update, and
	/// turns negative totals into 0.
	/// </summary>
	int GetGuildRequest() {
		return Game.runtimeData.userJson.user.guild.totalRequests > 0 ? Game.runtimeData.userJson.user.guild.totalRequests : 0; 
	}

	public void SetBadgeForEmblem(int num){
		// Members who cannot accept join requests get no badge.
		if (Game.runtimeData.user.guildPremession.acceptJoinRequest == false)
			return;
		// The badge is created once and parented to the emblem icon. After that, only its number
		// changes.
		if (badge == null) {
				badge = ResourcesManager.PrefabLoader.Load<Badge>(ResourcesManager.PrefabLoader.ID.Badge_Prefab);
				badge.transform.parent = emblemIcon.transform;
				badge.transform.localScale = new Vector3(0.66f,0.66f,1f);
				badge.transform.localPosition = new Vector3(100f,-30f,-5f);
			}
		badge.SetBadge(num);
	}

	string _guildName = string.Empty;
	void SetTitle(string guildName , bool isLighten){
		if (_guildName != guildName) {
			_guildName = guildName;
			guildName_TC.Text = guildName;
		}
	}

	/// <summary>
	/// -1 never matches a real level, so the first call always writes.
	/// </summary>
	int _rank = -1;
	void SetRank(int rank){
		if (_rank != rank) {
			_rank = rank;
			level_TM.text = rank.ToString();
			level_TM.Commit();			
		}
	}

	int _currentExp = -1;
	int _maxExp = -1;
	void SetExp(int currentExp, int maxExp){
		if (_currentExp != currentExp || _maxExp != maxExp) {
			_currentExp = currentExp;
			_maxExp = maxExp;
			// The fixed large pair sets the reference width. A real value wider than it is shrunk
			// to fit.
			ScaleInsideTextMesh(exp_TM,Common.number(currentExp)+"/"+Common.number(maxExp),Common.number(2345678)+"/"+Common.number(9999999));
			// The percentage is floored, so 150/400 (37.5) shows 37%. It is not clamped, so
			// 500/400 shows 125%.
			expPercentage_TM.text = Mathf.FloorToInt((float)currentExp/(float)maxExp * 100) + "%";
			expPercentage_TM.Commit();
			if (expBarSetupDone == false) {
				expBarSetupDone = true;
				expProgressBar.Setup(expProgressBar.transform,new Rect(24f,10f,180f,22f),new Vector2(230f,42f));
			}
			// The bar fill is clamped to 0..100 even when the text goes past it, so 500/400 fills
			// to 100.
			expProgressBar.ChangeTo(Mathf.Clamp((float)currentExp/(float)maxExp,0,1)*100f,true,.4f);
		}
	}

	/// <summary>
	/// Holds each mesh's scale from its first fit, so every fit starts from that scale and repeated
	/// shrinking never compounds.
	/// </summary>
	Dictionary<tk2dTextMesh, Vector3> _baseScales = new Dictionary<tk2dTextMesh, Vector3>();

	/// <summary>
	/// Lays out the widest expected string first, then the real one. If the real text is wider,
	/// both axes are scaled by the ratio. For example, 200 reference width against 250 real width
	/// gives a scale of 0.8. The scale never goes above the label's first scale.
	/// </summary>
	void ScaleInsideTextMesh(tk2dTextMesh tc, string originText, string referenceText){
		Vector3 baseScale;
		if (!_baseScales.TryGetValue(tc, out baseScale)) {
			baseScale = tc.scale;
			_baseScales[tc] = baseScale;
		}
		// Restores the base scale before measuring, so both widths are taken at the same scale
		// whatever an earlier call left behind.
		tc.scale = baseScale;
		tc.text = referenceText;
		tc.Commit();
		float referenceWidth = tc.gameObject.GetComponent<Renderer>().bounds.size.x;
		tc.text = originText;
		tc.Commit();
		float targetWidth = tc.gameObject.GetComponent<Renderer>().bounds.size.x;
		// Shorter text keeps the base scale and is never enlarged.
		if(targetWidth>referenceWidth){
			tc.scale = new Vector3(referenceWidth/targetWidth*tc.scale.x,referenceWidth/targetWidth*tc.scale.y,1);
			tc.Commit();
		}
	}
	
	/// <summary>
	/// Only the member count is compared, so a change to maxCount alone does not redraw the text or
	/// the bar.
	/// </summary>
	float _memberCount = -1;
	void SetOnlineCount(int memberCount, int maxCount){
		if (_memberCount != memberCount) {
			_memberCount = memberCount;
			activeRate_TM.text = memberCount + "/" + maxCount;
			activeRate_TM.Commit();
			if (activeRateBarSetupDone == false) {
				activeRateBarSetupDone = true;
				activeRateProgressBar.Setup(activeRateProgressBar.transform,new Rect(24f,10f,180f,22f),new Vector2(230f,42f));
			}
			// The fill is members over capacity as a percent; for example, 15 of 30 gives 50.
			activeRateProgressBar.ChangeTo(((float)memberCount/(float)maxCount)*100f,true,.4f);
		}
	}

	float _currentActiveRate = -1;
	/// <summary>
	/// Shares activeRate_TM and the bar with SetOnlineCount, so whichever runs last owns the label.
	/// The rate is rounded up, so 42.3 shows 43%.
	/// </summary>
	void SetActiveRate(float currentActiveRate){
		if (_currentActiveRate != currentActiveRate) {
			_currentActiveRate = currentActiveRate;
			activeRate_TM.text = Mathf.CeilToInt(currentActiveRate) + "%";
			activeRate_TM.Commit();
			if (activeRateBarSetupDone == false) {
				activeRateBarSetupDone = true;
				activeRateProgressBar.Setup(activeRateProgressBar.transform,new Rect(24f,10f,180f,22f),new Vector2(230f,42f));
			}
			activeRateProgressBar.ChangeTo(currentActiveRate,true,.4f);
		}
	}

	int _coin = -1;
	public void SetGold(int coin,bool update = true){
		// The count animates only when gold was already on screen and update is true. Switching
		// from keys or score, or passing update false, writes the value at once.
		if (isKeyShow == false && isScoreShow == false && update) {
			if (_coin != coin) {
				// iTween eases from the cached value to the new one over 0.4 seconds on this
				// object and rewrites the label on each update.
				iTween.ValueTo(gameObject, iTween.Hash("from", _coin, "to", coin, "time", 0.4f,"onupdate", (System.Action<object>)((newVal) => {
					gold_TM.text = Common.number(Mathf.CeilToInt((float)newVal));
					gold_TM.Commit();
				})));
				// Cached when the tween starts, so a second call during the tween compares against
				// the target value.
				_coin = coin;
			}
		}
		else {
			gold_TM.text = Common.number(Mathf.CeilToInt((float)coin));
			gold_TM.Commit();
			_coin = coin;
		}
		gold_sprite.gameObject.SetActive(true);
		key_sprite.gameObject.SetActive(false);
		warFareScore_sprite.gameObject.SetActive(false);
		isKeyShow = false;
		isScoreShow = false;
	}

	int _key = -1;
	int _maxkey = -1;
	public void SetKeyAlwaysShow(){
		if (Game.runtimeData.user.guild != null) {
			SetKey(Game.runtimeData.user.guild,false);
		}
	}
	public void SetKey(Guild guild,bool update = true){
		// The key count comes from the user's inventory. The guild only supplies the maximum.
		int coin = Game.runtimeData.user.inventory.ItemCount(Core.Config.GuildSetting.keyItemIndex);
		int maxkey = guild.maxItemAmount;
		// Follows the same rule as SetGold: it animates only if keys were already shown and update
		// is true, and it redraws only if the count or the maximum changed.
		if (isKeyShow && update) {
			if (_key != coin || _maxkey != maxkey) {
				iTween.ValueTo(gameObject, iTween.Hash("from", _key, "to", coin, "time", 0.4f,"onupdate", (System.Action<object>)((newVal) => {
					// guild.maxItemAmount is read again on every tween update.
					gold_TM.text = Common.number(Mathf.CeilToInt((float)newVal)) + "/" + Common.number(guild.maxItemAmount);
					gold_TM.Commit();
				})));
				_key = coin;
				_maxkey = maxkey;
			}
		}
		else {
			gold_TM.text = Common.number(Mathf.CeilToInt((float)coin)) + "/" + Common.number(guild.maxItemAmount);
			gold_TM.Commit();
			_key = coin;
			_maxkey = maxkey;
		}
		gold_sprite.gameObject.SetActive(false);
		key_sprite.gameObject.SetActive(true);
		warFareScore_sprite.gameObject.SetActive(false);
		isKeyShow = true;
		isScoreShow = false;
	}


	/// <summary>
	/// Starts false, so together with isKeyShow the key count is the default mode.
	/// </summary>
	static bool isScoreShow = false;
	public void SetGuildWarfareScore(int score){
		// Written as a plain integer, without Common.number, caching or animation.
		gold_TM.text = score +"";
		gold_TM.Commit();
		gold_sprite.gameObject.SetActive(false);
		key_sprite.gameObject.SetActive(false);
		warFareScore_sprite.gameObject.SetActive(true);
		isKeyShow = false;
		isScoreShow = true;
	}

	void _PromptGuildInfoPanel(Guild guild){
		// Tapping a world guild's emblem opens no option panel.
		if (guild.isWorldGuild)
			return;
		AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
		// Options appear in the order they are added. Permissions decide the first entries, while
		// the showroom and quit entries are always added.
		List<GuildOptionPanel.Option> options = new List<GuildOptionPanel.Option>() ;
		if (Game.runtimeData.user.guildPremession.acceptJoinRequest) {
			// Shows the clamped request total. On tap it switches view and fetches the requests:
			// on success it opens the confirm view; otherwise it runs Flow.NoListReturn and then
			// the guild main view.
			options.Add(new GuildOptionPanel.Option(Locale.t ("LABEL_194"),delegate {
				AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
				ViewController.SwitchView(()=>{
					Game.GuildSystem.GetRequests(()=>{
						ViewController.SwitchView(ViewIndex.GUILD_REQUEST_CONFIRM);
					},()=>{
						Flow.NoListReturn(()=>{
							ViewController.SwitchView(ViewIndex.GUILD_MAIN);
						});
					});
				});
			},true,GetGuildRequest()));
		}
		
		if (Game.runtimeData.user.guildPremession.setEmblem) {
			options.Add(new GuildOptionPanel.Option(Locale.t ("LABEL_206"),delegate {
				AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
				// A new emblem is stored before the upload view opens.
				Game.runtimeData.guildStoredEmblem = new GuildEmblem();
				ViewController.SwitchView(ViewIndex.GUILD_EDIT_UPLOADAVATER);
			}));
		}

		// With emblem permission, the description option carries a NEW badge while the description
		// is null or empty. Without that permission, a different label opens the same view.
		if (Game.runtimeData.user.guildPremession.setEmblem) {
			string badgeText =null;
			if(Game.runtimeData.user.guild.description == null || Game.runtimeData.user.guild.description == string.Empty){
				badgeText = "NEW";
			}
			options.Add(new GuildOptionPanel.Option(Locale.t ("LABEL_910"),delegate {
				AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
				ViewController.SwitchView(ViewIndex.GUILD_EDIT_DESCRIPTION);
			},badgeText));
		}
		else
		{
			options.Add(new GuildOptionPanel.Option(Locale.t ("LABEL_909"),delegate {
				AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
				ViewController.SwitchView(ViewIndex.GUILD_EDIT_DESCRIPTION);
			}));
		}


		// Fetches the showroom data first. On failure, a network-failure dialog leads back to the
		// guild main view.
		options.Add(new GuildOptionPanel.Option(Locale.t("LABEL_695"), delegate {
			AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
			ViewController.SwitchView(()=>{
				Game.RequestGuildShowRoomInfo(()=>{
					ViewController.SwitchView(ViewIndex.GUILD_EXHIBIT_LIST);
				},()=>{
					PresetDialog.Create.Network_Failed(()=>{ViewController.SwitchView(ViewIndex.GUILD_MAIN);}).Show();
				});
			});
		}));
		
		options.Add(new GuildOptionPanel.Option(Locale.t ("LABEL_197"),delegate {
			AudioController.sfx.Play (TOS.SfxId.MENUOPTION_CLICK);
			ViewController.SwitchView(ViewIndex.GUILD_QUIT);
		}));

		
		GuildOptionPanel panel = ResourcesManager.PrefabLoader.Load<GuildOptionPanel>(ResourcesManager.PrefabLoader.ID.GuildOptionPanel_Prefab);
		panel.Prompt(Game.runtimeData.user, guild, 	options);
	}
	
	/// <summary>
	/// Hides the level, experience and member texts, switches the bars and decor to stone sprites,
	/// pins both bars at 100 and disables all three info buttons.
	/// </summary>
	private void _UpdateAsWorldGuild(Guild guild){
		level_TM.gameObject.SetActive(false);
		exp_TM.gameObject.SetActive(false);
		expPercentage_TM.gameObject.SetActive(false);
		activeRate_TM.gameObject.SetActive(false);
		expProgressBar.hp_9Sprtie.SetSprite("HpBar-Stone");
		activeRateProgressBar.hp_9Sprtie.SetSprite("HpBar-Stone");
		activeRate_PS.gameObject.SetActive(false);
		activeRateInfo.gameObject.SetActive(false);
		activeRate_Deco.SetSprite("HpBar-Decor");
		expInfo_Btn.enable = false;
		activeRateInfo_Btn.enable = false;
		keyGoldInfo_Btn.enable = false;
		expProgressBar.ChangeTo(100f,false,.4f);
		activeRateProgressBar.ChangeTo(100f,false,.4f);
		// With update true, this animates only when keys were already the mode. Otherwise it draws
		// the key count directly in place of gold or score.
		SetKey(guild,true);
	}
	
	/// <summary>
	/// Reverses every change made by _UpdateAsWorldGuild. Bar fills are left to SetExp and
	/// SetOnlineCount.
	/// </summary>
	private void _UpdateAsNormalGuild(Guild guild){
		level_TM.gameObject.SetActive(true);
		exp_TM.gameObject.SetActive(true);
		expPercentage_TM.gameObject.SetActive(true);
		activeRate_TM.gameObject.SetActive(true);
		expProgressBar.hp_9Sprtie.SetSprite("HpBar-Full");
		activeRateProgressBar.hp_9Sprtie.SetSprite("HpBar-Full");
		activeRate_PS.gameObject.SetActive(true);
		activeRateInfo.gameObject.SetActive(true);
		activeRate_Deco.SetSprite("ActiveRateBar-Decor");
		expInfo_Btn.enable = true;
		activeRateInfo_Btn.enable = true;
		keyGoldInfo_Btn.enable = true;
	}

	void SetIcon(GuildEmblem data){
		// A null emblem leaves any existing icon unchanged.
		if (data != null) {
			// The icon is created once under menuIconContainer_T and re-initialised on later
			// calls.
			if(emblemIcon == null){
				emblemIcon = EmblemIcon.Create(data,menuIconContainer_T);
			}
			else{
				emblemIcon.Init(data);
			}
			
			emblemIcon.SetType(EmblemIcon.Type.FLAG);
			emblemIcon.enable = true;
			emblemIcon.collection_s = null;
		}
	}

	/// <summary>
	/// These are local Y positions. OnEnter moves the header from start to target, and OnExit moves
	/// it back.
	/// </summary>
	public float startPositionY;
	public float targetPositionY;
	public void OnExit(float delay){
		// Stopping clears every tween on this object, including any counter tween from SetGold or
		// SetKey. The snap to target makes the slide always begin from the same place.
		iTween.Stop(gameObject);
		transform.localPosition = new Vector3(transform.localPosition.x,targetPositionY,transform.localPosition.z);
		iTween.MoveTo(gameObject, iTween.Hash("y",startPositionY,"islocal",true, "time",.3f,"easetype",iTween.EaseType.easeInCubic,"delay",delay));
		// Resets the counter to keys, drawn directly for the user's current guild.
		SetKey(Game.runtimeData.user.guild,false);
	}

	public void ForceOut(){
		iTween.Stop(gameObject);
		transform.localPosition = new Vector3(transform.localPosition.x,startPositionY,transform.localPosition.z);
	}

	public void OnEnter(float delay){
		// Snaps to start first, so the 0.3-second ease-out covers the full distance after the
		// delay.
		iTween.Stop(gameObject);
		transform.localPosition = new Vector3(transform.localPosition.x,startPositionY,transform.localPosition.z);
		iTween.MoveTo(gameObject, iTween.Hash("y",targetPositionY,"islocal",true, "time",.3f,"easetype",iTween.EaseType.easeOutCubic,"delay",delay));
	}

	public void ForceIn(){
		iTween.Stop(gameObject);
		transform.localPosition = new Vector3(transform.localPosition.x,targetPositionY,transform.localPosition.z);
	}
	
	/// <summary>
	/// forceUpate goes straight to the texture loader along with guildAssets.
	/// </summary>
	void _CheckAssets(bool forceUpate){
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(guildAssets ,forceUpate);
	}
}
