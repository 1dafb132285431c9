/*
 * HelperRentOptions pairs an integer purchase type with a cost that is stored as a string, not a
 * number.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class HelperRentOptions
    {
        public int purchaseType;
        public string cost;
    }
}
