// Stands in for the Unity engine: UnityEngine.Resources and TextAsset. The game's art and data are not here: a load
// answers a blank placeholder of the asked type (a prefab with no content when no type is asked), one per path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public partial class TextAsset : Object
	{
		byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }
	}

	public sealed partial class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		internal static void Forget() { s_Loaded.Clear(); }

		// An asset the host places at a path (as a build holds it): loaded untyped or as its type.
		internal static void Put(string path, Object asset)
		{
			s_Loaded[path + "|"] = asset;
			s_Loaded[path + "|" + asset.GetType().FullName] = asset;
		}

		// A blank object of the asked type, named as the asset (prefabs are game objects outside the scene).
		internal static Object Placeholder(string name, Type type)
		{
			if (type == null || type == typeof(Object) || type == typeof(GameObject))
				return new GameObject(name, true);
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name, true);
				return go.AddComponent(type);
			}
			Object o;
			if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(2, 2);
			else if (type == typeof(Material)) o = new Material((Shader)null);
			else if (type == typeof(TextAsset)) o = new TextAsset("");
			else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
			else o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		public static Object Load(string path, Type systemTypeInstance = null)
		{
			if (path == null) return null;
			string key = path + "|" + (systemTypeInstance == null ? "" : systemTypeInstance.FullName);
			Object o;
			if (s_Loaded.TryGetValue(key, out o) && o != null) return o;
			o = Placeholder(Path.GetFileName(path), systemTypeInstance);
			s_Loaded[key] = o;
			return o;
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static void UnloadAsset(Object assetToUnload)
		{
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Object> kv in s_Loaded)
				if (ReferenceEquals(kv.Value, assetToUnload)) keys.Add(kv.Key);
			foreach (string k in keys) s_Loaded.Remove(k);
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		// Every object of the type: scene objects (active or not) and loaded assets.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in EngineRuntime.LiveGameObjects())
			{
				if (type.IsInstanceOfType(go)) result.Add(go);
				foreach (Component c in go.m_Components)
					if (c.IsAlive() && type.IsInstanceOfType(c)) result.Add(c);
			}
			foreach (Object o in s_Loaded.Values)
			{
				if (o == null || result.Contains(o)) continue;
				if (type.IsInstanceOfType(o)) result.Add(o);
			}
			// an array of the type asked for, as the engine's (callers cast it to that type's array)
			Object[] typed = (Object[])Array.CreateInstance(type, result.Count);
			result.CopyTo(typed);
			return typed;
		}
	}

	public partial class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}
}
