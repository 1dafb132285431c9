using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Buying diamonds through the store (Game.IAP.cs: Google billing, then the server's receipt check),
/// with the payment dialogs of PresetDialog: a store failure (code -2) or a refused receipt (the
/// server's code) shows its dialog, then the caller's failure path runs.
/// </summary>
public static class Payment
{
	// The last payment asked for, for the record.
	public static ViewIndex lastReturnView;
	public static int lastProductIndex;
	public static int lastPackageId;

	/// <summary>
	/// Fetches the store's options, then buys the option given, or else the productIndex-th of the
	/// shop's list (fewest diamonds first, as the diamond menu lists them). The return view (the
	/// diamond shop, whose view the code lacks) and the package (no caller names one) are kept for
	/// the record: nothing in the code settles what they do.
	/// </summary>
	public static void Pay(ViewIndex returnView, Action onSuccess, Action onFail, int productIndex = 0, int packageId = 0, object option = null)
	{
		lastReturnView = returnView;
		lastProductIndex = productIndex;
		lastPackageId = packageId;
		Game.GetPurchaseOptions(() =>
		{
			PurchaseOption chosen = option as PurchaseOption;
			if (chosen == null)
			{
				List<PurchaseOption> list = Game.runtimeData.purchaseOptions.Values
					.Where(o => o.shouldDisplay).OrderBy(o => o.diamonds).ToList();
				if (productIndex < 0 || productIndex >= list.Count)
				{
					PresetDialog.Create.Payment_Get_Product_List_Failed(onFail);
					return;
				}
				chosen = list[productIndex];
			}
			PayDiamond(chosen, onSuccess, onFail);
		},
		() => PresetDialog.Create.Payment_Get_Product_List_Failed(onFail),
		() => PresetDialog.Create.Payment_Not_Available(onFail));
	}

	public static void PayDiamond(PurchaseOption option, Action onComplete, Action onFail)
	{
		Game.Purchase(option,
			() => PresetDialog.Create.Payment_Success_Diamond(option.diamonds, onComplete),
			onFail,
			code =>
			{
				if (code == -2)
					PresetDialog.Create.Payment_Failed_Diamond(onFail);
				else
					PresetDialog.Create.Payment_Failed_Receipt_Invalid_Diamond(onFail);
			});
	}

	/// <summary>
	/// The price of the store's option of this many diamonds (0 when there is none), for the
	/// purchase's analytics.
	/// </summary>
	public static float _GetPriceByDiamondCount(int diamonds)
	{
		if (Game.runtimeData.purchaseOptions == null) return 0f;
		PurchaseOption option = Game.runtimeData.purchaseOptions.Values.FirstOrDefault(o => o.diamonds == diamonds);
		return option != null ? option.floatPrice : 0f;
	}
}
