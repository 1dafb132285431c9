/*
 * Lets a type read and write its own JSON through JsonFx's reader and writer.
 */
namespace JsonFx.Json
{
	public interface IJsonSerializable
	{
		#region Methods

		void ReadJson(JsonReader reader);

		void WriteJson(JsonWriter writer);

		#endregion Methods
	}
}
