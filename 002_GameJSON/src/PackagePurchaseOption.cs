using UnityEngine;
using Prime31;
using System;

/// <summary>
/// A package on sale, as PurchaseOption is for diamonds: built from the server's package, then
/// given the store's title and price by WithProduct.
/// </summary>
public class PackagePurchaseOption {
	public int packageId;
	public int diamonds;
	public float floatPrice;

	public string title = string.Empty;
	public string description = string.Empty;
	public string productIdentifier = string.Empty;
	public string currencyCode = string.Empty;
	public string formattedPrice = string.Empty;

	public PackagePurchaseOption() { }

	public PackagePurchaseOption(GameJSON.PurchasePackage package) {
		packageId = package.packageId;
		diamonds = package.diamonds;
		floatPrice = package.price;
		title = package.title;
		productIdentifier = package.productIdentifier;
	}

	/// <summary>
	/// Returns this so a server package can take its store details in one expression.
	/// </summary>
	public PackagePurchaseOption WithProduct(GoogleSkuInfo product) {
		if (!String.IsNullOrEmpty(product.title)) {
			this.title = product.title;
		}
		this.description = product.description != null ? product.description : string.Empty;
		this.productIdentifier = product.productId != null ? product.productId : string.Empty;
		this.formattedPrice = product.price != null ? product.price : string.Empty;
		this.currencyCode = product.priceCurrencyCode != null ? product.priceCurrencyCode : string.Empty;
		return this;
	}
}
