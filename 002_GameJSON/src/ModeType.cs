/// <summary>
/// Which mode a merchant shop is opened from (the "ShopMode" view parameter); the values are those of
/// Shop_Merchant_Multi_Purchase_View.ShopMode.
/// </summary>
public enum ModeType {
	SHOP = Shop_Merchant_Multi_Purchase_View.ShopMode.SHOP,
	ARENA = Shop_Merchant_Multi_Purchase_View.ShopMode.ARENA,
	SINGLEPLAYER_PVE = Shop_Merchant_Multi_Purchase_View.ShopMode.SINGLEPLAYER_PVE,
	BUDOBATTLE = Shop_Merchant_Multi_Purchase_View.ShopMode.BUDO_BATTLE
}
