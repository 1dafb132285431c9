/*
 * Verify's Data extends BaseData with an exist flag, a Helper holding user info, and a unique key.
 */
namespace GameJSON
{
    public class Verify : BaseJson
    {
        public Data data;

        public class Data : BaseData
        {
            public bool exist;
            public Helper userInfo;
            public string uniqueKey;
        }
    }
}
