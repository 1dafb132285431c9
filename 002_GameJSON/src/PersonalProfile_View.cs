/*
 * Runs the personal profile screen: it builds the local user's profile string, hands it to a
 * PersonalProfile prefab for display, and lets the user pick a background from collected
 * wallpapers. Setup fills profileIconDict and the icon list. ShouldEnterScene loads the prefab and
 * renders it. LeftPressed opens the picker, whose taps call ChangeProfileBG. The chosen background
 * lives in Game.runtimeData, is written into the view's parameters and is the last field of the
 * string that RightPressed shares.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersonalProfile_View : View {
	public Transform container_T;
	
	private View.ViewData _viewData;
	
	private PersonalProfile _personalProfile;
	
	private SocialSharing socialSharing;
	
	public const string KEY_TARGET_SLOT = "PROFILEBACKGROUNDID";
	
	private int maxBgNum = 14;
	private string bgSpriteName = "profileBg_";
	public tk2dSpriteCollectionData profileBgCollection;
	public int selectedBgNum;
	public List<MenuIcon> mi;
	
	/// <summary>
	/// Maps a zero-based background number to its icon type; collected wallpaper ids are one-based,
	/// so id 5 looks up key 4.
	/// </summary>
	public Dictionary<int,MenuIcon.IconType> profileIconDict = new Dictionary<int, MenuIcon.IconType>();
	
	public override void Setup (ViewData data = null)
	{
		base.Setup (data);
		this._titleName					=	Locale.t("LABEL_967");
		this._rightBtnName				=	Locale.t("LABEL_973");
		this._leftBtnName				=	Locale.t("LABEL_1094");		
		this._viewData					=	data;
		
		//プロフィール背景アイコンテーブル生成
		for (int i=0; i<maxBgNum; i++) {
			// Pads below ten, so i = 3 parses PROFILEBGICON_03 and i = 11 parses PROFILEBGICON_11.
			// Enum.Parse throws if a name is missing, and Add throws on a repeated key, so Setup
			// must run only once per instance.
			profileIconDict.Add(i, (MenuIcon.IconType)System.Enum.Parse(typeof(MenuIcon.IconType), "PROFILEBGICON_"+ (i<10?"0"+i:i.ToString())));
		}
		bgIconInit();
	}
	
	// 選択されているプロフィール背景
	private int _pofileBgNum {
		get {return Game.runtimeData.profileBackgroundId;}
		set {Game.runtimeData.profileBackgroundId = value;}
	}
	
	// 最後に選択されたプロフィール背景
	private int _lastPofileBgNum {
		get {return Game.runtimeData.lastProfileBackgroundId;}
		set {Game.runtimeData.lastProfileBackgroundId = value;}
	}

	public override bool ShouldEnterScene () {
		
		//プロフィール生成
		_personalProfile	= ResourcesManager.PrefabLoader.Load<PersonalProfile>(ResourcesManager.PrefabLoader.ID.PersonalProfile_Prefab);
		_personalProfile.transform.parent = container_T;
		_personalProfile.transform.localPosition = new Vector3(320, -480, 50);
		_personalProfile.transform.localScale *= 0.95f;
		
		// The preview is built from the same setInfoMessage string that RightPressed shares.
		_personalProfile.passedObject = setInfoMessage();
		_personalProfile.Setup(false);
		
		string prefix = bgSpriteName;
		
		// Re-applies the background from runtime data with the same two-digit padding, so 7 gives
		// profileBg_07 and 12 gives profileBg_12.
		prefix = _pofileBgNum < 10 ? bgSpriteName + "0" : bgSpriteName;
		
		_personalProfile.background.SetSprite(prefix + _pofileBgNum);
		
		return base.ShouldEnterScene ();
	}
	
	public override void RightPressed ()
	{
		// Sharing happens only when the user is in a guild that is not the world guild; otherwise
		// the button does nothing.
		if(Game.runtimeData.user.guild == null || Game.runtimeData.user.guild.isWorldGuild){
		} else {
			socialSharing = new SocialSharing(ChatManager.MessageType.SHARE_USER_INFO, setInfoMessage());
			socialSharing.ShowSelectionDialog();
    	}
	}
	
	public override void LeftPressed (){
		// The dialog must open first because it rebuilds the icon list; ChangeProfileBG then
		// highlights the current background on the new icons. It also copies the current number
		// into the last-selected slot.
		ShowSelectionDialog();
		ChangeProfileBG(_pofileBgNum);
	}
	
	//背景アイコン生成
	private void bgIconInit() {
		// Builds one fresh icon per collected wallpaper id whose id minus one is a key in
		// profileIconDict. Ids without an icon type are dropped, so icon positions can run behind
		// wallpaper positions.
		mi.Clear();
		mi = new List<MenuIcon>();
		if ( Game.runtimeData.collectedWallpaper != null ) {
			foreach (int i in Game.runtimeData.collectedWallpaper) {
				MenuIcon.IconType type = MenuIcon.IconType.PROFILEBGICON_00;
				if (profileIconDict.TryGetValue(i-1, out type)) {
					mi.Add(MenuIcon.Create(type));
				}
			}
		}
	}
	
	// 選択用ダイアログ作製
	public void ShowSelectionDialog(System.Action onComplete = null)
	{
		List<LuckyDrawFriendOption> friendsList = new List<LuckyDrawFriendOption>();
		DialogBuilder builder = new DialogBuilder();
		
		bgIconInit();
		
		int iconIndex = 0;
		for (int i=0; i<Game.runtimeData.collectedWallpaper.Count; i++) {
			// Ids that produced no icon in bgIconInit are skipped here as well.
			if (!profileIconDict.ContainsKey(Game.runtimeData.collectedWallpaper[i]-1)) continue;
			// Copied per iteration so each tap handler keeps its own wallpaper index instead of
			// the loop's final value.
			int tempI = i;
			// Indexes mi by icon position, counting only the collected ids that produced an icon.
			int tempM = iconIndex++;
			builder.AddSubView(mi[tempM].gameObject);
			mi[tempM].enable = true;
			// ダイアログアイコン選択で変更
			mi[tempM].onTap = delegate {ChangeProfileBG(Game.runtimeData.collectedWallpaper[tempI]-1);};
		}
		
		builder.AddButton(Locale.t("LABEL_1102"), null, false, true, 500);
		builder.Show();
		// Hardware back hides the popup and then removes this handler.
		ViewController.SetDialogBackPress(delegate {PopUpDialog.instance.Hide();ViewController.SetDialogBackPress(null);});
	}
	
	/// <summary>
	/// num is a zero-based background number and must be a key of profileIconDict (0 to 13), or the
	/// indexer below throws. The previous number is saved to the last-selected slot, and the
	/// matching icon is darkened and labelled in yellow while every other icon is cleared. The
	/// number is stored under KEY_TARGET_SLOT before the prefab's background sprite changes.
	/// </summary>
	public void ChangeProfileBG(int num){
		
		selectedBgNum = num;
		_lastPofileBgNum = _pofileBgNum;
		_pofileBgNum = num;
		var type = MenuIcon.IconType.PROFILEBGICON_00;		
		foreach (MenuIcon m in mi) {
			if(m.iconType == profileIconDict[num]){
				m.botText_GO.SetActive(true);
				m.SetDarken(true);
				m.ShowBotText( Locale.t("LABEL_83") );
				m.botText_TC.SetColorText(Color.yellow);
			} else {
				m.botText_GO.SetActive(false);
				m.SetDarken(false);
			}
		}
		viewData.setParamObject(KEY_TARGET_SLOT, _pofileBgNum);
		
		string prefix = bgSpriteName;
		
		prefix = _pofileBgNum < 10 ? bgSpriteName + "0" : bgSpriteName;
		
		_personalProfile.background.SetSprite(prefix + _pofileBgNum);
	}
	
	
	//プロフィール情報をまとめる
	public string setInfoMessage(){
		// Joins 17 '#'-separated fields in the positions PersonalProfile.DisplayInfoSetup reads;
		// adding or reordering a field here requires the same change there.
		string tempSendString = string.Empty;
		const string SEND_KEY = "#";
		
		int subNameCount = 0;
		foreach (var item in Game.runtimeData.userSubNames) {
			if(item.created > 0){
				subNameCount++;
			}
		}
		
		var displayName = string.Empty;
		// Every '#' in the name becomes the shared token, so the name stays in field 0.
		displayName = Game.runtimeData.user.name.Replace("#", PersonalProfile.CombineSymReplace);
		
		int monsterId;
		monsterId = Game.runtimeData.user.helperCard.monsterId;
		// A skinned helper sends its skin icon id instead of its monster id.
		if(Game.runtimeData.user.helperCard.skinId > 0)
			monsterId = Game.runtimeData.user.helperCard.skinIconId;
		tempSendString = displayName + SEND_KEY + Game.runtimeData.subNameId  + SEND_KEY + subNameCount + SEND_KEY + Game.runtimeData.user.level + SEND_KEY + 
			Game.runtimeData.loginDayCount + SEND_KEY + Game.runtimeData.galleryCount + SEND_KEY +
			Game.runtimeData.allMaxCount + SEND_KEY + Game.runtimeData.challengeDualMax + SEND_KEY + Game.runtimeData.luckyDrawCount + SEND_KEY +
			Game.runtimeData.mainStorySeal + SEND_KEY + Game.runtimeData.storyExtraCompleted + SEND_KEY + monsterId;
		
		int golCount = 0;
		int silCount = 0;
		int cropCount = 0;
		foreach (GameJSON.UserSubname getSubName in Game.runtimeData.userSubNames) {
			if(getSubName.created > 0){
				GameJSON.SubName subname = Game.runtimeData.subNameLists.Find(search=>search.id == getSubName.id);
				if(subname != null){
					// Level 0 increments cropCount, 1 silCount and 2 golCount. Other levels, and
					// owned ids missing from subNameLists, are ignored.
					switch (subname.subNameLevel) {
						case 0:
							cropCount ++;
							break;
						case 1:
							silCount ++;
							break;
						case 2:
							golCount ++;
							break;
						default:
							break;
					}
				}
			}
		}
		
		// Appends fields 12 to 16: golCount, silCount, cropCount, creation time and the current
		// background number.
		tempSendString += SEND_KEY + golCount + SEND_KEY + silCount + SEND_KEY + cropCount + SEND_KEY+ Game.runtimeData.userCreateTime + SEND_KEY + _pofileBgNum;
		
		return tempSendString;
	}
	
	
	public override void BackPressed ()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, null);
		base.BackPressed ();
	}
	
	public override float OnEnter ()
	{
		// Keeps x and z and moves the profile's vertical position to the safe-area centre.
		_personalProfile.container_GO.transform.position = new Vector3(_personalProfile.container_GO.transform.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y, _personalProfile.container_GO.transform.position.z);
		
		return base.OnEnter ();
	}
	
	public override float OnExit ()
	{
		return base.OnExit ();
	}
	
	public override void WillEnter ()
	{
		base.WillEnter();
		_CheckAssets();		
		
	}
	
	public override void OnExitDidFinish ()
	{
		base.OnExitDidFinish ();
	}
	
	private void _CheckAssets() {
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(this.liquidableAssets);
	}
	
	private void _UnloadAssets() {
		
	}
}
