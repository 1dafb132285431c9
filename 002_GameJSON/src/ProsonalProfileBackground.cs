/*
 * Holds background-picker state on its own, without a view. The constructor takes the current and
 * last background numbers, the view data and the icon table. ShowSelectionDialog builds icons from
 * collected wallpapers and opens a dialog. A tap calls changeProfileBg, which updates only this
 * object's numbers and the icon highlights; it writes nothing to runtime data, view parameters or
 * sprites.
 */
using System.Collections.Generic;
public class ProsonalProfileBackground {
	public ProsonalProfileBackground(int profilBgNum , int lastprofileBgNum , View.ViewData viewData , Dictionary<int,MenuIcon.IconType> _profileIconDict){
		this._pofileBgNum = profilBgNum;
		this._lastPofileBgNum = lastprofileBgNum;
		this._viewData = viewData;
		// Stores the caller's dictionary reference, so later changes to that table are seen here.
		this.profileIconDict = _profileIconDict;
	}

	public List<MenuIcon> mi;
	
	public Dictionary<int,MenuIcon.IconType> profileIconDict = new Dictionary<int, MenuIcon.IconType>();
	
	public int selectedBgNum;
	
	public int _pofileBgNum;
	
	public int _lastPofileBgNum;
	
	public View.ViewData _viewData;
	
	public const string KEY_TARGET_SLOT = "PROFILEBACKGROUNDID";

	public void ShowSelectionDialog(System.Action onComplete = null)
	{
		List<LuckyDrawFriendOption> friendsList = new List<LuckyDrawFriendOption>();
		DialogBuilder builder = new DialogBuilder();
		
		bgIconInit();
		List<int> wallpapers = new List<int>();
		foreach (int w in Game.runtimeData.collectedWallpaper) {
			// Keeps only ids that produced an icon in bgIconInit, so wallpapers[i] and mi[i] refer
			// to the same entry.
			if (profileIconDict.ContainsKey(w-1)) wallpapers.Add(w);
		}
		for (int i=0; i<wallpapers.Count; i++) {
			builder.AddSubView(mi[i].gameObject);
			mi[i].enable = true;
		}
		// ダイアログアイコン選択で変更
		if(wallpapers.Count > 0)
			mi[0].onTap = delegate {changeProfileBg(wallpapers[0]-1);};
		// Tap handlers are attached to the first seven icons only; each converts its one-based
		// wallpaper id to a zero-based number.
		if(wallpapers.Count > 1)
			mi[1].onTap = delegate {changeProfileBg(wallpapers[1]-1);};
		if(wallpapers.Count > 2)
			mi[2].onTap = delegate {changeProfileBg(wallpapers[2]-1);};
		if(wallpapers.Count > 3)
			mi[3].onTap = delegate {changeProfileBg(wallpapers[3]-1);};
		if(wallpapers.Count > 4)
			mi[4].onTap = delegate {changeProfileBg(wallpapers[4]-1);};
		if(wallpapers.Count > 5)
			mi[5].onTap = delegate {changeProfileBg(wallpapers[5]-1);};
		if(wallpapers.Count > 6)
			mi[6].onTap = delegate {changeProfileBg(wallpapers[6]-1);};
		
		builder.AddButton(Locale.t("LABEL_1102"), onComplete, false, true, 500);
		builder.Show();

	}
	
	public void changeProfileBg(int num){
		
		selectedBgNum = num;
		_lastPofileBgNum = _pofileBgNum;
		_pofileBgNum = num;
		var type = MenuIcon.IconType.PROFILEBGICON_00;
		// TryGetValue avoids an exception when num has no icon type.
		this.profileIconDict.TryGetValue(num, out type);
		foreach (MenuIcon m in mi) {
			if(m.iconType == type){
				m.botText_GO.SetActive(true);
				m.SetDarken(true);
				m.ShowBotText( Locale.t("LABEL_83") );
				m.botText_TC.SetColorText(UnityEngine.Color.yellow);
			} else {
				m.botText_GO.SetActive(false);
				m.SetDarken(false);
			}
		}
	}
	
	public void bgIconInit(){
		if (mi != null) mi.Clear();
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
}
