using Newtonsoft.Json;
using GameStruct;

namespace GameJSON
{
    /// <summary>
    /// Register replies share the Login shape and add nothing.
    /// </summary>
    public class Register : Login
    {
    }
}
