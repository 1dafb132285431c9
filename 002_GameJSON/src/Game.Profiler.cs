using TOSProfiler;

/// <summary>
/// Game's answers to the profiler (IProfilingDelegate).
/// </summary>
public partial class Game : IProfilingDelegate
{
	public TestScenario.Name GetCurrentTestScenario()
	{
		return myCurrentTestScenario;
	}

	/// <summary>
	/// Game itself has nothing to add to the scenario report.
	/// </summary>
	public string GetSupplementaryInfoIfAvailable()
	{
		return string.Empty;
	}

	public void ResponseToProfiler()
	{
	}
}
