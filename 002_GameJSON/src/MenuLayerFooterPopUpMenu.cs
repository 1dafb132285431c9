/*
 * Shows and hides a pop-up panel of footer shortcut buttons, each of which opens another game
 * view. ShowOptions clears the buttons' tap, finger-down, finger-up and finger-move delegates,
 * makes every sprite in ButtonSprites transparent, activates the panel and starts
 * ShowButtonAnimation. That coroutine tints each feature button as available or greyed from the
 * current game and guild state and turns event labels on or off. It then fades the sprites in, and
 * only after the fade does it attach input handlers, so touches during the fade do nothing. A
 * finger-up handler usually calls HideOptions with a continuation: HideOptions clears the
 * delegates again, and HideOptionsDelay fades the sprites out, deactivates the panel and then runs
 * the continuation that switches views.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TOS;

public class MenuLayerFooterPopUpMenu : MonoBehaviour
{
	public tk2dSprite IdleButtonSprite;
	/// <summary>
	/// Made active by ShowOptions and inactive at the end of HideOptionsDelay, just before the
	/// continuation runs.
	/// </summary>
	public GameObject OptionsPanel;
	
	public Button AnnouncementButton;
	public Button ContactUsButton;
	public Button MissionButton;
	public Button GuildExhibitButton;
	public Button MonsterCollectionButton;
	public Button MerchantButton;
	public Button SinglePlayerPVEButton;
	public Button GuildPVEButton;
	public Button GuildWarfareButton;
	public Button GiftPackButton;
	public Button PanelButton;
	public Button PartyModeButton;
	
	/// <summary>
	/// Sprites faded together on show and hide. Their order in the list sets the stagger of the
	/// fade-in: each later entry starts becoming visible slightly after the one before it.
	/// </summary>
	public List<tk2dSprite> ButtonSprites;
	/// <summary>
	/// Each feature's main sprite is tinted grey (0.5) when ShowButtonAnimation finds the feature
	/// unavailable and white otherwise. Its event label is shown only under the conditions checked
	/// there.
	/// </summary>
	public tk2dSprite SinglePlayerPVESprite;
	public tk2dSprite SinglePlayerPVESpriteEventLabel;
	public tk2dSprite GuildPVESprite;
	public tk2dSprite GuildPVESpriteEventLabel;
	public tk2dSprite GuildWarfareSprite;
	public tk2dSprite GuildWarfareSpriteEventLabel;
	public tk2dSprite GiftPackSprite;
	public tk2dSprite GiftPackSpriteEventLabel;
	public tk2dSprite MerchantEventLabel;
	public tk2dSprite PartyModeSprite;
	public tk2dSprite PartyModeSpirteEventLabel;
	/// <summary>
	/// The three owl labels act as one combined indicator. ShowButtonAnimation hides them, then
	/// shows them again if any single-player, guild warfare, guild PVE, merchant or party mode
	/// label condition holds.
	/// </summary>
	public tk2dSprite OwlSpriteEventLabel;
	public tk2dSprite OwlSpriteEventLabel2;
	public tk2dSprite OwlSpriteEventLabel3;
	/// <summary>
	/// Shows the localized name of the button under the finger. It is emptied when the menu opens
	/// and when the finger leaves a button.
	/// </summary>
	public TextMesh CurrentlySelectedTitle;
	public Animator Animator;
	/// <summary>
	/// Both texts receive the same localized string and are shown only when the user has no guild,
	/// that is when guildId is 0 or guild is null.
	/// </summary>
	public GameObject NotGuildText;
	public GameObject NotGuildText2;
	
	/// <summary>
	/// Opening the menu always passes through here. The coroutine adds handlers with +=, so
	/// clearing the delegates first keeps a second opening from stacking another copy of each
	/// handler onto the same buttons.
	/// </summary>
	public void ShowOptions()
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		CurrentlySelectedTitle.text = string.Empty;

		ButtonSprites.ForEach(s=> {
			// Alpha 0 hides every button before the panel appears. White RGB is the default tint,
			// which ShowButtonAnimation replaces with grey for the buttons it disables.
			s.color = new Color(1f, 1f, 1f, 0f);
		});
		OptionsPanel.SetActive (true);
		PanelButton.onTap = null;
		AnnouncementButton.onTap = null;
		ContactUsButton.onTap = null;
		GuildExhibitButton.onTap = null;
		MonsterCollectionButton.onTap = null;
		MerchantButton.onTap = null;
		SinglePlayerPVEButton.onTap = null;
		GuildPVEButton.onTap = null;
		MissionButton.onTap = null;
		GuildWarfareButton.onTap = null;
		GiftPackButton.onTap = null;
		PartyModeButton.onTap = null;
		PanelButton.onFingerDown = null;
		AnnouncementButton.onFingerDown = null;
		ContactUsButton.onFingerDown = null;
		GuildExhibitButton.onFingerDown = null;
		MonsterCollectionButton.onFingerDown = null;
		MerchantButton.onFingerDown = null;
		SinglePlayerPVEButton.onFingerDown = null;
		GuildPVEButton.onFingerDown = null;
		MissionButton.onFingerDown = null;
		GuildWarfareButton.onFingerDown = null;
		GiftPackButton.onFingerDown = null;
		PartyModeButton.onFingerDown = null;
		PanelButton.onFingerUp = null;
		AnnouncementButton.onFingerUp = null;
		ContactUsButton.onFingerUp = null;
		GuildExhibitButton.onFingerUp = null;
		MonsterCollectionButton.onFingerUp = null;
		MerchantButton.onFingerUp = null;
		SinglePlayerPVEButton.onFingerUp = null;
		GuildPVEButton.onFingerUp = null;
		MissionButton.onFingerUp = null;
		GuildWarfareButton.onFingerUp = null;
		GiftPackButton.onFingerUp = null;
		PartyModeButton.onFingerUp = null;
		PanelButton.onFingerMove = null;
		AnnouncementButton.onFingerMove = null;
		ContactUsButton.onFingerMove = null;
		GuildExhibitButton.onFingerMove = null;
		MonsterCollectionButton.onFingerMove = null;
		MerchantButton.onFingerMove = null;
		SinglePlayerPVEButton.onFingerMove = null;
		GuildPVEButton.onFingerMove = null;
		MissionButton.onFingerMove = null;
		GuildWarfareButton.onFingerMove = null;
		GiftPackButton.onFingerMove = null;
		PartyModeButton.onFingerMove = null;

		// StartCoroutine runs the coroutine's state checks at once, up to its first yield; the
		// fade and the handler wiring follow over later frames.
		StartCoroutine (ShowButtonAnimation ());
	}

	/// <summary>
	/// Does three jobs in order: tints the sprites and sets labels, fades the sprites in over about
	/// 0.3 seconds, then attaches the input handlers. A feature that is tinted grey gets no
	/// handlers, because the later wiring uses the same conditions.
	/// </summary>
	private IEnumerator ShowButtonAnimation()
	{		
		// Hidden first so that the feature blocks below only ever switch them on. As a result,
		// they end up visible when at least one event label condition is met.
		OwlSpriteEventLabel.gameObject.SetActive (false);
		OwlSpriteEventLabel2.gameObject.SetActive (false);
		OwlSpriteEventLabel3.gameObject.SetActive (false);

		// There are three outcomes. If the feature has not started, or has neither rewards nor
		// missions enabled, the sprite is grey with no label. If it has started with rewards only,
		// the sprite is white with no label. If missions are enabled, the sprite is white with its
		// label and the owl labels. Alpha stays 0 in every branch so the fade loop alone controls
		// visibility.
		if (!SinglePlayerPVEController.getInstance ().started || (!SinglePlayerPVEController.getInstance ().isRewardEnabled && !SinglePlayerPVEController.getInstance ().isMissionEnabled)) {
			SinglePlayerPVESprite.color = new Color (0.5f, 0.5f, 0.5f, 0f);
			SinglePlayerPVESpriteEventLabel.gameObject.SetActive (false);
		} else {

			if (!SinglePlayerPVEController.getInstance ().isMissionEnabled) {

				SinglePlayerPVESprite.color = new Color (1f, 1f, 1f, 0f);
				SinglePlayerPVESpriteEventLabel.gameObject.SetActive (false);

			} else {

				SinglePlayerPVESprite.color = new Color (1f, 1f, 1f, 0f);
				SinglePlayerPVESpriteEventLabel.gameObject.SetActive (true);

				OwlSpriteEventLabel.gameObject.SetActive (true);
				OwlSpriteEventLabel2.gameObject.SetActive (true);
				OwlSpriteEventLabel3.gameObject.SetActive (true);
			}
		}

		// Guild warfare is greyed only when the user has no guild. GuildWarfareManager's isEnabled
		// decides only whether its event label appears.
		if (Game.runtimeData.user.guildId == 0 || Game.runtimeData.user.guild == null) {
			GuildWarfareSprite.color = new Color(0.5f, 0.5f, 0.5f, 0f);
			GuildWarfareSpriteEventLabel.gameObject.SetActive (false);
		} else {

			if (!GuildWarfareManager.GetInstance ().isEnabled) {

				GuildWarfareSprite.color = new Color (1f, 1f, 1f, 0f);
				GuildWarfareSpriteEventLabel.gameObject.SetActive (false);

			} else {

				GuildWarfareSprite.color = new Color (1f, 1f, 1f, 0f);
				GuildWarfareSpriteEventLabel.gameObject.SetActive (true);

				OwlSpriteEventLabel.gameObject.SetActive (true);
				OwlSpriteEventLabel2.gameObject.SetActive (true);
				OwlSpriteEventLabel3.gameObject.SetActive (true);
			}
		}
			
		// Guild PVE needs guild membership, a started guild war, and either missions or rewards
		// enabled. Its label appears only when missions are enabled.
		if (Game.runtimeData.user.guildId == 0 || Game.runtimeData.user.guild == null || !Game.runtimeData.isGuildWarStarted || (!Game.runtimeData.isGuildWarMissionEnable && !Game.runtimeData.isGuildWarRewardEnable)) {
			GuildPVESprite.color = new Color(0.5f, 0.5f, 0.5f, 0f);
			GuildPVESpriteEventLabel.gameObject.SetActive (false);
		} else {

			if (!Game.runtimeData.isGuildWarMissionEnable) {

				GuildPVESprite.color = new Color (1f, 1f, 1f, 0f);
				GuildPVESpriteEventLabel.gameObject.SetActive (false);

			} else {

				GuildPVESprite.color = new Color (1f, 1f, 1f, 0f);
				GuildPVESpriteEventLabel.gameObject.SetActive (true);

				OwlSpriteEventLabel.gameObject.SetActive (true);
				OwlSpriteEventLabel2.gameObject.SetActive (true);
				OwlSpriteEventLabel3.gameObject.SetActive (true);
			}
		}
			
		// The merchant button is never greyed here; shouldShowMerchant drives only its label and
		// the owl labels.
		MerchantEventLabel.gameObject.SetActive (Game.runtimeData.shouldShowMerchant);
		if (Game.runtimeData.shouldShowMerchant) {

			OwlSpriteEventLabel.gameObject.SetActive (true);
			OwlSpriteEventLabel2.gameObject.SetActive (true);
			OwlSpriteEventLabel3.gameObject.SetActive (true);
		}

		// When party mode is disabled, its sprite object is deactivated outright instead of only
		// being greyed. When enabled, the label and owl labels depend on isServerEnabled.
		if (PartyModeManager.GetInstance ().isEnabled) {
			PartyModeSprite.color = new Color (1f, 1f, 1f, 0f);
			PartyModeSprite.gameObject.SetActive (true);

			if (PartyModeManager.GetInstance ().isServerEnabled) {
				PartyModeSpirteEventLabel.gameObject.SetActive (true);

				OwlSpriteEventLabel.gameObject.SetActive (true);
				OwlSpriteEventLabel2.gameObject.SetActive (true);
				OwlSpriteEventLabel3.gameObject.SetActive (true);
			}

		} else {
			PartyModeSprite.color = new Color (0.5f, 0.5f, 0.5f, 0f);
			PartyModeSprite.gameObject.SetActive (false);
			PartyModeSpirteEventLabel.gameObject.SetActive (false);
		}
			

		// Fade-in: on each frame, the sprite at list position offset gets alpha clamp(timer*3.6 -
		// offset*0.07, 0, 1). For example, at timer 0.2 the first sprite has 0.72 and the fourth
		// (offset 3) has 0.51. The loop ends once timer reaches 0.3, where the first sprite has
		// already clamped to 1 from 1.08.
		float timer = 0f;
		while (timer < 0.3f) {
			// Reset on every pass because it counts list positions, and the ForEach lambda below
			// increments it once per sprite.
			int offset = 0;
			// The wait comes before the update, so on the first pass timer is still 0 and every
			// sprite keeps alpha 0.
			yield return new WaitForSeconds(Time.deltaTime);
			

			ButtonSprites.ForEach(s=> {
				s.color = new Color(s.color.r, s.color.g, s.color.b, Mathf.Clamp((timer*3.6f - offset*0.07f), 0f, 1f));
				offset++;
			});

			timer += Time.deltaTime;
		}
		// Forces full opacity, because later sprites may still be partly transparent when the loop
		// exits. For example, at timer 0.3 the sprite at offset 10 has only 1.08 - 0.7 = 0.38.
		ButtonSprites.ForEach(s=> {
			s.color = new Color(s.color.r, s.color.g, s.color.b, 1f);
		});
		// Tapping the panel itself closes the menu with a null continuation, so no view switch
		// follows.
		PanelButton.onTap += ()=>{
			AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
			HideOptions(null);
		};
		// After the fade-out, shows announcements. When that finishes, it returns to the current
		// view, or to the world map if the current view index is 0.
		AnnouncementButton.onFingerUp += (Vector2 v2) =>
		{
			HideOptions(()=>{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				Core.ShowAnnouncemnetAndMessage(()=>{
					ViewController.SwitchView(ViewController.currentViewIndex != 0 ? ViewController.currentViewIndex : ViewIndex.WORLDMAP_WORLD_MAP);
				}, true);
			});
		};
		AnnouncementButton.onFingerDown += (Vector2 v2) =>
		{
			// Pressed look: finger-down and finger-move enlarge the button's first child from 17.5
			// to 20.2 and set the title, and onLeave below restores 17.5 and clears the title.
			// Every button after this one repeats the same pattern.
			AnnouncementButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
			CurrentlySelectedTitle.text = Locale.t("DIALOG_401");
		};
		AnnouncementButton.onFingerMove += (Vector2 v2) =>
		{
			AnnouncementButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
			CurrentlySelectedTitle.text = Locale.t("DIALOG_401");
		};
		AnnouncementButton.onLeave += () =>
		{
			AnnouncementButton.gameObject.transform.GetChild(0).localScale = new Vector3(17.5f,17.5f,17.5f);
			CurrentlySelectedTitle.text = string.Empty;
		};
		// No click sound here, because SwitchTab plays it itself on both of its paths.
		ContactUsButton.onFingerUp += (Vector2 v2) =>
		{
			HideOptions(()=>{
				SwitchTab(ViewIndex.PREFERENCES_CONTACT);
			});
		};
		ContactUsButton.onFingerDown += (Vector2 v2) =>
		{
			ContactUsButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
			CurrentlySelectedTitle.text = Locale.t("MENU_72");
		};
		ContactUsButton.onFingerMove += (Vector2 v2) =>
		{
			ContactUsButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
			CurrentlySelectedTitle.text = Locale.t("MENU_72");
		};
		ContactUsButton.onLeave += () =>
		{
			ContactUsButton.gameObject.transform.GetChild(0).localScale = new Vector3(17.5f,17.5f,17.5f);
			CurrentlySelectedTitle.text = string.Empty;
		};
		MissionButton.onFingerUp += (Vector2 v2) =>
		{
			HideOptions(()=>{
				SwitchTab(ViewIndex.WORLDMAP_PLAYER_MISSION_PROGRESS);
			});
		};
		MissionButton.onFingerDown += (Vector2 v2) =>
		{
			MissionButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
			CurrentlySelectedTitle.text = Locale.t("MENU_205");
		};
		MissionButton.onFingerMove += (Vector2 v2) =>
		{
			MissionButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
			CurrentlySelectedTitle.text = Locale.t("MENU_205");
		};
		MissionButton.onLeave += () =>
		{
			MissionButton.gameObject.transform.GetChild(0).localScale = new Vector3(17.5f,17.5f,17.5f);
			CurrentlySelectedTitle.text = string.Empty;
		};

		// Users without a guild are sent to GUILD_MAIN. Members first request showroom info and
		// reach the exhibit list only if the request succeeds; on failure, a network dialog
		// returns them to the current view, or to the world map when the current index is 0.
		GuildExhibitButton.onFingerUp += (Vector2 v2) =>
		{
			HideOptions(()=>{
				ViewController.SwitchView(()=>{
					if (Game.runtimeData.user.guildId == 0 || Game.runtimeData.user.guild == null) {
						ViewController.SwitchView (ViewIndex.GUILD_MAIN);
					} else {
						Game.RequestGuildShowRoomInfo (() => {
							ViewController.SwitchView (ViewIndex.GUILD_EXHIBIT_LIST);
						}, () => {
							PresetDialog.Create.Network_Failed (() => {
								ViewController.SwitchView (ViewController.currentViewIndex != 0 ? ViewController.currentViewIndex : ViewIndex.WORLDMAP_WORLD_MAP);
							}).Show(false);
						});
					}
				});
			});
			// Plays at tap time, before the fade-out. HideOptions only starts a coroutine and
			// returns, so the continuation above runs later.
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		};
		GuildExhibitButton.onFingerDown += (Vector2 v2) =>
		{
			GuildExhibitButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
			CurrentlySelectedTitle.text = Locale.t("LABEL_695");
		};
		GuildExhibitButton.onFingerMove += (Vector2 v2) =>
		{
			GuildExhibitButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
			CurrentlySelectedTitle.text = Locale.t("LABEL_695");
		};
		GuildExhibitButton.onLeave += () =>
		{
			GuildExhibitButton.gameObject.transform.GetChild(0).localScale = new Vector3(17.5f,17.5f,17.5f);
			CurrentlySelectedTitle.text = string.Empty;
		};
		MonsterCollectionButton.onFingerUp += (Vector2 v2) =>
		{
			HideOptions(()=>{
				SwitchTab(ViewIndex.PREFERENCES_GALLERY);
			});
		};
		MonsterCollectionButton.onFingerDown += (Vector2 v2) =>
		{
			MonsterCollectionButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
			CurrentlySelectedTitle.text = Locale.t("MENU_23");
		};
		MonsterCollectionButton.onFingerMove += (Vector2 v2) =>
		{
			MonsterCollectionButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
			CurrentlySelectedTitle.text = Locale.t("MENU_23");
		};
		MonsterCollectionButton.onLeave += () =>
		{
			MonsterCollectionButton.gameObject.transform.GetChild(0).localScale = new Vector3(17.5f,17.5f,17.5f);
			CurrentlySelectedTitle.text = string.Empty;
		};
		// The ViewData built here points both its back index and its "fromVP" parameter at the
		// world map. The failure path reuses the same data when it returns there.
		MerchantButton.onFingerUp += (Vector2 v2) =>
		{
			HideOptions(()=>{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);                              
				View.ViewData data = new View.ViewData();
				data.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
				data.setParamObject("fromVP", ViewIndex.WORLDMAP_WORLD_MAP);
				ViewController.SwitchView(()=>{
					Game.GetMerchandiseList(()=>{
						ViewController.SwitchView(ViewIndex.SHOP_MERCHANT_MENU_14_1, data);
					}, ()=>{
						PresetDialog.Create.Network_Failed(()=>{
							ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, data);
						}).Show(false);
					});
				});
			});
		};
		MerchantButton.onFingerDown += (Vector2 v2) =>
		{
			MerchantButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
			CurrentlySelectedTitle.text = Locale.t("MENU_252");
		};
		MerchantButton.onFingerMove += (Vector2 v2) =>
		{
			MerchantButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
			CurrentlySelectedTitle.text = Locale.t("MENU_252");
		};
		MerchantButton.onLeave += () =>
		{
			MerchantButton.gameObject.transform.GetChild(0).localScale = new Vector3(17.5f,17.5f,17.5f);
			CurrentlySelectedTitle.text = string.Empty;
		};

		// Wired under exactly the condition that left the sprite white above. A greyed
		// single-player button therefore stays without handlers and does nothing when touched.
		if (SinglePlayerPVEController.getInstance ().started) {
			if (SinglePlayerPVEController.getInstance ().isRewardEnabled || SinglePlayerPVEController.getInstance ().isMissionEnabled) {
				SinglePlayerPVEButton.onFingerUp += (Vector2 v2) =>
				{
					HideOptions (() => {
						SwitchTab(ViewIndex.SINGLE_PLAYER_PVE_MAIN);
					});
				};
				SinglePlayerPVEButton.onFingerDown += (Vector2 v2) =>
				{
					SinglePlayerPVEButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
					CurrentlySelectedTitle.text = Locale.t("MENU_206");
				};
				SinglePlayerPVEButton.onFingerMove += (Vector2 v2) =>
				{
					SinglePlayerPVEButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
					CurrentlySelectedTitle.text = Locale.t("MENU_206");
				};
				SinglePlayerPVEButton.onLeave += () =>
				{
					SinglePlayerPVEButton.gameObject.transform.GetChild(0).localScale = new Vector3(17.5f,17.5f,17.5f);
					CurrentlySelectedTitle.text = string.Empty;
				};
			}
		}

		// Uses the same membership test as the guild warfare tint, so the notice and the greyed
		// guild buttons appear together.
		if (Game.runtimeData.user.guildId == 0 || Game.runtimeData.user.guild == null) {
			NotGuildText.GetComponent<TextMesh> ().text = Locale.t ("LABEL_1371");
			NotGuildText.SetActive (true);
			NotGuildText2.GetComponent<TextMesh> ().text = Locale.t ("LABEL_1371");
			NotGuildText2.SetActive (true);
		} else {
			NotGuildText.SetActive (false);
			NotGuildText2.SetActive (false);
		}

		// Needs only guild membership, matching the tint test. A successful warfare login opens
		// the map with the world map as its back view; a failure shows a network dialog that
		// returns to the world map.
		if(Game.runtimeData.user.guildId != 0 && Game.runtimeData.user.guild != null){
			GuildWarfareButton.onFingerUp += (Vector2 v2) =>
			{
				HideOptions(()=>
				{
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					View.ViewData viewData = new View.ViewData();
					viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
					ViewController.SwitchView (()=>{
						GuildWarfareManager.GetInstance().GetGuildWarfareLogin(()=>{
							ViewController.SwitchView (ViewIndex.GUILD_WARFARE_MAP, viewData);
						},()=>{
							PresetDialog.Create.Network_Failed(()=>{
								ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
							}).Show(false);
						});
					});
				});
			};
			GuildWarfareButton.onFingerDown += (Vector2 v2) =>
			{
				GuildWarfareButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
				CurrentlySelectedTitle.text = Locale.t("MENU_255");
			};
			GuildWarfareButton.onFingerMove += (Vector2 v2) =>
			{
				GuildWarfareButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
				CurrentlySelectedTitle.text = Locale.t("MENU_255");
			};
			GuildWarfareButton.onLeave += () =>
			{
				GuildWarfareButton.gameObject.transform.GetChild(0).localScale = new Vector3(17.5f,17.5f,17.5f);
				CurrentlySelectedTitle.text = string.Empty;
			};
		}

		// Follows the same condition that left the guild PVE sprite white. On success,
		// enterGuildWarFromMap is set before switching to GUILD_PVE_MAIN, with the world map as
		// the back view.
		if(Game.runtimeData.user.guildId != 0 && Game.runtimeData.user.guild != null && Game.runtimeData.isGuildWarStarted){
			if(Game.runtimeData.isGuildWarMissionEnable || Game.runtimeData.isGuildWarRewardEnable){
				GuildPVEButton.onFingerUp += (Vector2 v2) =>
				{			
					HideOptions(()=>{
						AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
						View.ViewData viewData = new View.ViewData();
						viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
						ViewController.SwitchView (()=>{
							Game.EnterGuildWarPanel(()=>{
								Game.runtimeData.enterGuildWarFromMap = true;
								ViewController.SwitchView (ViewIndex.GUILD_PVE_MAIN, viewData);
							},()=>{
								PresetDialog.Create.Network_Failed(()=>{
									ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
								}).Show(false);
							});
						});
					});
				};
				GuildPVEButton.onFingerDown += (Vector2 v2) =>
				{
					GuildPVEButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
					CurrentlySelectedTitle.text = Locale.t("LABEL_779");
				};
				GuildPVEButton.onFingerMove += (Vector2 v2) =>
				{
					GuildPVEButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
					CurrentlySelectedTitle.text = Locale.t("LABEL_779");
				};
				GuildPVEButton.onLeave += () =>
				{
					GuildPVEButton.gameObject.transform.GetChild(0).localScale = new Vector3(17.5f,17.5f,17.5f);
					CurrentlySelectedTitle.text = string.Empty;
				};
			}
		}
		// Always wired. Once the package list loads, newPackageReward is reset to 0 before the
		// package list view opens.
		GiftPackButton.onFingerUp += (Vector2 v2) =>
		{
			HideOptions(()=>{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				Game.GetCurrentPackageList(()=>{
					View.ViewData viewData = new View.ViewData();
					viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
					Game.runtimeData.isNewList.newPackageReward = 0;
					ViewController.SwitchView (ViewIndex.SOCIAL_PACKAGE_LIST, viewData);
				}, () => {

					});
			});
		};
		GiftPackButton.onFingerDown += (Vector2 v2) =>
		{
			GiftPackButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
			CurrentlySelectedTitle.text = Locale.t("LABEL_1241");
		};
		GiftPackButton.onFingerMove += (Vector2 v2) =>
		{
			GiftPackButton.gameObject.transform.GetChild(0).localScale = new Vector3(20.2f,20.2f,20.2f);
			CurrentlySelectedTitle.text = Locale.t("LABEL_1241");
		};
		GiftPackButton.onLeave += () =>
		{
			GiftPackButton.gameObject.transform.GetChild(0).localScale = new Vector3(17.5f,17.5f,17.5f);
			CurrentlySelectedTitle.text = string.Empty;
		};

		// Wired only when party mode is enabled, matching the sprite's visibility. Unlike the
		// other buttons, this finger-up handler does not call HideOptions: it plays the click and
		// calls EnterPartyModeMainView with ViewIndex.None directly, so the handler itself neither
		// fades nor deactivates the panel.
		if (PartyModeManager.GetInstance ().isEnabled) {
			PartyModeButton.onFingerUp += (Vector2 v2) => {
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				PartyModeManager.GetInstance().EnterPartyModeMainView(ViewIndex.None);
			};
			PartyModeButton.onFingerMove += (Vector2 v2) => {
				PartyModeButton.gameObject.transform.GetChild(0).localScale = new Vector3 (20.2f, 20.2f, 20.2f);
				CurrentlySelectedTitle.text = Locale.t ("LABEL_1504");
			};
			PartyModeButton.onFingerDown += (Vector2 v2) => {
				PartyModeButton.gameObject.transform.GetChild(0).localScale = new Vector3 (20.2f, 20.2f, 20.2f);
				CurrentlySelectedTitle.text = Locale.t ("LABEL_1504");
			};
			PartyModeButton.onLeave += () => {
				PartyModeButton.gameObject.transform.GetChild(0).localScale = new Vector3 (17.5f, 17.5f, 17.5f);
				CurrentlySelectedTitle.text = string.Empty;
			};
		}
	}

	/// <summary>
	/// Always replaces ViewController.lastViewIndexs with a new empty list, then switches only when
	/// the current view index is nonzero and differs from the target. For example, choosing the
	/// gallery while PREFERENCES_GALLERY is already showing, or while the index is 0, only plays
	/// the click.
	/// </summary>
	private void SwitchTab(ViewIndex viewIndex)
	{
		ViewController.lastViewIndexs = new List<ViewIndex>();
		if(ViewController.currentViewIndex != 0 && ViewController.currentViewIndex != viewIndex)
		{
			// The tap and finger delegates are cleared before the view switch, so these buttons
			// cannot start another switch while this one runs.
			PanelButton.onTap = null;
			AnnouncementButton.onTap = null;
			ContactUsButton.onTap = null;
			GuildExhibitButton.onTap = null;
			MonsterCollectionButton.onTap = null;
			MerchantButton.onTap = null;
			SinglePlayerPVEButton.onTap = null;
			GuildPVEButton.onTap = null;
			MissionButton.onTap = null;
			GuildWarfareButton.onTap = null;
			GiftPackButton.onTap = null;
			PartyModeButton.onTap = null;
			PanelButton.onFingerDown = null;
			AnnouncementButton.onFingerDown = null;
			ContactUsButton.onFingerDown = null;
			GuildExhibitButton.onFingerDown = null;
			MonsterCollectionButton.onFingerDown = null;
			MerchantButton.onFingerDown = null;
			SinglePlayerPVEButton.onFingerDown = null;
			GuildPVEButton.onFingerDown = null;
			MissionButton.onFingerDown = null;
			GuildWarfareButton.onFingerDown = null;
			GiftPackButton.onFingerDown = null;
			PartyModeButton.onFingerDown = null;
			PanelButton.onFingerUp = null;
			AnnouncementButton.onFingerUp = null;
			ContactUsButton.onFingerUp = null;
			GuildExhibitButton.onFingerUp = null;
			MonsterCollectionButton.onFingerUp = null;
			MerchantButton.onFingerUp = null;
			SinglePlayerPVEButton.onFingerUp = null;
			GuildPVEButton.onFingerUp = null;
			MissionButton.onFingerUp = null;
			GuildWarfareButton.onFingerUp = null;
			GiftPackButton.onFingerUp = null;
			PartyModeButton.onFingerUp = null;
			PanelButton.onFingerMove = null;
			AnnouncementButton.onFingerMove = null;
			ContactUsButton.onFingerMove = null;
			GuildExhibitButton.onFingerMove = null;
			MonsterCollectionButton.onFingerMove = null;
			MerchantButton.onFingerMove = null;
			SinglePlayerPVEButton.onFingerMove = null;
			GuildPVEButton.onFingerMove = null;
			MissionButton.onFingerMove = null;
			GuildWarfareButton.onFingerMove = null;
			GiftPackButton.onFingerMove = null;
			PartyModeButton.onFingerMove = null;
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			ViewController.SwitchView(viewIndex);
		}
		else
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		}
	}

	public void HideOptionsImmediate()
	{
	}

	/// <summary>
	/// Clears the delegates first, so a second touch during the fade-out cannot start another
	/// action or queue a second continuation. afterHide may be null, as the panel tap passes.
	/// </summary>
	public void HideOptions(System.Action afterHide)
	{
		PanelButton.onTap = null;
		AnnouncementButton.onTap = null;
		ContactUsButton.onTap = null;
		GuildExhibitButton.onTap = null;
		MonsterCollectionButton.onTap = null;
		MerchantButton.onTap = null;
		SinglePlayerPVEButton.onTap = null;
		GuildPVEButton.onTap = null;
		MissionButton.onTap = null;
		GuildWarfareButton.onTap = null;
		GiftPackButton.onTap = null;
		PartyModeButton.onTap = null;
		PanelButton.onFingerDown = null;
		AnnouncementButton.onFingerDown = null;
		ContactUsButton.onFingerDown = null;
		GuildExhibitButton.onFingerDown = null;
		MonsterCollectionButton.onFingerDown = null;
		MerchantButton.onFingerDown = null;
		SinglePlayerPVEButton.onFingerDown = null;
		GuildPVEButton.onFingerDown = null;
		MissionButton.onFingerDown = null;
		GuildWarfareButton.onFingerDown = null;
		GiftPackButton.onFingerDown = null;
		PartyModeButton.onFingerDown = null;
		PanelButton.onFingerUp = null;
		AnnouncementButton.onFingerUp = null;
		ContactUsButton.onFingerUp = null;
		GuildExhibitButton.onFingerUp = null;
		MonsterCollectionButton.onFingerUp = null;
		MerchantButton.onFingerUp = null;
		SinglePlayerPVEButton.onFingerUp = null;
		GuildPVEButton.onFingerUp = null;
		MissionButton.onFingerUp = null;
		GuildWarfareButton.onFingerUp = null;
		GiftPackButton.onFingerUp = null;
		PartyModeButton.onFingerUp = null;
		PanelButton.onFingerMove = null;
		AnnouncementButton.onFingerMove = null;
		ContactUsButton.onFingerMove = null;
		GuildExhibitButton.onFingerMove = null;
		MonsterCollectionButton.onFingerMove = null;
		MerchantButton.onFingerMove = null;
		SinglePlayerPVEButton.onFingerMove = null;
		GuildPVEButton.onFingerMove = null;
		MissionButton.onFingerMove = null;
		GuildWarfareButton.onFingerMove = null;
		GiftPackButton.onFingerMove = null;
		PartyModeButton.onFingerMove = null;
		StartCoroutine (HideOptionsDelay(afterHide));
	}

	/// <summary>
	/// Fade-out: timer advances at six times elapsed time, so the fade lasts about a sixth of a
	/// second, and alpha is 1 - timer. For example, after 0.1 seconds timer is 0.6 and the sprites
	/// sit at 0.4. RGB is kept, so greyed buttons stay grey while fading.
	/// </summary>
	private IEnumerator HideOptionsDelay(System.Action afterHide)
	{
		float timer = 0f;
		while (timer < 1f) {			
			yield return new WaitForSeconds(Time.deltaTime);

			ButtonSprites.ForEach(s=> {
				s.color = new Color(s.color.r, s.color.g, s.color.b, Mathf.Clamp(1f - timer, 0f, 1f));
			});

			timer += Time.deltaTime*6f;
		}
		// Forces full transparency, since the last pass can leave a small alpha when timer stops
		// just short of 1.
		ButtonSprites.ForEach(s=> {
			s.color = new Color(s.color.r, s.color.g, s.color.b, 0f);
		});
		// The panel is deactivated before afterHide runs, so the continuation always starts with
		// the menu closed.
		OptionsPanel.SetActive (false);
		if(afterHide != null)
			afterHide();
	}
}
