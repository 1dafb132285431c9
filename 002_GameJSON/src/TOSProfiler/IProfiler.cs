using System;
using UnityEngine;

namespace TOSProfiler
{
	/// <summary>
	/// Measure returns nothing, so results arrive only through the callback, and all three
	/// measurements default to on.
	/// </summary>
	public interface IProfiler
	{
		// @CPURSS: CPU RSS usage
		// @PSSDirty: PSS Dirty usage
		// @Battery: Device battery
		void Measure(ICoroutineHelper corohelper, TestScenario.Name scenarioName, System.Action<Data> callback, 
			bool CPURSS = true, bool PSSDirty = true, bool Battery = true);

		string GetProfilerRunningPlatform();
	}

}
