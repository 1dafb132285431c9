// Stands in for the Prime31 plugins (Google In-App Billing, Twitter): the data classes they hand back,
// and the Twitter calls the game makes (the billing calls are in GoogleIAB.cs). Twitter sign-in
// never signs anyone in (no token, no login event is ever raised).
using System;

namespace Prime31
{
	/// <summary>A purchase as Google Play reports it.</summary>
	public partial class GooglePurchase
	{
		public enum GooglePurchaseState { Purchased, Canceled, Refunded }

		public string orderId;
		public string packageName;
		public string productId;
		public long purchaseTime;
		public GooglePurchaseState purchaseState;
		public string purchaseToken;
		public string signature;
	}

	/// <summary>A product as Google Play lists it.</summary>
	public partial class GoogleSkuInfo
	{
		public string title;
		public string price;
		public string description;
		public string productId;
		public string priceCurrencyCode;
	}

	public static partial class TwitterAndroid
	{
		public static void init(string consumerKey, string consumerSecret, string callbackUrlScheme)
		{
		}

		public static void logout()
		{
		}

		/// <summary>The sign-in dialog: nobody signs in, so neither login event is raised.</summary>
		public static void showLoginDialog(bool useExternalBrowserForAuthentication)
		{
		}

		/// <summary>Nobody is signed in, so there is no token.</summary>
		public static string getAccessToken()
		{
			return string.Empty;
		}

		public static string getTokenSecret()
		{
			return string.Empty;
		}
	}

	public static partial class TwitterManager
	{
		public static event Action twitterInitializedEvent;
		public static event Action<string> loginSucceededEvent;
		public static event Action<string> loginFailedEvent;
	}
}
