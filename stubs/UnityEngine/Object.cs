// Stands in for the Unity engine: UnityEngine.Object (base of every engine object; null-equality of destroyed objects,
// Destroy at end of frame, Instantiate as a deep copy, DontDestroyOnLoad, FindObjectOfType).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		/// <summary>
		/// Gives each engine object an instance number from one shared counter and Unity-style null
		/// comparison (a destroyed object equals null), and hands destroying, copying and lookups
		/// on to EngineRuntime.
		/// </summary>
		static int s_NextInstanceID = 1;
		int m_InstanceID;
		string m_Name = "";
		internal bool m_Destroyed;
		internal bool m_DestroyPending;

		public Object()
		{
			m_InstanceID = s_NextInstanceID++;
		}

		public int GetInstanceID() { return m_InstanceID; }

		// Whether the engine side of the object is alive (a destroyed object, or a component never attached
		// to a game object, compares equal to null, as in the engine).
		internal virtual bool IsAlive() { return !m_Destroyed; }

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}
		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value ?? ""; }

		public HideFlags hideFlags { get; set; }

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override int GetHashCode() { return m_InstanceID; }
		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object)) return false;
			return CompareBaseObjects(this, o);
		}

		static bool CompareBaseObjects(Object lhs, Object rhs)
		{
			bool lhsNull = (object)lhs == null;
			bool rhsNull = (object)rhs == null;
			if (lhsNull && rhsNull) return true;
			if (rhsNull) return !lhs.IsAlive();
			if (lhsNull) return !rhs.IsAlive();
			return ReferenceEquals(lhs, rhs);
		}

		public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
		public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
		public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null) return;
			EngineRuntime.ScheduleDestroy(obj, t);
		}
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj)
		{
			if ((object)obj == null) return;
			EngineRuntime.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if ((object)target == null) return;
			GameObject go = target as GameObject;
			if ((object)go == null)
			{
				Component c = target as Component;
				if ((object)c != null) go = c.gameObject;
			}
			// This stub sets the flag on any game object, including one under a parent, with no
			// check that it is a root; Unity accepts only root objects and warns for others.
			if ((object)go != null) go.m_DontDestroyOnLoad = true;
		}

		// Instantiate: a deep copy of the object tree and its components' serialized fields (references into the
		// copied tree are pointed at the copies).
		public static Object Instantiate(Object original)
		{
			return EngineRuntime.Instantiate(original, null, false, Vector3.zero, Quaternion.identity, false);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return EngineRuntime.Instantiate(original, null, false, position, rotation, true);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return EngineRuntime.Instantiate(original, parent, true, position, rotation, true);
		}
		public static Object Instantiate(Object original, Transform parent)
		{
			return EngineRuntime.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity, false);
		}
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation, parent);
		}
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		// A shallow copy for objects that are not game objects or components (materials, meshes, textures ...).
		internal virtual Object CloneObject()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceID = s_NextInstanceID++;
			copy.m_Destroyed = false;
			copy.m_DestroyPending = false;
			return copy;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = EngineRuntime.FindObjects(type, true);
			return found.Length > 0 ? found[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			return EngineRuntime.FindObjects(type, false);
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] found = FindObjectsOfType(typeof(T));
			T[] result = new T[found.Length];
			for (int i = 0; i < found.Length; i++) result[i] = (T)found[i];
			return result;
		}
	}

	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		NotEditable = 8,
		DontSave = 52,
		HideAndDontSave = 61
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public enum Space
	{
		World = 0,
		Self = 1
	}
}
