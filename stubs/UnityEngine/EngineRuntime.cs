// Stands in for the Unity engine: the engine's player loop (object registry, lifecycle messages, coroutines,
// Invoke timers, deferred destruction, scene loading, copying of object trees).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static partial class EngineRuntime
	{
		static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<PendingDestroy> s_PendingDestroy = new List<PendingDestroy>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly List<string> s_SceneOrder = new List<string>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_MethodCache = new Dictionary<(Type, string, int), MethodInfo>();
		internal static string s_ActiveScene = "";
		static string s_PendingScene;
		internal static bool s_InFrame;
		internal static bool s_EndOfFramePhase;
		const double kTimeEpsilon = 1e-5;

		sealed partial class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public double time;
			public float rate;
			public bool cancelled;
			public int lastFrame = -1;
		}

		partial struct PendingDestroy
		{
			public Object obj;
			public double time;
		}

		// ---------------------------------------------------------------- registry

		internal static void RegisterGameObject(GameObject go) { s_GameObjects.Add(go); }

		internal static List<GameObject> LiveGameObjects()
		{
			List<GameObject> result = new List<GameObject>(s_GameObjects.Count);
			foreach (GameObject go in s_GameObjects) if (!go.m_Destroyed) result.Add(go);
			return result;
		}

		internal static Object[] FindObjects(Type type, bool firstOnly)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in LiveGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go))
				{
					result.Add(go);
					if (firstOnly) break;
					continue;
				}
				foreach (Component c in go.m_Components)
				{
					if (c.IsAlive() && type.IsInstanceOfType(c))
					{
						result.Add(c);
						if (firstOnly) return result.ToArray();
					}
				}
			}
			return result.ToArray();
		}

		// ---------------------------------------------------------------- messages by reflection

		static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			(Type, string, int) key = (type, name, paramCount);
			MethodInfo found;
			if (s_MethodCache.TryGetValue(key, out found)) return found;
			found = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					if (paramCount >= 0 && m.GetParameters().Length != paramCount) continue;
					if (paramCount < 0 && m.GetParameters().Length > 1) continue;
					found = m;
					break;
				}
				if (found != null) break;
			}
			s_MethodCache[key] = found;
			return found;
		}

		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		// Calls a parameterless engine message (Awake, Start, Update ...) if the behaviour declares it.
		internal static object CallMessage(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m == null) return null;
			return Invoke(m, mb, null);
		}

		internal static void CallMessage(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 1);
			if (m != null) { Invoke(m, mb, new object[] { arg }); return; }
			m = FindMethod(mb.GetType(), name, 0);
			if (m != null) Invoke(m, mb, null);
		}

		internal static object CallByName(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, -1);
			if (m == null)
			{
				Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " couldn't be called.");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
			return Invoke(m, mb, args);
		}

		internal static bool SendMessageTo(GameObject go, string name, object value)
		{
			if (go.m_Destroyed || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || !mb.IsAlive()) continue;
				MethodInfo m = FindMethod(mb.GetType(), name, -1);
				if (m == null) continue;
				received = true;
				ParameterInfo[] parameters = m.GetParameters();
				if (parameters.Length == 1 && value != null && !parameters[0].ParameterType.IsInstanceOfType(value))
				{
					// as the engine does: a value of another type is not passed (an error is logged, the sender goes on)
					Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": its parameter is no " + value.GetType().Name);
					continue;
				}
				object[] args = parameters.Length == 1 ? new object[] { value } : null;
				Invoke(m, mb, args);
			}
			return received;
		}

		// ---------------------------------------------------------------- components and activation

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (go.m_Destroyed)
			{
				Debug.LogError("Can't add component to a destroyed GameObject");
				return null;
			}
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + (type == null ? "null" : type.Name));
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type.IsInstanceOfType(go.m_Transform)) return go.m_Transform;
				return ReplaceTransform(go, type);
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type needed in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (needed != null && (object)go.GetComponent(needed) == null) AddComponent(go, needed);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			go.AttachRaw(c);
			// a box collider added beside a mesh is sized to the mesh's bounds, as the engine fits it
			BoxCollider box = c as BoxCollider;
			MeshFilter filter = go.GetComponent<MeshFilter>();
			if ((object)box != null && (object)filter != null && (object)filter.sharedMesh != null && filter.sharedMesh.vertexCount > 0)
			{
				box.center = filter.sharedMesh.bounds.center;
				box.size = filter.sharedMesh.bounds.size;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null) s_Behaviours.Add(mb);
			if (go.activeInHierarchy) ActivateComponent(c);
			return c;
		}

		static Component ReplaceTransform(GameObject go, Type type)
		{
			Transform old = go.m_Transform;
			Transform t = (Transform)Activator.CreateInstance(type, true);
			t.CopyLocalFrom(old);
			t.m_GameObject = go;
			Transform parent = old.m_Parent;
			int index = (object)parent != null ? parent.m_Children.IndexOf(old) : -1;
			if (index >= 0) { parent.m_Children[index] = t; t.m_Parent = parent; }
			foreach (Transform child in old.m_Children) { child.m_Parent = t; t.m_Children.Add(child); }
			old.m_Children.Clear();
			old.m_Parent = null;
			old.m_Destroyed = true;
			go.m_Components[go.m_Components.IndexOf(old)] = t;
			go.m_Transform = t;
			return t;
		}

		static void ActivateComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				if ((object)mb != null)
				{
					s_PendingStart.Add(mb);
					CallMessage(mb, "Awake");
				}
			}
			if (!c.IsAlive()) return;
			Behaviour b = c as Behaviour;
			if ((object)b != null && b.m_Enabled && !b.m_EnableCalled && b.m_GameObject.activeInHierarchy)
			{
				b.m_EnableCalled = true;
				if ((object)mb != null) CallMessage(mb, "OnEnable");
			}
		}

		static void DeactivateComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if ((object)b == null || !b.m_EnableCalled) return;
			b.m_EnableCalled = false;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				CallMessage(mb, "OnDisable");
				StopAllCoroutines(mb);
			}
		}

		// Brings the components of a game object and its children in line with their active state
		// (Awake on first activation, OnEnable/OnDisable on changes).
		internal static void RefreshActivation(GameObject go)
		{
			if (go.m_Destroyed) return;
			bool active = go.activeInHierarchy;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!c.IsAlive() || (object)c.m_GameObject != go) continue;
				if (active) { if (go.activeInHierarchy) ActivateComponent(c); }
				else DeactivateComponent(c);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				if ((object)child.m_Parent == go.transform) RefreshActivation(child.gameObject);
			}
		}

		internal static void RefreshEnabled(Behaviour b)
		{
			if (!b.IsAlive() || !b.m_Awoken || !b.m_GameObject.activeInHierarchy) return;
			MonoBehaviour mb = b as MonoBehaviour;
			if (b.m_Enabled && !b.m_EnableCalled)
			{
				b.m_EnableCalled = true;
				if ((object)mb != null) CallMessage(mb, "OnEnable");
			}
			else if (!b.m_Enabled && b.m_EnableCalled)
			{
				b.m_EnableCalled = false;
				if ((object)mb != null) CallMessage(mb, "OnDisable");
			}
		}

		// ---------------------------------------------------------------- destruction

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj.m_Destroyed) return;
			if (t <= 0f) obj.m_DestroyPending = true;
			PendingDestroy p;
			p.obj = obj;
			p.time = Time.s_Time + Math.Max(0f, t);
			s_PendingDestroy.Add(p);
		}

		static void ProcessDestroys()
		{
			if (s_PendingDestroy.Count == 0) return;
			PendingDestroy[] list = s_PendingDestroy.ToArray();
			s_PendingDestroy.Clear();
			foreach (PendingDestroy p in list)
			{
				if (p.time <= Time.s_Time + kTimeEpsilon) DestroyNow(p.obj);
				else if (!p.obj.m_Destroyed) s_PendingDestroy.Add(p);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if ((object)go != null) { DestroyGameObject(go); return; }
			Transform t = obj as Transform;
			if ((object)t != null && (object)t.m_GameObject != null)
			{
				Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
				return;
			}
			Component c = obj as Component;
			if ((object)c != null && (object)c.m_GameObject != null) { DestroyComponent(c); return; }
			obj.m_Destroyed = true;
		}

		static void CollectTree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.m_Children) CollectTree(child.gameObject, into);
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			foreach (GameObject g in tree) g.m_DestroyPending = true;
			foreach (GameObject g in tree)
				foreach (Component c in g.m_Components.ToArray()) DeactivateComponent(c);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && mb.m_Awoken && !mb.m_Destroyed) CallMessage(mb, "OnDestroy");
				}
			}
			Transform parent = go.transform.m_Parent;
			if ((object)parent != null) parent.m_Children.Remove(go.transform);
			go.transform.m_Parent = null;
			foreach (GameObject g in tree) Forget(g);
		}

		static void Forget(GameObject g)
		{
			g.m_Destroyed = true;
			s_GameObjects.Remove(g);
			foreach (Component c in g.m_Components) ForgetComponent(c);
		}

		static void ForgetComponent(Component c)
		{
			c.m_Destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				s_Behaviours.Remove(mb);
				s_PendingStart.Remove(mb);
				StopAllCoroutines(mb);
				CancelInvoke(mb, null);
			}
		}

		static void DestroyComponent(Component c)
		{
			c.m_DestroyPending = true;
			DeactivateComponent(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null && mb.m_Awoken) CallMessage(mb, "OnDestroy");
			if ((object)c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
			ForgetComponent(c);
		}

		// ---------------------------------------------------------------- Instantiate

		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3 position, Quaternion rotation, bool hasPose)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if ((object)srcGo == null)
			{
				Component srcComp = original as Component;
				if ((object)srcComp != null) srcGo = srcComp.gameObject;
			}
			if ((object)srcGo == null)
			{
				Object copy = original.CloneObject();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			Transform srcT = srcGo.transform;
			Vector3 srcWorldPos = srcT.position;
			Quaternion srcWorldRot = srcT.rotation;
			GameObject clone = CopyTree(srcGo, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component from = pair.Key as Component;
				if ((object)from == null) continue;
				CopyFields(from, (Component)pair.Value, map);
				((Component)pair.Value).AfterCopy();
			}
			clone.name = srcGo.name + "(Clone)";

			Transform t = clone.transform;
			if (hasPose)
			{
				if ((object)parent != null) t.SetParentRaw(parent);
				t.position = position;
				t.rotation = rotation;
			}
			else if ((object)parent != null && !worldSpace)
			{
				t.SetParentRaw(parent);
			}
			else
			{
				t.position = srcWorldPos;
				t.rotation = srcWorldRot;
				if ((object)parent != null) t.SetParent(parent, true);
			}
			RefreshActivation(clone);
			Object result;
			return map.TryGetValue(original, out result) ? result : clone;
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			Transform srcT = src.transform;
			Transform newT = (Transform)Activator.CreateInstance(srcT.GetType(), true);
			newT.CopyLocalFrom(srcT);
			GameObject go = new GameObject(src.name, newT);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			go.hideFlags = src.hideFlags;
			map[src] = go;
			map[srcT] = newT;
			foreach (Component c in src.m_Components)
			{
				if ((object)c == srcT || !c.IsAlive()) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				go.AttachRaw(nc);
				Behaviour b = c as Behaviour;
				if ((object)b != null) ((Behaviour)nc).m_Enabled = b.m_Enabled;
				MonoBehaviour mb = nc as MonoBehaviour;
				if ((object)mb != null) s_Behaviours.Add(mb);
				map[c] = nc;
			}
			foreach (Transform child in srcT.m_Children)
			{
				GameObject cc = CopyTree(child.gameObject, map);
				cc.transform.SetParentRaw(newT);
			}
			return go;
		}

		static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

		static bool IsEngineBase(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Transform) || t == typeof(Object) || t == typeof(object);
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				bool engine = t.Assembly == s_EngineAssembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (engine)
					{
						f.SetValue(to, CopyEngineValue(f.GetValue(from), map));
					}
					else if (IsSerializedField(f))
					{
						f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
					}
				}
			}
		}

		static object CopyEngineValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Object o = v as Object;
			if ((object)o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array a = v as Array;
			if (a != null && a.Rank == 1)
			{
				Array copy = (Array)a.Clone();
				if (typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
					for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyEngineValue(copy.GetValue(i), map), i);
				return copy;
			}
			Type vt = v.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(vt, v);
			return v;
		}

#pragma warning disable SYSLIB0050 // [NonSerialized] and [Serializable] are what the engine's serializer reads
		// The fields the engine serializes (and so copies): public or [SerializeField], not [NonSerialized],
		// not readonly, of a serializable type.
		static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return IsSerializableType(f.FieldType, true);
		}

		static bool IsSerializableType(Type t, bool allowCollections)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray)
				return allowCollections && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return allowCollections && IsSerializableType(t.GetGenericArguments()[0], false);
			if (t.Assembly == typeof(object).Assembly) return false;
			if (t.IsValueType) return t.Assembly == s_EngineAssembly || t.IsSerializable;
			if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsSerializable;
		}

#pragma warning restore SYSLIB0050

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			// Here a null field stays null in the copy. Unity's serializer, without
			// SerializeReference, gives a null field of a plain serializable class a new default
			// instance instead.
			if (v == null) return null;
			Object o = v as Object;
			if ((object)o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type vt = v.GetType();
			// a struct of the engine's is plain data; the game's own structs have their references pointed at the copy too
			if (vt.IsPrimitive || vt.IsEnum || vt == typeof(string) || vt.IsValueType && (vt.Assembly == s_EngineAssembly || !IsSerializableType(vt, false))) return v;
			Array a = v as Array;
			if (a != null)
			{
				Array copy = Array.CreateInstance(vt.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(vt);
				foreach (object item in (IList)v) list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if (depth > 10 || !IsSerializableType(vt, true)) return null;
			object obj = vt.IsValueType ? v   // the boxed copy, its references pointed below
				: vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(vt, true)
				: RuntimeHelpers.GetUninitializedObject(vt);
			for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (IsSerializedField(f)) f.SetValue(obj, CopyValue(f.GetValue(v), map, depth + 1));
				}
			}
			return obj;
		}

		// ---------------------------------------------------------------- coroutines

		const int kWaitNone = 0, kWaitFrame = 1, kWaitSeconds = 2, kWaitEndOfFrame = 3, kWaitCoroutine = 4, kWaitAsync = 5;

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.IsAlive() || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			co.m_MethodName = methodName;
			co.m_Stack.Add(routine);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			co.m_Stack.Clear();
		}

		static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				if (co.m_Stack.Count == 0)
				{
					Finish(co);
					ResumeWaitingOn(co);
					return;
				}
				IEnumerator top = co.m_Stack[co.m_Stack.Count - 1];
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.m_Done) return;
				if (!moved)
				{
					co.m_Stack.RemoveAt(co.m_Stack.Count - 1);
					continue;
				}
				object y = top.Current;
				co.m_WaitFrame = Time.frameCount;
				if (y == null) { co.m_WaitKind = kWaitFrame; return; }
				WaitForSeconds wfs = y as WaitForSeconds;
				if (wfs != null)
				{
					co.m_WaitKind = kWaitSeconds;
					co.m_WaitUntilTime = Time.s_Time + wfs.m_Seconds;
					return;
				}
				if (y is WaitForEndOfFrame)
				{
					co.m_WaitKind = kWaitEndOfFrame;
					co.m_WaitFrame = s_InFrame && !s_EndOfFramePhase ? Time.frameCount : Time.frameCount + 1;
					return;
				}
				Coroutine other = y as Coroutine;
				if (other != null)
				{
					co.m_WaitKind = kWaitCoroutine;
					co.m_WaitFor = other;
					return;
				}
				AsyncOperation op = y as AsyncOperation;
				if (op != null)
				{
					co.m_WaitKind = kWaitAsync;
					co.m_WaitAsync = op;
					return;
				}
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					co.m_Stack.Add(nested);
					continue;
				}
				co.m_WaitKind = kWaitFrame;
				return;
			}
		}

		// A coroutine that yielded another one goes on as soon as that one has run to its end.
		static void ResumeWaitingOn(Coroutine finished)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_WaitKind != kWaitCoroutine || co.m_WaitFor != finished) continue;
				MonoBehaviour owner = co.m_Owner;
				if (!owner.IsAlive() || !owner.gameObject.activeInHierarchy) continue;
				co.m_WaitKind = kWaitNone;
				Advance(co);
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			if (s_Coroutines.Count == 0) return;
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				MonoBehaviour owner = co.m_Owner;
				if (!owner.IsAlive() || !owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				bool ready;
				if (endOfFrame) ready = co.m_WaitKind == kWaitEndOfFrame && Time.frameCount >= co.m_WaitFrame;
				else
				{
					switch (co.m_WaitKind)
					{
						case kWaitFrame: ready = Time.frameCount > co.m_WaitFrame; break;
						case kWaitSeconds: ready = Time.frameCount > co.m_WaitFrame && Time.s_Time + kTimeEpsilon >= co.m_WaitUntilTime; break;
						case kWaitCoroutine: ready = co.m_WaitFor == null || co.m_WaitFor.m_Done; break;
						case kWaitAsync: ready = Time.frameCount > co.m_WaitFrame && co.m_WaitAsync.isDone; break;
						default: ready = false; break;
					}
				}
				if (ready)
				{
					co.m_WaitKind = kWaitNone;
					Advance(co);
				}
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine, string methodName)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done || (object)co.m_Owner != owner) continue;
				if ((routine != null && co.m_Routine == routine) || (coroutine != null && co == coroutine) || (methodName != null && co.m_MethodName == methodName))
					Finish(co);
			}
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
				if ((object)co.m_Owner == owner) Finish(co);
		}

		// ---------------------------------------------------------------- Invoke

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner;
			e.method = method;
			e.time = Time.s_Time + Math.Max(0f, delay);
			e.rate = rate;
			s_Invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in s_Invokes)
				if ((object)e.owner == owner && (method == null || e.method == method)) e.cancelled = true;
			s_Invokes.RemoveAll(e => e.cancelled);
		}

		static void RunInvokes()
		{
			if (s_Invokes.Count == 0) return;
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.cancelled) continue;
				if (!e.owner.IsAlive()) { e.cancelled = true; continue; }
				if (e.lastFrame == Time.frameCount || Time.s_Time + kTimeEpsilon < e.time) continue;
				e.lastFrame = Time.frameCount;
				if (e.rate > 0f) e.time += e.rate;
				else e.cancelled = true;
				CallByName(e.owner, e.method, null);
			}
			s_Invokes.RemoveAll(e => e.cancelled);
		}

		// ---------------------------------------------------------------- scenes

		internal static void RegisterScene(string name, Action build)
		{
			if (!s_Scenes.ContainsKey(name)) s_SceneOrder.Add(name);
			s_Scenes[name] = build;
		}

		internal static void LoadScene(string name)
		{
			if (name == null || !s_Scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			if (s_InFrame) s_PendingScene = name;
			else DoLoadScene(name);
		}

		static void DoLoadScene(string name)
		{
			foreach (GameObject go in LiveGameObjects())
			{
				if (go.m_Destroyed || (object)go.transform.m_Parent != null || go.m_DontDestroyOnLoad) continue;
				DestroyGameObject(go);
			}
			s_ActiveScene = name;
			Time.s_LevelLoadTime = Time.s_Time;
			s_Scenes[name]();
		}

		// ---------------------------------------------------------------- the frame

		static void RunPendingStarts()
		{
			for (int pass = 0; pass < 100 && s_PendingStart.Count > 0; pass++)
			{
				bool progressed = false;
				foreach (MonoBehaviour mb in s_PendingStart.ToArray())
				{
					if (!mb.IsAlive()) { s_PendingStart.Remove(mb); continue; }
					if (mb.m_Started || !mb.isActiveAndEnabled) continue;
					mb.m_Started = true;
					s_PendingStart.Remove(mb);
					progressed = true;
					IEnumerator routine = CallMessage(mb, "Start") as IEnumerator;
					if (routine != null && mb.IsAlive() && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine, "Start");
				}
				if (!progressed) break;
			}
		}

		static void CallOnAll(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) CallMessage(mb, message);
			}
		}

		internal static void CallOnAllAwoken(string message, object arg, bool withArg)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Awoken || mb.m_Destroyed) continue;
				if (withArg) CallMessage(mb, message, arg); else CallMessage(mb, message);
			}
		}

		internal static void Step(float deltaTime)
		{
			if (s_InFrame) return;
			s_InFrame = true;
			s_EndOfFramePhase = false;
			try
			{
				Time.BeginFrame(deltaTime);
				RunPendingStarts();
				Time.s_InFixedStep = true;
				try
				{
					// This stub runs at most ten fixed steps a frame. Unity bounds the catch-up by
					// Time.maximumDeltaTime rather than by a fixed count of steps.
					for (int i = 0; i < 10 && Time.StepFixed(); i++) CallOnAll("FixedUpdate");
				}
				finally
				{
					Time.s_InFixedStep = false;
				}
				CallOnAll("Update");
				RunInvokes();
				RunCoroutines(false);
				RunPendingStarts();
				CallOnAll("LateUpdate");
				// This stub calls OnGUI once a frame, with no event handling. Unity calls it
				// several times a frame, once for each GUI event such as Layout and Repaint.
				CallOnAll("OnGUI");
				s_EndOfFramePhase = true;
				RunCoroutines(true);
				// Destroy calls made during this frame take effect only here, after the
				// end-of-frame coroutines have run. Unity carries them out after the update loop
				// and before rendering, so in Unity those objects are already gone when its
				// WaitForEndOfFrame coroutines resume.
				ProcessDestroys();
				if (s_PendingScene != null)
				{
					string scene = s_PendingScene;
					s_PendingScene = null;
					DoLoadScene(scene);
				}
			}
			finally
			{
				s_InFrame = false;
				s_EndOfFramePhase = false;
				Input.EndFrame();
			}
		}

		internal static void Reset()
		{
			foreach (GameObject go in s_GameObjects.ToArray())
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			s_PendingStart.Clear();
			foreach (Coroutine co in s_Coroutines) Finish(co);
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroy.Clear();
			s_Scenes.Clear();
			s_SceneOrder.Clear();
			s_ActiveScene = "";
			s_PendingScene = null;
			s_InFrame = false;
			s_EndOfFramePhase = false;
			Time.ResetClock();
			Resources.Forget();
			Input.ResetState();
			PlayerPrefs.Reload();
		}
	}
}
