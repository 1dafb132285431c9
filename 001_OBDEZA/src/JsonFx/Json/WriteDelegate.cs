namespace JsonFx.Json
{
	/// <summary>
	/// Generic delegate for writing Custom Serialization functions
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="writer"></param>
	/// <param name="value"></param>
	public delegate void WriteDelegate<T>(JsonWriter writer, T value);
}
