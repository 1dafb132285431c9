/// <summary>
/// The user's suspension state as the server sends it in userSuspend.
/// </summary>
public enum UserSuspendType
{
	NONE = 0,
	SUSPENDED = 1,
	UNDEFINED = 2,
}
