namespace TO
{
	/// <summary>
	/// The button as the exhibit items name it under TO: the same Button.
	/// </summary>
	public class Button : global::Button
	{
	}
}
