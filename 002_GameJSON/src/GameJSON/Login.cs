namespace GameJSON
{
    /// <summary>
    /// Login reply: the BaseJson envelope (user, cards, …) with the login data under data.
    /// Register replies share this shape.
    /// </summary>
    public class Login : BaseJson
    {
        public class Data : BaseData
        {
            public class Limitations
            {
            }
        }

        public Data data;
    }
}
