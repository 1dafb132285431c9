/// <summary>
/// Layer numbers counting up from -14; each member without a value is one more than the member
/// before it.
/// </summary>
public enum GUIDepthLayer{
	droppedCard = -14,
	background2,
	monsterFace,
	monsterFaceEffect = -10,
	nonBatched,
	worldAreaMask,
	playerFace,
	playerFaceEffect1,
	playerFaceEffect2,
	playerFaceEffect3,
	background,
	logonTarget,
	textLayer,
	scaledTextLayer,
	puzzleGemBottom,
	puzzleGem,
	fakePuzzleGem = 11,
	puzzleGemMask = 3,
	currentGem = 5,
	timeBar,
	projectile,
	hitEffect,
	tutorialPic = 10,
	onScreenKeyBoard = 10,
	dialogBlockControlMask = 10,
	/// <summary>
	/// inactiveMask comes out as 11 and additionalHelperIcon as 12, the same values as
	/// fakePuzzleGem and blackBorder.
	/// </summary>
	inactiveMask,
	additionalHelperIcon,
	dialogBoxLayer = 27,
	blackBorder = 12
}
