/*
 * Scene-persistent MonoBehaviour that registers itself with the profiler controller on Awake and
 * runs delayed callbacks as coroutines, passing the given Data after the wait.
 */
using UnityEngine;

namespace TOSProfiler
{
	public class CoroutineHelper : MonoBehaviour, ICoroutineHelper {
		private void Awake()
		{
			// Unity stops an object's coroutines when it is destroyed, so surviving scene loads
			// keeps pending delayed calls alive.
			DontDestroyOnLoad(this);

			ProfilerController.Singleton.SetCoroutineHelper( this );
		}

		public void RequestDelayExecution( float second, System.Action<Data> delayedAction, Data currentData ) {
			StartCoroutine(delayExecution( second, delayedAction, currentData ));
		}

		private System.Collections.IEnumerator delayExecution( float second, System.Action<Data> delayedFunction, Data currentData ) {
			yield return new WaitForSeconds(second);
			delayedFunction(currentData);
			yield return null;
		}
	}
}
