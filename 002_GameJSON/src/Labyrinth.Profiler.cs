using TOSProfiler;

/// <summary>
/// Labyrinth's answers to the profiler (IProfilingDelegate), as the views that play a floor give them.
/// </summary>
public partial class Labyrinth : IProfilingDelegate
{
	public TestScenario.Name GetCurrentTestScenario()
	{
		return myCurrentTestScenario;
	}

	/// <summary>
	/// The stage and floor being played, as one "stage/floor" string.
	/// </summary>
	public string GetSupplementaryInfoIfAvailable()
	{
		if (Game.runtimeData == null || Game.runtimeData.currentStage == null || Game.runtimeData.currentFloor == null)
		{
			return string.Empty;
		}
		return Game.runtimeData.currentStage.name + "/" + Game.runtimeData.currentFloor.name;
	}

	public void ResponseToProfiler()
	{
	}
}
