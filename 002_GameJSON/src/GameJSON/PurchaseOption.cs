/*
 * PurchaseOption describes one diamond offer: item id, diamond count, product identifier, currency
 * symbol, float price and display flag.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class PurchaseOption
    {
        public int itemId;
        public int diamonds;
        public string productIdentifier;
        public string currencySymbol;
        public float price;
        public bool shouldDisplay;
    }
}
