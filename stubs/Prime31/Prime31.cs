// Stands in for the Prime31 plugins (Google In-App Billing, Twitter): the data classes they hand back,
// and the Twitter calls the game makes. Billing reports nothing bought; Twitter sign-in never
// signs anyone in (no token, no login event is ever raised).
using System;

namespace Prime31
{

	/// <summary>A product as Google Play lists it.</summary>
	public partial class GoogleSkuInfo
	{
		public string title;
		public string price;
		public string type;
		public string description;
		public string productId;
		public string priceCurrencyCode;
	}

}
