/*
 * Zone declares no fields; its only member is an empty public parameterless constructor.
 */
using Newtonsoft.Json;
namespace GameJSON
{
    public class Zone
    {
		public Zone(){
		}
    }
}
