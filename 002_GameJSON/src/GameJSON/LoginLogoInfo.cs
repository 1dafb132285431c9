/*
 * LoginLogoInfo pairs an integer logo type with integer start and end times.
 */
namespace GameJSON
{
	public class LoginLogoInfo
	{
		public int startTime;
		public int endTime;
		public int logoType;
	}
}
