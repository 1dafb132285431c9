#if !UNITY_ANDROID
using System;

/// <summary>
/// The store path where no store is (Game.3.cs holds the Android store): billing is not
/// supported, so options report "payment not available", purchases fail and nothing is pending
/// to restore.
/// </summary>
public partial class Game
{
	public static void AttachIAPEvents()
	{
		runtimeData.billingSupported = false;
	}

	public static void ResetIAPReceiverEvents()
	{
	}

	public static void SetIAPProductListTimer(Timer t)
	{
		IAPProductListTimer = t;
	}

	public static void GetPurchaseOptions(Action onSuccess, Action onFailed, Action onPaymentNotAvailable, API.Mode tmpMode = API.Mode.INSTANT)
	{
		runtimeData.billingSupported = false;
		RunAction(onPaymentNotAvailable);
	}

	/// <summary>
	/// No store: the purchase fails (code 0) and nothing is bought.
	/// </summary>
	public static void Purchase(PurchaseOption option, Action onSuccess, Action onCancel, Action<int> onFailed)
	{
		RunAction(onFailed, 0);
	}

	public static void CheckForIncompleteTransactions(Action onExists, Action onNotExists = null)
	{
		RunAction(onNotExists);
	}

	public static void RestoreIncompletePurchases(Action<int, int> onComplete)
	{
		RunAction(onComplete, 0, 0);
	}

	public static void _BuildPackagePurchaseOptions(GameJSON.PurchasePackageList json, Action onSuccess, Action onFailed, API.Mode tmpMode = API.Mode.INSTANT)
	{
		RunAction(onFailed);
	}

	public static void CheckForGoogleRedeemTransactions(Action onExists, Action onNotExists = null)
	{
		RunAction(onNotExists);
	}

	public static void RestoreIncompleteGooglePlayRedeem(Action<int, int> onComplete)
	{
		RunAction(onComplete, 0, 0);
	}
}
#endif
