/*
 * Declares a profiler response hook, a current-scenario query and a supplementary-text query.
 */
using UnityEngine;

namespace TOSProfiler
{
	public interface IProfilingDelegate
	{
		void ResponseToProfiler ();

		TestScenario.Name GetCurrentTestScenario ();

		string GetSupplementaryInfoIfAvailable();
	}
}
