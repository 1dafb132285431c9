/// <summary>
/// A reply that carries only the envelope (respond code); OK is the success code, the one
/// RespondChecker hands on to the caller without handling it.
/// </summary>
public class ResponseCode : GameJSON.BaseJson
{
	public const int OK = 1;
}
