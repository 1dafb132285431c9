/*
 * Describes one purchasable diamond pack. The JSON constructor fills in a default title, the
 * prices and the display flag. WithProduct can then overlay Google store data, replacing the
 * description, identifier and formatted price, and the title when the store gives a non-empty one.
 */
using UnityEngine;
using Prime31;
using System;

public class PurchaseOption {
	public int itemId;
	public int diamonds;
	public float floatPrice;
	public int intPrice;
	public TOS.PurchaseOptionType purchaseType;

	public string title = string.Empty;
	public string description = string.Empty;
	public string productIdentifier = string.Empty;
	public string currencySymbol = string.Empty;
	public string currencyCode = string.Empty;
	public string formattedPrice = string.Empty;
	public bool shouldDisplay = true;
	
	public PurchaseOption() { }
	
	public PurchaseOption(GameJSON.PurchaseOption option) {
		title = "Buy " + option.diamonds + " Diamonds";
		itemId = option.itemId;
		diamonds = option.diamonds;
		productIdentifier = option.productIdentifier;
		formattedPrice = option.price + "MCoins";
		floatPrice = option.price;
		// Math.Round defaults to banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
		intPrice = (int)Math.Round(option.price);
		shouldDisplay = option.shouldDisplay;
	}

	/// <summary>
	/// Returns the same instance so the call can be chained after construction.
	/// </summary>
	public PurchaseOption WithProduct(GoogleSkuInfo product) {
		SetGoogleSkuInfo (product);
		return this;
	}

	void SetGoogleSkuInfo(GoogleSkuInfo product) {
		if( !System.String.IsNullOrEmpty(product.title) ) {
			// Cuts the title at the last '(', so "100 Diamonds (Game)" becomes "100 Diamonds "
			// with its trailing space; no '(' or a leading '(' gives an empty title.
			int i = product.title.LastIndexOf('(');
			
			if( i < 1 ) {
				this.title = string.Empty;
			}
			else {
				this.title = product.title.Substring(0, i);
			}
		}

		// Null store fields become empty strings, overwriting any values set by the JSON
		// constructor.
		this.description = product.description != null ? product.description : string.Empty;
		this.productIdentifier = product.productId != null ? product.productId : string.Empty;
		this.formattedPrice = product.price != null ? product.price : string.Empty;
	}
}
