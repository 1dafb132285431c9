/*
 * Profiler screen state: three include toggles, all true by default, a cached result string and a
 * scroll position at zero.
 */
using UnityEngine;

namespace TOSProfiler
{
	public class ProfilerUI : MonoBehaviour {
		private bool isShowingAllResult;
		private bool includeCPURSS = true;
		private bool includePSSPrivate = true;
		private bool includeBattery = true;
		private string cachedDataString = string.Empty;
		private Vector2 scrollPos = Vector2.zero;
	}
}
