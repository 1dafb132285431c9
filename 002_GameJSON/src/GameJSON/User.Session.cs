namespace GameJSON
{
    /// <summary>
    /// The login reply's user carries the session the later requests send (Game.SetUser keeps it
    /// on the runtime user).
    /// </summary>
    public partial class User
    {
        public string session;
    }
}
