namespace TOS
{
	/// <summary>
	/// The chat bubble as some screens name it under TOS: the same controller (its static
	/// members are the global ChatBubbleController's).
	/// </summary>
	public class ChatBubbleController : global::ChatBubbleController
	{
	}
}
