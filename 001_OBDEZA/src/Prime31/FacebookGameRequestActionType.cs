/*
 * Game request action kinds, None through Turn, numbered 0 to 3.
 */
namespace Prime31
{
	public enum FacebookGameRequestActionType
	{
		None,
		Send,
		AskFor,
		Turn
	}
}
