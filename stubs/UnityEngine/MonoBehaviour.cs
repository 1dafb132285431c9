// Stands in for the Unity engine: UnityEngine.MonoBehaviour (messages by reflection, coroutines, Invoke timers)
// and the yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		internal bool m_Started;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			return EngineRuntime.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			IEnumerator routine = EngineRuntime.CallByName(this, methodName, value) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return EngineRuntime.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine) { EngineRuntime.StopCoroutines(this, routine, null, null); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) EngineRuntime.StopCoroutines(this, null, routine, null); }
		public void StopCoroutine(string methodName) { EngineRuntime.StopCoroutines(this, null, null, methodName); }
		public void StopAllCoroutines() { EngineRuntime.StopAllCoroutines(this); }

		public void Invoke(string methodName, float time) { EngineRuntime.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			if (repeatRate <= 0.00001f && repeatRate != 0f) throw new UnityException("Invoke repeat rate has to be larger than 0.00001F");
			EngineRuntime.AddInvoke(this, methodName, time, repeatRate);
		}
		public void CancelInvoke(string methodName = null) { EngineRuntime.CancelInvoke(this, methodName); }
	}

	public partial class YieldInstruction
	{
	}

	// A running coroutine: a stack of iterators (a yielded IEnumerator runs nested on top of its caller).
	public sealed partial class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal readonly System.Collections.Generic.List<IEnumerator> m_Stack = new System.Collections.Generic.List<IEnumerator>();
		internal bool m_Done;
		internal int m_WaitKind;
		internal int m_WaitFrame;
		internal double m_WaitUntilTime;
		internal Coroutine m_WaitFor;
		internal AsyncOperation m_WaitAsync;

		internal Coroutine() { }
	}

	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed partial class WaitForEndOfFrame : YieldInstruction
	{
		public WaitForEndOfFrame() { }
	}

	public abstract partial class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

}
