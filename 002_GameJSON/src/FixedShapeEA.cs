/*
 * An enemy attribute that marks a cell shape on the 6-column, 5-row puzzle board. Damage to its
 * enemy is reduced unless a combo has met that shape during a puzzle round. Shapes are lists of
 * cell indices row*6+column, drawn at random by difficulty or restored through Load, and DrawArrow
 * outlines them with pieces that shrink and fade in. EatComboFunc sets canAttackThisRound when a
 * combo fits the shape and knocks the outline pieces away, while
 * AlterToEnemyDamageAfterDefenceFunc scales or caps damage until then. After a round in which the
 * player moved and either the shape was met or the enemy attacked, EndWholeRoundFunc draws a new
 * shape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class FixedShapeEA : NewEnemyAttribute
{
	private readonly int _difficulty;

	/// <summary>
	/// Cell indices of the active shape, each row*6+column. Save writes it and EatComboFunc tests
	/// eaten gems against it.
	/// </summary>
	private int[] currentShape;

	/// <summary>
	/// Set once a combo meets the shape. While it is false, or outside a puzzle round, damage to
	/// this enemy is reduced. EndEffect resets it, so every new shape starts unmet.
	/// </summary>
	private bool canAttackThisRound;

	/// <summary>
	/// Set when this enemy attacks, so EndWholeRoundFunc also replaces a shape the player never
	/// met.
	/// </summary>
	private bool isEnemyAttacked;

	private readonly bool _onlyCountLv2;

	private readonly bool _needSameElement;

	private readonly bool _getBetterSameElement;

	private GameObject effectGO;

	private Texture effectTex;

	private Vector2[] effectSquareUV;

	private Vector2[] effectRectUV;

	private Vector2[] effectRectRotatedUV;

	private Material effectSquareMat;

	private bool _canDamageWithOver;

	private readonly int _overrideElement;

	private Transform effectT;

	private float timeCount;

	/// <summary>
	/// periphery_T holds DrawArrow's outline pieces, two per border segment. parentList_T holds one
	/// parent per piece at the same index, and Force holds one velocity per piece once PhysicDown
	/// runs, so the three lists must stay index-aligned.
	/// </summary>
	private List<Transform> periphery_T = new List<Transform>();

	private List<Transform> parentList_T = new List<Transform>();

	private List<Vector3> Force = new List<Vector3>();

	public FixedShapeEA(int difficulty, bool onlyCountLv2 = false, bool canDamageWithOver = false, bool needSameElement = false, bool getBetterSameElement = false, int overrideElement = -1)
	{
		_difficulty = difficulty;
		_onlyCountLv2 = onlyCountLv2;
		_canDamageWithOver = canDamageWithOver;
		_needSameElement = needSameElement;
		_getBetterSameElement = getBetterSameElement;
		_overrideElement = overrideElement;
	}

	/// <summary>
	/// Writes the shape length and then each cell. saveArray needs currentShape.Length + 1 free
	/// entries from saveArrayCounter, which ends just past the last cell.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = currentShape.Length;
		for (int i = 0; i < currentShape.Length; i++)
		{
			saveArray[saveArrayCounter++] = currentShape[i];
		}
	}

	/// <summary>
	/// Copies every element as a cell, so the array passed here must hold only the cells and not
	/// the length that Save writes first. A null array leaves the shape untouched and draws
	/// nothing.
	/// </summary>
	public override void Load(int[] saveArray)
	{
		if (saveArray == null)
		{
			return;
		}
		currentShape = new int[saveArray.Length];
		for (int i = 0; i < saveArray.Length; i++)
		{
			currentShape[i] = saveArray[i];
		}
		NewCurrentShape(currentShape);
	}

	private void RefreshEffectTex(int overrrideElement = -1)
	{
		// The tint element is the argument if one is given, otherwise the enemy's own element. It
		// becomes its better element when _getBetterSameElement is set, and _overrideElement, when
		// not -1, replaces both.
		int element = (overrrideElement != -1) ? overrrideElement : _enemyInstance.GetElement();
		if (_getBetterSameElement)
		{
			element = Element.GetBetterElement(element);
		}
		if (_overrideElement != -1)
		{
			element = _overrideElement;
		}
		// Silver textures are used when extra gems may be eaten and gold ones otherwise. An
		// element-tinted variant is chosen only when the element matters (same-element or
		// override), with the plain texture for any element outside 1 to 5.
		if (_canDamageWithOver)
		{
			if (_needSameElement || _overrideElement != -1)
			{
				switch (element)
				{
				case 1:
					effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_silver_water_T128_RGBA4");
					break;
				case 2:
					effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_silver_fire_T128_RGBA4");
					break;
				case 3:
					effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_silver_grass_T128_RGBA4");
					break;
				case 4:
					effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_silver_light_T128_RGBA4");
					break;
				case 5:
					effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_silver_dark_T128_RGBA4");
					break;
				default:
					effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_silver_T128_RGBA4");
					break;
				}
			}
			else
			{
				effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_silver_T128_RGBA4");
			}
		}
		else if (_needSameElement || _overrideElement != -1)
		{
			switch (element)
			{
			case 1:
				effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_gold_water_T128_RGBA4");
				break;
			case 2:
				effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_gold_fire_T128_RGBA4");
				break;
			case 3:
				effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_gold_grass_T128_RGBA4");
				break;
			case 4:
				effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_gold_light_T128_RGBA4");
				break;
			case 5:
				effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_gold_dark_T128_RGBA4");
				break;
			default:
				effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_gold_T128_RGBA4");
				break;
			}
		}
		else
		{
			effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_gold_T128_RGBA4");
		}
		// A new material is made on every refresh, so a shape redrawn after an element change
		// shows the new texture.
		effectSquareMat = new Material(ShaderLib.normalShader);
		effectSquareMat.mainTexture = effectTex;
	}

	protected override void _Activate()
	{
		// GetCurrentDifficultShape rotates through GridRotationCal.lastInstance; a 6-wide
		// calculator is constructed here, before any shape is drawn.
		GridRotationCal gridRotationCal = new GridRotationCal(6);
		if (_overrideElement == 6)
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON051, IconIndex.ICON145);
		}
		else
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON051);
		}
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
		RefreshEffectTex();
		// _onlyCountLv2 selects a different region of the 128-pixel texture for the square corner
		// pieces.
		effectSquareUV = ((!_onlyCountLv2) ? MaterialLib.GetUV(20.5f, 20f, 33f, 33f, 128f) : MaterialLib.GetUV(20.5f, 64f, 33f, 33f, 128f));
		effectRectUV = MaterialLib.GetUV(110.5f, 64.5f, 40f, 129f, 128f);
		// The same four UVs shifted by one corner, so horizontal bars show the bar image turned a
		// quarter turn.
		effectRectRotatedUV = new Vector2[4]
		{
			effectRectUV[1],
			effectRectUV[2],
			effectRectUV[3],
			effectRectUV[0]
		};
		Puzzle.InitGetBorderObject();
		canAttackThisRound = false;
		// When useNewEnemy is false no shape is drawn here; Load is the other path that sets and
		// draws one.
		if (RestoreGameplay.useNewEnemy)
		{
			NewCurrentShape();
		}
		SkillInstance.skillChangeElementEvent += skillChangeElementEvent;
	}

	protected override void _DeActivate()
	{
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
		SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
		UpdateControl.myEvent -= PhysicUpdate;
		UpdateControl.myEvent -= DisPLayUpdate;
		SkillInstance.skillChangeElementEvent -= skillChangeElementEvent;
		UnityEngine.Object.Destroy(effectGO);
	}

	private void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oDamage, int elemet, EnemyInstance enemyInstance, bool isTesting, int attackType)
	{
		// Applies to this enemy only, whenever the shape is unmet or the hit lands outside a
		// puzzle round. A positive rate scales damage but is capped at 1, so it never raises it; a
		// rate of zero or less caps damage at 1. Example: a rate of 0.25 turns 800 into 200, and a
		// rate of 0 turns 800 into 1.
		if (enemyInstance == _enemyInstance && (!canAttackThisRound || !Puzzle.duringPuzzleRound))
		{
			float modifyEnemeyAttributeRate = EnemyAttribute.GetModifyEnemeyAttributeRate(EnemyAttributeType.fixedShape);
			if (modifyEnemeyAttributeRate > 0f)
			{
				if (modifyEnemeyAttributeRate >= 1f)
				{
					modifyEnemeyAttributeRate = 1f;
				}
				damage *= modifyEnemeyAttributeRate;
			}
			else if (damage > 1f)
			{
				damage = 1f;
			}
		}
	}

	private void StartProcessPlayerRoundFunc()
	{
		UnityEngine.Object.Destroy(effectGO);
	}

	private void skillChangeElementEvent(EnemyInstance enemyInstance, int element)
	{
		// Outside a puzzle round, an element change redraws the same shape with the new element's
		// texture; refresh false keeps currentShape.
		if (enemyInstance == _enemyInstance && !Puzzle.duringPuzzleRound)
		{
			NewCurrentShape(null, refresh: false, element);
		}
	}

	/// <summary>
	/// Order matters here. The texture and material are rebuilt first, then EndEffect clears the
	/// previous outline's lists and flag so DrawArrow starts from empty, aligned lists. With
	/// refresh false the current shape is only redrawn.
	/// </summary>
	private void NewCurrentShape(int[] overrideShape = null, bool refresh = true, int overrrideElement = -1)
	{
		RefreshEffectTex(overrrideElement);
		EndEffect();
		UnityEngine.Object.Destroy(effectGO);
		if (refresh)
		{
			if (overrideShape == null)
			{
				currentShape = GetCurrentShape();
			}
			else
			{
				currentShape = overrideShape;
			}
		}
		// The shape's border points from Puzzle; DrawArrow treats each consecutive pair as one
		// straight segment.
		Vector3[] borderPoint = Puzzle.GetborderPoint(currentShape);
		DrawArrow(borderPoint);
		borderPoint[0] = new Vector3(borderPoint[0].x, borderPoint[0].y, GUILib.getLayerZPos(GUIDepthLayer.projectile));
	}

	private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		// A combo smaller than the shape cannot meet it, and a shape already met this round is not
		// retested.
		if (numEaten < currentShape.Length || canAttackThisRound)
		{
			return;
		}
		int gemsInShapeCount = 0;
		for (int i = 0; i < numEaten; i++)
		{
			int requiredElement = _enemyInstance.GetElement();
			if (_getBetterSameElement)
			{
				requiredElement = Element.GetBetterElement(requiredElement);
			}
			if (_overrideElement != -1)
			{
				requiredElement = _overrideElement;
			}
			if ((!_needSameElement && _overrideElement == -1) || ((_needSameElement || _overrideElement != -1) && eatenGem[i].element == requiredElement))
			{
				// With _onlyCountLv2, level-1 gems never count, even inside the shape.
				if (_onlyCountLv2 && eatenGem[i].gemLv == 1)
				{
					continue;
				}
				// Board cell from world position: rows grow downward from
				// puzzleUpperPartWorldHeight, and both axes use puzzleWorldWidth as the cell size.
				int row = (int)(0f - (eatenGem[i].myT.position.y + Puzzle.puzzleUpperPartWorldHeight) / Puzzle.puzzleWorldWidth);
				int column = (int)(eatenGem[i].myT.position.x / Puzzle.puzzleWorldWidth);
				// Casting truncates toward zero, so a gem slightly above the board (for example
				// -0.4) would land in row 0. Forcing row -1 gives a negative cell that matches no
				// shape cell.
				if (0f - (eatenGem[i].myT.position.y + Puzzle.puzzleUpperPartWorldHeight) / Puzzle.puzzleWorldWidth < 0f)
				{
					row = -1;
				}
				int cell = row * 6 + column;
				for (int j = 0; j < currentShape.Length; j++)
				{
					if (cell == currentShape[j])
					{
						gemsInShapeCount++;
						break;
					}
				}
			}
		}
		// With _canDamageWithOver the shape is met once at least Length counted gems fall in it,
		// with extra gems allowed; otherwise every eaten gem must count. Example: a 6-cell row
		// eaten together with one gem outside counts 6 of 7, which meets the shape in the first
		// mode but not in the second.
		if (_canDamageWithOver)
		{
			if (gemsInShapeCount >= currentShape.Length)
			{
				canAttackThisRound = true;
				PhysicDown(pos);
			}
		}
		else if (gemsInShapeCount == numEaten)
		{
			canAttackThisRound = true;
			PhysicDown(pos);
		}
	}

	/// <summary>
	/// Gives each outline piece a velocity away from the combo centre, with random sideways jitter
	/// and an upward bias, scaled down by 10. PhysicUpdate then moves the pieces for one
	/// CoroutineControl.wait1.
	/// </summary>
	private void PhysicDown(Vector3 centerPos)
	{
		Force = new List<Vector3>();
		for (int i = 0; i < periphery_T.Count; i++)
		{
			float x = periphery_T[i].position.x - centerPos.x + Random.Range(-1f, 1f);
			float y = periphery_T[i].position.y - centerPos.y + Random.Range(0f, 1f);
			Force.Add(new Vector3(x / 10f, y / 10f, 0f));
		}
		UpdateControl.myEvent += PhysicUpdate;
		CoroutineControl.instance.StartCoroutine(StopPhysicUpdate());
	}

	private void PhysicUpdate()
	{
		for (int i = 0; i < periphery_T.Count; i++)
		{
			// A downward pull of one unit per second each frame makes the pieces arc and fall. The
			// parents carry the motion while the pieces themselves spin in step with their
			// sideways speed.
			Force[i] -= new Vector3(0f, Time.deltaTime, 0f);
			parentList_T[i].Translate(Force[i].x * Time.deltaTime * 30f, Force[i].y * Time.deltaTime * 30f, 0f);
			periphery_T[i].Rotate(0f, 0f, Force[i].x * Time.deltaTime * -6000f);
		}
	}

	private IEnumerator StopPhysicUpdate()
	{
		yield return CoroutineControl.wait1;
		UpdateControl.myEvent -= PhysicUpdate;
	}

	/// <summary>
	/// Runs before every redraw, so parentList_T is empty when DrawArrow appends to it.
	/// </summary>
	private void EndEffect()
	{
		UpdateControl.myEvent -= PhysicUpdate;
		if (periphery_T.Count > 0)
		{
			periphery_T.Clear();
		}
		if (Force.Count > 0)
		{
			Force.Clear();
		}
		if (parentList_T.Count > 0)
		{
			parentList_T.Clear();
		}
		canAttackThisRound = false;
		UnityEngine.Object.Destroy(effectGO);
	}

	private int[] GetCurrentDifficultShape()
	{
		// Built fresh on each call because the loop below adds the offset into the chosen array in
		// place. Each pattern fills a 3x3 area. The first is the top row, the centre and the
		// bottom row. The second and third are identical: two side columns joined by the bottom
		// centre, so that shape comes up two times in three.
		int[][] patterns = new int[3][]
		{
			new int[7]
			{
				0,
				1,
				2,
				7,
				12,
				13,
				14
			},
			new int[7]
			{
				0,
				6,
				12,
				13,
				2,
				8,
				14
			},
			new int[7]
			{
				0,
				6,
				12,
				13,
				2,
				8,
				14
			}
		};
		int columnOffset = RandLib.Range(0, 4);
		int rowOffset = RandLib.Range(0, 3);
		// Column 0-3 and row 0-2 keep the 3x3 pattern on the board. Example: column 2 and row 1
		// give offset 8, which turns the first pattern into 8, 9, 10, 15, 20, 21, 22.
		int offset = columnOffset + rowOffset * 6;
		int[] shape = patterns[RandLib.Range(0, patterns.Length)];
		for (int i = 0; i < shape.Length; i++)
		{
			shape[i] += offset;
		}
		shape = GridRotationCal.lastInstance.Rotate(shape, RandLib.Range(0, 4));
		for (int j = 0; j < shape.Length; j++)
		{
			// After rotation, any cell past 29, the last of the 30 cells, shifts the whole shape
			// up one row.
			if (shape[j] > 29)
			{
				for (int k = 0; k < shape.Length; k++)
				{
					shape[k] -= 6;
				}
				break;
			}
		}
		return shape;
	}

	private int[] GetCurrentShapeSimple()
	{
		// One draw in ten gives a full row and one a full column. The rest give a 3x3 box with one
		// full column and one full row of the box: a 5-cell T, L or plus.
		switch (RandLib.Range(0, 10))
		{
		case 0:
		{
			int rowStart = RandLib.Range(0, 5) * 6;
			return new int[6]
			{
				rowStart,
				rowStart + 1,
				rowStart + 2,
				rowStart + 3,
				rowStart + 4,
				rowStart + 5
			};
		}
		case 1:
		{
			int column = RandLib.Range(0, 6);
			return new int[5]
			{
				column,
				column + 6,
				column + 12,
				column + 18,
				column + 24
			};
		}
		default:
		{
			bool[] boxCells = new bool[9];
			int boxColumn = RandLib.Range(0, 4);
			int boxRow = RandLib.Range(0, 3);
			bool[] lineColumns = new bool[3];
			bool[] lineRows = new bool[3];
			int pick = RandLib.Range(0, 3);
			lineColumns[pick] = true;
			pick = RandLib.Range(0, 3);
			lineRows[pick] = true;
			for (int j = 0; j < 3; j++)
			{
				if (lineColumns[j])
				{
					boxCells[j] = true;
					boxCells[3 + j] = true;
					boxCells[6 + j] = true;
				}
			}
			for (int k = 0; k < 3; k++)
			{
				if (lineRows[k])
				{
					boxCells[k * 3] = true;
					boxCells[k * 3 + 1] = true;
					boxCells[k * 3 + 2] = true;
				}
			}
			int cellCount = 0;
			for (int l = 0; l < 9; l++)
			{
				if (boxCells[l])
				{
					cellCount++;
				}
			}
			int[] shape = new int[cellCount];
			cellCount = 0;
			for (int m = 0; m < 9; m++)
			{
				if (boxCells[m])
				{
					int cellColumn = m % 3;
					int cellRow = m / 3;
					// Example: a box at column 2, row 1 with box column 1 and box row 0 marked
					// fills box cells 0, 1, 2, 4, 7, which become board cells 8, 9, 10, 15, 21.
					shape[cellCount++] = (boxRow + cellRow) * 6 + boxColumn + cellColumn;
				}
			}
			return shape;
		}
		}
	}

	private int[] GetCurrentShape()
	{
		// Difficulty 1 or 3 uses the simple shapes and 4 or more the 7-cell patterns; any other
		// value uses the wider set below.
		if (_difficulty == 1 || _difficulty == 3)
		{
			return GetCurrentShapeSimple();
		}
		if (_difficulty >= 4)
		{
			return GetCurrentDifficultShape();
		}
		switch (RandLib.Range(0, 10))
		{
		case 0:
		{
			int rowStart = RandLib.Range(0, 5) * 6;
			return new int[6]
			{
				rowStart,
				rowStart + 1,
				rowStart + 2,
				rowStart + 3,
				rowStart + 4,
				rowStart + 5
			};
		}
		case 1:
		{
			int column = RandLib.Range(0, 6);
			return new int[5]
			{
				column,
				column + 6,
				column + 12,
				column + 18,
				column + 24
			};
		}
		// Two vertical 3-cell bars in adjacent columns that start on different rows; secondRow is
		// bumped when equal, so the bars never align. Example: column 1 with rows 0 and 1 gives 1,
		// 7, 13, 8, 14, 20.
		case 2:
		{
			int column = RandLib.Range(0, 5);
			int firstRow = RandLib.Range(0, 3);
			int secondRow = RandLib.Range(0, 2);
			if (firstRow == secondRow)
			{
				secondRow++;
			}
			return new int[6]
			{
				column + firstRow * 6,
				column + 6 + firstRow * 6,
				column + 12 + firstRow * 6,
				column + 1 + secondRow * 6,
				column + 1 + 6 + secondRow * 6,
				column + 1 + 12 + secondRow * 6
			};
		}
		// Two horizontal 3-cell bars in adjacent rows with different column starts. shift moves
		// both right, and column 5 is the furthest they can reach. Example: row 0, shifts 0 and 1,
		// and shift 1 give 1, 2, 3, 8, 9, 10.
		case 3:
		{
			int rowStart = RandLib.Range(0, 4) * 6;
			int firstRowShift = RandLib.Range(0, 3);
			int secondRowShift = RandLib.Range(0, 2);
			if (firstRowShift == secondRowShift)
			{
				secondRowShift++;
			}
			int shift = RandLib.Range(0, 2);
			return new int[6]
			{
				rowStart + firstRowShift + shift,
				rowStart + 1 + firstRowShift + shift,
				rowStart + 2 + firstRowShift + shift,
				rowStart + 6 + secondRowShift + shift,
				rowStart + 6 + 1 + secondRowShift + shift,
				rowStart + 6 + 2 + secondRowShift + shift
			};
		}
		// A 4x4 box with a column and a row that overlap: one of them has 3 cells and the other
		// has 4, as columnHasFourCells decides.
		case 4:
		{
			// The shape has 7 cells when the two lines share no cell and 6 when they do. The box
			// starts at column 0-2 and row 0-1 so it fits the board.
			bool[] boxCells = new bool[16];
			int boxColumn = RandLib.Range(0, 3);
			int boxRow = RandLib.Range(0, 2);
			bool columnHasFourCells = RandLib.Bool();
			int lineColumn = RandLib.Range(0, 4);
			int lineRow = RandLib.Range(0, 4);
			boxCells[lineColumn] = true;
			boxCells[lineColumn + 4] = true;
			boxCells[lineColumn + 8] = true;
			if (columnHasFourCells)
			{
				boxCells[lineColumn + 12] = true;
			}
			boxCells[lineRow * 4] = true;
			boxCells[lineRow * 4 + 1] = true;
			boxCells[lineRow * 4 + 2] = true;
			if (!columnHasFourCells)
			{
				boxCells[lineRow * 4 + 3] = true;
			}
			int cellCount = 0;
			for (int j = 0; j < 16; j++)
			{
				if (boxCells[j])
				{
					cellCount++;
				}
			}
			int[] shape = new int[cellCount];
			cellCount = 0;
			for (int k = 0; k < 16; k++)
			{
				if (boxCells[k])
				{
					int cellColumn = k % 4;
					int cellRow = k / 4;
					shape[cellCount++] = (boxRow + cellRow) * 6 + boxColumn + cellColumn;
				}
			}
			return shape;
		}
		default:
		{
			bool[] boxCells = new bool[9];
			int boxColumn = RandLib.Range(0, 4);
			int boxRow = RandLib.Range(0, 3);
			bool[] lineColumns = new bool[3];
			bool[] lineRows = new bool[3];
			bool hasSecondColumn = false;
			int pick = RandLib.Range(0, 3);
			lineColumns[pick] = true;
			// A second column is added with chance 3 in 7. Only if none was added, a second row is
			// added with chance 3 in 5. A repeated pick adds nothing, so these shapes have 5 to 7
			// cells.
			pick = RandLib.Range(0, 7);
			if (pick <= 2)
			{
				hasSecondColumn = true;
				lineColumns[pick] = true;
			}
			pick = RandLib.Range(0, 3);
			lineRows[pick] = true;
			if (!hasSecondColumn)
			{
				pick = RandLib.Range(0, 5);
				if (pick <= 2)
				{
					lineRows[pick] = true;
				}
			}
			for (int l = 0; l < 3; l++)
			{
				if (lineColumns[l])
				{
					boxCells[l] = true;
					boxCells[3 + l] = true;
					boxCells[6 + l] = true;
				}
			}
			for (int m = 0; m < 3; m++)
			{
				if (lineRows[m])
				{
					boxCells[m * 3] = true;
					boxCells[m * 3 + 1] = true;
					boxCells[m * 3 + 2] = true;
				}
			}
			int cellCount = 0;
			for (int n = 0; n < 9; n++)
			{
				if (boxCells[n])
				{
					cellCount++;
				}
			}
			int[] shape = new int[cellCount];
			cellCount = 0;
			for (int cellIndex = 0; cellIndex < 9; cellIndex++)
			{
				if (boxCells[cellIndex])
				{
					int cellColumn = cellIndex % 3;
					int cellRow = cellIndex / 3;
					shape[cellCount++] = (boxRow + cellRow) * 6 + boxColumn + cellColumn;
				}
			}
			return shape;
		}
		}
	}

	private void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
	{
		// Records that this enemy attacked, which EndWholeRoundFunc treats like a met shape.
		if (_enemyInstance == enemyInstance)
		{
			isEnemyAttacked = true;
		}
	}

	private void EndWholeRoundFunc()
	{
		// Replaces the shape only after a round in which the player moved (or reduceEnemyRound is
		// set) and either the shape was met or the enemy attacked. Otherwise the same shape
		// carries over.
		if ((Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound) && (canAttackThisRound || isEnemyAttacked))
		{
			NewCurrentShape();
			canAttackThisRound = false;
			isEnemyAttacked = false;
		}
	}

	/// <summary>
	/// pos needs at least two points. Each segment gets a square at its start point and a bar at
	/// its midpoint, vertical when both ends share x. Every piece is wrapped in a parent under
	/// effectT, which is centred on the pieces' average position, so the scaling in DisPLayUpdate
	/// shrinks the outline toward its middle.
	/// </summary>
	public void DrawArrow(Vector3[] pos)
	{
		effectGO = new GameObject();
		effectT = effectGO.transform;
		float sumX = 0f;
		float sumY = 0f;
		timeCount = 0f;
		UpdateControl.myEvent -= DisPLayUpdate;
		effectSquareMat.color = new Color(1f, 1f, 1f, 0f);
		periphery_T = new List<Transform>();
		for (int i = 0; i < pos.Length - 1; i++)
		{
			GameObject pieceObject = CreateRect.Create(0.08f, effectSquareMat, effectSquareUV);
			pieceObject.layer = 8;
			Transform pieceT = pieceObject.transform;
			pieceT.position = pos[i];
			periphery_T.Add(pieceT);
			pieceT.Translate(0f, 0f, -0.1f);
			sumX += pieceT.position.x;
			sumY += pieceT.position.y;
			if (Mathf.Approximately(pos[i].x, pos[i + 1].x))
			{
				pieceObject = CreateRect.Create(0.08f, Mathf.Abs(pos[i].y - pos[i + 1].y) / 2f - 16f / 240f, effectSquareMat, effectRectUV, 64);
			}
			else
			{
				pieceObject = CreateRect.Create(Mathf.Abs(pos[i].x - pos[i + 1].x) / 2f - 16f / 240f, 0.08f, effectSquareMat, effectRectRotatedUV, 64);
			}
			pieceObject.layer = 8;
			pieceT = pieceObject.transform;
			pieceT.position = (pos[i] + pos[i + 1]) / 2f;
			periphery_T.Add(pieceT);
			sumX += pieceT.position.x;
			sumY += pieceT.position.y;
		}
		// effectGO is new and sits at the origin, so += places it at the pieces' centroid.
		effectT.position += new Vector3(sumX / (float)periphery_T.Count, sumY / (float)periphery_T.Count, periphery_T[0].position.z);
		for (int j = 0; j < periphery_T.Count; j++)
		{
			GameObject pieceParentObject = new GameObject();
			Transform pieceParent = pieceParentObject.transform;
			pieceParent.position = periphery_T[j].position;
			periphery_T[j].parent = pieceParent;
			pieceParent.Translate(0f, 0f, 10f);
			pieceParent.parent = effectT;
			parentList_T.Add(pieceParent);
		}
		effectT.localScale = new Vector3(1.3f, 1.3f, 1.3f);
		effectT.position = new Vector3(effectT.position.x, effectT.position.y, -14.3f);
		// Removed just above first, so at most one subscription exists even when the outline is
		// redrawn mid-animation.
		UpdateControl.myEvent += DisPLayUpdate;
	}

	/// <summary>
	/// Over 0.3 s the outline shrinks from 1.3 to 1.0 while its alpha rises as three times the
	/// elapsed time; then it unsubscribes. Example: at 0.15 s the scale is 1.15 and the alpha 0.45;
	/// at the clamp of 0.3 s the scale is 1.0 and the alpha about 0.9.
	/// </summary>
	private void DisPLayUpdate()
	{
		timeCount += Time.deltaTime;
		if (timeCount < 0.3)
		{
			effectT.localScale = new Vector3(1.3f, 1.3f, 1.3f) - new Vector3(timeCount, timeCount, timeCount);
		}
		else if (timeCount > 0.3f)
		{
			timeCount = 0.3f;
			effectT.localScale = new Vector3(1.3f, 1.3f, 1.3f) - new Vector3(timeCount, timeCount, timeCount);
		}
		if (timeCount * 3f < 1f)
		{
			effectSquareMat.color = new Color(1f, 1f, 1f, timeCount * 3f);
		}
		else
		{
			effectSquareMat.color = new Color(1f, 1f, 1f, 1f);
		}
		if (timeCount >= 0.3f)
		{
			UpdateControl.myEvent -= DisPLayUpdate;
			timeCount = 0f;
		}
	}
}
