/*
 * Android profiler: Measure keeps the coroutine helper and at once hands the callback a new Data
 * with only the scenario name set, so each metric stays "-1".
 */
using UnityEngine;

namespace TOSProfiler
{
	public class AndroidProfiler: IProfiler {
		private ICoroutineHelper myCoRoHelper;

		private ulong firstUserTimeNanoSecond;
		private ulong secondUserTimeNanoSecond;

		private float samplingInterval = 1.0f;

		public AndroidProfiler() { }

		public void Measure( ICoroutineHelper corohelper, TestScenario.Name scenarioName, System.Action<Data> callback, bool CPURSS = true, bool PSSDirty = true, bool Battery = true ) {
			myCoRoHelper = corohelper;
			Data data = new Data();
			data.ScenarioName = scenarioName.ToString();
			callback( data );
		}

		private void CalculateCPULoad ( out float cpuUserLoad ) {
			// Turns the user-time delta in nanoseconds into a percentage of the sampling window;
			// 500,000,000 ns over 1.0 s gives 500e6 / 1e9 * 100 = 50.
			cpuUserLoad = (secondUserTimeNanoSecond - firstUserTimeNanoSecond) / (samplingInterval*1000000000.0f) * 100.0f;
		}

		public string GetProfilerRunningPlatform() {
			return "Android";
		}
	}
}
