/*
 * DiamondRestoreStamina adds nothing to BaseJson except an empty public parameterless constructor.
 */
namespace GameJSON
{
	public class DiamondRestoreStamina: BaseJson
	{
		public DiamondRestoreStamina()
		{
		}
	}
}
