using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The puzzle board: the gems (6 columns, vertLineCount rows; cell index = row * 6 + col), the
/// player's move (finger down on a gem, drag over the cells, finger up or time out), the match
/// detection (lines of at least matchCountForEachElement gems of one element are erased, each
/// erased group is one combo), the drop of new gems (drawn from the drop pool and the drop-chance
/// table that skills change), and the per-round flags the skills read (which elements were erased,
/// whether the player moved ...). The values the anti-cheat store keeps are in protectedData.
/// </summary>
public class Puzzle : JO
{
	/// <summary>
	/// Element ids, for callers that pass an element as this type; same values as the Element
	/// class constants (8 = every gem).
	/// </summary>
	public enum Element
	{
		NONE = 0,
		WATER = 1,
		FIRE = 2,
		GRASS = 3,
		LIGHT = 4,
		DARK = 5,
		HEART = 6,
		ALL = 8,
	}

	public const int NumOfCol = 6;
	public const int NormalNumOfRow = 5;
	public const int NumOfExtraRow = 3;
	/// <summary>Gems in one line needed for the attack of all enemies, before skills change it.</summary>
	public const int DefaultFullAttackGemAmount = 5;
	/// <summary>Drop-chance weight of each element before skills change it.</summary>
	public const int DefaultDropChance = 100;

	#region static state
	public static Puzzle instance;
	public static MovePuzzleGem movePuzzleGem;
	public static PuzzleGem currentGem;
	public static FakePuzzleGem fakeCurrentGem;
	public static FakePuzzleGem gemAnimationFake1;
	public static TimeBar timeBar;
	public static GemBorder[] gemBorder = new GemBorder[0];
	public static Renderer boardT_Renderer;
	public static GameObject puzzleStartDetectButtonGO;
	public static Transform puzzleStartDetectButtonT;

	/// <summary>Every gem object of the board, the extra-line gems included.</summary>
	public static PuzzleGem[] allPuzzleGems = new PuzzleGem[0];

	public static bool activated;
	public static bool duringMoveGem;
	public static bool duringPlayerRound;
	public static bool duringPuzzleRound;
	public static bool duringPuzzleRoundBeforeCheckDie;
	public static bool hasEraseGemAfterDropGemStopPS;
	public static bool haveEatenGem;
	public static bool haveFreeMoveGem_Status;
	public static bool haveUsedGodFinger;
	public static bool isExtra3Line;
	public static bool isTutorial;
	public static bool preventEndWholeRound;

	public static bool[] haveErasedEachRound = new bool[global::Element.numOfElement];
	public static bool[] haveErasedLv2EachRound = new bool[global::Element.numOfElement];
	public static bool[] haveActualErasedEachRound = new bool[global::Element.numOfElement];
	public static bool[] haveActualErasedLv2EachRound = new bool[global::Element.numOfElement];

	/// <summary>While any key holds it, five-in-a-line matches are not erased.</summary>
	public static ManagedBool blockEat5Gem = new ManagedBool(false);
	public static int blockExtraRound;
	public static int blockGameOverAniCounter;
	public static int blockEraseGemBool;

	/// <summary>Gems of this element are erased too after the drop stops (-1: none).</summary>
	public static int eraseGemAfterDropGemStopPSExtraEraseElement = -1;

	public static float extra3Line_EndWholeRoundDelay;
	public static float puzzleUpperPartWorldHeight;
	public static int puzzleWorldWidth = 1;
	/// <summary>Rows on the board (5, or 8 with the extra lines).</summary>
	public static int vertLineCount = NormalNumOfRow;
	public static int numOfPuzzleGem = NumOfCol * NormalNumOfRow;
	/// <summary>Index steps back to the cell a move came from, as the hint's replay (AutoMoveGemShapeHandler) adds them:
	/// a move right came from the left (-1), a move up from below (+NumOfCol).</summary>
	public static int tileXLength = -1;
	public static int tileYLength = NumOfCol;

	public static int startGemPos;
	public static int endGemPos;
	public static int lastPos;

	/// <summary>Race gems of the last erased group, by race.</summary>
	public static int[] NumOfRaceGems;

	private static readonly List<ChangeDropChanceObject> _changeDropChanceObjects = new List<ChangeDropChanceObject>();
	private static readonly List<KeyValuePair<Action, int>> _changePuzzleTimeFuncs = new List<KeyValuePair<Action, int>>();
	private static readonly Dictionary<int, List<int>> _fullAttackGemAmounts = new Dictionary<int, List<int>>();
	private static readonly Dictionary<int, List<int>> _elementMappings = new Dictionary<int, List<int>>();
	private static readonly float[] _elementExtraPercent = new float[global::Element.numOfElement];
	private static int[][] _dropChance;
	private static int _fixedDropCounter;
	private static bool _hideProcessWithCount;
	private static int _hideProcessCount;
	private static float _vibrateTimeLeft;
	private static GameObject _blockSmallerWorldAreaCollider;
	#endregion

	#region instance state
	public PuzzleGem[] puzzleGems = new PuzzleGem[0];
	public Transform handTKPrefab;
	public int extraCombo;
	public OBDEZA.MFloatArray extraComboMultiplier;
	public int isFakeFreeToMoveWithinTime;
	public bool blockHaveMoved;
	public ManagedBool lockComboDamageMultiplier = new ManagedBool(false);
	/// <summary>Gems erased in each column this round.</summary>
	public int[] numEatenInCol = new int[NumOfCol];
	/// <summary>New gems follow protectedData.fixedDropArray instead of the random pool.</summary>
	public bool useFixedDrop;
	#endregion

	/// <summary>The board; the same object as instance.</summary>
	public static Puzzle protectedInstance
	{
		get { return instance; }
	}

	/// <summary>The anti-cheat store the board values live in (shared with Labyrinth).</summary>
	public static DummyData protectedData
	{
		get { return Labyrinth.protectedData; }
		set { }
	}

	private void Awake()
	{
		instance = this;
		puzzle = this;
	}

	/// <summary>
	/// Builds the board when none was given, and makes the time bar end the move when it runs out.
	/// </summary>
	private void Start()
	{
		if (puzzleGems == null || puzzleGems.Length == 0)
		{
			InitBoard(vertLineCount);
		}
		if (boardT_Renderer == null)
		{
			GameObject boardGO = CreateRect.Create(puzzleWorldWidth * NumOfCol / 2f, puzzleWorldWidth * vertLineCount / 2f, MaterialLib.puzzleMat);
			boardGO.name = "PuzzleBoard";
			boardGO.transform.parent = transform;
			boardGO.transform.position = new Vector3(puzzleWorldWidth * NumOfCol / 2f, -puzzleUpperPartWorldHeight - puzzleWorldWidth * vertLineCount / 2f, 1f);
			boardT_Renderer = boardGO.GetComponent<Renderer>();
		}
		if (timeBar == null)
		{
			GameObject barGO = CreateRect.Create(puzzleWorldWidth * NumOfCol / 2f, 0.1f, MaterialLib.puzzleMat);
			barGO.name = "TimeBar";
			barGO.transform.parent = transform;
			GameObject innerGO = CreateRect.Create(puzzleWorldWidth * NumOfCol / 2f, 0.1f, MaterialLib.puzzleMat);
			innerGO.name = "TimeBarInner";
			innerGO.transform.parent = barGO.transform;
			timeBar = barGO.AddComponent<TimeBar>();
		}
		timeBar.init(endPlayerRoundFromTimeBar, true);
		if (fakeCurrentGem == null)
		{
			fakeCurrentGem = CreateFakeGem("FakeCurrentGem");
		}
		if (gemAnimationFake1 == null)
		{
			gemAnimationFake1 = CreateFakeGem("GemAnimationFake1");
		}
		if (puzzleStartDetectButtonGO == null)
		{
			puzzleStartDetectButtonGO = new GameObject("PuzzleStartDetectButton");
			puzzleStartDetectButtonGO.layer = 8;   // the GUI buttons' layer, which DetectGUIButton reads
			puzzleStartDetectButtonGO.transform.parent = transform;
			BoxCollider box = puzzleStartDetectButtonGO.AddComponent<BoxCollider>();
			box.size = new Vector3(puzzleWorldWidth * NumOfCol, puzzleWorldWidth * vertLineCount, 1f);
			box.center = new Vector3(puzzleWorldWidth * NumOfCol / 2f, -puzzleUpperPartWorldHeight - puzzleWorldWidth * vertLineCount / 2f, 1f);   // on the board
			puzzleStartDetectButtonGO.AddComponent<GUI_Button>().buttonDownWithFingerPosEvent += FingerDown;
			puzzleStartDetectButtonT = puzzleStartDetectButtonGO.transform;
		}
	}

	/// <summary>A gem-sized copy drawn over the board while a gem is held or animated.</summary>
	private FakePuzzleGem CreateFakeGem(string name)
	{
		GameObject fakeGO = CreateRect.Create(puzzleWorldWidth / 2f, MaterialLib.puzzleMat, (Vector2[])null);
		fakeGO.name = name;
		fakeGO.transform.parent = transform;
		FakePuzzleGem fake = fakeGO.AddComponent<FakePuzzleGem>();
		fake.init(PuzzleGem.positions);
		return fake;
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
			puzzle = null;
		}
	}

	private void Update()
	{
		if (duringMoveGem)
		{
			FollowFinger();
		}
		if (_vibrateTimeLeft > 0f)
		{
			_vibrateTimeLeft -= Time.deltaTime;
			if (boardT_Renderer != null)
			{
				Transform boardT = boardT_Renderer.transform;
				float offset = _vibrateTimeLeft > 0f ? Mathf.Sin(_vibrateTimeLeft * 80f) * 0.1f : 0f;
				boardT.localPosition = new Vector3(offset, boardT.localPosition.y, boardT.localPosition.z);
			}
		}
	}

	#region board set-up
	/// <summary>
	/// Builds the board with the given rows: the cell positions, the gem objects (each a child of
	/// this board) with random elements, and the per-round flags.
	/// </summary>
	public void InitBoard(int rows)
	{
		vertLineCount = rows;
		numOfPuzzleGem = NumOfCol * rows;
		tileXLength = -1;
		tileYLength = NumOfCol;
		PuzzleGem.positions = new Vector3[numOfPuzzleGem];
		for (int i = 0; i < numOfPuzzleGem; i++)
		{
			PuzzleGem.positions[i] = new Vector3(PuzzleGem.findWorldXPos(i), PuzzleGem.findWorldYPos(i), 0f);
		}
		if (puzzleGems != null)
		{
			for (int i = 0; i < puzzleGems.Length; i++)
			{
				if (puzzleGems[i] != null)
				{
					Destroy(puzzleGems[i].gameObject);
				}
			}
		}
		puzzleGems = new PuzzleGem[numOfPuzzleGem];
		for (int i = 0; i < numOfPuzzleGem; i++)
		{
			GameObject gemGO = CreateRect.Create(puzzleWorldWidth / 2f, MaterialLib.puzzleMat, (Vector2[])null);
			gemGO.name = "PuzzleGem" + i;
			gemGO.transform.parent = transform;
			PuzzleGem gem = gemGO.AddComponent<PuzzleGem>();
			gem.Init(i, NextDropElement(i % NumOfCol, -1));
			puzzleGems[i] = gem;
		}
		allPuzzleGems = (PuzzleGem[])puzzleGems.Clone();
		ResetRoundFlags();
	}

	private static void ResetRoundFlags()
	{
		for (int i = 0; i < haveErasedEachRound.Length; i++)
		{
			haveErasedEachRound[i] = false;
			haveErasedLv2EachRound[i] = false;
			haveActualErasedEachRound[i] = false;
			haveActualErasedLv2EachRound[i] = false;
		}
		haveEatenGem = false;
		if (instance != null)
		{
			instance.extraCombo = 0;
			for (int i = 0; i < instance.numEatenInCol.Length; i++)
			{
				instance.numEatenInCol[i] = 0;
			}
		}
	}

	/// <summary>Cell indexes in play (all rows of the board).</summary>
	public static int[] GetPuzzleGemIndex()
	{
		int[] indexes = new int[numOfPuzzleGem];
		for (int i = 0; i < indexes.Length; i++)
		{
			indexes[i] = i;
		}
		return indexes;
	}

	/// <summary>Cell indexes in play; with onlyChangeable, only gems skills may change.</summary>
	public static OBDEZA.MIntArray GetMIntArrayPuzzleGemIndex(bool onlyChangeable)
	{
		OBDEZA.MIntArray result = new OBDEZA.MIntArray();
		for (int i = 0; i < numOfPuzzleGem; i++)
		{
			if (onlyChangeable)
			{
				PuzzleGem gem = GemAt(i);
				if (gem == null || gem.cannotBeChangedBySkill.isTrue)
				{
					continue;
				}
			}
			result.Add(i);
		}
		return result;
	}

	public static PuzzleGem GetPuzzleGem(int x, int y)
	{
		if (x < 0 || x >= NumOfCol || y < 0 || y >= vertLineCount)
		{
			return null;
		}
		return GemAt(y * NumOfCol + x);
	}

	private static PuzzleGem GemAt(int index)
	{
		if (instance == null || instance.puzzleGems == null || index < 0 || index >= instance.puzzleGems.Length)
		{
			return null;
		}
		return instance.puzzleGems[index];
	}

	/// <summary>Two cells touch (side by side, or one above the other).</summary>
	public static bool _IsNextTo(int a, int b)
	{
		int ax = a % NumOfCol, ay = a / NumOfCol;
		int bx = b % NumOfCol, by = b / NumOfCol;
		return Mathf.Abs(ax - bx) + Mathf.Abs(ay - by) == 1;
	}
	#endregion

	#region random elements and drop chance
	/// <summary>A random element from the drop pool.</summary>
	public static int randomElement(bool checkFloor)
	{
		return randomElementExcept(new int[0], checkFloor);
	}

	public static int randomElementExcept(int except, bool checkFloor)
	{
		return randomElementExcept(new int[] { except }, checkFloor);
	}

	public static int randomElementExcept(int except1, int except2, bool checkFloor)
	{
		return randomElementExcept(new int[] { except1, except2 }, checkFloor);
	}

	/// <summary>A random element from the drop pool, not one of except (unless nothing else is left).</summary>
	public static int randomElementExcept(int[] except, bool checkFloor)
	{
		int[] pool = checkFloor ? protectedData.CanOnlyHaveThisElementWithFloorChecking : protectedData.canOnlyHaveThisElement.GetArray();
		if (pool.Length == 0)
		{
			pool = new int[] { 1, 2, 3, 4, 5, 6 };
		}
		List<int> allowed = new List<int>();
		for (int i = 0; i < pool.Length; i++)
		{
			if (Array.IndexOf(except, pool[i]) < 0)
			{
				allowed.Add(pool[i]);
			}
		}
		if (allowed.Count == 0)
		{
			allowed.AddRange(pool);
		}
		return allowed[RandLib.Range(0, allowed.Count, 4)];
	}

	private static int[][] DropChanceTable()
	{
		if (_dropChance == null)
		{
			_dropChance = new int[NumOfCol][];
			for (int col = 0; col < NumOfCol; col++)
			{
				_dropChance[col] = DefaultDropChanceArray();
			}
		}
		return _dropChance;
	}

	private static int[] DefaultDropChanceArray()
	{
		int[] chance = new int[global::Element.numOfElement];
		for (int e = 1; e < chance.Length; e++)
		{
			chance[e] = DefaultDropChance;
		}
		return chance;
	}

	/// <summary>
	/// Puts a drop-chance change on every column's table, in priority order; the returned object
	/// takes it off again in DeActivateChangeDropChanceSkill.
	/// </summary>
	public static ChangeDropChanceObject ActivateChangeDropChanceSkill(VoidDelegateRefIntArrayInt activateDelegate, VoidDelegateRefIntArrayInt deactivateDelegate, int priority)
	{
		ChangeDropChanceObject changeDropChance = new ChangeDropChanceObject(activateDelegate, deactivateDelegate, priority);
		int insertAt = _changeDropChanceObjects.Count;
		for (int i = 0; i < _changeDropChanceObjects.Count; i++)
		{
			if (_changeDropChanceObjects[i].priority > priority)
			{
				insertAt = i;
				break;
			}
		}
		_changeDropChanceObjects.Insert(insertAt, changeDropChance);
		int[][] table = DropChanceTable();
		if (activateDelegate != null)
		{
			for (int col = 0; col < table.Length; col++)
			{
				activateDelegate(ref table[col], col);
			}
		}
		return changeDropChance;
	}

	public static void DeActivateChangeDropChanceSkill(ChangeDropChanceObject obj)
	{
		if (obj == null || !_changeDropChanceObjects.Remove(obj))
		{
			return;
		}
		int[][] table = DropChanceTable();
		if (obj.deactivateDelegate != null)
		{
			for (int col = 0; col < table.Length; col++)
			{
				obj.deactivateDelegate(ref table[col], col);
			}
		}
	}

	/// <summary>
	/// The table with the element's weight raised by addPercent percent of the whole table.
	/// </summary>
	public static int[] AddDropChanceToElement(int[] dropChance, int addPercent, int element)
	{
		int[] result = (int[])dropChance.Clone();
		if (element < 0 || element >= result.Length)
		{
			return result;
		}
		int total = 0;
		for (int i = 0; i < result.Length; i++)
		{
			total += result[i];
		}
		result[element] += total * addPercent / 100;
		if (result[element] < 0)
		{
			result[element] = 0;
		}
		return result;
	}

	/// <summary>
	/// The element of the next gem dropped in a column: the scripted drop order when it is on,
	/// else a weighted pick of the column's drop-chance table among the pool's elements.
	/// </summary>
	private static int NextDropElement(int col, int notThisElement)
	{
		if (instance != null && instance.useFixedDrop && protectedData.fixedDropArray.Length > 0)
		{
			int element = protectedData.fixedDropArray[_fixedDropCounter % protectedData.fixedDropArray.Length];
			_fixedDropCounter++;
			return element;
		}
		int[] pool = protectedData.CanOnlyHaveThisElementWithFloorChecking;
		int[] chance = DropChanceTable()[((col % NumOfCol) + NumOfCol) % NumOfCol];
		int total = 0;
		for (int i = 0; i < pool.Length; i++)
		{
			if (pool[i] != notThisElement && pool[i] >= 0 && pool[i] < chance.Length)
			{
				total += chance[pool[i]];
			}
		}
		if (total <= 0)
		{
			return notThisElement > 0 ? randomElementExcept(notThisElement, true) : randomElement(true);
		}
		int pick = RandLib.Range(0, total, 4);
		for (int i = 0; i < pool.Length; i++)
		{
			if (pool[i] != notThisElement && pool[i] >= 0 && pool[i] < chance.Length)
			{
				pick -= chance[pool[i]];
				if (pick < 0)
				{
					return pool[i];
				}
			}
		}
		return pool[pool.Length - 1];
	}
	#endregion

	#region element rules set by skills
	/// <summary>Gems of the from-elements count as the to-element when lines are matched.</summary>
	public static void AddElementMapping(int toElement, int[] fromElements)
	{
		List<int> list;
		if (!_elementMappings.TryGetValue(toElement, out list))
		{
			list = new List<int>();
			_elementMappings[toElement] = list;
		}
		if (fromElements != null)
		{
			list.AddRange(fromElements);
		}
	}

	private static bool MatchesElement(int gemElement, int lineElement)
	{
		if (gemElement == lineElement)
		{
			return true;
		}
		List<int> list;
		return _elementMappings.TryGetValue(lineElement, out list) && list.Contains(gemElement);
	}

	public static void AddNewFullAttackGemAmount(int element, int amount)
	{
		List<int> list;
		if (!_fullAttackGemAmounts.TryGetValue(element, out list))
		{
			list = new List<int>();
			_fullAttackGemAmounts[element] = list;
		}
		list.Add(amount);
	}

	public static void RemoveFullAttackGemAmount(int element, int amount)
	{
		List<int> list;
		if (_fullAttackGemAmounts.TryGetValue(element, out list))
		{
			list.Remove(amount);
		}
	}

	/// <summary>Gems of the element in one group needed for the attack of all enemies.</summary>
	public static int GetFullAttackGemAmount(int element)
	{
		int amount = DefaultFullAttackGemAmount;
		List<int> list;
		if (_fullAttackGemAmounts.TryGetValue(element, out list))
		{
			for (int i = 0; i < list.Count; i++)
			{
				amount = Mathf.Min(amount, list[i]);
			}
		}
		return amount;
	}

	public static void SetElementExtraPercent(int element, float percent)
	{
		if (element >= 0 && element < _elementExtraPercent.Length)
		{
			_elementExtraPercent[element] += percent;
		}
	}

	public static void RemoveElementExtraPercent(int element, float percent)
	{
		if (element >= 0 && element < _elementExtraPercent.Length)
		{
			_elementExtraPercent[element] -= percent;
		}
	}
	#endregion

	#region skill changes of gems
	public static void SkillChangeElement(int[] indices, int toElement, bool toLv2, int amount = -1, int randType = 4, bool removeCounter = true, bool addRaceGemStatusImmediately = true, int raceChangeOnly = 0, bool isRandomGemColor = false)
	{
		if (indices == null)
		{
			return;
		}
		int count = amount < 0 ? indices.Length : Mathf.Min(amount, indices.Length);
		for (int i = 0; i < count; i++)
		{
			PuzzleGem gem = GemAt(indices[i]);
			if (gem == null || gem.cannotBeChangedBySkill.isTrue)
			{
				continue;
			}
			if (toElement >= 0)
			{
				gem.element = isRandomGemColor ? randomElement(true) : toElement;
			}
			if (toLv2)
			{
				gem.gemLv = 2;
			}
			if (raceChangeOnly > 0 && addRaceGemStatusImmediately)
			{
				gem.AddStatus(new RaceGemStatus(raceChangeOnly));
			}
			if (removeCounter)
			{
				gem.markedForRemoval = false;
			}
			gem.UpdateAppearance(randType);
		}
	}

	/// <summary>Gems of fromElement (up to amount, from the top-left; -1: all) become toElement.</summary>
	public static void SkillChangeElement(int fromElement, int toElement, bool toLv2, int amount = -1, int randType = 4)
	{
		PuzzleGem[] gems = instance != null ? instance.puzzleGems : new PuzzleGem[0];
		List<int> indices = new List<int>();
		for (int i = 0; i < gems.Length; i++)
		{
			if (gems[i] != null && gems[i].element == fromElement)
			{
				indices.Add(i);
			}
		}
		SkillChangeElement(indices.ToArray(), toElement, toLv2, amount, randType);
	}

	public static void SkillChangeElement(OBDEZA.MIntArray indices, OBDEZA.MIntParam toElement, OBDEZA.MBoolParam toLv2, int amount = -1, int randType = 4, bool removeCounter = true, bool addRaceGemStatusImmediately = true, int raceChangeOnly = 0, bool isRandomGemColor = false)
	{
		int[] plainIndices = new int[indices == null ? 0 : indices.Length];
		for (int i = 0; i < plainIndices.Length; i++)
		{
			plainIndices[i] = indices[i];
		}
		SkillChangeElement(plainIndices, toElement == null ? -1 : toElement.Value, toLv2 != null && toLv2.Value, amount, randType, removeCounter, addRaceGemStatusImmediately, raceChangeOnly, isRandomGemColor);
	}

	public static void SkillChangeLV(int[] indices, int amount, int randType, int lv, bool updateAppearance = true)
	{
		int count = Mathf.Min(amount, indices.Length);
		for (int i = 0; i < count; i++)
		{
			PuzzleGem gem = GemAt(indices[i]);
			if (gem == null)
			{
				continue;
			}
			gem.gemLv = lv;
			if (updateAppearance)
			{
				gem.UpdateAppearance(randType);
			}
		}
	}

	/// <summary>Puts the race (race gem status) on the gems; race 0 takes it off.</summary>
	public static void SkillChangeRace(int[] indices, int amount, int randType, int race)
	{
		int count = Mathf.Min(amount, indices.Length);
		for (int i = 0; i < count; i++)
		{
			PuzzleGem gem = GemAt(indices[i]);
			if (gem == null)
			{
				continue;
			}
			gem.RemoveStatus<RaceGemStatus>();
			if (race > 0)
			{
				gem.AddStatus(new RaceGemStatus(race));
			}
		}
	}

	/// <summary>Shows the hidden gems again.</summary>
	public static void SkillChangeNotHide(int[] indices, bool updateAppearance = true)
	{
		for (int i = 0; i < indices.Length; i++)
		{
			PuzzleGem gem = GemAt(indices[i]);
			if (gem == null)
			{
				continue;
			}
			gem.isHided = false;
			gem.SetAppearanceHided(false);
			if (updateAppearance)
			{
				gem.UpdateAppearance();
			}
		}
	}

	/// <summary>Gives the board a new set of random elements (appearance code as UpdateAppearance).</summary>
	public void ReInitElement2(int appearance, int[] dropPool, bool keepLv = false)
	{
		for (int i = 0; i < puzzleGems.Length; i++)
		{
			PuzzleGem gem = puzzleGems[i];
			if (gem == null || gem.cannotBeChangedBySkill.isTrue)
			{
				continue;
			}
			if (!keepLv)
			{
				gem.gemLv = 1;
			}
			gem.element = dropPool != null && dropPool.Length > 0 ? dropPool[RandLib.Range(0, dropPool.Length, 4)] : NextDropElement(i % NumOfCol, -1);
			gem.UpdateAppearance(appearance);
		}
	}
	#endregion

	#region hide
	public static void ChangeAllToHide(bool hide)
	{
		ChangeToHide(instance == null ? new PuzzleGem[0] : instance.puzzleGems, hide);
	}

	public static void ChangeToHide(PuzzleGem[] gems, bool hide)
	{
		if (gems == null)
		{
			return;
		}
		for (int i = 0; i < gems.Length; i++)
		{
			if (gems[i] != null)
			{
				gems[i].isHided = hide;
				gems[i].SetAppearanceHided(hide);
			}
		}
	}

	public static void UnHide(PuzzleGem gem)
	{
		if (gem != null)
		{
			gem.isHided = false;
			gem.SetAppearanceHided(false);
		}
	}

	public static void UnHide(PuzzleGem[] gems)
	{
		ChangeToHide(gems, false);
	}

	/// <summary>From now on hidden gems count the rounds they stay hidden.</summary>
	public static void EnableHideGemProcessWithCount()
	{
		_hideProcessWithCount = true;
		_hideProcessCount = 0;
	}
	#endregion

	#region extra lines
	/// <summary>Shows the three extra rows on top of the board.</summary>
	public static void DisplayExtraGem()
	{
		isExtra3Line = true;
		if (instance != null && vertLineCount == NormalNumOfRow)
		{
			instance.InitBoard(NormalNumOfRow + NumOfExtraRow);
		}
	}

	public static void HideExtraGem()
	{
		isExtra3Line = false;
		if (instance != null && vertLineCount != NormalNumOfRow)
		{
			instance.InitBoard(NormalNumOfRow);
		}
	}

	/// <summary>A collider over the upper part of the world so touches there reach nothing.</summary>
	public static GameObject CreateBlockSmallerWorldAreaCollider()
	{
		if (_blockSmallerWorldAreaCollider == null)
		{
			_blockSmallerWorldAreaCollider = new GameObject("BlockSmallerWorldAreaCollider");
			BoxCollider box = _blockSmallerWorldAreaCollider.AddComponent<BoxCollider>();
			box.size = new Vector3(puzzleWorldWidth * NumOfCol, puzzleUpperPartWorldHeight, 1f);
			box.center = new Vector3(puzzleWorldWidth * NumOfCol * 0.5f, puzzleUpperPartWorldHeight * 0.5f, 0f);
		}
		return _blockSmallerWorldAreaCollider;
	}
	#endregion

	#region borders
	/// <summary>
	/// Builds the grid borders (36 horizontal edges then 7 vertical edges per row) the
	/// selection UIs outline cells with.
	/// </summary>
	public static void InitGetBorderObject()
	{
		int numOfHorizontal = NumOfCol * (NormalNumOfRow + 1);
		int numOfVertical = (NumOfCol + 1) * NormalNumOfRow;
		gemBorder = new GemBorder[numOfHorizontal + numOfVertical];
		for (int i = 0; i < gemBorder.Length; i++)
		{
			gemBorder[i] = new GemBorder(i);
		}
	}

	/// <summary>The world corner points around the given cells, clockwise from top-left of each.</summary>
	public static Vector3[] GetborderPoint(int[] cells)
	{
		List<Vector3> points = new List<Vector3>();
		for (int i = 0; i < cells.Length; i++)
		{
			int col = cells[i] % NumOfCol;
			int row = cells[i] / NumOfCol;
			float left = puzzleWorldWidth * col;
			float top = -puzzleUpperPartWorldHeight - puzzleWorldWidth * row;
			points.Add(new Vector3(left, top, 0f));
			points.Add(new Vector3(left + puzzleWorldWidth, top, 0f));
			points.Add(new Vector3(left + puzzleWorldWidth, top - puzzleWorldWidth, 0f));
			points.Add(new Vector3(left, top - puzzleWorldWidth, 0f));
		}
		return points.ToArray();
	}
	#endregion

	#region time bar
	/// <summary>Functions that change the move time; run (by priority) when a move starts.</summary>
	public static void AddChangePuzzleTimeFunc(Action func, int priority)
	{
		int insertAt = _changePuzzleTimeFuncs.Count;
		for (int i = 0; i < _changePuzzleTimeFuncs.Count; i++)
		{
			if (_changePuzzleTimeFuncs[i].Value > priority)
			{
				insertAt = i;
				break;
			}
		}
		_changePuzzleTimeFuncs.Insert(insertAt, new KeyValuePair<Action, int>(func, priority));
	}

	public static void RemoveChangePuzzleTimeFunc(Action func)
	{
		for (int i = _changePuzzleTimeFuncs.Count - 1; i >= 0; i--)
		{
			if (_changePuzzleTimeFuncs[i].Key == func)
			{
				_changePuzzleTimeFuncs.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>The move time: back to the original time, then every change function in turn.</summary>
	private static void ApplyChangePuzzleTimeFuncs()
	{
		protectedData.timeBarCountDownTime = protectedData.oriTimeBarCountDownTime;
		for (int i = 0; i < _changePuzzleTimeFuncs.Count; i++)
		{
			if (_changePuzzleTimeFuncs[i].Key != null)
			{
				_changePuzzleTimeFuncs[i].Key();
			}
		}
	}

	public static void StartNewTimeBar(float time)
	{
		protectedData.timeBarStarted = true;
		if (timeBar != null)
		{
			timeBar.enabled = true;
			timeBar.start(time);
		}
	}

	public static void EndNewTimeBar()
	{
		protectedData.timeBarStarted = false;
		if (timeBar != null)
		{
			timeBar.enabled = false;
		}
	}

	/// <summary>Starts the move of the gem under the finger as if the finger went down now.</summary>
	public static void ForceMouseButtonDowm()
	{
		if (instance != null && currentGem != null)
		{
			instance.StartMove(currentGem.pos);
		}
	}

	public static void SetBsoardVibrate()
	{
		boardVibrate();
	}

	/// <summary>Shakes the board for half a second.</summary>
	public static void boardVibrate()
	{
		_vibrateTimeLeft = 0.5f;
	}
	#endregion

	#region the player's move
	public void buttonDownFunction(Transform t)
	{
		if (t == null || isTutorial)
		{
			return;
		}
		StartMove(CellAt(t.position));
	}

	/// <summary>The finger went down on the board at fingerPos (a point on the board's collider).</summary>
	private void FingerDown(Vector2 fingerPos)
	{
		if (!isTutorial && !duringPuzzleRound)
		{
			StartMove(CellAt(fingerPos));
		}
	}

	/// <summary>
	/// While a gem is held: the finger over a cell next to it moves it there (as buttonOverFunctionFromTutorial);
	/// the finger up ends the move.
	/// </summary>
	private void FollowFinger()
	{
		if (InputHandler.GetMouseButtonUp() || Input.touchCount == 0)
		{
			endPlayerRound();
			return;
		}
		Camera camera = DetectGUIButton.instance.GetComponent<Camera>();
		RaycastHit hit;
		if (puzzleStartDetectButtonGO.GetComponent<Collider>().Raycast(camera.ScreenPointToRay(InputHandler.mousePosition), out hit, float.PositiveInfinity))
		{
			int cell = CellAt(hit.point);
			buttonOverFunctionFromTutorial(cell % NumOfCol, cell / NumOfCol);
		}
	}

	public void buttonDownFunctionFromTutorial(Transform t)
	{
		if (t == null)
		{
			return;
		}
		StartMove(CellAt(t.position));
	}

	/// <summary>The tutorial presses the gem it scripted (the current gem) without a touch.</summary>
	public void FakeButtonDownFunctionFromTutorial()
	{
		StartMove(currentGem != null ? currentGem.pos : startGemPos);
	}

	/// <summary>The finger moved over cell (x, y): the held gem swaps with the gem there.</summary>
	public void buttonOverFunctionFromTutorial(int x, int y)
	{
		if (!duringMoveGem || currentGem == null)
		{
			return;
		}
		if (x < 0 || x >= NumOfCol || y < 0 || y >= vertLineCount)
		{
			return;
		}
		int target = y * NumOfCol + x;
		if (target == currentGem.pos || !_IsNextTo(target, currentGem.pos))
		{
			return;
		}
		bool instantStop = false;
		if (SkillInstance.movingGemEvent != null)
		{
			SkillInstance.movingGemEvent(x, y, ref instantStop);
		}
		SwapGems(currentGem.pos, target);
		lastPos = currentGem.pos;
		if (!blockHaveMoved)
		{
			protectedData.haveMoved = true;
		}
		if (SkillInstance.movingGemAfterMoveEvent != null)
		{
			SkillInstance.movingGemAfterMoveEvent(x, y, ref instantStop);
		}
		if (instantStop)
		{
			endPlayerRound();
		}
	}

	private static int CellAt(Vector3 worldPos)
	{
		int col = Mathf.Clamp(Mathf.FloorToInt(worldPos.x / Mathf.Max(1, puzzleWorldWidth)), 0, NumOfCol - 1);
		int row = Mathf.Clamp(Mathf.FloorToInt((-worldPos.y - puzzleUpperPartWorldHeight) / Mathf.Max(1, puzzleWorldWidth)), 0, vertLineCount - 1);
		return row * NumOfCol + col;
	}

	private void StartMove(int cell)
	{
		PuzzleGem gem = GemAt(cell);
		if (gem == null)
		{
			return;
		}
		StartNewRound();
		currentGem = gem;
		startGemPos = cell;
		lastPos = cell;
		for (int i = 0; i < puzzleGems.Length; i++)
		{
			if (puzzleGems[i] != null)
			{
				puzzleGems[i].lastPos = puzzleGems[i].pos;
			}
		}
		duringMoveGem = true;
		duringPlayerRound = true;
		if (SkillInstance.startMoveGemEvent != null)
		{
			SkillInstance.startMoveGemEvent();
		}
		if (SkillInstance.fingerDownEvent != null)
		{
			SkillInstance.fingerDownEvent(cell % NumOfCol, cell / NumOfCol);
		}
		ApplyChangePuzzleTimeFuncs();
		if (!protectedData.isFreeToMoveWithinTime)
		{
			StartNewTimeBar(protectedData.timeBarCountDownTime);
		}
	}

	private void SwapGems(int a, int b)
	{
		PuzzleGem gemA = puzzleGems[a];
		PuzzleGem gemB = puzzleGems[b];
		puzzleGems[a] = gemB;
		puzzleGems[b] = gemA;
		if (gemA != null)
		{
			gemA.pos = b;
			if (gemA.myT != null && b < PuzzleGem.positions.Length)
			{
				gemA.myT.position = PuzzleGem.positions[b];
			}
		}
		if (gemB != null)
		{
			gemB.pos = a;
			if (gemB.myT != null && a < PuzzleGem.positions.Length)
			{
				gemB.myT.position = PuzzleGem.positions[a];
			}
		}
	}

	/// <summary>The finger went up: the move ends and the board is checked for matches.</summary>
	public void endPlayerRound()
	{
		endPlayerRoundWithoutMovingOn();
		detect();
	}

	/// <summary>The move time ran out (t is the time bar that ended it, if any).</summary>
	public void endPlayerRoundFromTimeBar(Transform t = null)
	{
		endPlayerRound();
	}

	public void endPlayerRoundFromTutorial()
	{
		endPlayerRound();
	}

	/// <summary>Ends the move without checking the board.</summary>
	public void endPlayerRoundWithoutMovingOn()
	{
		duringMoveGem = false;
		duringPlayerRound = false;
		endGemPos = currentGem != null ? currentGem.pos : lastPos;
		EndNewTimeBar();
		if (SkillInstance.fingerUpEvent != null)
		{
			SkillInstance.fingerUpEvent();
		}
		if (SkillInstance.actualFingerUpEvent != null)
		{
			SkillInstance.actualFingerUpEvent(endGemPos);
		}
	}
	#endregion

	#region matches and drop
	/// <summary>
	/// Checks the board: every line of enough gems of one element (its matchCountForEachElement;
	/// five-in-a-line only when not blocked) is erased, touching lines of one element count as
	/// one combo, then the gems above fall and new gems drop in (MovePuzzleGem checks the board
	/// again when they land); when nothing matches, the player's round is played (unless
	/// something prevents it).
	/// </summary>
	public static void detect()
	{
		if (instance == null)
		{
			return;
		}
		bool firstDetection = !duringPuzzleRound;
		duringPuzzleRound = true;
		duringPuzzleRoundBeforeCheckDie = true;
		if (blockEraseGemBool == 0 && EraseMatches())
		{
			if (firstDetection && SkillInstance.finishFirstDetectionEvent != null)
			{
				SkillInstance.finishFirstDetectionEvent();
			}
			MoveGemDown();
			return;
		}
		duringPuzzleRoundBeforeCheckDie = false;
		if (!preventEndWholeRound)
		{
			Labyrinth.instance.ProcessPlayerRound();
		}
	}

	private static bool EraseMatches()
	{
		PuzzleGem[] gems = instance.puzzleGems;
		int n = gems.Length;
		bool[] matched = new bool[n];
		int rows = n / NumOfCol;
		for (int r = 0; r < rows; r++)
		{
			MarkLine(gems, matched, r * NumOfCol, 1, NumOfCol);
		}
		for (int c = 0; c < NumOfCol; c++)
		{
			MarkLine(gems, matched, c, NumOfCol, rows);
		}
		bool any = false;
		bool[] visited = new bool[n];
		for (int i = 0; i < n; i++)
		{
			if (!matched[i] || visited[i])
			{
				continue;
			}
			List<PuzzleGem> group = new List<PuzzleGem>();
			CollectGroup(gems, matched, visited, i, group);
			any = true;
			EraseGroup(group);
		}
		return any;
	}

	private static void MarkLine(PuzzleGem[] gems, bool[] matched, int start, int step, int length)
	{
		int runStart = 0;
		for (int k = 1; k <= length; k++)
		{
			bool sameRun = false;
			if (k < length)
			{
				PuzzleGem first = gems[start + runStart * step];
				PuzzleGem next = gems[start + k * step];
				sameRun = first != null && next != null && !first.isHided && !next.isHided
					&& MatchesElement(next.element, first.element);
			}
			if (!sameRun)
			{
				int runLength = k - runStart;
				PuzzleGem first = gems[start + runStart * step];
				if (first != null)
				{
					int need = protectedData.matchCountForEachElement[Mathf.Clamp(first.element, 0, global::Element.numOfElement - 1)];
					bool blocked = runLength >= 5 && blockEat5Gem.isTrue;
					if (runLength >= Mathf.Max(1, need) && !blocked)
					{
						for (int m = runStart; m < k; m++)
						{
							if (gems[start + m * step].cannotBeErased.isFalse)
							{
								matched[start + m * step] = true;
							}
						}
					}
				}
				runStart = k;
			}
		}
	}

	private static void CollectGroup(PuzzleGem[] gems, bool[] matched, bool[] visited, int index, List<PuzzleGem> group)
	{
		Stack<int> stack = new Stack<int>();
		stack.Push(index);
		visited[index] = true;
		int element = gems[index].element;
		while (stack.Count > 0)
		{
			int cur = stack.Pop();
			group.Add(gems[cur]);
			int[] neighbours = { cur - NumOfCol, cur + NumOfCol, (cur % NumOfCol) > 0 ? cur - 1 : -1, (cur % NumOfCol) < NumOfCol - 1 ? cur + 1 : -1 };
			for (int k = 0; k < neighbours.Length; k++)
			{
				int nb = neighbours[k];
				if (nb >= 0 && nb < gems.Length && matched[nb] && !visited[nb] && gems[nb].element == element)
				{
					visited[nb] = true;
					stack.Push(nb);
				}
			}
		}
	}

	private static void EraseGroup(List<PuzzleGem> group)
	{
		int element = Mathf.Clamp(group[0].element, 0, global::Element.numOfElement - 1);
		bool hasLv2 = false;
		int[] races = new int[16];
		for (int i = 0; i < group.Count; i++)
		{
			PuzzleGem gem = group[i];
			gem.posBeforeAte = gem.pos;
			gem.detectedRowIndex = gem.rowIndex;
			gem.markedForRemoval = true;
			instance.numEatenInCol[gem.colIndex]++;
			if (gem.gemLv >= 2)
			{
				hasLv2 = true;
			}
			RaceGemStatus race = gem.GetStatus<RaceGemStatus>();
			if (race != null && race.GetRace() >= 0 && race.GetRace() < races.Length)
			{
				races[race.GetRace()]++;
			}
		}
		NumOfRaceGems = races;
		haveEatenGem = true;
		haveErasedEachRound[element] = true;
		if (hasLv2)
		{
			haveErasedLv2EachRound[element] = true;
		}
		protectedData.comboTextCounter = protectedData.comboTextCounter + 1;
		protectedData.comboTextDisplayNum = protectedData.comboTextDisplayNum + 1;
		protectedData.numGemAteCounter = protectedData.numGemAteCounter + group.Count;
		int numLv2 = 0;
		Vector3 center = Vector3.zero;
		for (int i = 0; i < group.Count; i++)
		{
			if (group[i].gemLv >= 2)
			{
				numLv2++;
			}
			center += group[i].pos < PuzzleGem.positions.Length ? PuzzleGem.positions[group[i].pos] : Vector3.zero;
		}
		center /= group.Count;
		float percent = 1f;
		float additionalPercentToMagnitude = 0f;
		if (SkillInstance.eatComboEvent != null)
		{
			SkillInstance.eatComboEvent(group.Count, numLv2, element, center, group.ToArray(), ref percent, ref additionalPercentToMagnitude);
		}
		// a percent of 0: a handler ate the combo itself (SO_GemMatchToAnotherGem)
		if (percent != 0f)
		{
			Labyrinth.instance.EatGem(group.Count, numLv2, element, center, group.Count >= GetFullAttackGemAmount(element), percent, additionalPercentToMagnitude, true, races);
		}
	}

	/// <summary>Counts the race gems among the first numEaten erased gems, by race.</summary>
	public static int[] GetNumOfRaceGemEaten(PuzzleGem[] eatenGem, int numEaten)
	{
		int[] races = new int[16];
		for (int i = 0; i < numEaten && i < eatenGem.Length; i++)
		{
			if (eatenGem[i] == null)
			{
				continue;
			}
			RaceGemStatus race = eatenGem[i].GetStatus<RaceGemStatus>();
			if (race != null && race.GetRace() >= 0 && race.GetRace() < races.Length)
			{
				races[race.GetRace()]++;
			}
		}
		return races;
	}

	/// <summary>
	/// The gems left in each column fall to the bottom and the erased gems come back on top with
	/// new elements (must-drop counts first, then the drop table).
	/// </summary>
	public static void MoveGemDown()
	{
		if (instance == null)
		{
			return;
		}
		if (SkillInstance.eventCalledBeforeNewGemMoveDown != null)
		{
			SkillInstance.eventCalledBeforeNewGemMoveDown();
		}
		if (SkillInstance.startDropGemEvent != null)
		{
			SkillInstance.startDropGemEvent();
		}
		PuzzleGem[] gems = instance.puzzleGems;
		int rows = gems.Length / NumOfCol;
		for (int c = 0; c < NumOfCol; c++)
		{
			List<PuzzleGem> stay = new List<PuzzleGem>();
			List<PuzzleGem> erased = new List<PuzzleGem>();
			for (int r = 0; r < rows; r++)
			{
				PuzzleGem gem = gems[r * NumOfCol + c];
				if (gem == null)
				{
					continue;
				}
				if (gem.markedForRemoval)
				{
					erased.Add(gem);
				}
				else
				{
					stay.Add(gem);
				}
			}
			int row = rows - 1;
			for (int k = stay.Count - 1; k >= 0; k--, row--)
			{
				PlaceGem(gems, stay[k], row * NumOfCol + c);
			}
			// the new gems come down from above the board, as far above as they are many
			Vector3 above = rows > 1 ? (PuzzleGem.positions[c] - PuzzleGem.positions[NumOfCol + c]) * erased.Count : Vector3.zero;
			for (int k = 0; k < erased.Count; k++, row--)
			{
				PuzzleGem gem = erased[k];
				gem.markedForRemoval = false;
				gem.RemoveAllStatus();
				gem.DestroyAllAppendIcon();
				DropNewElement(gem, c);
				gem.myT.position = PuzzleGem.positions[row * NumOfCol + c] + above;
				PlaceGem(gems, gem, row * NumOfCol + c);
			}
		}
		if (SkillInstance.afterStartDropGemEvent != null)
		{
			SkillInstance.afterStartDropGemEvent();
		}
		// MovePuzzleGem lets them fall and checks the board again when all have landed
		movePuzzleGem.enabled = false;
		movePuzzleGem.enabled = true;
	}

	private static void PlaceGem(PuzzleGem[] gems, PuzzleGem gem, int index)
	{
		gems[index] = gem;
		gem.pos = index;
		if (gem.myT.position == PuzzleGem.positions[index])
		{
			return;
		}
		MovePuzzleGem.gem[MovePuzzleGem.posCounter] = gem.myT;
		MovePuzzleGem.targetPos[MovePuzzleGem.posCounter] = PuzzleGem.positions[index];
		MovePuzzleGem.posCounter++;
	}

	private static void DropNewElement(PuzzleGem gem, int col)
	{
		gem.gemLv = 1;
		int mustElement = TakeMustDrop(protectedData.mustDropNum1stPriority);
		if (mustElement < 0)
		{
			mustElement = TakeMustDrop(protectedData.mustDropNumOfLv2);
			if (mustElement >= 0)
			{
				gem.gemLv = 2;
			}
		}
		if (mustElement < 0)
		{
			mustElement = TakeMustDrop(protectedData.mustDropNumOfLv1);
		}
		gem.element = mustElement >= 0 ? mustElement : NextDropElement(col, -1);
		gem.UpdateAppearance(8);
	}

	private static int TakeMustDrop(DummyData.ValueArray<int> counts)
	{
		for (int e = 0; e < counts.Length; e++)
		{
			if (counts[e] > 0)
			{
				counts[e] = counts[e] - 1;
				return e;
			}
		}
		return -1;
	}

	/// <summary>
	/// The whole round is over (force: the battle zone ended, whatever was running): the board is
	/// no longer checked and the move flags drop. The round's results (combos, erased elements,
	/// full charges, haveMoved) stay readable until the next move starts.
	/// </summary>
	public static void endWholeRound(bool force = false)
	{
		if (!force && blockExtraRound > 0)
		{
			return;
		}
		duringPuzzleRound = false;
		duringPuzzleRoundBeforeCheckDie = false;
		duringMoveGem = false;
		duringPlayerRound = false;
		haveUsedGodFinger = false;
		if (_hideProcessWithCount)
		{
			_hideProcessCount++;
		}
		if (SkillInstance.beforeEndWholeRoundEvent != null)
		{
			SkillInstance.beforeEndWholeRoundEvent();
		}
		SkillInstance.EndWholeRoundEvent();
	}

	/// <summary>A new move starts (co-op: the move phase starts): the last round's results are cleared.</summary>
	public static void StartNewRound()
	{
		protectedData.comboTextCounter = 0;
		protectedData.comboTextDisplayNum = 0;
		protectedData.haveMoved = false;
		for (int i = 0; i < protectedData.fullCharge.Length; i++)
		{
			protectedData.fullCharge[i] = false;
			protectedData.isVirtualFullCharge[i] = false;
		}
		ResetRoundFlags();
	}
	#endregion
}
