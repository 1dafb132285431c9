/*
 * Declares a request to run an action on data after a delay given in seconds.
 */
using System;
using UnityEngine;

namespace TOSProfiler
{
	public interface ICoroutineHelper
	{
		void RequestDelayExecution(float second, Action<Data> delayedAction, Data currentData);
	}
}
