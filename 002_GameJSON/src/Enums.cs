/// <summary>
/// Integer-backed enums for alignment, screen capture, dialog kinds, display sizes, easing, enemy
/// attributes and targeting, follower stats, GUI depth layers, gacha pages, gem statuses, player
/// query options, icon anchors and scales, and texture groups.
/// </summary>
public enum AlignDir : int
{
	Center = 0,
	Left = 1,
	Right = 2,
	Top = 3,
}

public enum CaptureMethod : int
{
	/// <summary>
	/// Each capture approach has its asynchronous member on an even value and its synchronous form
	/// on the next odd one, so value % 2 == 1 marks a synchronous method.
	/// </summary>
	AppCapture_Asynch = 0,
	AppCapture_Synch = 1,
	ReadPixels_Asynch = 2,
	ReadPixels_Synch = 3,
	RenderToTex_Asynch = 4,
	RenderToTex_Synch = 5,
}

public enum DialogType : int
{
	NORMAL = 0,
	OWL = 1,
	AVG = 2,
	SINGLE_BUTTON = 3,
}

public enum DisplaySize : int
{
	/// <summary>
	/// Numbering starts at 1, so default(DisplaySize), which is 0, matches no member; values follow
	/// the list rather than the size, with size1030 and size3035 last as 22 and 23.
	/// </summary>
	size1010 = 1,
	size1020 = 2,
	size1515 = 3,
	size1520 = 4,
	size1525 = 5,
	size1530 = 6,
	size2020 = 7,
	size2025 = 8,
	size2030 = 9,
	size2040 = 10,
	size2520 = 11,
	size2525 = 12,
	size2530 = 13,
	size2540 = 14,
	size3030 = 15,
	size3535 = 16,
	size3040 = 17,
	size4040 = 18,
	size4545 = 19,
	size5040 = 20,
	size6040 = 21,
	size1030 = 22,
	size3035 = 23,
}

public enum EasingCurve : int
{
	In = 0,
	Out = 1,
	InOut = 2,
}

public enum EasingType : int
{
	Step = 0,
	Linear = 1,
	Sine = 2,
	Quadratic = 3,
	Cubic = 4,
	Quartic = 5,
	Quintic = 6,
}

public enum EnemyAttributeType : int
{
	none = 0,
	lockActiveSkill = 1,
	poison = 2,
	multipleAttack = 3,
	continuousBombGem = 4,
	retribute = 5,
	selfExplosion = 6,
	blockPlayerActiveSKill = 7,
	comboShield = 8,
	blockDamageUntilAttack = 9,
	eatSomeElementGemCanAttack_5 = 10,
	fixedShape = 11,
	specificComboShield = 12,
	suckDamageBombGem = 13,
	/// <summary>
	/// end sits one past the last attribute, suckDamageBombGem (13), rather than naming an
	/// attribute of its own.
	/// </summary>
	end = 14,
}

public enum EnemyInstanceGetType : int
{
	NONE = 0,
	ALL = 1,
	BASE_ON_RACE = 2,
	BASE_ON_ELEMENT = 3,
	LOCKED_TARGET = 4,
	BASE_ON_RACE_WITH_AMOUNT = 5,
	ID = 6,
}

public enum FollowAbilityType : int
{
	ATTACK = 0,
	RECOVER = 1,
	HP = 2,
	ATTACK_BASE = 3,
	RECOVER_BASE = 4,
	HP_BASE = 5,
}

public enum GUIDepthLayer : int
{
	/// <summary>
	/// Values are explicit and not in declaration order, and several names share one: 10 for
	/// tutorialPic, onScreenKeyBoard and dialogBlockControlMask, 11 for fakePuzzleGem and
	/// inactiveMask, 12 for additionalHelperIcon and blackBorder; ToString on a shared value may
	/// give any of those names.
	/// </summary>
	droppedCard = -14,
	background2 = -13,
	monsterFace = -12,
	monsterFaceEffect = -10,
	nonBatched = -9,
	worldAreaMask = -8,
	playerFace = -7,
	playerFaceEffect1 = -6,
	playerFaceEffect2 = -5,
	playerFaceEffect3 = -4,
	background = -3,
	logonTarget = -2,
	textLayer = -1,
	scaledTextLayer = 0,
	puzzleGemBottom = 1,
	puzzleGem = 2,
	fakePuzzleGem = 11,
	puzzleGemMask = 3,
	currentGem = 5,
	timeBar = 6,
	projectile = 7,
	hitEffect = 8,
	tutorialPic = 10,
	onScreenKeyBoard = 10,
	dialogBlockControlMask = 10,
	inactiveMask = 11,
	additionalHelperIcon = 12,
	dialogBoxLayer = 27,
	blackBorder = 12,
	// Names the tutorial uses: the fake gems' layer, and the plain GUI layer (0) it goes back to.
	FakePuzzleGem = fakePuzzleGem,
	GUILayer = scaledTextLayer,
}

public enum GachaPageType : int
{
	EVENT = 0,
	ANCIENT_COIN = 1,
	MAIN_A = 2,
	MAIN_B = 3,
	FRIENDLY = 4,
	ANCIENT_COIN_CLOSED = 5,
	KUJI = 6,
}

public enum GemStatusType : int
{
	POWER_GEM_STATUS = 0,
	POWER_GEM_STATUS_2 = 1,
	POWER_GEM_STATUS_3 = 2,
	ROCK_GEM_STATUS = 3,
	FREEZE_GEM_STATUS = 4,
	ELECTRIC_GEM_STATUS = 5,
	DETONATION_GEM_STATUS = 6,
	HURT_BY_RECOVERY_STATUS = 7,
	WEAKEN_GEM_STATUS = 8,
	RACE_GEM_STATUS = 9,
	DETONATION_GEM_STATUS_V2 = 10,
	FOSSIL_GEM_STATUS = 11,
}

public enum GetPlayersOption : int
{
	None = 0,
	IsReverse = 1,
	ExcludeLeaderHelper = 2,
}

public enum IconAnchor : int
{
	/// <summary>
	/// The nine anchors run row by row, so value = row * 3 + column; LowerCenter is row 2, column
	/// 1, giving 2 * 3 + 1 = 7.
	/// </summary>
	UpperLeft = 0,
	UpperCenter = 1,
	UpperRight = 2,
	MiddleLeft = 3,
	MiddleCenter = 4,
	MiddleRight = 5,
	LowerLeft = 6,
	LowerCenter = 7,
	LowerRight = 8,
}

public enum IconPositionOnIcon : int
{
	DEFAULT = 0,
	ICON_WITH_RIBBON = 1,
}

public enum IconPresetScaleType : int
{
	GAMEPLAY_UI_CORNER = 0,
	GAMEPLAY_PLAYER_STATUS = 1,
	GAMEPLAY_ENEMY_STATUS = 2,
	GAMEPLAY_ENEMY_SKILL = 3,
	GAMEPLAY_ATTACK_HINT = 4,
	GAMEPLAY_BOSSDESCRIPION = 5,
	GAMEPLAY_SMALLERBOSSDESCRIPTION = 6,
	GAMEPLAY_LEVEL_LIMATED = 7,
}

public enum MiscTexture : int
{
	None = 0,
	Gameplay = 1,
	Other = 2,
}
