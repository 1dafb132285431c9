// Stands in for JsonFx's JsonFx.Json.JsonWriter (JSON serializer); named as a type only.
namespace JsonFx.Json
{
	public partial class JsonWriter
	{
	}
}
