using System;

/// <summary>
/// Buying diamonds and packages through the store. There is no store billing here: every
/// payment ends unpaid, so the caller's failure path runs (and nothing is charged or granted).
/// </summary>
public static class Payment
{
	// The last payment asked for, for the record.
	public static ViewIndex lastReturnView;
	public static int lastProductIndex;
	public static int lastPackageId;

	public static void Pay(ViewIndex returnView, Action onSuccess, Action onFail, int productIndex = 0, int packageId = 0, object option = null)
	{
		lastReturnView = returnView;
		lastProductIndex = productIndex;
		lastPackageId = packageId;
		if (onFail != null)
		{
			onFail();
		}
	}

	public static void PayDiamond(PurchaseOption option, Action onComplete, Action onFail)
	{
		if (onFail != null)
		{
			onFail();
		}
	}
}
