// Stands in for the Unity engine: the namespace UnityEngine.Profiling (imported by scripts; nothing in it is used).
namespace UnityEngine.Profiling
{
	public sealed partial class Recorder
	{
		Recorder() { }
	}
}
