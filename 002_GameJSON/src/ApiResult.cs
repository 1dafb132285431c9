/// <summary>
/// The respond codes a reply handler tells apart: 1 is success and 5 an expired session, as
/// RespondChecker reads them.
/// </summary>
public static class ApiResult
{
	public const int OK = 1;
	public const int ExpiredSession = 5;
}
