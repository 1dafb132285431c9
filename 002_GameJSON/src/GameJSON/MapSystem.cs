/*
 * MapSystem pairs an integer map type with integer start and end times.
 */
namespace GameJSON
{
	public class MapSystem
	{
		public int startTime;
		public int endTime;
		public int mapType;
	}
}
