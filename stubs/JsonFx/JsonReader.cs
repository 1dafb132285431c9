// Stands in for JsonFx's JsonFx.Json.JsonReader (JSON deserializer); named as a type only.
namespace JsonFx.Json
{
	public partial class JsonReader
	{
	}
}
