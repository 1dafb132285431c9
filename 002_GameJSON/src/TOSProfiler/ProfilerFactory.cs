/*
 * GetProfilerOfPlatform returns null, so callers must check for a null IProfiler.
 */
namespace TOSProfiler
{
	public class ProfilerFactory {
		static private IProfiler cachedIProfiler;

		public ProfilerFactory() { }

		public static IProfiler GetProfilerOfPlatform() {
			return null;
		}
	}
}
