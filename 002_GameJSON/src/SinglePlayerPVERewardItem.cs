/*
 * A reward item that is parsed as ordinary merchandise but gets its own localized cut-scene
 * purchase message.
 */
using UnityEngine;
using GameJSON;

public class SinglePlayerPVERewardItem : Merchandise {
    public SinglePlayerPVERewardItem(GameJSON.SinglePlayerPVERewardItem json, MerchantType merchantType = MerchantType.MERCHANT)
        : base(json, merchantType) {
    }


    public override void ParseFromJSON(GameJSON.Merchandise json, MerchantType merchantType = MerchantType.MERCHANT) {
        base.ParseFromJSON(json, merchantType);
        // Assigned after base parsing, so this localized text is the value left in place.
        merchandiseCutScenePurchaseMessage = Locale.t("MENU_214");
    }
}
