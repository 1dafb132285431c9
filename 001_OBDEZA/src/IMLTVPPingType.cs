/// <summary>
/// Ping kinds numbered 0 to 3 in order: impression, click, goal success, goal failure.
/// </summary>
public enum IMLTVPPingType{
	IMPRESSION = 0,
	CLICK,
	GOAL_SUCCESS,
	GOAL_FAILURE
}
