using System;

/// <summary>
/// The battle's menu overlay: Show opens the in-game main menu (and remembers what to do when it closes), Hide
/// closes it (and does that once), PromptDiamond opens the diamond menu and AfterDiamond comes back from it: to the
/// action given, otherwise back to the main menu when the menu was open.
/// </summary>
public static class GameMenuLayer {

	static Action _onClose;
	static Action _afterPurchase;
	static bool _isShowing;

	public static void Show(Action onClose) {
		_onClose = onClose;
		_isShowing = true;
		ViewController.SwitchView(ViewIndex.OVERLAY_GAMEPLAY_MAINMENU);
	}

	public static void Hide() {
		_isShowing = false;
		ViewController.SwitchView(ViewIndex.EMPTY_VIEW);
		Action a = _onClose;
		_onClose = null;
		if (a != null) {
			a();
		}
	}

	/// <summary>Opens the diamond menu once the store's options are in; after a purchase, onPurchased runs.</summary>
	public static void PromptDiamond(Action onPurchased) {
		_afterPurchase = onPurchased;
		Game.GetPurchaseOptions(() => ViewController.SwitchView(ViewIndex.OVERLAY_GAMEPLAY_DIAMOND_MENU),
			() => PresetDialog.Create.Payment_Get_Product_List_Failed(() => AfterDiamond(false)),
			() => PresetDialog.Create.Payment_Not_Available(() => AfterDiamond(false)));
	}

	/// <summary>
	/// The diamond menu passes false on each exit, a purchase's too (its success goes through BackPressed), so purchased
	/// settles nothing: the action kept runs either way (the retry checks the diamonds again and asks anew).
	/// </summary>
	public static void AfterDiamond(bool purchased) {
		Action a = _afterPurchase;
		_afterPurchase = null;
		if (a != null) {
			a();
		} else if (_isShowing) {
			ViewController.SwitchView(ViewIndex.OVERLAY_GAMEPLAY_MAINMENU);
		}
	}
}
