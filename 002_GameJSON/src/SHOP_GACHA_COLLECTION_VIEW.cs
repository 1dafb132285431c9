/*
 * Builds a horizontally paged gacha screen: Setup creates one page object per draw option in a
 * fixed order, places them 640 units apart under scrollRoot_T and, when there is more than one
 * page, wires an iScroll_Horizon, touch handlers, arrow buttons and a row of page dots. The shared
 * index field is the current page: swipes and arrow taps change it, Update steers the scroll to
 * -640*index every frame, and _SetArrow refreshes arrows and the dot marker. ShouldEnterScene
 * restores index from runtime data and OnExit saves it back and removes the global touch handlers.
 * In kuji mode the view also adds a reset button and shows pending rewards on entry.
 */
using System.Collections.Generic;
using UnityEngine;
using TOS;

public class Shop_Gacha_Collection_View : View
{
	public Transform scrollRoot_T;
	public GameObject pagePrefab;
	public SimpleMovementObject leftArrow;
	public SimpleMovementObject rightArrow;
	public Button leftBtn;
	public Button rightBtn;

	public tk2dSprite pageRing;
	public tk2dSprite pagePt;

	private List<Shop_Gacha_Collection_Page> pageList = new List<Shop_Gacha_Collection_Page>();
	public List<Transform> pageIcons = new List<Transform>();

	private iScroll_Horizon scroll;

	/// <summary>
	/// Number of pages built by Setup; the value 1 turns off scrolling, arrows and dots.
	/// </summary>
	private int scroll_page = 2;
	/// <summary>
	/// Threshold on the last move delta that counts as a quick flick to the next or previous page.
	/// </summary>
	private float QUICK_MOVE_LIMIT = 30f;
	/// <summary>
	/// Threshold on the total drag delta at finger up that counts as a page change when the flick
	/// test fails.
	/// </summary>
	private float MOVE_LIMIT = 250f;
	private float contentWidth;
		
	public Button detectArea;
	private bool autoMoving = false;

	/// <summary>
	/// Current page, kept within 0 to scroll_page-1 by the clamps in the tap and finger-up
	/// handlers.
	/// </summary>
	private int index = 0;

	public override void Setup(ViewData data = null){
		base.Setup(data);

		_titleName = Locale.t("MENU_10");

		pageList.Clear();

		// The mode flag is only overwritten when the isKUJI parameter is present, so opening the
		// view without it keeps the mode from the previous visit.
		if(data != null && data.containsParamWithKey("isKUJI") && data.paramObject<bool>("isKUJI")){
			Game.runtimeData.isKujiDrawView = true;
		} else if(data != null && data.containsParamWithKey("isKUJI") && !data.paramObject<bool>("isKUJI")){
			Game.runtimeData.isKujiDrawView = false;
		}

		Shop_Gacha_Collection_Page page;

		if(Game.runtimeData.isKujiDrawView){
			if(Game.runtimeData.kujiDrawInfo != null){
				for(int i=0; i<Game.runtimeData.kujiDrawInfo.Length; i++){
					page = Instantiate(pagePrefab).GetComponent<Shop_Gacha_Collection_Page>();
					GameJSON.KuJiDrawUser user = null;
					// Linear match of the user record by id; if several match the last one wins,
					// and if none match the page gets null.
					for(int u_i=0; u_i<Game.runtimeData.kujiDrawUser.Length; u_i++){
						if(Game.runtimeData.kujiDrawUser[u_i].id == Game.runtimeData.kujiDrawInfo[i].id){
							user = Game.runtimeData.kujiDrawUser[u_i];
						}
					}
					page.Setup(GachaPageType.KUJI, this, null, Game.runtimeData.kujiDrawInfo[i], user);
					page.transform.SetParent(scrollRoot_T);
					// Page n is centred at x = 320 + 640*n, so the third page (n = 2) sits at 1600
					// and scrolling the root by -640*index brings page index into view.
					page.transform.localPosition = new Vector3(320f + 640f * pageList.Count, -10f, 0f);
					pageList.Add(page);
				}
			}
		} else {
			//限定場合
			for(int i=0; i<Game.runtimeData.eventLuckyDrawOptions.Count; i++){
				LuckydrawOption option = Game.runtimeData.eventLuckyDrawOptions[i];
				// The excluded consume types are handled by the token and B-pool loops below or
				// are left out.
				if(option != null && option.consumeType != LuckydrawOption.luckyDrawConsume.DIAMOND_DRAW_TEN && option.consumeType != LuckydrawOption.luckyDrawConsume.TOKEN && option.consumeType != LuckydrawOption.luckyDrawConsume.NEWBIE_DIAMOND && option.consumeType != LuckydrawOption.luckyDrawConsume.DIAMOND_B_POOL && option.consumeType != LuckydrawOption.luckyDrawConsume.DIAMOND_DRAW_TEN_B_POOL && option.bonus.isInPeriod){
					page = Instantiate(pagePrefab).GetComponent<Shop_Gacha_Collection_Page>();
					page.Setup(GachaPageType.EVENT, this, option, null, null);
					page.transform.SetParent(scrollRoot_T);
					page.transform.localPosition = new Vector3(320f + 640f * pageList.Count, -10f, 0f);
					pageList.Add(page);
				}
			}

			//古の硬貨専用
			foreach(LuckydrawOption option in Game.runtimeData.eventLuckyDrawOptions){
				if(option.bonus.isInPeriod && option.consumeType == LuckydrawOption.luckyDrawConsume.TOKEN){
					page = Instantiate(pagePrefab).GetComponent<Shop_Gacha_Collection_Page>();
					page.Setup(GachaPageType.ANCIENT_COIN, this, option, null, null);
					page.transform.SetParent(scrollRoot_T);
					page.transform.localPosition = new Vector3(320f + 640f * pageList.Count, -10f, 0f);
					pageList.Add(page);
				}
			}

			//ダイヤモンド（非限定）場合
			page = Instantiate(pagePrefab).GetComponent<Shop_Gacha_Collection_Page>();
			page.Setup(GachaPageType.MAIN_A, this, null, null, null);
			page.transform.SetParent(scrollRoot_T);
			page.transform.localPosition = new Vector3(320f + 640f * pageList.Count, -10f, 0f);
			pageList.Add(page);

			// The break limits this to one MAIN_B page, however many B-pool options are in period.
			for(int i = 0; i < Game.runtimeData.eventLuckyDrawOptions.Count; i++){
				LuckydrawOption option = Game.runtimeData.eventLuckyDrawOptions[i];
				if(option.bonus.isInPeriod && (option.consumeType == LuckydrawOption.luckyDrawConsume.DIAMOND_DRAW_TEN_B_POOL ||
				   option.consumeType == LuckydrawOption.luckyDrawConsume.DIAMOND_B_POOL)){
					page = Instantiate(pagePrefab).GetComponent<Shop_Gacha_Collection_Page>();
					page.Setup(GachaPageType.MAIN_B, this, null, null, null);
					page.transform.SetParent(scrollRoot_T);
					page.transform.localPosition = new Vector3(320f + 640f * pageList.Count, -10f, 0f);
					pageList.Add(page);
					break;
				}

			}

			//フレンドポイント or フレポ以外の古の硬貨(非限定）場合
			page = Instantiate(pagePrefab).GetComponent<Shop_Gacha_Collection_Page>();
			page.Setup(GachaPageType.FRIENDLY, this, null, null, null);
			page.transform.SetParent(scrollRoot_T);
			page.transform.localPosition = new Vector3(320f + 640f * pageList.Count, -10f, 0f);
			pageList.Add(page);

			// Token options that are out of period but flagged to always display go at the end,
			// after the FRIENDLY page.
			foreach(LuckydrawOption option in Game.runtimeData.eventLuckyDrawOptions){
				if(option.alwaysDisplay && option.consumeType == LuckydrawOption.luckyDrawConsume.TOKEN && !option.bonus.isInPeriod){
					page = Instantiate(pagePrefab).GetComponent<Shop_Gacha_Collection_Page>();
					page.Setup(GachaPageType.ANCIENT_COIN, this, option, null, null);
					page.transform.SetParent(scrollRoot_T);
					page.transform.localPosition = new Vector3(320f + 640f * pageList.Count, -10f, 0f);
					pageList.Add(page);
				}
			}

		}

		scroll_page = pageList.Count;
		pagePrefab.gameObject.SetActive(false);

		// With a single page, scroll stays null, so Update does nothing, no touch handlers are
		// added and the arrow buttons get no tap handler.
		if(scroll_page == 1){
			pageRing.transform.parent.gameObject.SetActive(false);
			leftArrow.Hide();
			rightArrow.Hide();
		} else {
			// Content width grows with the page count, e.g. 4 pages give 2560.
			contentWidth = 640*(float)scroll_page;
			scroll = new iScroll_Horizon(scrollRoot_T.gameObject, contentWidth, detectArea.GetComponent<Collider>().bounds.size.x);
			scroll.OMIT_MOVE_X_LIMIT = 30f;
			detectArea.onFingerDown	+= _OnFingerDown;
			iTouch.onGlobalFingerMove += _OnFingerMove;	
			iTouch.onGlobalFingerUp	+= _OnFingerUp;

			pageRing.transform.parent.gameObject.SetActive(true);
			pageIcons.Clear();
			float boxSize = 25f;
			// Dots are laid out 25 apart around the centre; for 4 pages boxStart is -50, giving
			// dots at -50, -25, 0 and 25.
			float boxStart = -(boxSize * scroll_page)/2f;
			for(int i=0; i<scroll_page; i++){
				GameObject box = GameObject.Instantiate(pageRing.gameObject);
				box.transform.SetParent(pageRing.transform.parent);
				box.transform.localScale = Vector3.one;
				box.transform.localPosition = new Vector3(boxStart + i*boxSize, pageRing.transform.localPosition.y, pageRing.transform.localPosition.z);
				pageIcons.Add(box.transform);
			}
			// The template ring is only a source for the clones, so it is hidden once they exist.
			pageRing.gameObject.SetActive(false);

			leftArrow.Flash();
			rightArrow.Flash();
			// The down, up and reset calls clear any drag state in the scroll before OnUpdate is
			// given the new target, e.g. index 2 gives -1280; the clamp keeps a tap at the first
			// page from going below 0.
			leftBtn.onTap = delegate {
				index--;
				index = Mathf.Clamp(index, 0, scroll_page - 1);
				scroll.OnFingerDown(Vector2.zero);
				scroll.OnFingerUp();
				scroll.ResetFingerPostion();
				scroll.OnUpdate(-640 * index);
				_SetArrow();
			};
			// Mirrors the left button, with the clamp stopping at the last page.
			rightBtn.onTap = delegate {
				index++;
				index = Mathf.Clamp(index, 0, scroll_page - 1);
				scroll.OnFingerDown(Vector2.zero);
				scroll.OnFingerUp();
				scroll.ResetFingerPostion();
				scroll.OnUpdate(-640 * index);
				_SetArrow();
			};
		}
			
		ChatBubbleController.Deactivate();
	}

	public override void SetupTitleBar()
	{
		base.SetupTitleBar();
		if(Game.runtimeData.isKujiDrawView){
			titleBar.EnableButton(Locale.t("LABEL_1480"), MenuTitleBar.ButtonType.RESET, delegate{
				// The reset applies to the page currently shown, chosen by index.
				if(pageList[index].CanResetKujiDraw()){
					DialogBuilder builder = new DialogBuilder();
					if(Game.runtimeData.consumeOption.kujiResetCost > 0){
						builder.SetMessage(Locale.t("LABEL_1501", "@num", Game.runtimeData.consumeOption.kujiResetCost));
					} else {
						builder.SetMessage(Locale.t("LABEL_1481"));
					}
					builder.AddButton(Locale.t("LABEL_OK"), delegate {
						// The three callbacks handle a completed reset (confirm, then reload this
						// view in kuji mode), the case routed to DiamondRequire (which returns to
						// this view), and a refused reset.
						pageList[index].ResetKujiDraw(delegate {
							DialogBuilder builder_reset = new DialogBuilder();
							builder_reset.SetTitle(Locale.t("DIALOG_1063"), 0f, 0f);
							builder_reset.AddButton(Locale.t("LABEL_OK"), delegate {
								View.ViewData data = new View.ViewData();
								data.setParamObject("isKUJI", true);
								ViewController.SwitchView(ViewIndex.SHOP_GACHA_COLLECTION, data);
							}, false, true, 500f, false, 0, false, false, string.Empty);
							builder_reset.Show(false, null, false, false, null);
						}, delegate {
							new DiamondRequire(delegate {
								ViewController.SwitchView(viewIdentifier);
							}, false);
						}, delegate {
							pageList[index].CannotResetKujiDraw();
						});
					}, false, true, 0f, true, 3, false, false, string.Empty);
					builder.AddButton(Locale.t("LABEL_CANCEL"), null, false, true, 500f, false, 0, false, false, string.Empty);
					builder.Show(false, null, false, false, null);
				} else {
					pageList[index].CannotResetKujiDraw();
				}
			}, 0);
		}
	}

	public override bool ShouldEnterScene()
	{
		if(Game.tutorialMode){
			SetupTutorial();
		}
		
		// The saved index can exceed the new page count when the set of options has changed, so it
		// falls back to the first page.
		index = Game.runtimeData.currentLuckyDrawPageIndex;
		if(index >= scroll_page){
			index = 0;
		}
		// Shifts the root once so the restored page is in view before Update starts steering
		// toward the same x.
		scrollRoot_T.localPosition += new Vector3(-640*index, 0.0f);
		_SetArrow();
		return base.ShouldEnterScene();
	}

	#region implemented abstract members of View

	public override float OnEnter ()
	{
		if(Game.runtimeData.isKujiDrawView){
			// Pending rewards are shown first, with the auto-reset notice queued after them;
			// without rewards the notice shows at once. Clearing kujiAutoReset keeps it from
			// repeating on the next entry.
			if(Game.runtimeData.kujiRewards != null && Game.runtimeData.kujiRewards.Length > 0){
				ShowReward(delegate {
					if(Game.runtimeData.kujiAutoReset){
						DialogBuilder builder_reset = new DialogBuilder();
						builder_reset.SetTitle(Locale.t("DIALOG_1062"), 0f, 0f);
						builder_reset.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
						builder_reset.Show(false, null, false, false, null);
						Game.runtimeData.kujiAutoReset = false;
					}
	
				});
			} else if(Game.runtimeData.kujiAutoReset){
				DialogBuilder builder_reset = new DialogBuilder();
				builder_reset.SetTitle(Locale.t("DIALOG_1062"), 0f, 0f);
				builder_reset.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
				builder_reset.Show(false, null, false, false, null);
				Game.runtimeData.kujiAutoReset = false;
			}
		}
		return base.OnEnter ();
	}

	public override float OnExit ()
	{
		// Saved here and read back in ShouldEnterScene.
		Game.runtimeData.currentLuckyDrawPageIndex = index;
		// Removes the handlers added in Setup so the global iTouch events stop calling into this
		// view after it leaves.
		detectArea.onFingerDown	-= _OnFingerDown;
		iTouch.onGlobalFingerMove -= _OnFingerMove;
		iTouch.onGlobalFingerUp	-= _OnFingerUp;
		foreach(Shop_Gacha_Collection_Page page in pageList){
			// Each page's banner texture is destroyed as the view exits.
			Destroy(page.banner.material.mainTexture);
		}
		return base.OnExit ();
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.SHOP_MENU);
	}

	#endregion

	#region frame method

	private void _SetArrow()
	{
		// Returns early on a single page because pageIcons is only filled when there are two or
		// more pages.
		if(leftArrow == null || rightArrow == null || pagePt == null || scroll_page == 1){
			return;
		}
		leftArrow.Show();
		rightArrow.Show();
		if(index <= 0){
			leftArrow.Hide();
		}
		if(index >= scroll_page-1){
			rightArrow.Hide();
		}

		// The marker sits on the current page's dot, pushed 5 units along z.
		pagePt.transform.localPosition = pageIcons[index].localPosition + new Vector3(0f, 0f, 5f);
	}

	#endregion

	/// <summary>
	/// Builds one message from a header label plus one line per reward, parsing each reward's
	/// comma-separated value by its type; reward types without a case add nothing.
	/// </summary>
	public void ShowReward(System.Action action){
		string messageText = Locale.t("LABEL_1500");
		for(int i=0; i<Game.runtimeData.kujiRewards.Length; i++){
			GameJSON.KujiReward rewardData = Game.runtimeData.kujiRewards[i];
			string[] values = rewardData.value.Split(',');
			switch((TOS.RewardType)rewardData.type){
			case RewardType.CARD:
			{
				int monsterId = MParser.ArrayItemParseToInt(ref values, 0, 0);
				int level = MParser.ArrayItemParseToInt(ref values, 1, 1);
				string name = new Monster(monsterId).name;
				messageText += name;
				messageText += "\n";
				break;
			}
			case RewardType.DRAGON_CRAFT:
			{
				int runeId = MParser.ArrayItemParseToInt(ref values, 0, 0);
				Rune rune = new Rune(runeId);
				string name = string.Empty;
				if(rune != null){
					name = rune.name;
				}
				messageText += Locale.t("LABEL_941");
				messageText += " ";
				messageText += name;
				messageText += "\n";
				break;
			}
			case RewardType.COIN:
			{
				int coin = MParser.ArrayItemParseToInt(ref values, 0, 0);
				messageText += Locale.t("LABEL_112");
				messageText += " ";
				messageText += coin;
				messageText += "\n";
				break;
			}
			case RewardType.SOUL:
			{
				int soul = MParser.ArrayItemParseToInt(ref values, 0, 0);
				messageText += Locale.t("LABEL_444", "@soul", soul);
				messageText += "\n";
				break;
			}
			case RewardType.MONSTER_SKIN:
			{
				int skinId = MParser.ArrayItemParseToInt(ref values, 0, 0);
				// Writes the skin and its monster into CA_SkinUnlock's static fields as well as
				// into the message.
				CA_SkinUnlock.monsterId = MonsterSkinManager.GetInstance().GetMonsterIdWithSkinId(skinId);
				CA_SkinUnlock.skinId = skinId;
				messageText += Locale.t("MONSTER_" + CA_SkinUnlock.monsterId);
				messageText += " ";
				messageText += Locale.t("LABEL_657");
				messageText += "\n";
				break;
			}
			case RewardType.GUILD_KEY:
			{
				int key = MParser.ArrayItemParseToInt(ref values, 0, 0);
				messageText += Locale.t("LABEL_375", "@key", key);
				messageText += "\n";
				break;
			}
			}
		}
		// Cleared before the cutscene plays so the same rewards are not shown again on the next
		// entry; the action runs through RewardAcquired.
		Game.runtimeData.kujiRewards = null;
		CutsceneAnimationController.Create.RewardAcquired(messageText, action);
	}

	private void Update()
	{
		if(scroll != null && !autoMoving){
			// During this rune tutorial step, once the scroll has settled on page 1, the touch
			// handlers are removed, scrolling is disabled and the root is pinned so the player
			// cannot swipe away.
			if(Game.runeTutorialMode && index == 1 && RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER && !scroll.moving) {
				detectArea.onFingerDown	-= _OnFingerDown;
				iTouch.onGlobalFingerMove -= _OnFingerMove;	
				iTouch.onGlobalFingerUp	-= _OnFingerUp;
				scroll.SetEnable(false);
				scrollRoot_T.localPosition = new Vector3(-640*index, scrollRoot_T.localPosition.y, scrollRoot_T.localPosition.z);
				return;
			}
			// Passes the target x for the current page every frame; the scroll moves the root
			// toward it.
			scroll.OnUpdate(-640*index);
		}
	}

	public void _OnFingerDown(Vector2 fingerPos)
	{
		scroll.OnFingerDown(SF.getRelativeVector(fingerPos));
	}
	
	private void _OnFingerMove(Vector2 fingerPos)
	{
		// Any drag during this tutorial step removes the guiding arrow.
		if(RuneTutorialController.isTutorialMode && RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER && Arrow.instance != null){
			Arrow.instance.Kill();
		}
		scroll.OnFingerMove(SF.getRelativeVector(fingerPos));
	}
	
	private void _OnFingerUp()
	{
		scroll.OnFingerUp();
		int tmpIndex = index;
		// A positive delta is a drag to the right and selects the previous page. For example, a
		// last move delta of -40 passes the 30 flick test and advances; a slow drag with a move
		// delta of 10 but a total of 300 passes the 250 test and goes back.
		if(Mathf.Abs(scroll.deltaPosition_FG_Move.x) > QUICK_MOVE_LIMIT){
			if(scroll.deltaPosition_FG_Move.x > 0f){
				tmpIndex--;
			} else {
				tmpIndex++;
			}
		} else if(Mathf.Abs(scroll.deltaPosition_FG_UP.x) > MOVE_LIMIT){
			if(scroll.deltaPosition_FG_UP.x > 0f){
				tmpIndex--;
			} else {
				tmpIndex++;
			}
		}

		// Keeps a swipe past either end on the first or last page.
		tmpIndex = Mathf.Clamp(tmpIndex, 0, scroll_page - 1);
		index = tmpIndex;
		
		// Landing on page 0 in this tutorial step shows a fresh arrow, removing any existing one
		// first.
		if(RuneTutorialController.isTutorialMode && RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER && index == 0) {
			if(Arrow.instance != null){
				Arrow.instance.Kill();
			}
			Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(320f, -550f, -200f), Arrow.direction.LEFT, 3);
			Arrow.instance.PlayAnimation();
		}
		
		// Resets the finger position so the next drag starts from fresh deltas.
		scroll.ResetFingerPostion();
		_SetArrow();
	}
}
