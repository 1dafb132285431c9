// Stands in for Prime31's Google In-App Billing plug-in for Android (GoogleIAB, GoogleIABManager).
// As the plug-in's Java side answers through the manager object, each call answers on a later frame.
// Billing is supported; the product list names each product asked for (no title or price: the Play
// store's catalogue is not here). A purchase ends unpaid (purchaseFailedEvent) unless a test's own
// call (MarkPaid) marked that product paid: then it completes as Google hands a purchase over,
// awaiting the game server's verification, with an empty signature (nothing here signs a receipt).
// A purchase stays owned, and listed by queryInventory, until it is consumed.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Prime31
{
	public static partial class GoogleIAB
	{
		static readonly HashSet<string> _paid = new HashSet<string>();
		static readonly List<GooglePurchase> _owned = new List<GooglePurchase>();
		static int _orders;

		public static bool loggingEnabled { get; private set; }

		public static void enableLogging(bool shouldEnable)
		{
			loggingEnabled = shouldEnable;
		}

		/// <summary>Connects to the billing service (the key checks receipts on the device; none is checked here).</summary>
		public static void init(string publicKey)
		{
			GoogleIABManager.Answer(GoogleIABManager.BillingSupported);
		}

		/// <summary>The purchases owned and the products asked for.</summary>
		public static void queryInventory(string[] skus)
		{
			List<GooglePurchase> owned = new List<GooglePurchase>(_owned);
			List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
			{
				products.Add(new GoogleSkuInfo { productId = sku });
			}
			GoogleIABManager.Answer(() => GoogleIABManager.QueryInventorySucceeded(owned, products));
		}

		public static void purchaseProduct(string sku)
		{
			if (!_paid.Remove(sku))
			{
				// 1: BILLING_RESPONSE_RESULT_USER_CANCELED, Google's answer when nobody pays
				GoogleIABManager.Answer(() => GoogleIABManager.PurchaseFailed("Purchase of " + sku + " not paid", 1));
				return;
			}
			GooglePurchase purchase = new GooglePurchase
			{
				orderId = "GPA.local." + (++_orders),
				packageName = string.Empty,
				productId = sku,
				purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
				purchaseState = GooglePurchase.GooglePurchaseState.Purchased,
				purchaseToken = Guid.NewGuid().ToString("N"),
				signature = string.Empty,
			};
			_owned.Add(purchase);
			string purchaseData = JsonConvert.SerializeObject(new Dictionary<string, object> {
				{ "orderId", purchase.orderId },
				{ "packageName", purchase.packageName },
				{ "productId", purchase.productId },
				{ "purchaseTime", purchase.purchaseTime },
				{ "purchaseState", (int)purchase.purchaseState },
				{ "purchaseToken", purchase.purchaseToken },
			});
			GoogleIABManager.Answer(() => GoogleIABManager.PurchaseCompleted(purchase, purchaseData));
		}

		/// <summary>The owned purchase of sku is used up, so it can be bought again.</summary>
		public static void consumeProduct(string sku)
		{
			_owned.RemoveAll(p => p.productId == sku);
		}

		/// <summary>Not the plug-in's: a test's own call, after which the next purchase of sku is paid.</summary>
		public static void MarkPaid(string sku)
		{
			_paid.Add(sku);
		}
	}

	public partial class GoogleIABManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;

		static readonly List<Action> _answers = new List<Action>();
		static GoogleIABManager _instance;

		/// <summary>Drops every handler the game attached.</summary>
		public static void ResetEvents()
		{
			billingSupportedEvent = null;
			queryInventorySucceededEvent = null;
			queryInventoryFailedEvent = null;
			purchaseCompleteAwaitingVerificationEvent = null;
			purchaseSucceededEvent = null;
			purchaseFailedEvent = null;
		}

		/// <summary>The answer comes on the next frame, through the manager object.</summary>
		internal static void Answer(Action answer)
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("GoogleIABManager");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_instance = go.AddComponent<GoogleIABManager>();
				_answers.Clear();   // answers meant for a world that is gone
			}
			_answers.Add(answer);
		}

		void Update()
		{
			Action[] due = _answers.ToArray();
			_answers.Clear();
			foreach (Action answer in due)
			{
				answer();
			}
		}

		internal static void BillingSupported()
		{
			if (billingSupportedEvent != null) billingSupportedEvent();
		}

		internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> products)
		{
			if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, products);
		}

		internal static void PurchaseFailed(string error, int response)
		{
			if (purchaseFailedEvent != null) purchaseFailedEvent(error, response);
		}

		internal static void PurchaseCompleted(GooglePurchase purchase, string purchaseData)
		{
			if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(purchaseData, purchase.signature);
			if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
		}
	}
}
