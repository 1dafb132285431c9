// Stands in for the Prime31 Google In-App Billing plugin: the product data class it hands back.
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
