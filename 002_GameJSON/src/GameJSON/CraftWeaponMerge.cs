/*
 * CraftWeaponMerge's Data adds one integer to BaseData: outputCraftId.
 */
namespace GameJSON
{
    public class CraftWeaponMerge : BaseJson
    {
        public Data data;
        public class Data : BaseData
        {
            public int outputCraftId;
        }
    }
}
