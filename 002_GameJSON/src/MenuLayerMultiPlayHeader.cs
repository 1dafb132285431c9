/*
 * Drives a multiplayer header panel that shows the local user's picture, name, rank label and rank
 * icon, plus either a room ID or win and streak counters. Setup must run first, because it
 * publishes the component as the static instance that every static method goes through, and it
 * subscribes to social user-info notifications. UpdateInfo builds or reinitialises a helper card
 * icon under icon_T. If the user's social picture is already cached, it swaps that picture in at
 * once. Otherwise it queues a fetch, and HandleNotification does the same swap when the fetch
 * completes. Each swap carries the card icon's tap action over to the new picture icon.
 */
using UnityEngine;
using MH = OBDEZA;
using System;

public class MenuLayerMultiPlayHeader : iMonoBehaviour, MH.IMNotificationObserver
{
	
	/// <summary>
	/// Set by Setup; the static methods dereference it directly, so calling them before Setup
	/// throws a NullReferenceException.
	/// </summary>
	static MenuLayerMultiPlayHeader instance;
	public static MenuLayerMultiPlayHeader getInstance() {return instance;}
	
	public Transform icon_T;
	public MenuIcon icon;
	public CardIcon _helperCardIcon;
	public IMIcon myIcon;
	public Button shareButton;
	public TextContent name_TC;
	public TextContent roomID_TC;
	public tk2dTextMesh win_TM;
	public tk2dTextMesh streak_TM;
	public TextContent rank_TC;
	public tk2dTextMesh score_TM;
	
	public GameObject Win_go;
	public GameObject RoomID_go;
	public GameObject Streak_go;
	public Transform rankContainer_T;
	public Transform unlimitRankContainer_T;
	
	private MultiPlay_RankIcon rankIcon;
	private Unlimit_RankIcon unlimitRankIcon;
	
	private bool iconCanTap = true;
	
	#region MAIN_FUNC
	
	public void Setup()
	{
		instance = this;
		// Unregisters before registering, so calling Setup again does not depend on the controller
		// ignoring a second registration of this observer.
		MH.MNotificationController.Instance().UnregisterObserver(this);
		MH.MNotificationController.Instance().RegisterObserver(this,MH.MNotificationIndex.SOCIAL_USERINFO_DONE);
	}
	
	/// <summary>
	/// Groups 1–6 and subgroups 1–5 each map to a localized string, joined with a space. A group of
	/// 0 or below returns one fixed label whatever the subgroup is. Values outside these ranges
	/// leave that part empty: (3, 0) gives the group-3 label plus a trailing space, and (7, 2)
	/// gives a space followed by the subgroup-2 label.
	/// </summary>
	public static string _GetRankLabel(int rankGroup = 0, int rankSubGroup = 0){
		if(rankGroup <= 0) return Locale.t("LABEL_616");
		
		string group = string.Empty;
		string subGroup = string.Empty;
		
		if(rankGroup == 1)  group = Locale.t("LABEL_617");
		if(rankGroup == 2)  group = Locale.t("LABEL_618");
		if(rankGroup == 3)  group = Locale.t("LABEL_619");
		if(rankGroup == 4)  group = Locale.t("LABEL_620");
		if(rankGroup == 5)  group = Locale.t("LABEL_621");
		if(rankGroup == 6)  group = Locale.t("LABEL_622");
		
		if(rankSubGroup == 1) subGroup = Locale.t("LABEL_623");
		if(rankSubGroup == 2) subGroup = Locale.t("LABEL_624");
		if(rankSubGroup == 3) subGroup = Locale.t("LABEL_625");
		if(rankSubGroup == 4) subGroup = Locale.t("LABEL_626");
		if(rankSubGroup == 5) subGroup = Locale.t("LABEL_627");
		
		return group + " " + subGroup;
	}
	
	/// <summary>
	/// The card icon is created only once under icon_T, with CenterButtonAction as its tap handler.
	/// Later calls only reinitialise it with the user's current helper card, so a tap action set
	/// through SetCenterButton is kept.
	/// </summary>
	public static void UpdateInfo(string roomID, string score, string win, string streak, bool isRank, int rankGroup, int rankSubGroup)
	{
	    instance._CheckAssets();
	    if (instance._helperCardIcon == null)
	    {
	        instance._helperCardIcon = CardIcon.Create(Game.runtimeData.user.helperCard, instance.icon_T);
	        instance._helperCardIcon.enable = true;
	        instance._helperCardIcon.onTap = CenterButtonAction;
	    }
	    else
	    {
	        instance._helperCardIcon.Init(Game.runtimeData.user.helperCard);
	    }

	    // On a cache miss, the user's uid and profile picture URL are registered with the social
	    // manager and a fetch is started. The result arrives later as SOCIAL_USERINFO_DONE.
	    if(SocialPlatformManager.GetInstance().IsUserContainIMPic(Game.runtimeData.user.uid)){
            SetImPicHeader();
        }else{
    		SocialPlatformManager.UserInfo data = new SocialPlatformManager.UserInfo();
    		data.UID = Game.runtimeData.user.uid;
    		data.userImPicUrl = Game.runtimeData.user.playerProfilePic;
    		SocialPlatformManager.GetInstance().socialUserInfo.Add(data);
    		SocialPlatformManager.GetInstance().StartGetUserImPic();
	    }
		
		UpdateInfoText(score, win, streak, rankGroup, rankSubGroup);
		instance.roomID_TC.Text = roomID;
		
		// Non-ranked rooms show the room ID and hide win and streak; ranked rooms do the reverse.
		// Both the container objects and the text objects are toggled.
		if( !isRank ) {
			instance.RoomID_go.SetActive(true);
			instance.Win_go.SetActive(false);
			instance.Streak_go.SetActive(false);
			instance.roomID_TC.gameObject.SetActive(true);
			instance.win_TM.gameObject.SetActive(false);
			instance.streak_TM.gameObject.SetActive(false);
		}
		else {
			instance.RoomID_go.SetActive(false);
			instance.Win_go.SetActive(true);
			instance.Streak_go.SetActive(true);
			instance.roomID_TC.gameObject.SetActive(false);
			instance.win_TM.gameObject.SetActive(true);
			instance.streak_TM.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Each tk2dTextMesh needs Commit after its text changes to rebuild its mesh. The subgroup
	/// affects only the label; the rank icon is built from the group alone.
	/// </summary>
	public static void UpdateInfoText(string score, string win, string streak, int rankGroup, int rankSubGroup)
	{
		instance.name_TC.Text = Game.runtimeData.user.name;
		instance.rank_TC.Text = _GetRankLabel(rankGroup, rankSubGroup);
		instance.streak_TM.text = streak;
		instance.streak_TM.Commit();
		instance.win_TM.text = win;
		instance.win_TM.Commit();
		instance.score_TM.text = score;
		instance.score_TM.Commit();
		
		// The rank icon is created once in rankContainer_T and reinitialised afterwards, then
		// scaled to 0.6 on x and y each time.
		if(instance.rankIcon == null){
			instance.rankIcon = MultiPlay_RankIcon.Create(rankGroup, false,instance.rankContainer_T);
		}
		else{
			instance.rankIcon.init(rankGroup, false);
		}
		instance.rankIcon.transform.localScale = new Vector3(0.6f , 0.6f , 1f);
	}
	#endregion
	
	#region HELPER_FUNC
	
	/// <summary>
	/// Requires that UpdateInfo has already created the card icon. A picture icon that was swapped
	/// in earlier keeps the action it copied at swap time.
	/// </summary>
	public static void SetCenterButton(Action action)
	{
		instance._helperCardIcon.enable = true;
		instance._helperCardIcon.onTap = action;
	}

	public static void SetShareButton(bool isActive)
	{
		instance.shareButton.gameObject.SetActive(isActive);
	}

	public static void SetShareButton(Action action)
	{
		instance.shareButton.onTap = action;
	}
	#endregion
	

	public void HandleNotification(MH.MNotificationIndex notificationID,object sender /* = null */,object userInfo /* = null */)
	{
		if(notificationID == MH.MNotificationIndex.SOCIAL_USERINFO_DONE)
		{
			// The sender carries the uid that was fetched; only a notification for the local user
			// leads to a swap.
			int uid = (int)sender;

			if(Game.runtimeData.user.uid == uid){
				Texture2D tex = SocialPlatformManager.GetInstance().GetUserImPic(uid,string.Empty);
								
				if(tex != null && _helperCardIcon!= null){ //玩家自己拿到資料
					Action action = _helperCardIcon.onTap;
					// Every child of icon_T is destroyed, the card icon included, so its tap
					// action is read beforehand and handed to the picture icon.
					for(int j = 0 ; j < icon_T.childCount ; j++) {
						Destroy(icon_T.GetChild(j).gameObject);
					}
					myIcon = IMIcon.Create(tex, icon_T);
					myIcon.enable = true;
					myIcon.onTap = action;
				}
			}
		}
	}

	/// <summary>
	/// Touches only the icons that exist; the card icon also has its long tap toggled.
	/// </summary>
	public void enableIconTap(bool enable){
		if(myIcon != null){
			myIcon.enable = enable;
		}
		if(_helperCardIcon != null) {
			_helperCardIcon.enable = enable;
			_helperCardIcon.enableLongTap = enable;
		}
		if(this.icon != null) {
			this.icon.enable = enable;
		}
	}
	
	
	void _update()
	{ }


	/// <summary>
	/// Acts only while the multiplayer lobby is the current view and the current room is in
	/// championship mode. In that case it plays the click sound and opens the in-room setting view;
	/// in any other case a tap does nothing.
	/// </summary>
	private static System.Action CenterButtonAction = delegate () {
	    if (ViewController.currentView.viewIdentifier == ViewIndex.MULTIPLAY_LOBBY &&
	        MPLobbyLogic.GetInstance().GetCurrentRoom().gameMode == TOSGameMode.CHAMPIONSHIP)
	    {
	        //Play Click SoundEffect
	        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
	        MPLobbyLogic.GetInstance().EnterRoomSettingView(MPLobbyLogic.SettingView.InsideRoom);
	    }
	};

	public static void SetImPicHeader(){
		Texture2D tex = SocialPlatformManager.GetInstance().GetUserImPic(Game.runtimeData.user.uid,string.Empty);
		
		if(tex != null && instance._helperCardIcon!= null){ //玩家自己拿到資料
			System.Action action = instance._helperCardIcon.onTap;
			for(int j = 0 ; j < instance.icon_T.childCount ; j++) {
				Destroy(instance.icon_T.GetChild(j).gameObject);
			}
			instance.myIcon = IMIcon.Create(tex, instance.icon_T);
			instance.myIcon.enable = true;
			instance.myIcon.onTap = action;
		}
	}
	/// <summary>
	/// Stops the notification controller from calling back into a destroyed component.
	/// </summary>
	private void OnDestroy(){
		MH.MNotificationController.Instance().UnregisterObserver(this);
	}
	

	//===== MultiPlay Rank Resources =====//
	public ResourcesManager.TextureLoader.LiquidableAssets[] multiplayAssets;

	/// <summary>
	/// Called at the start of UpdateInfo, so the textures listed in multiplayAssets are requested
	/// before any icons are built.
	/// </summary>
	private void _CheckAssets()
	{
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(multiplayAssets, false);
	}
}
