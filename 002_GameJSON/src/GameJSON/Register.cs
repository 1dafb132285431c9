/*
 * Register declares nothing of its own and uses every member it inherits from Login unchanged.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class Register : Login
    {
    }
}
