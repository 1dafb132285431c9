/// <summary>
/// What to do with the object or script once an animation ends.
/// </summary>
public enum AniEndAction{
	destroyGO,
	destroyScript,
	disableGO,
	disableScript,
	disableR,
	doNothing
}
