// Stands in for Firebase Cloud Messaging (Firebase.Messaging): the guild warfare team view imports
// its namespace and calls none of its members, so none is written; no token is ever delivered.
namespace Firebase.Messaging
{
	public static partial class FirebaseMessaging
	{
	}
}
