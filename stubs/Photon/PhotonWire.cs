// Stands in for Photon's wire protocol (as between a Photon client and a Photon server): each message is a
// length-prefixed list of values (null, byte, bool, int, long, float, string, byte[], int[], string[],
// object[], property tables Dictionary<string, object>); an enum goes as its underlying byte or int.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Photon
{
	public static class PhotonWire
	{
		public static void Write(Stream stream, object[] message)
		{
			MemoryStream body = new MemoryStream();
			BinaryWriter w = new BinaryWriter(body, Encoding.UTF8);
			_Write(w, message);
			byte[] bytes = body.ToArray();
			lock (stream)
			{
				// Each message is a 4-byte length in the machine's byte order, followed by the
				// tagged values. This framing and these tags are not Photon's binary protocol, so
				// only peers that use this class can read them.
				stream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
				stream.Write(bytes, 0, bytes.Length);
				stream.Flush();
			}
		}

		// One message, or null when the connection closed.
		public static object[] Read(Stream stream)
		{
			byte[] head = _ReadExactly(stream, 4);
			if (head == null) return null;
			byte[] bytes = _ReadExactly(stream, BitConverter.ToInt32(head, 0));
			if (bytes == null) return null;
			return (object[])_Read(new BinaryReader(new MemoryStream(bytes), Encoding.UTF8));
		}

		static byte[] _ReadExactly(Stream stream, int count)
		{
			byte[] bytes = new byte[count];
			int read = 0;
			while (read < count)
			{
				int n;
				try { n = stream.Read(bytes, read, count - read); }
				catch (IOException) { return null; }
				catch (ObjectDisposedException) { return null; }
				if (n <= 0) return null;
				read += n;
			}
			return bytes;
		}

		static void _Write(BinaryWriter w, object value)
		{
			if (value is Enum) value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
			if (value == null) w.Write((byte)0);
			else if (value is byte) { w.Write((byte)1); w.Write((byte)value); }
			else if (value is bool) { w.Write((byte)2); w.Write((bool)value); }
			else if (value is int) { w.Write((byte)3); w.Write((int)value); }
			else if (value is long) { w.Write((byte)4); w.Write((long)value); }
			else if (value is float) { w.Write((byte)5); w.Write((float)value); }
			else if (value is string) { w.Write((byte)6); w.Write((string)value); }
			else if (value is byte[]) { byte[] a = (byte[])value; w.Write((byte)7); w.Write(a.Length); w.Write(a); }
			else if (value is int[]) { int[] a = (int[])value; w.Write((byte)8); w.Write(a.Length); foreach (int i in a) w.Write(i); }
			else if (value is string[]) { string[] a = (string[])value; w.Write((byte)9); w.Write(a.Length); foreach (string s in a) _Write(w, s); }
			else if (value is object[]) { object[] a = (object[])value; w.Write((byte)10); w.Write(a.Length); foreach (object o in a) _Write(w, o); }
			else if (value is Dictionary<string, object>)
			{
				Dictionary<string, object> d = (Dictionary<string, object>)value;
				w.Write((byte)11);
				w.Write(d.Count);
				foreach (KeyValuePair<string, object> pair in d) { w.Write(pair.Key); _Write(w, pair.Value); }
			}
			else throw new ArgumentException("Photon cannot send a " + value.GetType().Name);
		}

		static object _Read(BinaryReader r)
		{
			byte tag = r.ReadByte();
			int n;
			switch (tag)
			{
			case 0: return null;
			case 1: return r.ReadByte();
			case 2: return r.ReadBoolean();
			case 3: return r.ReadInt32();
			case 4: return r.ReadInt64();
			case 5: return r.ReadSingle();
			case 6: return r.ReadString();
			case 7: return r.ReadBytes(r.ReadInt32());
			case 8: n = r.ReadInt32(); int[] ints = new int[n]; for (int i = 0; i < n; i++) ints[i] = r.ReadInt32(); return ints;
			case 9: n = r.ReadInt32(); string[] strings = new string[n]; for (int i = 0; i < n; i++) strings[i] = (string)_Read(r); return strings;
			case 10: n = r.ReadInt32(); object[] list = new object[n]; for (int i = 0; i < n; i++) list[i] = _Read(r); return list;
			case 11:
				n = r.ReadInt32();
				Dictionary<string, object> d = new Dictionary<string, object>();
				for (int i = 0; i < n; i++) { string key = r.ReadString(); d[key] = _Read(r); }
				return d;
			}
			throw new InvalidDataException("unknown Photon value tag " + tag);
		}
	}
}
