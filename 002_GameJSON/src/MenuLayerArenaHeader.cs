/*
 * Drives the arena header bar, which shows the player's name, rank and experience bar, diamonds,
 * stamina or combat points, and helper card with a rank badge. Setup must run first: it sets the
 * static instance, copies the scaling constants from Common and wires the three buttons. The
 * Update methods each refresh one part from ArenaManager or Game.runtimeData, and UpdateAllInfo
 * runs all of them. The Mode property decides whether the stamina object or the combat-point
 * object is visible.
 */
using UnityEngine;
using System.Collections.Generic;
using TOS;
using ResourcesManager;

public class MenuLayerArenaHeader : iMonoBehaviour {

	/// <summary>
	/// Assigned in Setup and read by the static UpdateTexture, so it is null until some header has
	/// run Setup.
	/// </summary>
	public static MenuLayerArenaHeader instance;
	
	public TextContent nameLbl;
	public tk2dTextMesh diamondLbl;
	public tk2dTextMesh combatPointLbl;
	public tk2dTextMesh rankLbl;
	public tk2dTextMesh expLbl;
	public Button prefBtn;
	public Button refreshBtn;
	public Button toggleBtn;
	public GameObject[] stams;
	public tk2dSprite expBar;
	public Arena_Stamina stamina;
	public Arena_DanBadge danBadge;

    public GameObject stamina_GO;
    public GameObject combatPoint_GO;

	public Transform helperContainer;
	public Transform stamContainer;
	
	public CardIcon cardIcon;
    public Badge dropdownMsg_Badge;
	
	/// <summary>
	/// These stay at 0 until Setup copies them from Common, and UpdateHelper scales the card icon
	/// and badge by them.
	/// </summary>
	float multiplier;
	float icon_multiplier;
	float bufferY;
	
	/// <summary>
	/// The mode is a plain bool: false shows the stamina object and true shows the combat-point
	/// object.
	/// </summary>
	public const bool STAMINA_MODE = false;
	public const bool COMBAT_MODE = true;
	public bool mode;
	
	public TextureLoader.LiquidableAssets[] liquidableAssets;

	public void Setup(){
		instance = this;
		multiplier = Common.ARENA_DAN_BADGE_MULTIPLIER;
		icon_multiplier = Common.ARENA_HEADERICON_MULTIPLIER;
		bufferY = Common.ARENA_DAN_BADGE_BUFFER_Y;
		// Assigning through the property, not the field, runs ModeToggle, so the header starts
		// with stamina visible.
		Mode = STAMINA_MODE;

		prefBtn.onTap = () => {
			// Clears the stored view history before opening the preferences view.
			ViewController.lastViewIndexs = new List<ViewIndex>();
			SwitchTab(ViewIndex.PREFERENCES_MAINMENU);
		};
		
		refreshBtn.onTap = () => {
			Debug.Log ("refreshBtn is clicked");
			DialogBuilder builder = new DialogBuilder();
			// A refill is offered only while remaining battles are below the daily maximum;
			// otherwise only an OK notice is shown.
			if(ArenaManager.GetInstance().arenaUser.dailyBattleRemain<ArenaManager.GetInstance().dailyBattleMax){
				builder.SetMessage(Locale.t("DIALOG_501"));//確認要回覆體力嗎?
				builder.AddButton(Locale.t("LABEL_OK"), ()=>{
					// With no diamonds, the DiamondRequire flow runs, and its callback returns to
					// the view captured before the dialog.
					if(Game.runtimeData.user.diamond <= 0){
						ViewIndex curView = ViewController.currentViewIndex;
						new DiamondRequire(() => {
							ViewController.SwitchView(curView);
						});
					}
					else{
						// After the refill, the callback shows the new diamond count and refreshes
						// every stamina display.
						ArenaManager.GetInstance().ArenaStaminaRefill(()=>{
							diamondLbl.text = Game.runtimeData.user.diamond.ToString();
							diamondLbl.Commit();
							Arena_Stamina.UpdateAllStamina();
						});
					}
				});
				builder.AddButton(Locale.t("LABEL_CANCEL"), null);
			}
			else{
				builder.SetMessage(Locale.t("DIALOG_504"));//體力已達上限
				builder.AddButton(Locale.t("LABEL_OK"), null);
			}
			builder.Show();
		};
			
		toggleBtn.onTap = () => {
			Mode = !Mode;
		};
			
	}
	
	public void UpdateName(){
		if(Game.runtimeData != null && Game.runtimeData.user != null)
			nameLbl.Text = Game.runtimeData.user.name;
	}
	public void UpdateExp(){
		if(!ArenaManager.GetInstance().isLoggined)	return;
		rankLbl.text = ArenaManager.GetInstance().arenaUser.level.ToString();
		rankLbl.Commit();
		
		// Progress is measured within the current level. For example, currentLevelExp 150,
		// currentLevelMaxExp 100 and nextLevelExp 300 give 50/200 = 0.25, so the bar's x scale is
		// 0.25 and the label reads "50 / 200".
		float percent = ((float)ArenaManager.GetInstance().arenaUser.currentLevelExp - (float)ArenaManager.GetInstance().arenaUser.currentLevelMaxExp) / 
			((float)ArenaManager.GetInstance().arenaUser.nextLevelExp - (float)ArenaManager.GetInstance().arenaUser.currentLevelMaxExp);
		expBar.scale = new Vector3(percent, 1.1f, 1f);
		expLbl.text = (ArenaManager.GetInstance().arenaUser.currentLevelExp -ArenaManager.GetInstance().arenaUser.currentLevelMaxExp)+" / "+(ArenaManager.GetInstance().arenaUser.nextLevelExp -ArenaManager.GetInstance().arenaUser.currentLevelMaxExp);
		expLbl.Commit();
	}
	/// <summary>
	/// Same calculation as the overload above, but it takes the values from the caller instead of
	/// arenaUser. It still does nothing unless the user is logged in to the arena.
	/// </summary>
	public void UpdateExp(int lv, int exp, int nowMaxExp, int nextMaxExp){
		if(!ArenaManager.GetInstance().isLoggined)	return;
		rankLbl.text = lv.ToString();
		rankLbl.Commit();
		
		float percent = ((float)exp - (float)nowMaxExp) / ((float)nextMaxExp - (float)nowMaxExp);
		expBar.scale = new Vector3(percent, 1.1f, 1f);
		expLbl.text = (exp-nowMaxExp)+" / "+(nextMaxExp-nowMaxExp);
		expLbl.Commit();
	}
	public void UpdateDiamond(){
		diamondLbl.text = Game.runtimeData.user.diamond.ToString();
		diamondLbl.Commit();
	}
	
	public void UpdateStamina(){
		// The stamina prefab is loaded into stamContainer only on the first call; later calls
		// reuse it and only run Setup again.
		if(stamina == null)	stamina = ResourcesManager.PrefabLoader.Load<Arena_Stamina>(ResourcesManager.PrefabLoader.ID.Arena_Stamina_Prefab, stamContainer);
		stamina.Setup(20f);
	}
	
	public void UpdateCombatPoint(){
    	if(!ArenaManager.GetInstance().isLoggined)	return;
		combatPointLbl.text = ArenaManager.GetInstance().arenaUser.rewardPoint.ToString();
		combatPointLbl.Commit();
	}
	
	public void UpdateHelper(){
		// The icon is created once and only re-initialised after that. CleanTap below removes
		// earlier handlers, so repeated calls do not stack tap actions.
		if(cardIcon == null)	cardIcon = CardIcon.Create(Game.runtimeData.user.helperCard, helperContainer);
		else					cardIcon.Init(Game.runtimeData.user.helperCard);
		
		cardIcon.transform.localScale = Vector3.one * icon_multiplier;
		cardIcon.CleanTap();
		cardIcon.onTap += ()=>{
			MenuLayer.GetInstance().HelperCardIconOnTapAction();
		};
		
		if(ArenaManager.GetInstance().isLoggined){
			// The badge is parented to the card icon's transform, so it moves with the icon, and
			// it is only created or updated while logged in.
			if(danBadge == null)	danBadge = Arena_DanBadge.Create(ArenaManager.GetInstance().arenaUser.subLevel.level, cardIcon.gameObject.transform);
			else {
				danBadge.Update_DanBadge(ArenaManager.GetInstance().arenaUser.subLevel.level);
			}
			if(danBadge!=null){			
				// The badge sits at a fixed offset shifted by bufferY and is scaled by multiplier,
				// both taken from Setup.
				danBadge.transform.localPosition = new Vector3(50f, -105f + bufferY, -20f);
				danBadge.transform.localScale = Vector3.one * multiplier;
				danBadge.danListDialogButton.onTap = () => {
					OnTapDanBadgeButton();
				};
			}
		}
	}
	
	
	private void OnTapDanBadgeButton(){
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		DialogBuilder builder = new DialogBuilder();
		
		//標題
		builder.SetTitle(Locale.t("LABEL_1574"));//檢視分段
		
		//內容
		builder.messagePosIndex = 1;//對此dialog做置中
		builder.AddLinearSubView_V(Arena_DanListDialog.Create().gameObject);//初始內容
		
		//按鈕
		builder.SetButtonOverrideSpriteName("dialog_green_btn", string.Empty, "dialog_green_btn_hover");
		builder.AddButton(Locale.t("LABEL_OK"), null);
		
		// Sets the height at which the dialog's vertical sub-view content starts to scroll.
		builder.linearSubViewScrollTriggerHeight = 600f;
		builder.Show();
	}

	public void UpdateAllInfo(){
		// Textures are loaded before any label or icon is refreshed.
		_CheckAssets(true);
		UpdateName();
		UpdateExp();
		UpdateHelper();
		UpdateDiamond();
		UpdateStamina();
		UpdateCombatPoint();
	}

	/// <summary>
	/// Applies a set order of precedence: a new scrolling message shows the "！" marker, otherwise
	/// the count of new sub names is shown, otherwise the badge gets 0. The count is skipped when
	/// userSubNames is null.
	/// </summary>
	public void ReloadBadge(){
		bool newMessage = false;
		
		if (ScrollingMessage.HasNewMessage())
		{
			newMessage = true;
		}
		
		int newSubNames = 0;
		if (Game.runtimeData.userSubNames != null) {
			newSubNames = Game.GetNewSubNameCount ();
		}
		
		if (newMessage)
		{
			dropdownMsg_Badge.SetBadge("！", 8);	
		}
		else if (newSubNames>0)
		{
			dropdownMsg_Badge.SetBadge(newSubNames);
		}
		else
		{
			dropdownMsg_Badge.SetBadge(0);				
		}
	}
	
	public bool Mode{
		get{
			return mode;
		}
		// Every assignment, even of the same value, calls ModeToggle again.
		set{
			mode = value;
			ModeToggle();
		}
	}
	
	public void ModeToggle(){
		if(mode == STAMINA_MODE){
            stamina_GO.SetActive(true);
            combatPoint_GO.SetActive(false);
		}
		else if(mode == COMBAT_MODE) {
            stamina_GO.SetActive(false);
            combatPoint_GO.SetActive(true);
		}
	}
	
	private void SwitchTab(ViewIndex viewIndex)
	{
		// The click sound plays in both branches. The switch happens only when a current view
		// exists and differs from the target, and that current view is recorded as the one to go
		// back to.
		if (ViewController.currentViewIndex != ViewIndex.NONE && ViewController.currentViewIndex != viewIndex)
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

			View.ViewData viewData = new View.ViewData();
			viewData.backViewIndex = ViewController.currentViewIndex;
			ViewController.SwitchView(viewIndex, viewData);
		}
		else
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		}
	}
	
	/// <summary>
	/// Relies on the instance set in Setup.
	/// </summary>
	public static void UpdateTexture(){
		instance._CheckAssets(true);
	}
	
	private void _CheckAssets(bool forceUpdate)
	{
		// Loads the UI material textures for every entry in liquidableAssets.
		TextureLoader.LoadUIMaterialsTextures(liquidableAssets);
	}
}
