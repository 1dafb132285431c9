/*
 * Lists the purchasable diamond packs in a scrolling menu, asks for confirmation of a tapped pack
 * in a dialog, and then hands the pack to Payment. WillEnter builds the list before base entry. A
 * tap goes through _BuyDiamond to _ExecuteBuyAction. The right button, the back key and a
 * completed purchase all go through BackPressed, which leaves by way of the empty view.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class Overlay_GamePlay_DiamondMenu_View : ListView
{
	public ContainerObject titleDialog_CO;
	
	public override void Setup(View.ViewData data = null)
	{
		base.Setup (data);
		_rightBtnName = Locale.t ("LABEL_CANCEL");
	}

	/// <summary>
	/// Static, so the scroll offset saved by the list callback survives closing and reopening this
	/// menu and is passed back as the starting position.
	/// </summary>
	private static float _storedPosition = 0;
	public override void WillEnter ()
	{
		ListViewAdapter adapter = new ListViewAdapter ();
		List<PurchaseOption> list = Game.runtimeData.purchaseOptions.Values.ToList ();
		// Sorted ascending by diamond count, and options with shouldDisplay false are dropped
		// before they are added, so they never appear.
		list = list.OrderBy (purchaseOption => purchaseOption.diamonds).ToList ();
		list.ForEach (purchaseOption => {
			if (purchaseOption.shouldDisplay)
			{
				PurchaseOption option = purchaseOption;
				adapter.Add (option, string.Empty, -1);
			}
		});
		listPrefab = ListPrefab.Create (this.transform, (position) => {
			// 紀錄目前滾動位置
			_storedPosition = position;
		});
		listPrefab.Setup (adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionBuyDiamond_Prefab, _storedPosition, false, ScrollAlign.LEFT, 35f, false);
		
		base.WillEnter ();
	}

	public override float OnEnter()
	{
		titleDialog_CO.OnEnter (0f, 0f, 0f, 0f, null);
		return base.OnEnter ();
	}
	
	public override float OnExit()
	{
		titleDialog_CO.OnExit (0f, 0f, 0f, 0f, null);
		return base.OnExit ();
	}
	
	public override void OnExitDidFinish()
	{
		base.OnExitDidFinish ();
	}

	public override void OnItemTapped (object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		_BuyDiamond ((PurchaseOption)data);
	}

	private void _BuyDiamond (PurchaseOption option)
	{
		// 打開購買確認
		DialogBuilder db;
		db = new DialogBuilder();
		db.SetTitle (Locale.t ("DIALOG_23", "@num", option.diamonds.ToString ()));
		db.AddButton(Locale.t("LABEL_OK"), () =>
		             {
			// The purchase starts only after the switch to the empty view completes. BackPressed
			// is passed as the completion callback, and switching back to this view is the failure
			// callback.
			ViewController.SwitchView (ViewIndex.EMPTY_VIEW, () => {
			
				this._ExecuteBuyAction(option, BackPressed, () => {
				
					ViewController.SwitchView (viewIdentifier);
				});
					
			});
		});

		db.AddButton(Locale.t("LABEL_CANCEL"), null);
		db.Show ();
	}

	private void _ExecuteBuyAction (PurchaseOption option, System.Action onComplete, System.Action onFail)
	{
		// 呼叫購買
		Payment.PayDiamond (option, onComplete, onFail);
	}

	public override void RightPressed ()
	{
		BackPressed ();
		base.RightPressed ();
	}

	public override void BackPressed ()
	{
		AudioController.sfx.Play (TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView (ViewIndex.EMPTY_VIEW, () => {
			GameMenuLayer.AfterDiamond (false);
			ViewController.waiting = false;
		});
	}
}
