/*
 * Binding extends BaseJson with a Data payload: a unique key, a login token, and a message with a
 * flag for showing it. Unlike most Data classes here, this one does not derive from BaseData.
 */
namespace GameJSON
{
    public class Binding : BaseJson
    {
        public Data data;

        public class Data
        {
            public string uniqueKey;
            public string loginToken;
            public string message;
            public bool showMessage;
        }
    }
}
