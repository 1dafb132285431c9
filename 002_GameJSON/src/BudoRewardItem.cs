/*
 * Tournament reward merchandise: it parses like its base, then sets a fixed localized purchase
 * cut-scene message.
 */
using GameJSON;
using TOS;

public partial class BudoRewardItem : Merchandise
{
	public BudoRewardItem(GameJSON.BudoRewardItem json, MerchantType merchantType = MerchantType.MERCHANT) : base(json, merchantType)
	{
	}

	public override void ParseFromJSON(GameJSON.Merchandise json, MerchantType merchantType = MerchantType.MERCHANT)
	{
		base.ParseFromJSON(json, merchantType);
		merchandiseCutScenePurchaseMessage = Locale.t("MENU_214");
	}
}
