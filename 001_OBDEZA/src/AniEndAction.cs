/// <summary>
/// What to do with the object or script once an animation ends.
/// </summary>
public enum AniEndAction{
	destroyGO,
	destroyScript,
	disableGO,
	disableScript,
	disableR,
	doNothing,
	// Names 002 uses for the same actions (its AnimateEffect.cs declared them as an enum of its own).
	Destroy = destroyGO,
	destroy = destroyGO,
	DestroyGO = destroyGO,
	destroyScriptOnly = destroyScript,
	setActiveFalse = disableGO,
	setScriptFalse = disableScript
}
