/*
 * iOS profiler reporting "iOS" as its platform; private helpers read task memory and CPU time
 * through out parameters, and CalculateCPULoad turns two CPU-time samples held in fields into user
 * and system load percentages.
 */
using UnityEngine;

namespace TOSProfiler
{
	public class IOSProfiler : IProfiler {
		private ICoroutineHelper myCoRoHelper;

		private ulong firstUserTimeSecond;
		private ulong firstUserTimeMicroSecond;
		private ulong firstSystemTimeSecond;
		private ulong firstSystemTimeMicroSecond;
		private ulong secondUserTimeSecond;
		private ulong secondUserTimeMicroSecond;
		private ulong secondSystemTimeSecond;
		private ulong secondSystemTimeMicroSecond;

		private float samplingInterval = 1.0f;

		public IOSProfiler() { }

		public void Measure( ICoroutineHelper corohelper, TestScenario.Name scenarioName, System.Action<Data> callback, bool CPURSS = true, bool PSSDirty = true, bool Battery = true ) {
		}

		public string GetProfilerRunningPlatform() {
			return "iOS";
		}

		private void MeasureTaskRAM( out string virtualSyvoria, out string residentSyvoria ) {
			// Null results here leave VirtualMemory and ResidentMemory at "-1" when passed to the
			// iOS Data constructor.
			virtualSyvoria = null;
			residentSyvoria = null;
		}

		private void MeasureTaskCPUTime( out ulong userTimeSecond, out ulong userTimeMicroSecond, out ulong systemTimeSecond, out ulong systemTimeMicroSecond ) {
			userTimeSecond = 0;
			userTimeMicroSecond = 0;
			systemTimeSecond = 0;
			systemTimeMicroSecond = 0;
		}

		private void CalculateCPULoad ( out float cpuUserLoad, out float cpuSystemLoad ) {
			// Each sample is folded into microseconds as seconds * 1,000,000 + microseconds; 2 s
			// 250,000 µs and 2 s 750,000 µs give 2,250,000 and 2,750,000, a 500,000 µs delta, and
			// 500,000 / (1.0 * 1,000,000) * 100 = 50.
			cpuUserLoad = (float)((secondUserTimeSecond*1000000ul + secondUserTimeMicroSecond) - (firstUserTimeSecond*1000000ul + firstUserTimeMicroSecond)) / (samplingInterval*1000000.0f) * 100.0f;
			cpuSystemLoad = (float)((secondSystemTimeSecond*1000000ul + secondSystemTimeMicroSecond) - (firstSystemTimeSecond*1000000ul + firstSystemTimeMicroSecond)) / (samplingInterval*1000000.0f) * 100.0f;
		}
	}
}
