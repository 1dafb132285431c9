// Stands in for the Unity engine: UnityEngine.GameObject (components, active state, lookup by name).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		internal bool m_IsAsset;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			SetName(name);
			m_Transform = new Transform();
			AttachRaw(m_Transform);
			EngineRuntime.RegisterGameObject(this);
		}

		// Used when copying: a game object with the given transform (already made by the caller).
		internal GameObject(string name, Transform transform)
		{
			SetName(name);
			m_Transform = transform;
			AttachRaw(transform);
			EngineRuntime.RegisterGameObject(this);
		}

		// A loaded asset (a prefab): not in the scene, never active in the hierarchy; copies of it are.
		internal GameObject(string name, bool asset)
		{
			SetName(name);
			m_IsAsset = asset;
			m_Transform = new Transform();
			AttachRaw(m_Transform);
			if (!asset) EngineRuntime.RegisterGameObject(this);
		}

		internal void AttachRaw(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for any
		/// other value.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any non-null string is stored as the tag, and null becomes "Untagged"; Unity throws a
		/// UnityException when the tag is not defined in the tag manager.
		/// </summary>
		public string tag
		{
			get { return m_Tag; }
			set { m_Tag = value ?? "Untagged"; }
		}
		public bool CompareTag(string tag) { return m_Tag == tag; }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf || m_IsAsset) return false;
				Transform p = m_Transform.m_Parent;
				return (object)p == null || p.gameObject.activeInHierarchy;
			}
		}
		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public bool GetActive() { return m_ActiveSelf; }

		public void SetActive(bool value)
		{
			if (m_Destroyed || m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			EngineRuntime.RefreshActivation(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return EngineRuntime.AddComponent(this, componentType);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T && c.IsAlive()) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && c.IsAlive()) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				if ((c.GetType().Name == type || c.GetType().FullName == type) && c.IsAlive()) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach (Component c in m_Components)
				if (c is T && c.IsAlive()) result.Add((T)(object)c);
			return result.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return default(T);
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
				if (found != null) return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			CollectInChildren(result, includeInactive);
			return result.ToArray();
		}

		void CollectInChildren<T>(List<T> result, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_Components)
				if (c is T && c.IsAlive()) result.Add((T)(object)c);
			foreach (Transform child in m_Transform.m_Children.ToArray())
				child.gameObject.CollectInChildren(result, includeInactive);
		}

		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
				result.AddRange(t.gameObject.GetComponents<T>());
			}
			return result.ToArray();
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = EngineRuntime.SendMessageTo(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Finds an active game object by name, or by path ("a/b/c"; a leading '/' means a root object).
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rootOnly = name.StartsWith("/");
			string path = rootOnly ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? null : path.Substring(slash + 1);
			foreach (GameObject go in EngineRuntime.LiveGameObjects())
			{
				if (go.name != first || !go.activeInHierarchy) continue;
				if (rootOnly && (object)go.m_Transform.m_Parent != null) continue;
				if (rest == null) return go;
				Transform t = go.m_Transform.Find(rest);
				if ((object)t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

}
