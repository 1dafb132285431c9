/*
 * Deep-copies an object by writing it to a MemoryStream with BinaryFormatter and reading it back,
 * logging each step through Watchdog.
 */
using UnityEngine;

using ConsoleApplication1;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;


public class UnsortedLib
{
	public static E DeepClone<E>(E source)
	{
		Watchdog.Log("DeepClone1");
		IFormatter serializer = new BinaryFormatter();
		Watchdog.Log("DeepClone2");
		Stream s = new MemoryStream();
		Watchdog.Log("DeepClone3");
		using (s)
		{
			Watchdog.Log("DeepClone4");
			// Every object in the graph must be serializable, or Serialize throws.
			serializer.Serialize(s, source);
			Watchdog.Log("DeepClone5");
			// Serializing leaves the stream at its end, so it must be rewound before Deserialize
			// can read anything.
			s.Seek(0, SeekOrigin.Begin);
			Watchdog.Log("DeepClone6");
			return (E) serializer.Deserialize(s);
		}	
	}
}
