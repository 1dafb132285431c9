/*
 * Desktop profiler reporting "Windows"; Measure calls the callback at once with a fresh Data
 * holding only the scenario name, other fields at "-1".
 */
using UnityEngine;

namespace TOSProfiler
{
	public class PCProfiler : IProfiler {
		public PCProfiler() { }

		public void Measure( ICoroutineHelper corohelper, TestScenario.Name scenarioName, System.Action<Data> callback, bool CPURSS = true, bool PSSDirty = true, bool Battery = true ) {
			Data data = new Data();
			data.ScenarioName = scenarioName.ToString();
			callback( data );
		}

		public string GetProfilerRunningPlatform() {
			return "Windows";
		}
	}
}
