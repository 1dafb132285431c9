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
	setScriptFalse = disableScript,
	// Other names 002 callers use, each read from what its users do once the animation has ended:
	// a destroy in the name destroys the object (DestroyKeepAni: the punches' and owl's flights).
	Destory = destroyGO,
	DESTROY = destroyGO,
	DestroyTarget = destroyGO,
	DestroySelf = destroyGO,
	destroyObject = destroyGO,
	DestroyGameObject = destroyGO,
	// its users keep the object: MagicBall releases its pooled ball after the flight, Labyrinth reuses its status
	// icons; the animation goes
	DESTROY_GAMEOBJECT = destroyScript,
	DESTROY_WITH_GAMEOBJECT = destroyGO,
	DestroyKeepAni = destroyGO,
	DestoryThis = destroyGO,
	AutoDestroy = destroyGO,
	FadeAndDes = destroyGO,
	DestroyComponent = destroyScript,
	DESTROY_COMPONENT = destroyScript,
	DESTROY_SCRIPT = destroyScript,
	DestroyAni = destroyScript,
	DEINITIALIZED = destroyScript,
	DestoryScript = destroyScript,
	// Tutorial.cs clears the gem's pulse up (the gem stays, its material is set back after).
	clearUpAndNext = destroyScript,
	SelfDisable = disableGO,
	DISABLE_GAMEOBJECT = disableGO,
	// The colour pulses (flashes, the low-HP text) loop by themselves; their users end them with
	// endBehaviour (UnFlash, HP above 20%) and expect the pulse to stop on the object that stays.
	LOOP = disableScript,
	RESTART = disableScript,
	ENDLESS = disableScript,
	Reset = disableScript,
	Stop = disableScript,
	ENDING_END = disableScript,
	AtLastFrame = disableScript,
	ReversePlay = disableScript,
	PingPong = disableScript,
	// Nothing more is done to the object: the end delegate always runs (Invoke, Call,
	// INVOKE_DELEGATE); the curve already holds its last value (STOP_WITH_FINAL_VALUE, _5_Reverse,
	// GOTO_AND_PLAY: the status icon's spring stays); the alpha fade already left it transparent
	// (ToTransparent, DidNotUse_2: the callback takes over); the egg's caller destroys it itself
	// (FALLINTOHUB); the fire trail stays where it moved for its end delegate (localPosition).
	DO_NOTHING = doNothing,
	DoNothing = doNothing,
	None = doNothing,
	NONE = doNothing,
	STOP_WITH_FINAL_VALUE = doNothing,
	ToTransparent = doNothing,
	DidNotUse_2 = doNothing,
	localPosition = doNothing,
	FALLINTOHUB = doNothing,
	Invoke = doNothing,
	Call = doNothing,
	INVOKE_DELEGATE = doNothing,
	GOTO_AND_PLAY = doNothing,
	_5_Reverse = doNothing
}
