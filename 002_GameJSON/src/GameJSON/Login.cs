namespace GameJSON
{
    /// <summary>
    /// Login reply: the BaseJson envelope (user, cards, …) with the login data under data.
    /// Register replies share this shape.
    /// </summary>
    public partial class Login : BaseJson
    {
        public partial class Data : BaseData
        {
            public class Limitations
            {
            }
        }

        public Data data;
    }
}
