/*
 * Builds the game's stock dialogs on top of DialogBuilder. Each method fills in a localized title
 * and message, optional sub-views or images, and buttons wired to the caller's callbacks. Most
 * methods in the Create group return the configured builder so the caller decides when to call
 * Show, while the void methods in Create and most methods in Show call Show themselves before
 * returning. Basic supplies two generic message dialogs that the Show group reuses and then
 * decorates with titles and icons. Text comes from Locale.t keys whose named placeholders, such as
 * @num or @name, are filled from arguments or from Game.runtimeData at build time, and the two
 * extend-box pickers share the static shopExtendOption field between their row handlers and their
 * OK button.
 */
using System;
using UnityEngine;

/// <summary>
/// 預設對話框的呼叫方式。
/// 註：自定義的對話框無太大困難，參考 DialogBuilder 類別。
/// </summary>
public partial class PresetDialog
{
	/// <summary>
	/// Public, static and writable, so one value is shared by every caller. It is passed as the
	/// last AddButton argument for the confirm button of the guild double-confirm dialogs below
	/// (dismiss, kick, promote, demote, leave, leader transfer and kick penalty). Changing it
	/// changes all of those dialogs at once.
	/// </summary>
	public static int DIALOG_WAIT_TIME = 10;

	#region 玩家通報
	public partial class Create{
		/// <summary>
		/// Tracks which row of the extend-box pickers is selected. NONE is explicitly 0, so the
		/// others take the implicit values 1, 2 and 3. No picker's OK switch has a NONE case, so if
		/// the value were NONE when OK is pressed, the confirm callback would not run.
		/// </summary>
		public enum ShopExtendOption
		{
			NONE			= 0,
			EXTEND_5,
			EXTEND_25,
			EXTEND_50
		}
		/// <summary>
		/// Static state shared by Shop_Extend_Rune_Box_Confrim and Shop_Extend_Box_Confrim. Each
		/// picker resets it to EXTEND_5 when it is built, its row handlers overwrite it, and its OK
		/// lambda reads it. Because it is static, building a second picker while one is open resets
		/// the selection the first picker's OK will use.
		/// </summary>
		public static ShopExtendOption shopExtendOption = ShopExtendOption.NONE;
		
		/// <summary>
		/// 好友功能：不能邀請自己通知
		/// </summary>
		/// <returns>The social cannot invite yourself.</returns>
		public static DialogBuilder Social_Cannot_Invite_Yourself() {
			// Uses DialogBuilder's two-string constructor instead of the setter calls used
			// elsewhere, and adds no button here; whatever buttons or dismissal the dialog has
			// come from that constructor.
			return new DialogBuilder(Locale.t("DIALOG_27"), Locale.t("DIALOG_22"));
		}
		
		/// <summary>
		/// 好友功能，送出好友要求前的確認通知
		/// </summary>
		/// <returns>The social send friend request confirm.</returns>
		public static DialogBuilder Social_Send_Friend_Request(GameObject friendOption, System.Action onConfirm, System.Action onCancel) {
			// The caller's friendOption object is added as a sub-view between the title and the
			// buttons. Both callbacks go straight to the OK and Cancel buttons, so either may be
			// null if the caller does not need to react.
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("DIALOG_15"));
			dialog.AddSubView(friendOption);
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 好友功能，送出好友要求成功通知
		/// </summary>
		/// <returns>The social send friend request complete.</returns>
		public static DialogBuilder Social_Send_Friend_Request_Complete(System.Action onConfirm) {
			// A message-only notice with one OK button; onConfirm is passed through unchanged.
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_43"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 好友功能，找不到指定玩家通知
		/// </summary>
		/// <returns>The social incorrect id.</returns>
		public static DialogBuilder Social_Incorrect_ID(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			// Puts the text in the title rather than the message, unlike the neighbouring notices
			// that call SetMessage.
			dialog.SetTitle(Locale.t("DIALOG_28"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 好友功能，對象的好友數量已滿通知
		/// </summary>
		/// <returns>The social target friends full.</returns>
		public static DialogBuilder Social_Target_Friends_Full(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			// The same DIALOG_94 key is used again as a message body by
			// Social_Friend_Request_Target_List_Full, so editing that locale string affects both
			// dialogs.
			dialog.SetTitle(Locale.t("DIALOG_94"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 好友功能，自己的好友數量已滿通知
		/// </summary>
		/// <returns>The social friends full.</returns>
		public static DialogBuilder Social_Friends_Full(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			// DIALOG_71 is also the message of BattleResult_AddFriendsFull; here it is placed in
			// the title slot instead.
			dialog.SetTitle(Locale.t("DIALOG_71"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 好友功能，成為好友中之類的通知
		/// </summary>
		/// <returns>The social friend already.</returns>
		public static DialogBuilder Social_Friend_Already(GameObject friendOption, System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("DIALOG_141"));
			// The friend's display object is shown as a sub-view under the title so the notice
			// identifies which player it refers to.
			dialog.AddSubView(friendOption);
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 好友功能，確認收到的好友要求
		/// </summary>
		/// <returns>The social check friend request.</returns>
		public static DialogBuilder Social_Check_Friend_Request(GameObject friendOption, System.Action onAccept, System.Action onReject) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("DIALOG_12"));
			dialog.AddSubView(friendOption);
			// Accept is the only button of the three whose third AddButton argument is true, so it
			// is set up differently from Reject and Cancel in whatever way DialogBuilder uses that
			// flag.
			dialog.AddButton(Locale.t("DIALOG_51"), onAccept, true, true, 500f);
			dialog.AddButton(Locale.t("DIALOG_52"), onReject, 	 false, true, 500f);
			// Cancel has a null action, so pressing it runs no caller code; the request is left
			// unanswered, and neither onAccept nor onReject is called.
			dialog.AddButton(Locale.t("LABEL_CANCEL"), null, 			 false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 好友功能，無接收到任何好友邀約的通知
		/// </summary>
		/// <returns>The social no friends request.</returns>
		public static DialogBuilder Social_No_Friends_Request(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			// Shown when the incoming request list is empty; one OK button forwards to onConfirm.
			dialog.SetMessage(Locale.t("DIALOG_49"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 好友功能，接受好友邀約完成通知
		/// </summary>
		/// <returns>The social friend request accept.</returns>
		public static DialogBuilder Social_Friend_Request_Accept(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_138"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 好友功能，拒絕好友邀約完成通知
		/// </summary>
		/// <returns>The social friend request reject.</returns>
		public static DialogBuilder Social_Friend_Request_Reject(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_66"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 好友功能，接受所有好友邀約前的確認
		/// </summary>
		/// <returns>The social friend request accept all.</returns>
		public static DialogBuilder Social_Friend_Request_Accept_All(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			// A confirmation before a bulk accept. Only OK carries a callback, so the caller
			// learns of a cancel only by onConfirm never running.
			dialog.SetMessage(Locale.t("DIALOG_164"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 好友功能，拒絕所有好友邀約前的確認
		/// </summary>
		/// <returns>The social friend request reject all.</returns>
		public static DialogBuilder Social_Friend_Request_Reject_All(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			// Mirrors Social_Friend_Request_Accept_All with the reject-all text; Cancel again has
			// no action.
			dialog.SetMessage(Locale.t("DIALOG_165"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 好友功能，自己的好友邀約清單已滿的通知
		/// </summary>
		/// <returns>The friend request target list full.</returns>
		public static DialogBuilder Social_Friend_Request_Target_List_Full(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			// Uses DIALOG_94 as a message body, while Social_Target_Friends_Full uses the same key
			// as a title.
			dialog.SetMessage(Locale.t("DIALOG_94"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 玩家更新。
		/// </summary>
		/// <param name="onConfirm">On confirm.</param>
		public static DialogBuilder Core_Daily_Update(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			// One OK button follows the message below.
			dialog.SetMessage(Locale.t("DIALOG_142"));
			// The lambda calls onConfirm only when the button is pressed, so a null onConfirm
			// raises NullReferenceException at click time rather than while the dialog is being
			// built.
			dialog.AddButton(Locale.t("LABEL_OK"), () => { onConfirm(); }, false, true, 500f);
			return dialog;
		}
		
		/// <summary>
		/// 體力已經到達最大值
		/// </summary>
		public static DialogBuilder Shop_Stamina_Full(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			// A stamina-full notice with a single OK button.
			dialog.SetMessage(Locale.t("DIALOG_31"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 多人遊戲體力已經到達最大值
		/// </summary>
		public static DialogBuilder Shop_MultiPlay_Stamina_Full(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			// The same layout as Shop_Stamina_Full, with the multiplayer stamina text.
			dialog.SetMessage(Locale.t("DIALOG_368"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// A capacity-limit notice with one OK button forwarding to onConfirm.
		/// </summary>
		public static DialogBuilder Shop_Extend_Maximum(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_143"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// The caller's subView sits below the message. Cancel has no callback, so only a
		/// confirmation reaches the caller.
		/// </summary>
		public static DialogBuilder Shop_Extend_Friends_Confrim(GameObject subView, System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_4"));
			dialog.AddSubView(subView);
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f);
			
			return dialog;
		}
		
		public static DialogBuilder Shop_Extend_Friends_Complete(GameObject subView, int count, System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			// count fills @num1 and the user's current friendsCapacity fills @num2. Both are read
			// once when the builder is made, so a capacity change after building is not reflected
			// in the text.
			dialog.SetMessage(Locale.t("DIALOG_174", "@num1", count, "@num2", Game.runtimeData.user.friendsCapacity));
			dialog.AddSubView(subView);
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// Builds a three-row picker for extending the rune inventory by 5, 25 or 50 slots. Rows
		/// that would push runesInventory.maxCapacity past Core.Config.MAX_RUNE_INVENTORY_CAPACITY
		/// are greyed, and the same test is passed to AddLinearSubView_V for those rows. OK reports
		/// the chosen amount through onConfirm, and the subView parameter is not read.
		/// </summary>
		public static DialogBuilder Shop_Extend_Rune_Box_Confrim(GameObject subView, System.Action<int> onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			// The three amounts are captured by the OK lambda below. @num1 receives amount / 5, so
			// the rows read 1, 5 and 10 for @num1 and 5, 25 and 50 for @num2.
			int extend_5 = 5;
			int extend_25 = 25;
			int extend_50 = 50;
			
			// Three separate instances are loaded from the same prefab ID, one per row, so each
			// row's selected flag can be set on its own.
			DialogSelectionButton btn1 = ResourcesManager.PrefabLoader.Load<DialogSelectionButton>(ResourcesManager.PrefabLoader.ID.DialogSelectionButton_Prefab);
			DialogSelectionButton btn2 = ResourcesManager.PrefabLoader.Load<DialogSelectionButton>(ResourcesManager.PrefabLoader.ID.DialogSelectionButton_Prefab);
			DialogSelectionButton btn3 = ResourcesManager.PrefabLoader.Load<DialogSelectionButton>(ResourcesManager.PrefabLoader.ID.DialogSelectionButton_Prefab);
			
			// The 5-slot row is built without the capacity test, so it is never greyed here.
			btn1.Init( Locale.t("DIALOG_430", "@num1", extend_5 / 5, "@num2", extend_5), true );
			
			string text = string.Empty;
			text = Locale.t("DIALOG_430", "@num1", extend_25 / 5, "@num2", extend_25);
			// Example: with maxCapacity 180 and a limit of 200, 180 + 25 = 205 exceeds the limit,
			// so this row's text is wrapped in a grey colour, and 180 + 50 = 230 greys the last
			// row as well.
			if ( Game.runtimeData.user.runesInventory.maxCapacity + extend_25 > Core.Config.MAX_RUNE_INVENTORY_CAPACITY ) {
				text = Common.ColorText( text, new Color(0.35f, 0.35f, 0.35f));
			}
			btn2.Init( text, true );
			
			text = Locale.t("DIALOG_430", "@num1", extend_50 / 5, "@num2", extend_50);
			if ( Game.runtimeData.user.runesInventory.maxCapacity + extend_50 > Core.Config.MAX_RUNE_INVENTORY_CAPACITY ) {
				text = Common.ColorText( text, new Color(0.35f, 0.35f, 0.35f));
			}
			btn3.Init( text, true );
			
			// The first row starts selected, and the shared option is reset to match. Without the
			// reset, a value left by an earlier picker could make OK report an amount that does
			// not match the highlighted row.
			btn1.selected = true;
			shopExtendOption = ShopExtendOption.EXTEND_5;
			// Each row handler clears the other two rows' selected flags and writes its own
			// option, so exactly one row appears selected and the shared field always names that
			// row.
			dialog.AddLinearSubView_V(btn1.gameObject, () => {
				btn1.selected = true;
				btn2.selected = false;
				btn3.selected = false;
				
				shopExtendOption = ShopExtendOption.EXTEND_5;
			}, true);
			
			// The final argument repeats the grey-text capacity test, so the row's look and the
			// flag handed to AddLinearSubView_V come from the same comparison.
			dialog.AddLinearSubView_V(btn2.gameObject, () => {
				btn1.selected = false;
				btn2.selected = true;
				btn3.selected = false;
				
				shopExtendOption = ShopExtendOption.EXTEND_25;
			}, false, false, (Game.runtimeData.user.runesInventory.maxCapacity + extend_25 > Core.Config.MAX_RUNE_INVENTORY_CAPACITY));
			
			dialog.AddLinearSubView_V(btn3.gameObject, () => {
				btn1.selected = false;
				btn2.selected = false;
				btn3.selected = true;
				
				shopExtendOption = ShopExtendOption.EXTEND_50;
			}, false, false, (Game.runtimeData.user.runesInventory.maxCapacity + extend_50 > Core.Config.MAX_RUNE_INVENTORY_CAPACITY));
			
			// The switch maps the shared option back to a slot count when OK is pressed, not when
			// the dialog is built. Whichever row was tapped last decides the amount.
			dialog.AddButton(Locale.t("LABEL_OK"), () => {
				switch (shopExtendOption) {
					case ShopExtendOption.EXTEND_5:
						onConfirm(extend_5);
						break;
					case ShopExtendOption.EXTEND_25:
						onConfirm(extend_25);
						break;
					case ShopExtendOption.EXTEND_50:
						onConfirm(extend_50);
						break;
				}
			}, false, true, 500f);
			
			// Cancel has no callback, so onConfirm is never invoked on cancel.
			dialog.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// Same picker as Shop_Extend_Rune_Box_Confrim, but it tests user.inventory against
		/// Core.Config.MAX_INVENTORY_CAPACITY and uses the DIALOG_392 text. Any change to the
		/// selection logic has to be made in both methods.
		/// </summary>
		public static DialogBuilder Shop_Extend_Box_Confrim(GameObject subView, System.Action<int> onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			int extend_5 = 5;
			int extend_25 = 25;
			int extend_50 = 50;
			
			DialogSelectionButton btn1 = ResourcesManager.PrefabLoader.Load<DialogSelectionButton>(ResourcesManager.PrefabLoader.ID.DialogSelectionButton_Prefab);
			DialogSelectionButton btn2 = ResourcesManager.PrefabLoader.Load<DialogSelectionButton>(ResourcesManager.PrefabLoader.ID.DialogSelectionButton_Prefab);
			DialogSelectionButton btn3 = ResourcesManager.PrefabLoader.Load<DialogSelectionButton>(ResourcesManager.PrefabLoader.ID.DialogSelectionButton_Prefab);
			
			btn1.Init( Locale.t("DIALOG_392", "@num1", extend_5 / 5, "@num2", extend_5), true );
			
			string text = string.Empty;
			text = Locale.t("DIALOG_392", "@num1", extend_25 / 5, "@num2", extend_25);
			// Example: with inventory maxCapacity 480 and a limit of 500, 505 is over the limit,
			// so the 25-slot row is greyed and flagged, and the 50-slot row is greyed as well.
			if ( Game.runtimeData.user.inventory.maxCapacity + extend_25 > Core.Config.MAX_INVENTORY_CAPACITY ) {
				text = Common.ColorText( text, new Color(0.35f, 0.35f, 0.35f));
			}
			btn2.Init( text, true );
			
			text = Locale.t("DIALOG_392", "@num1", extend_50 / 5, "@num2", extend_50);
			if ( Game.runtimeData.user.inventory.maxCapacity + extend_50 > Core.Config.MAX_INVENTORY_CAPACITY ) {
				text = Common.ColorText( text, new Color(0.35f, 0.35f, 0.35f));
			}
			btn3.Init( text, true );
			
			btn1.selected = true;
			// Resets the shared option for this picker in the same way as the rune picker, so both
			// pickers read and write one static field.
			shopExtendOption = ShopExtendOption.EXTEND_5;
			dialog.AddLinearSubView_V(btn1.gameObject, () => {
				btn1.selected = true;
				btn2.selected = false;
				btn3.selected = false;
				
				shopExtendOption = ShopExtendOption.EXTEND_5;
			}, true);
			
			dialog.AddLinearSubView_V(btn2.gameObject, () => {
				btn1.selected = false;
				btn2.selected = true;
				btn3.selected = false;
				
				shopExtendOption = ShopExtendOption.EXTEND_25;
			}, false, false, (Game.runtimeData.user.inventory.maxCapacity + extend_25 > Core.Config.MAX_INVENTORY_CAPACITY));
			
			dialog.AddLinearSubView_V(btn3.gameObject, () => {
				btn1.selected = false;
				btn2.selected = false;
				btn3.selected = true;
				
				shopExtendOption = ShopExtendOption.EXTEND_50;
			}, false, false, (Game.runtimeData.user.inventory.maxCapacity + extend_50 > Core.Config.MAX_INVENTORY_CAPACITY));
			
			dialog.AddButton(Locale.t("LABEL_OK"), () => {
				switch (shopExtendOption) {
					case ShopExtendOption.EXTEND_5:
						onConfirm(extend_5);
						break;
					case ShopExtendOption.EXTEND_25:
						onConfirm(extend_25);
						break;
					case ShopExtendOption.EXTEND_50:
						onConfirm(extend_50);
						break;
				}
			}, false, true, 500f);
			
			dialog.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f);
			
			return dialog;
		}
		
		public static DialogBuilder Shop_Recovery_Stamina_Confrim(GameObject subView, System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			// The user's maxStamina is formatted into the message when the builder is created.
			dialog.SetMessage(Locale.t("LABEL_832", "@num", Game.runtimeData.user.maxStamina));
			dialog.AddSubView(subView);
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f);
			
			return dialog;
		}
		
		public static DialogBuilder Shop_Recovery_Stamin_Complete(GameObject subView, System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("LABEL_105"));
			dialog.AddSubView(subView);
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		public static DialogBuilder Shop_Recovery_MPStamina_Confrim(GameObject subView, System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			// DIALOG_369 is the same text used as the message of
			// User_Not_Enough_Multiplay_Stamina.
			dialog.SetMessage(Locale.t("DIALOG_369"));
			dialog.AddSubView(subView);
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f);
			
			return dialog;
		}
		
		public static DialogBuilder Shop_Recovery_MPStamina_Complete(GameObject subView, System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			// A completion notice with the caller's subView and one OK button.
			dialog.SetMessage(Locale.t("LABEL_645"));
			dialog.AddSubView(subView);
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 詢問玩家是否確定要關閉程式
		/// </summary>
		/// <returns>The map quit app confirm.</returns>
		public static DialogBuilder WorldMap_Quit_App_Confirm(System.Action onCancel) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_148"));
			// OK starts MenuLayer.OverlayFadeIn and passes Application.Quit as its completion
			// callback, so the app quits after the overlay call finishes rather than immediately.
			// onCancel is attached only to Cancel.
			dialog.AddButton(Locale.t("LABEL_OK"), () => { MenuLayer.OverlayFadeIn( () => { Application.Quit(); }); }, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 詢問玩家是否要花費鑽石從編組內出擊
		/// </summary>
		/// <returns>The out of team cost for diamond confirm.</returns>
		public static DialogBuilder PlayConfirm_Out_Of_Team_Cost(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_67"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			// The second button uses the MENU_76 label instead of LABEL_CANCEL and has no action,
			// so declining runs no caller code.
			dialog.AddButton(Locale.t("MENU_76"), null, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 將輔助角色設為隊長時的通知。
		/// </summary>
		/// <returns>The helper leader.</returns>
		public static DialogBuilder Bind_Helper_Leader(System.Action execute, System.Action cancel) {
			DialogBuilder dialog = new DialogBuilder();
			
			// Game.Config.isHelperBindLeader picks both the title and the message: MENU_81 with
			// DIALOG_158 when true, MENU_80 with DIALOG_159 when false. The two keys must stay
			// paired.
			dialog.SetTitle(Locale.t(Game.Config.isHelperBindLeader ? "MENU_81" : "MENU_80"));
			dialog.SetMessage(Locale.t(Game.Config.isHelperBindLeader ? "DIALOG_158" : "DIALOG_159"));
			dialog.AddButton(Locale.t("LABEL_OK"), execute, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), cancel, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 綁定認證警語。
		/// </summary>
		/// <returns>The binding warning.</returns>
		/// <param name="onConfirm">On confirm.</param>
		public static DialogBuilder Social_Binding_Warning(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			// A warning before binding, with OK forwarding to onConfirm and an action-less Cancel.
			dialog.SetMessage(Locale.t("DIALOG_168"));
            dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// 於戰鬥結算時的好友數量已滿的通知。
		/// </summary>
		/// <returns>The add friends full.</returns>
		/// <param name="onConfirm">On confirm.</param>
		public static DialogBuilder BattleResult_AddFriendsFull(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			// The same DIALOG_71 text as Social_Friends_Full, shown as a message instead of a
			// title.
			dialog.SetMessage(Locale.t("DIALOG_71"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		public static DialogBuilder DriveSpaceWarning(long bytes = 0) {
			DialogBuilder dialog = new DialogBuilder();
			
			if(bytes <= 0)
				dialog.SetTitle(Locale.t("DIALOG_218"));
			else
				dialog.SetTitle(Locale.t("DIALOG_218_1", "@num", (bytes/1024)+"MB"));
			// OK builds a fresh copy of this dialog with the same byte count and shows it.
			// Pressing OK therefore brings the warning back, and this method has no path that ends
			// the cycle.
			dialog.AddButton(Locale.t("LABEL_OK"), ()=>  PresetDialog.Create.DriveSpaceWarning(bytes).Show(), false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// Unlike most of Create, this returns nothing and calls Show itself, so callers cannot
		/// change the dialog before it appears.
		/// </summary>
		public static void Social_Login_Account_Exists(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("DIALOG_61"));
			dialog.SetMessage(Locale.t("DIALOG_62"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			dialog.Show();
		}
		
		public static DialogBuilder Social_Login_Failed() {
			// Uses the two-string constructor with title and message keys, and adds no buttons
			// here.
			return new DialogBuilder( Locale.t("DIALOG_63"), Locale.t("DIALOG_64"));
		}
		
		public static DialogBuilder EMail_Login_Failed(System.Action onComplete) {
			DialogBuilder dialog = new DialogBuilder();
			
			// Assigns the Title and Message properties directly rather than calling SetTitle and
			// SetMessage.
			dialog.Title = Locale.t("DIALOG_284");
			dialog.Message = Locale.t("DIALOG_287");
			dialog.AddButton(Locale.t("LABEL_OK"), onComplete, false, true, 500f);
			
			return dialog;
		}
		
		public static DialogBuilder Social_Binding_Success(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_166"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		public static DialogBuilder Social_Binding_Failed() {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_167"));
			// OK has a null action, so the failure notice just closes without notifying anyone.
			dialog.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f);
			
			return dialog;
		}
		
		public static DialogBuilder Network_Unavailable(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_127"));
			// The single button uses LABEL_6 instead of LABEL_OK.
			dialog.AddButton(Locale.t("LABEL_6"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// code is optional. When present, it is appended on a new line in parentheses; for
		/// example, code "E12" adds "\n(E12)" after the DIALOG_156 text.
		/// </summary>
		public static DialogBuilder Network_Loading(string code = null) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("LABEL_8"));
			string message = Locale.t("DIALOG_156");
			if ( code != null ) {
				message = message + "\n(" + code +")";
			}
			dialog.SetMessage(message);
			
			// The builder's shouldShowLoadingDialog flag mirrors whether the
			// LoadingDialogImageManager singleton currently has a type other than TYPE_NONE. It is
			// set before AddLoadingImage so that the flag is already in place when the image is
			// added.
			if (LoadingDialogImageManager.GetInstance().currentType != LoadingDialogImageManager.LoadingType.TYPE_NONE)
				dialog.shouldShowLoadingDialog = true;
			else
				dialog.shouldShowLoadingDialog = false;
			// No button is added, so this dialog has no button of its own for the user to close
			// it.
			dialog.AddLoadingImage();
			
			return dialog;
		}
		
		public static DialogBuilder Network_Failed(System.Action onConfirm, string code = null) {
			DialogBuilder dialog = new DialogBuilder();
			
			string message = Locale.t("DIALOG_19");
			// Unlike Network_Loading, the code goes on the same line after a space, for example
			// "... (E12)".
			if ( code != null ) {
				message = message + " (" + code +")";
			}
			dialog.SetMessage(message);
			dialog.AddButton(Locale.t("LABEL_6"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		public static DialogBuilder MultiPlay_Loading() {
			// The builder is produced by the LoadingDialogController singleton's SetUp rather than
			// built here.
			return LoadingDialogController.GetInstance().SetUp();
		}
		
		public static DialogBuilder Game_Hints() {
			DialogBuilder dialog = new DialogBuilder();
			
			// A non-empty additionalTipsTopic from runtime data replaces the default DIALOG_153
			// title. Null and empty both fall back to the default.
			if( !string.IsNullOrEmpty(Game.runtimeData.additionalTipsTopic) ){
				dialog.SetTitle(Game.runtimeData.additionalTipsTopic);
			}else{
				dialog.SetTitle(Locale.t("DIALOG_153"));
			}
			// Likewise, non-empty additionalTips replace the text from TipsManager, so
			// TipsManager.GetTips is called only when no runtime tip is set.
			if( !string.IsNullOrEmpty(Game.runtimeData.additionalTips) ){
				dialog.SetMessage(Game.runtimeData.additionalTips);
			}else{
				dialog.SetMessage(TipsManager.GetInstance().GetTips());
			}
			// Marks the builder as a tips dialog and adds a loading image. No buttons are added.
			dialog.isTips = true;
			dialog.AddLoadingImage();
			
			return dialog;
		}
		
		public static DialogBuilder Shop_Package_Restore_Confirm( System.Action onComplete ) {
			DialogBuilder dialog = new DialogBuilder();
			
			// A restore notice with one OK button passing onComplete through.
			dialog.SetMessage(Locale.t("DIALOG_1008"));
			dialog.AddButton(Locale.t("LABEL_OK"), onComplete, false, true, 500f);

			return dialog;
		}
		
		public static DialogBuilder Shop_Diamond_Restore_Confirm( System.Action onComplete ) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_170"));
			dialog.AddButton(Locale.t("LABEL_OK"), onComplete, false, true, 500f);

			return dialog;
		}
		
		public static DialogBuilder GamePlay_Ask_For_Retry(int currentDiamond, System.Action onConfirm, System.Action onCancel) {
			DialogBuilder dialog = new DialogBuilder();
			
			// The caller's currentDiamond count fills @num in the title.
			dialog.SetTitle(Locale.t("DIALOG_68", "@num", currentDiamond));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			
			return dialog;
		}
		
		public static DialogBuilder Arena_GamePlay_Ask_For_Retry( System.Action onConfirm ) {
			DialogBuilder dialog = new DialogBuilder();
			
			// A single-button retry prompt, so the only way forward is onConfirm.
			dialog.SetTitle(Locale.t("DIALOG_509"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		public static DialogBuilder PartyMode_GamePlay_Ask_For_Retry( System.Action onConfirm ) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("LABEL_1544"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		public static DialogBuilder GamePlay_Ask_For_ExtraWaveSelect(System.Action onConfirm, System.Action onCancel) {
			DialogBuilder dialog = new DialogBuilder();
			
			// Title and message are both set, and both callbacks are passed through to OK and
			// Cancel.
			dialog.SetTitle(Locale.t("DIALOG_388"));
			dialog.SetMessage(Locale.t("DIALOG_389"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			
			return dialog;
		}
		
		public static DialogBuilder GamePlay_Ask_For_Purchase(System.Action onConfirm, System.Action onCancel) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("DIALOG_80"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			
			return dialog;
		}
		
		public static DialogBuilder GamePlay_Unlimited_Floor_Failed(int waveCompleted, System.Action onComplete) {
			DialogBuilder dialog = new DialogBuilder();
			
			// The time-over title DIALOG_1011 is chosen only when three conditions all hold:
			// single-player PVE state is not SINGLE_NONE, the timed floor has no time left, and
			// isDeadDueToTimeOver equals 1. Any other case uses DIALOG_144. Both titles receive
			// waveCompleted as @num.
			if ( RestoreGameplay.singlePlayerPVEState != PVEGameState.SINGLE_NONE && FloorAttribute_TimedFloor.instance.timeLeft <= 0f && RestoreGameplay.isDeadDueToTimeOver == 1 ) {
				dialog.SetTitle(Locale.t("DIALOG_1011", "@num", waveCompleted));
			}
			else {
				dialog.SetTitle(Locale.t("DIALOG_144", "@num", waveCompleted));
			}
			dialog.AddButton(Locale.t("LABEL_OK"), onComplete, false, true, 500f);
			
			return dialog;
		}

		public static DialogBuilder GamePlay_No_Retry_Floor_Failed(System.Action onComplete) {
			DialogBuilder dialog = new DialogBuilder();
			
			// The guild warfare flag on the GuildWarfareManager singleton selects the DIALOG_1059
			// title instead of DIALOG_272.
			if (GuildWarfareManager.GetInstance().isGuildWarfareGamePlay) {
				dialog.SetTitle(Locale.t("DIALOG_1059"));
			} else {
				dialog.SetTitle(Locale.t("DIALOG_272"));
			}
			dialog.AddButton(Locale.t("LABEL_OK"), onComplete, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// Builds the quit confirmation. When runtime data names a floor tips image or a check-up
		/// image, each is loaded from disk, shown as a stacked image sub-view, and destroyed when
		/// either button is pressed. The caller's callbacks run before that cleanup.
		/// </summary>
		public static DialogBuilder GamePlay_Ask_For_Quit_Confirmation(System.Action onConfirm, System.Action onCancel) {
			DialogBuilder dialog = new DialogBuilder();
			int imageCount = 0;
			int imageIndex = 0;
			
			// Copies are taken so that cleanup can be appended with += without touching the
			// caller's delegates. Delegate combination creates new delegates, and the originals
			// stay unchanged.
			System.Action tempConfirm = onConfirm;
			System.Action tempCancel = onCancel;
			
			// imageCount counts the images before any are added, so AddImage receives the total.
			// imageIndex gives each image its position, 0 and then 1.
			if(Game.runtimeData.floorTipsImg != string.Empty)
				imageCount++;
			
			if(Game.runtimeData.fbCheckupImg != string.Empty)
				imageCount++;
			
			// The floor tips texture is read from persistentDataPath/FloorTipsImg/ under a file
			// name made from Crypto.MD5 of the runtimeData string plus ".png". The loaded texture
			// is stored in Game.floorTipsImgTex for the cleanup lambdas to release.
			if(Game.runtimeData.floorTipsImg != string.Empty) {
				FloorTips floorTips = ResourcesManager.PrefabLoader.Load<FloorTips>(ResourcesManager.PrefabLoader.ID.FloorTips_Prefab);
				
				if (Game.floorTipsImgTex == null) {
					Game.FloorTipsImage(Game.runtimeData.floorTipsImg);
				}
				string fileName = Application.persistentDataPath + "/FloorTipsImg/" + Crypto.MD5(Game.runtimeData.floorTipsImg) + ".png";
				Game.floorTipsImgTex = SingleImageDownloader.GetImageByPath(fileName);
				
				dialog.AddImage(floorTips, "floorTips", Game.floorTipsImgTex, imageCount, imageIndex);
				
				// The same cleanup is appended to both Confirm and Cancel. It destroys the
				// texture, clears the static reference and destroys the FloorTips object, so
				// neither button leaves the image behind.
				tempConfirm += () => {
					UnityEngine.Object.Destroy(Game.floorTipsImgTex);
					Game.floorTipsImgTex = null;
					floorTips.Destroy();
				};
				
				tempCancel += () => {
					UnityEngine.Object.Destroy(Game.floorTipsImgTex);
					Game.floorTipsImgTex = null;
					floorTips.Destroy();
				};
				// imageIndex is advanced after each image is added, so the second image receives
				// index 1 when the first is present and 0 when it is alone.
				imageIndex++;
				
				dialog.AddLinearSubView_V(floorTips.gameObject);
			}
			
			if(Game.runtimeData.fbCheckupImg != string.Empty) {
				FloorTips fbTips = ResourcesManager.PrefabLoader.Load<FloorTips>(ResourcesManager.PrefabLoader.ID.FloorTips_Prefab);
				// The check-up image follows the same pattern under the FBCheckUpImg folder and is
				// held in Game.fbCheckupImgTex.
				string fileName = Application.persistentDataPath + "/FBCheckUpImg/" + Crypto.MD5(Game.runtimeData.fbCheckupImg) + ".png";
				Game.fbCheckupImgTex = SingleImageDownloader.GetImageByPath(fileName);
				
				dialog.AddImage(fbTips, "fbTips", Game.fbCheckupImgTex, imageCount, imageIndex);
				
				tempConfirm += () => {
					UnityEngine.Object.Destroy(Game.fbCheckupImgTex);
					Game.fbCheckupImgTex = null;
					fbTips.Destroy();
				};
				
				tempCancel += () => {
					UnityEngine.Object.Destroy(Game.fbCheckupImgTex);
					Game.fbCheckupImgTex = null;
					fbTips.Destroy();
				};
				
				imageIndex++;
				dialog.AddLinearSubView_V(fbTips.gameObject);
			}
			
			// The sub-message is set after any images have been added as sub-views.
			dialog.SetSubMessage(Locale.t("DIALOG_69"));
			// The combined delegates must be handed over after all += steps. AddButton receives
			// the delegate value as it is at this point, so cleanup appended later would not run.
			dialog.AddButton(Locale.t("LABEL_OK"), tempConfirm, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), tempCancel, false, true, 500f);
			
			return dialog;
		}
		
		public static DialogBuilder GamePlay_Ask_For_EXTRA_WAVE_Quit_Confirmation(System.Action onConfirm, System.Action onCancel) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("DIALOG_397"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			
			return dialog;
		}
		
		public static DialogBuilder GamePlay_ExtraWave_Failed(System.Action onComplete) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("DIALOG_396"));
			dialog.AddButton(Locale.t("LABEL_OK"), onComplete, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// Plays a scripted sequence one entry at a time. Each call shows a dialog built from
		/// str[index], and its button either recurses to the next index or calls onComplete after
		/// the last entry. For example, with three entries, presses at index 0 and 1 advance the
		/// sequence and the press at index 2 calls onComplete. index must be within str, or
		/// str[index] throws before anything is shown.
		/// </summary>
		public static void GamePlay_GameOverScriptStep(string[] str, int index, System.Action onComplete) {
			DialogBuilder dialog = new DialogBuilder();
			AVG_Box avgBox = new AVG_Box();
			AVG_Data avgData = new AVG_Data(str[index]);
			
			// The button has an empty label. Its lambda captures str, index and onComplete, so
			// each dialog knows which step follows it.
			dialog.AddButton(string.Empty, () => {
				if (index + 1 >= str.Length) {
					onComplete();
				} else {
					GamePlay_GameOverScriptStep(str, index + 1, onComplete);
				}
			}, false, true, 500f);
			
			// The AVG_Data made from the current entry is passed to Show along with true.
			dialog.Show(true, avgData);
		}
		
		public static void Payment_Pending_Waiting() {
			// A pending-payment wait dialog with a loading image and no buttons, shown
			// immediately.
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("DIALOG_73"));
			dialog.SetMessage(Locale.t("DIALOG_90"));
			dialog.AddLoadingImage();
			dialog.Show();
		}
		
		public static void Payment_Pending_Notice(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("DIALOG_273"));
			dialog.SetMessage(Locale.t("DIALOG_90"));
			// Shares the DIALOG_90 message with Payment_Pending_Waiting but uses a different title
			// and has an OK button.
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.Show();
		}
		
		public static void Payment_Pending_Failed(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_91"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.Show();
		}
		
		public static void Payment_Not_Available(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_163"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.Show();
		}
		
		public static void Payment_Get_Product_List_Failed(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_130"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.Show();
		}
		
		public static void Payment_Failed_Diamond(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_42"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.Show();
		}
		
		public static void Payment_Failed_Package(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_525"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.Show();
		}
		
		/// <summary>
		/// The invalid-receipt and validation-pending variants below all forward to the generic
		/// diamond or package failure dialog, so each shows the same text as a plain failure.
		/// </summary>
		public static void Payment_Failed_Receipt_Invalid_Diamond(System.Action onConfirm) {
			Payment_Failed_Diamond(onConfirm);
		}
		
		public static void Payment_Get_Package_List_Failed(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_1007"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.Show();
		}
		
		public static void Payment_Failed_Receipt_Invalid_Package(System.Action onConfirm) {
			Payment_Failed_Package(onConfirm);
		}
		
		public static void Payment_Failed_Receipt_Validation_Pending_Diamond(System.Action onConfirm) {
			Payment_Failed_Diamond(onConfirm);
		}
		
		public static void Payment_Failed_Receipt_Validation_Pending_Package(System.Action onConfirm) {
			Payment_Failed_Package(onConfirm);
		}
		
		public static void Payment_Success_Diamond(int diamondCount, System.Action onSuccess, bool haveFireworks = false) {
			// No DialogBuilder is involved: the purchase animation is delegated to
			// CutsceneAnimationController, and ViewController.waiting is cleared right after the
			// call returns.
			CutsceneAnimationController.Create.DiamondPurchase(diamondCount, onSuccess, haveFireworks);
			ViewController.waiting = false;
		}
		
		public static void Payment_Success_Package(int diamondCount, System.Action onSuccess) {
			// The package variant clears the same waiting flag after starting the package purchase
			// cutscene.
			CutsceneAnimationController.Create.PackagePurchase(diamondCount, onSuccess);
			ViewController.waiting = false;
		}
		
		public static void Login_Current_Session_Exists(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("DIALOG_318"));
			// OK gets the extended AddButton form with true and 10 as its two extra arguments.
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, true, true, 0f, true, 10);
			// Cancel shows this same dialog again with the same onConfirm and then calls
			// FB.LogOut. The prompt therefore returns after each cancel, and only OK leads on to
			// onConfirm.
			dialog.AddButton(Locale.t("LABEL_CANCEL"), () => { Login_Current_Session_Exists(onConfirm); FB.LogOut(); }, false, true, 500f);
			dialog.Show();
		}
		
		public static void User_Not_Enough_Max_Stamina( System.Action onComplete = null ) {
			DialogBuilder dialog = new DialogBuilder();
					
			// Title-only notice with an optional callback; onComplete defaults to null, so OK may
			// run nothing.
			dialog.SetTitle(Locale.t("DIALOG_74"));
			dialog.AddButton(Locale.t("LABEL_OK"), onComplete, false, true, 500f);
			dialog.Show();
		}

		/// <summary>
		/// OK asks Game.RecoverStamina to restore stamina, passing onComplete for success. Its
		/// second callback opens a DiamondRequire flow that switches to viewIdentifier once that
		/// flow reports back. Cancel calls onFailAcion directly.
		/// </summary>
		public static void User_Not_Enough_Stamina( ViewIndex viewIdentifier, System.Action onComplete, System.Action onFailAcion ) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("DIALOG_74"));
			dialog.SetMessage(Locale.t("DIALOG_36"));
			dialog.AddButton(Locale.t("LABEL_OK"), () => { Game.RecoverStamina(onComplete, () => {new DiamondRequire( () => {ViewController.SwitchView(viewIdentifier);}, false);}); }, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onFailAcion, false, true, 500f);
			dialog.Show();
		}
		
		public static void User_Not_Enough_Max_Multiplay_Stamina( System.Action onComplete = null ) {
			DialogBuilder dialog = new DialogBuilder();
					
			dialog.SetTitle(Locale.t("DIALOG_372"));
			dialog.AddButton(Locale.t("LABEL_OK"), onComplete, false, true, 500f);
			dialog.Show();
		}
		
		public static void User_Not_Enough_Multiplay_Stamina( ViewIndex viewIdentifier, System.Action onComplete, System.Action onFailAcion ) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("DIALOG_372"));
			dialog.SetMessage(Locale.t("DIALOG_369"));
			// The multiplayer version goes through Game.RestoreMultiplayStamina with the same
			// success and fallback wiring as User_Not_Enough_Stamina.
			dialog.AddButton(Locale.t("LABEL_OK"), () => { Game.RestoreMultiplayStamina(onComplete, () => {new DiamondRequire( () => {ViewController.SwitchView(viewIdentifier);}, false);}); }, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onFailAcion, false, true, 500f);
			dialog.Show();
		}
		
		/// <summary>
		/// Shows how long until a PVE chance is ready and how much stamina joining costs.
		/// </summary>
		public static void User_PVE_Chance_Not_Ready(ViewIndex viewIdentifier, System.Action onComplete, System.Action onFailAcion) {
			DialogBuilder dialog = new DialogBuilder();
			// The cost defaults to the guild war game setting's mpStaminaForJoin.
			int stamina = GuildWarController.GetInstance().GetGameSetting().mpStaminaForJoin;
			
			// A positive multiplayStamina on the current floor replaces the default. Zero or
			// negative values keep the guild war setting.
			if (Game.runtimeData.currentFloor.multiplayStamina > 0) {
				stamina = Game.runtimeData.currentFloor.multiplayStamina;
			}
			
			// recoveryTimeLeft is divided by 60 and rounded up with Mathf.CeilToInt to fill @min,
			// and the chosen stamina fills @num.
			dialog.SetTitle(Locale.t("DIALOG_379", "@min", Mathf.CeilToInt(GuildWarController.GetInstance().GetUserProfile().recoveryTimeLeft / 60), "@num", stamina));
			dialog.AddButton(Locale.t("LABEL_OK"), onComplete, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onFailAcion, false, true, 500f);
			dialog.Show();
		}
		
		public static void PVE_Reward_Outdate(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			// The reward-outdated notice is built and shown at once with one OK button.
			dialog.SetMessage(Locale.t("LABEL_864"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.Show();
		}
		
		/// <summary>
		/// Takes a ready-made title and message rather than locale keys.
		/// </summary>
		public static void Scroll_Menu_Item(GameObject menuItem, string title, string message, System.Action onConfirm = null, System.Action onCancel = null) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(title);
			dialog.SetMessage(message);
			dialog.AddSubView(menuItem);
			// Each button is added only when its callback is non-null. Passing neither gives a
			// dialog with the menu item and text but no buttons from this method.
			if (onConfirm != null) {
				dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			}
			if (onCancel != null) {
				dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			}
			dialog.Show();
		}
	}
	#endregion
	#region Basic
	/// <summary>
	/// Generic dialogs that return an unshown builder, so callers such as the Show group can add a
	/// title or sub-view before calling Show.
	/// </summary>
	public class Basic
	{
		
		public static DialogBuilder MessageOK(string message, System.Action onConfirm = null)
		{
			// A missing callback is replaced with an empty lambda, so the OK button always
			// receives a non-null action.
			if (onConfirm == null) {
				onConfirm = () => { };
			}
			
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(message);
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			
			return dialog;
		}
		
		/// <summary>
		/// Unlike MessageOK, null callbacks are passed to AddButton unchanged.
		/// </summary>
		public static DialogBuilder MessageOKCancel(string message, System.Action onOK = null, System.Action onCancel = null)
		{
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(message);
			dialog.AddButton(Locale.t("LABEL_OK"), onOK, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			
			return dialog;
		}
	}
	#endregion
	#region 顯示
	/// <summary>
	/// Dialogs that are built and shown in one call. Several start from Basic.MessageOK and then
	/// add a title or an icon sub-view.
	/// </summary>
	public class Show
	{
		//////////////
		///  公會  ///
		//////////////
		
		/// <summary>
		/// 任務未達成
		/// </summary>
		public static void Guild_Mission_NotComplete(System.Action onConfirm) {
			// The builder returned by MessageOK is shown directly; a null onConfirm becomes a
			// no-op inside MessageOK.
			Basic.MessageOK(Locale.t("LABEL_383"), onConfirm)
				.Show();
		}
		
		/// <summary>
		/// 世界工會任務無法達成
		/// </summary>
		public static void Guild_Mission_WorldGuildCannotComplete(System.Action onConfirm) {
			Basic.MessageOK(Locale.t("LABEL_838"), onConfirm)
				.Show();
		}
		
		/// <summary>
		/// 確認公會名稱
		/// </summary>
		/// <param name="guildName">Guild name.</param>
		public static void Guild_Create_Confirm_Name(string guildName, System.Action onConfirm) {
			
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("LABEL_247"));
			// The proposed guild name fills @name. Cancel has no callback, so only confirmation
			// reaches the caller.
			dialog.SetMessage(Locale.t("LABEL_245", "@name", guildName));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f);
			dialog.Show();
		}
		
		/// <summary>
		/// 公會名稱已經被占用
		/// </summary>
		/// <param name="guildName">Guild name.</param>
		public static void Guild_Create_Name_Exists(string guildName, System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("LABEL_247"));
			// Uses the same LABEL_247 title as the name confirmation, with the name-taken message.
			dialog.SetMessage(Locale.t("LABEL_246", "@name", guildName));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.Show();
		}
		
		/// <summary>
		/// 建立工會未達標：等級
		/// </summary>
		public static void Guild_Create_Warning_Level(System.Action onConfirm) {
			// The required level is read from Core.Config.GuildSetting.CreateRequirement when the
			// dialog is built.
			DialogBuilder dialog = Basic.MessageOK(Locale.t("LABEL_269", "@lv", Core.Config.GuildSetting.CreateRequirement.level), onConfirm);
			dialog.SetTitle(Locale.t("LABEL_281"));
			// A new copy of the NO_LEVEL MenuIcon's GameObject is instantiated for the sub-view,
			// so the dialog gets its own object rather than the one MenuIcon.Create returned.
			dialog.AddSubView(UnityEngine.Object.Instantiate(MenuIcon.Create(MenuIcon.IconType.NO_LEVEL).gameObject) as GameObject);
			dialog.Show();
		}
		
		/// <summary>
		/// 建立工會未達標：金幣
		/// </summary>
		public static void Guild_Create_Warning_Gold(System.Action onConfirm) {
			// The coin requirement goes through Common.number before filling @coin; the gold icon
			// is instantiated the same way as the level icon.
			DialogBuilder dialog = Basic.MessageOK(Locale.t("LABEL_267", "@coin", Common.number(Core.Config.GuildSetting.CreateRequirement.coins)), onConfirm);
			dialog.SetTitle(Locale.t("LABEL_281"));
			dialog.AddSubView(UnityEngine.Object.Instantiate(MenuIcon.Create(MenuIcon.IconType.NO_GOLD).gameObject) as GameObject);
			dialog.Show();
		}
		
		/// <summary>
		/// 建立工會未達標：鑽石
		/// </summary>
		public static void Guild_Create_Warning_Diamond(System.Action onConfirm) {
			// The diamond requirement uses Common.number for @diamond and the NO_DIAMOND icon.
			DialogBuilder dialog = Basic.MessageOK(Locale.t("LABEL_268", "@diamond", Common.number(Core.Config.GuildSetting.CreateRequirement.diamonds)), onConfirm);
			dialog.SetTitle(Locale.t("LABEL_281"));
			dialog.AddSubView(UnityEngine.Object.Instantiate(MenuIcon.Create(MenuIcon.IconType.NO_DIAMOND).gameObject) as GameObject);
			dialog.Show();
		}
		
		/// <summary>
		/// 建立工會失敗
		/// </summary>
		public static void Guild_Create_Fail(System.Action onConfirm) {
			Basic
				.MessageOK(Locale.t("LABEL_248"), onConfirm)
				.Show();
		}
		
		/// <summary>
		/// 建立工會成功
		/// </summary>
		/// <param name="guildName">Guild name.</param>
		public static void Guild_Create_Completed(string guildName, System.Action onConfirm) {
			Basic
				.MessageOK(Locale.t("LABEL_249", "@name", guildName), onConfirm)
				.Show();
		}
		
		/// <summary>
		/// 公會懲罰中
		/// </summary>
		public static void Guild_Punishment(System.Action onConfirm) {
			// The user's guildPunishment value is formatted by Common.GetTimeString into @time,
			// and a GUILD_PUNISHMENT icon copy is added under the LABEL_230 title.
			DialogBuilder dialog = Basic.MessageOK(Locale.t("LABEL_231", "@time", Common.GetTimeString(Game.runtimeData.user.guildPunishment)), onConfirm);
			dialog.SetTitle(Locale.t("LABEL_230"));
			dialog.AddSubView(UnityEngine.Object.Instantiate(MenuIcon.Create(MenuIcon.IconType.GUILD_PUNISHMENT).gameObject) as GameObject);
			dialog.Show();
		}
		
		/// <summary>
		/// 公會搜尋關鍵字：查無結果
		/// </summary>
		public static void Guild_Search_No_Result(System.Action onConfirm) {
			Basic
				.MessageOK(Locale.t("LABEL_253"), onConfirm)
				.Show();
		}
		
		/// <summary>
		/// 公會列表：查無結果
		/// </summary>
		public static void Guild_List_No_Result(System.Action onConfirm) {
			Basic
				.MessageOK(Locale.t("LABEL_282"), onConfirm)
				.Show();
		}
		
		/// <summary>
		/// 公會升級：金幣不足
		/// </summary>
		/// <param name="coinsNeed">Coins need.</param>
		public static void Guild_Upgrade_No_Coins(int coinsNeed, System.Action onConfirm) {
			// coinsNeed fills @num. The title is set after MessageOK has built the message and OK
			// button.
			DialogBuilder dialog = Basic.MessageOK(Locale.t("LABEL_234_1", "@num", coinsNeed), onConfirm);
			dialog.SetTitle(Locale.t("LABEL_240"));
			dialog.Show();
		}
		
		/// <summary>
		/// 公會升級：鑽石不足
		/// </summary>
		/// <param name="diamondsNeed">Diamonds need.</param>
		public static void Guild_Upgrade_No_Diamonds(int diamondsNeed, System.Action onConfirm) {
			// Same pattern for diamonds, titled with DIALOG_55.
			DialogBuilder dialog = Basic.MessageOK(Locale.t("LABEL_235_1", "@num", diamondsNeed), onConfirm);
			dialog.SetTitle(Locale.t("DIALOG_55"));
			dialog.Show();
		}
		
		/// <summary>
		/// 公會升級：公會人數不足
		/// </summary>
		/// <param name="membersNeed">Members need.</param>
		public static void Guild_Upgrade_No_Members(int membersNeed, System.Action onConfirm) {
			DialogBuilder dialog = Basic.MessageOK(Locale.t("LABEL_236_1", "@num", membersNeed), onConfirm);
			dialog.SetTitle(Locale.t("LABEL_290"));
			dialog.Show();
		}
		
		/// <summary>
		/// 公會升級：經驗值不足
		/// </summary>
		public static void Guild_Upgrade_No_Exp(System.Action onConfirm) {
			// A plain MessageOK dialog with no title or sub-view.
			DialogBuilder dialog = Basic.MessageOK(Locale.t("LABEL_270"), onConfirm);
			dialog.Show();
		}
		
		/// <summary>
		/// 公會升級：完成
		/// </summary>
		public static void Guild_Upgrade_Completed(System.Action onConfirm) {
			DialogBuilder dialog = Basic.MessageOK(Locale.t("LABEL_291"), onConfirm);
			dialog.Show();
		}
		
		/// <summary>
		/// 搜尋到的公會列表
		/// </summary>
		public static void Guild_Search_Show_Result(Guild guild, GameObject guildOption, System.Action onConfirm, System.Action onCancel) {
			// Shows a found guild's option view, its guildInfo as the message, and a sub-message
			// naming the guild.
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("LABEL_229"));
			dialog.AddSubView(guildOption);
			// The message width is forced to 230 * 2 = 460 before the guild info is set.
			dialog.forceEnlargeMessageWidth = 230 * 2;
			dialog.SetMessage(guild.guildInfo);
			dialog.SetSubMessage(Locale.t("LABEL_254", "@name", guild.name));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			
			dialog.Show();
		}
		
		/// <summary>
		/// 成功送出公會加入申請
		/// </summary>
		/// <param name="guildName">Guild name.</param>
		public static void Guild_Send_Request_Competed(string guildName, System.Action onConfirm) {
			Basic
				.MessageOK(Locale.t("LABEL_255", "@name", guildName), onConfirm)
				.Show();
		}
		
		/// <summary>
		/// 公會任務進度條滿
		/// </summary>
		public static void Guild_Mission_Achieved(string message, System.Action onConfirm) {
			Basic
				.MessageOK(message, onConfirm)
				.Show();
		}
		
		/// <summary>
		/// 公會任務進度不足
		/// </summary>
		public static void Guild_Mission_KeyNotMuch(System.Action onConfirm) {
			Basic
				.MessageOK(Locale.t("LABEL_371"), onConfirm)
				.Show();
		}
		
		/// <summary>
		/// 回覆公會邀約
		/// </summary>
		public static void Guild_Request_Reject(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			// A single OK notice after a guild invitation is answered.
			dialog.SetMessage(Locale.t("LABEL_313"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
			dialog.Show();
		}
		
		/// <summary>
		/// 確認公會邀約
		/// </summary>
		/// <param name="option">Option.</param>
		/// <param name="onAccept">On accept.</param>
		/// <param name="onReject">On reject.</param>
		public static void Guild_Check_Request(GameObject option, System.Action onAccept, System.Action onReject) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("LABEL_312"));
			dialog.AddSubView(option);
			// Matches Social_Check_Friend_Request: Accept carries the true third argument, and
			// Cancel has no action.
			dialog.AddButton(Locale.t("DIALOG_51"), onAccept, true, true, 500f);
			dialog.AddButton(Locale.t("DIALOG_52"), onReject, 	 false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), null, 			 false, true, 500f);

			dialog.Show();
		}
		
		/// <summary>
		/// An overload taking a Helper. It replaces the Cancel button with a chat button and adds a
		/// back button with a null action.
		/// </summary>
		public static void Guild_Check_Request(GameObject option, Helper helper, System.Action onAccept, System.Action onReject) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("LABEL_312"));
			dialog.AddSubView(option);
			dialog.AddButton(Locale.t("DIALOG_51"), onAccept, true, true, 500f);
			dialog.AddButton(Locale.t("DIALOG_52"), onReject, 	 false, true, 500f);
			// The chat button fetches mail for helper.conversation through
			// Game.MailSystem.GetMails and then opens FriendChatUIController with the returned
			// conversation. The callback given to the chat controller is empty.
			dialog.AddButton(Locale.t("LABEL_499"), () => {
				Game.MailSystem.GetMails(helper.conversation, (Conversation conversation) => { 
					FriendChatUIController.GetInstance(conversation, (Conversation _conversation) => {
                });
            });}, false, true, 500f);
            dialog.AddBackButton(null);
            dialog.Show();
		}
		
		/// <summary>
		/// 確認是否要解散公會
		/// </summary>
		public static void Guild_Double_Confirm_Dismiss(System.Action onConfirm, System.Action onCancel) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("LABEL_200"));
			// The dismiss penalty time from Core.Config.GuildSetting.punishmentDismiss is
			// formatted into the message.
			dialog.SetMessage(Locale.t("LABEL_227", "@punishment", Common.GetTimeString(Core.Config.GuildSetting.punishmentDismiss)));
			// The destructive button uses the extended AddButton form with DIALOG_WAIT_TIME, while
			// Cancel keeps the standard form.
			dialog.AddButton(Locale.t("LABEL_202"), onConfirm, true, false, 0f, true, DIALOG_WAIT_TIME);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			dialog.Show();
		}
		
		/// <summary>
		/// 確認是否要踢人
		/// </summary>
		public static void Guild_Double_Confirm_Kick(string targetName, System.Action onConfirm, System.Action onCancel) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("LABEL_203"));
			// Both the target name and the punishmentFire time string are placeholders in
			// LABEL_228.
			dialog.SetMessage(Locale.t("LABEL_228", "@name", targetName, "@punishment", Common.GetTimeString(Core.Config.GuildSetting.punishmentFire)));
			dialog.AddButton(Locale.t("LABEL_205"), onConfirm, true, false, 0f, true, DIALOG_WAIT_TIME);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			dialog.Show();
		}
		
		/// <summary>
		/// Shows the coin penalty for kicking a member.
		/// </summary>
		public static void Guild_Kick_PenaltyRequired(int coin, System.Action onConfirm, System.Action onCancel) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("LABEL_347"));
			dialog.SetMessage(Locale.t("LABEL_348", "@coins", Common.number(coin)));
			
			// The user's coin is compared with the penalty when the dialog is built. A user with
			// fewer coins gets a blocked button with the not-enough-coins label instead of the
			// kick button, so onConfirm cannot be reached from this dialog.
			if (Game.runtimeData.user.coin < coin) {
				dialog.AddBlockedButton(Locale.t("LABEL_349"));
			}
			else {
				dialog.AddButton(Locale.t("LABEL_205"), onConfirm, true, false, 0f, true, DIALOG_WAIT_TIME);
			}
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			dialog.Show();
		}
		
		public static void Guild_Double_Confirm_Kick_Without_Punishment(string targetName, System.Action onConfirm, System.Action onCancel) {
			DialogBuilder dialog = new DialogBuilder();
			
			// The kick icon sub-view is added before the title and message are set.
			dialog.AddSubView(UnityEngine.Object.Instantiate(MenuIcon.Create(MenuIcon.IconType.GUILD_KICK).gameObject) as GameObject);
			dialog.SetTitle(Locale.t("LABEL_203"));
			dialog.SetMessage(Locale.t("LABEL_311", "@name", targetName));
			dialog.AddButton(Locale.t("LABEL_205"), onConfirm, true, false, 0f, true, DIALOG_WAIT_TIME);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			dialog.Show();
		}
		
		/// <summary>
		/// 將成員升為副會長
		/// </summary>
		public static void Guild_Double_Confirm_Promote_Committee_Punishment(BaseUser user, GameObject prefab, System.Action onConfirm, System.Action onCancel) {
			DialogBuilder dialog = new DialogBuilder();
			dialog.SetTitle(Locale.t("LABEL_210"));
			// The caller's prefab shows the member. The user parameter is not read in this method.
			dialog.AddSubView(prefab);
			dialog.SetMessage(Locale.t("LABEL_406"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, true, false, 0f, true, DIALOG_WAIT_TIME);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			dialog.Show();
		}
		
		/// <summary>
		/// 罷免副會長
		/// </summary>
		public static void Guild_Double_Confirm_Demote_Committee_Punishment(BaseUser user, GameObject prefab, System.Action onConfirm, System.Action onCancel) {
			DialogBuilder dialog = new DialogBuilder();
			dialog.SetTitle(Locale.t("LABEL_410"));
			dialog.AddSubView(prefab);
			dialog.SetMessage(Locale.t("LABEL_407"));
			dialog.AddButton(Locale.t("LABEL_OK"), onConfirm, true, false, 0f, true, DIALOG_WAIT_TIME);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			dialog.Show();
		}
		
		/// <summary>
		/// 確認是否要離開公會
		/// </summary>
		public static void Guild_Double_Confirm_Leave(System.Action onConfirm, System.Action onCancel) {
			// Leaders see the dismiss penalty and other members see the leaver penalty, because a
			// leader leaving is shown with the dismiss time.
			int punishment = (Game.runtimeData.user.isGuildLeader) ? Core.Config.GuildSetting.punishmentDismiss : Core.Config.GuildSetting.punishmentLeaver;
			DialogBuilder dialog = new DialogBuilder();
			dialog.SetTitle(Locale.t("LABEL_197"));
			dialog.SetMessage(Locale.t("LABEL_226", "@punishment", Common.GetTimeString(punishment)));
			dialog.AddButton(Locale.t("LABEL_199"), onConfirm, true, false, 0f, true, DIALOG_WAIT_TIME);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			dialog.Show();
		}
		
		/// <summary>
		/// 確認會長轉讓
		/// </summary>
		public static void Guild_Double_Confirm_Leader_Transfer(System.Action onConfirm, System.Action onCancel) {
			// Non-leaders skip the dialog: onConfirm runs at once and nothing is shown.
			if (!Game.runtimeData.user.isGuildLeader) {
				//沒有權限
				onConfirm();
				return;
			}
			DialogBuilder dialog = new DialogBuilder();
			dialog.SetTitle(Locale.t("LABEL_412"));
			// The message depends on whether the guild has any committee members, choosing
			// LABEL_413 when at least one exists and LABEL_414 otherwise.
			if (Game.runtimeData.user.guild.committeeUids.Count > 0) {
				dialog.SetMessage(Locale.t("LABEL_413"));
			} else {
				dialog.SetMessage(Locale.t("LABEL_414"));
			}
			dialog.AddButton(Locale.t("LABEL_415"), onConfirm, true, false, 0f, true, DIALOG_WAIT_TIME);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			dialog.Show();
		}
		
		///////////////
		///  通用  ///
		///////////////
		
		public static void Action_Fail(ViewIndex gotoView) {
			// Wraps a view switch in an action and reuses the callback overload, so both overloads
			// show the same dialog.
			Action_Fail( () => { ViewController.SwitchView(gotoView); });
		}
		
		public static void Action_Fail(System.Action confirmedAction) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetTitle(Locale.t("DIALOG_135"));
			// The single button uses LABEL_BACK rather than LABEL_OK.
			dialog.AddButton(Locale.t("LABEL_BACK"), confirmedAction, false, true, 500f);
			dialog.Show();
		}
		
		public static void Card_Charge_Soul(Card card, GameObject prefab, System.Action onConfirm, System.Action onCancel) {
			DialogBuilder dialog = new DialogBuilder();
			dialog.AddSubView(prefab);
			dialog.SetTitle(Locale.t("LABEL_425"));
			// card.soulGoingToCharge and card.name are read when the dialog is built.
			dialog.SetMessage(Locale.t("LABEL_426", "@soul", card.soulGoingToCharge, "@card", card.name));
			dialog.AddButton(Locale.t("LABEL_425"), onConfirm, false, true, 500f);//"注入"
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			dialog.Show();
		}
		
		public static void Card_Refine(Card card, GameObject prefab, System.Action onConfirm, System.Action onCancel) {
			DialogBuilder dialog = new DialogBuilder();
			dialog.AddSubView(prefab);
			dialog.SetTitle(Locale.t("LABEL_424"));//精煉
			// Only the card name is substituted into the refine message.
			dialog.SetMessage(Locale.t("LABEL_427", "@card", card.name));
			dialog.AddButton(Locale.t("LABEL_424"), onConfirm, false, true, 500f);//"精煉"
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			dialog.Show();
		}
		
		public static void Card_ReviewRefine(Card card, GameObject prefab, System.Action onConfirm, System.Action onCancel) {
			DialogBuilder dialog = new DialogBuilder();
			dialog.AddSubView(prefab);
			dialog.SetTitle(Locale.t("LABEL_675"));//交換精煉
			// The confirm button uses the LABEL_677 label, which Card_ReviewStory also uses.
			dialog.SetMessage(Locale.t("LABEL_676", "@card", card.name));
			dialog.AddButton(Locale.t("LABEL_677"), onConfirm, false, true, 500f);//"交換"
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			dialog.Show();
		}
		
		public static void Card_ReviewStory(Card card, GameObject prefab, System.Action onConfirm, System.Action onCancel)
		{
			DialogBuilder dialog = new DialogBuilder();
			dialog.AddSubView(prefab);
			dialog.SetTitle(Locale.t("LABEL_691"));
			dialog.SetMessage(Locale.t("LABEL_692", "@card", card.name));
			dialog.AddButton(Locale.t("LABEL_677"), onConfirm, false, true, 500f);//"交換"
			dialog.AddButton(Locale.t("LABEL_CANCEL"), onCancel, false, true, 500f);
			dialog.Show();
		}
		
		/// <summary>
		/// clearFirst clears Game.restoreOnResume before the dialog appears. Otherwise it is
		/// cleared when OK is pressed.
		/// </summary>
		public static void CheatWarning(bool quitApp = false, bool clearFirst = false) {
			if(clearFirst) {
				Game.restoreOnResume = false;
			}
			
			DialogBuilder dialog = new DialogBuilder();
			
			// quitApp selects the DIALOG_347 text and sets canHide to false on the builder.
			// Otherwise the DIALOG_348 text is used and canHide is left unchanged.
			if(quitApp) {
				dialog.SetMessage(Locale.t("DIALOG_347"));
				dialog.canHide = false;
			} else {
				dialog.SetMessage(Locale.t("DIALOG_348"));
			}
			
			// OK clears restoreOnResume if that was not done up front, then quits the application
			// when quitApp is true.
			dialog.AddButton(Locale.t("LABEL_OK"), () => { if(!clearFirst){ Game.restoreOnResume = false; } if(quitApp) { Application.Quit(); } }, false, true, 500f);
			dialog.Show();
		}

		public static void AskForPuzzleTips(System.Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			
			dialog.SetMessage(Locale.t("LABEL_508"));
			// Both buttons record the player's choice in Game.Config.puzzleTipsOn and then call
			// onConfirm. The caller always continues and reads the flag to see the answer.
			dialog.AddButton(Locale.t("LABEL_OK"), () => { Game.Config.puzzleTipsOn = true; onConfirm(); }, false, true, 500f);
			dialog.AddButton(Locale.t("LABEL_CANCEL"), () => { Game.Config.puzzleTipsOn = false; onConfirm(); }, 	false, true, 500f);
			
			dialog.Show();
		}
		
		/// <summary>
		/// 競技場说明對話框。
		/// </summary>
		/// <param name="onConfirm">On confirm.</param>
		public static void Arena_ArenaDescription(Action onConfirm, string dialog="DIALOG_500") {
			// The dialog parameter is a locale key for the scroll text, defaulting to DIALOG_500.
			// The builder uses its own variable name so the two do not clash.
			DialogBuilder dialog_action = new DialogBuilder();
			// Overrides the button sprites with the green dialog set. The second sprite argument
			// is passed as an empty string.
			dialog_action.SetButtonOverrideSpriteName("dialog_green_btn", string.Empty, "dialog_green_btn_hover");
            dialog_action.SetTitle(Locale.t("LABEL_1180"));
            // The description goes into a scroll text area with Inherit alignment rather than the
            // plain message slot.
            dialog_action.SetScrollText(Locale.t(dialog), string_alignment: DialogBuilder.ScrollTextAlign.Inherit);
            dialog_action.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
            dialog_action.Show();
		}
		
		/// <summary>
		/// 顯示錢幣不足對話框。
		/// </summary>
		/// <param name="onConfirm">On confirm.</param>
		public static void DisplayInsufficientCoinDialog(Action onConfirm) {
			DialogBuilder dialog = new DialogBuilder();
			dialog.SetTitle(Locale.t("LABEL_349"));
			// The lambda defers calling onConfirm until the button is pressed; a null onConfirm
			// fails only then.
			dialog.AddButton(Locale.t("LABEL_OK"), () => { onConfirm(); }, false, true, 500f);
			dialog.Show();
		}

		public static void GuildWarfare_GuildWarfareDescription(Action onConfirm, string dialog="DIALOG_1049") {
			DialogBuilder dialog_action = new DialogBuilder();
            // Same scroll-text layout as the arena description, without the sprite override.
            dialog_action.SetTitle(Locale.t("LABEL_1422"));
            dialog_action.SetScrollText(Locale.t(dialog), string_alignment: DialogBuilder.ScrollTextAlign.Inherit);
            dialog_action.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
            dialog_action.Show();
		}
		
		public static void PartyMode_PartyModeDescription(Action onConfirm, string dialog="DIALOG_1073") {
			DialogBuilder dialog_action = new DialogBuilder();
            // Title LABEL_1503 with the party mode description key by default.
            dialog_action.SetTitle(Locale.t("LABEL_1503"));
            dialog_action.SetScrollText(Locale.t(dialog), string_alignment: DialogBuilder.ScrollTextAlign.Inherit);
            dialog_action.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
            dialog_action.Show();
		}

		public static void BudoBattle_BudoBattleDescription(Action onConfirm, string dialog="DIALOG_1073") {
			DialogBuilder dialog_action = new DialogBuilder();
            // Uses the same title key and the same default text key as
            // PartyMode_PartyModeDescription, so without a dialog argument the two show identical
            // content.
            dialog_action.SetTitle(Locale.t("LABEL_1503"));
            dialog_action.SetScrollText(Locale.t(dialog), string_alignment: DialogBuilder.ScrollTextAlign.Inherit);
            dialog_action.AddButton(Locale.t("LABEL_OK"), onConfirm, false, true, 500f);
            dialog_action.Show();
		}
	}
	#endregion
}
