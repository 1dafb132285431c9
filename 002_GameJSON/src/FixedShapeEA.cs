using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Enemy trait that cuts all damage to its enemy unless the player clears gems inside a highlighted
/// board shape; the shape is stored as cell indices row * 6 + column on a 6-wide board.
/// </summary>
public class FixedShapeEA : NewEnemyAttribute
{
	private readonly int _difficulty;

	private int[] currentShape;

	private bool canAttackThisRound;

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
	/// Writes the shape length first, then each cell index, so the slot count used is
	/// currentShape.Length + 1.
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
	/// The array given here is treated as the cell list only, with no leading length; a null array
	/// keeps the current shape.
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

	/// <summary>
	/// Picks the outline texture: silver when over-clearing may count, gold otherwise, and an
	/// element-tinted variant only when the element matters. The constructor's overrideElement wins
	/// over the argument and the better-element step.
	/// </summary>
	private void RefreshEffectTex(int overrrideElement = -1)
	{
		int num = (overrrideElement != -1) ? overrrideElement : _enemyInstance.GetElement();
		if (_getBetterSameElement)
		{
			num = Element.GetBetterElement(num);
		}
		if (_overrideElement != -1)
		{
			num = _overrideElement;
		}
		if (_canDamageWithOver)
		{
			if (_needSameElement || _overrideElement != -1)
			{
				switch (num)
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
			switch (num)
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
		// A new material is built on every refresh, so the outline always uses the latest texture.
		effectSquareMat = new Material(ShaderLib.normalShader);
		effectSquareMat.mainTexture = effectTex;
	}

	protected override void _Activate()
	{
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
		// Level-2-only enemies take their corner piece from a different row of the same texture.
		effectSquareUV = ((!_onlyCountLv2) ? MaterialLib.GetUV(20.5f, 20f, 33f, 33f, 128f) : MaterialLib.GetUV(20.5f, 64f, 33f, 33f, 128f));
		effectRectUV = MaterialLib.GetUV(110.5f, 64.5f, 40f, 129f, 128f);
		// The same UVs shifted by one corner turn the vertical side art sideways for horizontal
		// edges.
		effectRectRotatedUV = new Vector2[4]
		{
			effectRectUV[1],
			effectRectUV[2],
			effectRectUV[3],
			effectRectUV[0]
		};
		// Must run before the first shape is drawn, since NewCurrentShape asks Puzzle for border
		// points.
		Puzzle.InitGetBorderObject();
		canAttackThisRound = false;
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

	/// <summary>
	/// Outside a puzzle round, or before the shape is cleared this round, damage is scaled by the
	/// global fixed-shape rate capped at 1; with no rate, damage is capped at 1. Example: rate 0.2
	/// turns 500 into 100.
	/// </summary>
	private void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oDamage, int elemet, EnemyInstance enemyInstance, bool isTesting, int attackType)
	{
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

	/// <summary>
	/// Element changes during a puzzle round are ignored; otherwise the outline is redrawn in the
	/// new colour while the same shape is kept.
	/// </summary>
	private void skillChangeElementEvent(EnemyInstance enemyInstance, int element)
	{
		if (enemyInstance == _enemyInstance && !Puzzle.duringPuzzleRound)
		{
			NewCurrentShape(null, refresh: false, element);
		}
	}

	/// <summary>
	/// With refresh false the shape stays as it is and only the texture and outline are rebuilt;
	/// old effects are torn down first so two outlines never coexist.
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
		Vector3[] borderPoint = Puzzle.GetborderPoint(currentShape);
		DrawArrow(borderPoint);
		borderPoint[0] = new Vector3(borderPoint[0].x, borderPoint[0].y, GUILib.getLayerZPos(GUIDepthLayer.projectile));
	}

	/// <summary>
	/// Nothing happens until a single combo has at least as many gems as the shape has cells, and
	/// nothing more happens once the shape is met this round.
	/// </summary>
	private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (numEaten < currentShape.Length || canAttackThisRound)
		{
			return;
		}
		int num = 0;
		for (int i = 0; i < numEaten; i++)
		{
			int num2 = _enemyInstance.GetElement();
			if (_getBetterSameElement)
			{
				num2 = Element.GetBetterElement(num2);
			}
			if (_overrideElement != -1)
			{
				num2 = _overrideElement;
			}
			if ((!_needSameElement && _overrideElement == -1) || ((_needSameElement || _overrideElement != -1) && eatenGem[i].element == num2))
			{
				if (_onlyCountLv2 && eatenGem[i].gemLv == 1)
				{
					continue;
				}
				// Turns a gem's world position into a board cell. A position above the board gives
				// -1 for the row, so it never matches a shape cell.
				int num3 = (int)(0f - (eatenGem[i].myT.position.y + Puzzle.puzzleUpperPartWorldHeight) / Puzzle.puzzleWorldWidth);
				int num4 = (int)(eatenGem[i].myT.position.x / Puzzle.puzzleWorldWidth);
				if (0f - (eatenGem[i].myT.position.y + Puzzle.puzzleUpperPartWorldHeight) / Puzzle.puzzleWorldWidth < 0f)
				{
					num3 = -1;
				}
				// Example: row 2, column 3 gives cell 15.
				int num5 = num3 * 6 + num4;
				for (int j = 0; j < currentShape.Length; j++)
				{
					if (num5 == currentShape[j])
					{
						num++;
						break;
					}
				}
			}
		}
		// With over-clearing allowed, every shape cell count must be reached; otherwise every gem
		// in the combo must sit in the shape. A count reached by two gems in one cell also passes,
		// because cells are not marked as used.
		if (_canDamageWithOver)
		{
			if (num >= currentShape.Length)
			{
				canAttackThisRound = true;
				PhysicDown(pos);
			}
		}
		else if (num == numEaten)
		{
			canAttackThisRound = true;
			PhysicDown(pos);
		}
	}

	/// <summary>
	/// Gives each outline piece a push away from the combo centre, plus a random sideways and
	/// upward part, so the outline bursts apart.
	/// </summary>
	private void PhysicDown(Vector3 centerPos)
	{
		Force = new List<Vector3>();
		for (int i = 0; i < periphery_T.Count; i++)
		{
			float f = periphery_T[i].position.x - centerPos.x + Random.Range(-1f, 1f);
			float y = periphery_T[i].position.y - centerPos.y + Random.Range(0f, 1f);
			Force.Add(new Vector3(f / 10f, y / 10f, 0f));
		}
		UpdateControl.myEvent += PhysicUpdate;
		CoroutineControl.instance.StartCoroutine(StopPhysicUpdate());
	}

	private void PhysicUpdate()
	{
		for (int i = 0; i < periphery_T.Count; i++)
		{
			// Each frame the upward part of the push drops by deltaTime, which acts as gravity.
			Force[i] -= new Vector3(0f, Time.deltaTime, 0f);
			parentList_T[i].Translate(Force[i].x * Time.deltaTime * 30f, Force[i].y * Time.deltaTime * 30f, 0f);
			periphery_T[i].Rotate(0f, 0f, Force[i].x * Time.deltaTime * -6000f);
		}
	}

	/// <summary>
	/// The burst runs only for the length of CoroutineControl.wait1, then stops moving.
	/// </summary>
	private IEnumerator StopPhysicUpdate()
	{
		yield return CoroutineControl.wait1;
		UpdateControl.myEvent -= PhysicUpdate;
	}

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

	/// <summary>
	/// Hard shapes are 7-cell patterns moved by up to 3 columns and 2 rows, then turned by a random
	/// multiple of 90 degrees. The second and third patterns are the same, so that pattern comes up
	/// twice as often.
	/// </summary>
	private int[] GetCurrentDifficultShape()
	{
		int[][] array = new int[3][]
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
		int num = RandLib.Range(0, 4);
		int num2 = RandLib.Range(0, 3);
		int num3 = num + num2 * 6;
		int[] array2 = array[RandLib.Range(0, array.Length)];
		for (int i = 0; i < array2.Length; i++)
		{
			// This adds the offset straight into the chosen pattern, so each later pick starts
			// from an already shifted pattern.
			array2[i] += num3;
		}
		array2 = GridRotationCal.lastInstance.Rotate(array2, RandLib.Range(0, 4));
		for (int j = 0; j < array2.Length; j++)
		{
			// If any turned cell goes past 29, the last cell of a 30-cell board, the whole shape
			// moves up one row.
			if (array2[j] > 29)
			{
				for (int k = 0; k < array2.Length; k++)
				{
					array2[k] -= 6;
				}
				break;
			}
		}
		return array2;
	}

	/// <summary>
	/// 10% a full row, 10% a full column, otherwise a 3x3 cross of one column and one row inside a
	/// moved 3x3 box.
	/// </summary>
	private int[] GetCurrentShapeSimple()
	{
		switch (RandLib.Range(0, 10))
		{
		case 0:
		{
			int num5 = RandLib.Range(0, 5) * 6;
			return new int[6]
			{
				num5,
				num5 + 1,
				num5 + 2,
				num5 + 3,
				num5 + 4,
				num5 + 5
			};
		}
		case 1:
		{
			int num4 = RandLib.Range(0, 6);
			return new int[5]
			{
				num4,
				num4 + 6,
				num4 + 12,
				num4 + 18,
				num4 + 24
			};
		}
		default:
		{
			bool[] array = new bool[9];
			int num = RandLib.Range(0, 4);
			int num2 = RandLib.Range(0, 3);
			bool[] array2 = new bool[3];
			bool[] array3 = new bool[3];
			int num3 = RandLib.Range(0, 3);
			array2[num3] = true;
			num3 = RandLib.Range(0, 3);
			array3[num3] = true;
			for (int j = 0; j < 3; j++)
			{
				if (array2[j])
				{
					array[j] = true;
					array[3 + j] = true;
					array[6 + j] = true;
				}
			}
			for (int k = 0; k < 3; k++)
			{
				if (array3[k])
				{
					array[k * 3] = true;
					array[k * 3 + 1] = true;
					array[k * 3 + 2] = true;
				}
			}
			int num4 = 0;
			for (int l = 0; l < 9; l++)
			{
				if (array[l])
				{
					num4++;
				}
			}
			int[] array4 = new int[num4];
			num4 = 0;
			for (int m = 0; m < 9; m++)
			{
				if (array[m])
				{
					int num5 = m % 3;
					int num6 = m / 3;
					// Example: box at column 1, row 2, with inner cell 4 (middle) gives (2+1)*6 +
					// 1 + 1 = 20.
					array4[num4++] = (num2 + num6) * 6 + num + num5;
				}
			}
			return array4;
		}
		}
	}

	/// <summary>
	/// Difficulty 1 and 3 use simple shapes, 4 and above use hard ones, and any other value uses
	/// the mixed set below.
	/// </summary>
	private int[] GetCurrentShape()
	{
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
			int num3 = RandLib.Range(0, 5) * 6;
			return new int[6]
			{
				num3,
				num3 + 1,
				num3 + 2,
				num3 + 3,
				num3 + 4,
				num3 + 5
			};
		}
		case 1:
		{
			int num2 = RandLib.Range(0, 6);
			return new int[5]
			{
				num2,
				num2 + 6,
				num2 + 12,
				num2 + 18,
				num2 + 24
			};
		}
		case 2:
		{
			int num5 = RandLib.Range(0, 5);
			int num6 = RandLib.Range(0, 3);
			int num7 = RandLib.Range(0, 2);
			// Moving the second value up when they match keeps the two 3-long columns on different
			// rows.
			if (num6 == num7)
			{
				num7++;
			}
			return new int[6]
			{
				num5 + num6 * 6,
				num5 + 6 + num6 * 6,
				num5 + 12 + num6 * 6,
				num5 + 1 + num7 * 6,
				num5 + 1 + 6 + num7 * 6,
				num5 + 1 + 12 + num7 * 6
			};
		}
		case 3:
		{
			int num = RandLib.Range(0, 4) * 6;
			int num2 = RandLib.Range(0, 3);
			int num3 = RandLib.Range(0, 2);
			if (num2 == num3)
			{
				num3++;
			}
			int num4 = RandLib.Range(0, 2);
			return new int[6]
			{
				num + num2 + num4,
				num + 1 + num2 + num4,
				num + 2 + num2 + num4,
				num + 6 + num3 + num4,
				num + 6 + 1 + num3 + num4,
				num + 6 + 2 + num3 + num4
			};
		}
		// A 4x4 box with a column and a row that overlap: one of them has 3 cells and the other
		// has 4, as the flag decides.
		case 4:
		{
			bool[] array4 = new bool[16];
			int num8 = RandLib.Range(0, 3);
			int num9 = RandLib.Range(0, 2);
			bool flag = RandLib.Bool();
			int num10 = RandLib.Range(0, 4);
			int num11 = RandLib.Range(0, 4);
			array4[num10] = true;
			array4[num10 + 4] = true;
			array4[num10 + 8] = true;
			if (flag)
			{
				array4[num10 + 12] = true;
			}
			array4[num11 * 4] = true;
			array4[num11 * 4 + 1] = true;
			array4[num11 * 4 + 2] = true;
			if (!flag)
			{
				array4[num11 * 4 + 3] = true;
			}
			int num12 = 0;
			for (int j = 0; j < 16; j++)
			{
				if (array4[j])
				{
					num12++;
				}
			}
			int[] array5 = new int[num12];
			num12 = 0;
			for (int k = 0; k < 16; k++)
			{
				if (array4[k])
				{
					int num13 = k % 4;
					int num14 = k / 4;
					array5[num12++] = (num9 + num14) * 6 + num8 + num13;
				}
			}
			return array5;
		}
		default:
		{
			bool[] array = new bool[9];
			int num26 = RandLib.Range(0, 4);
			int num27 = RandLib.Range(0, 3);
			bool[] array2 = new bool[3];
			bool[] array3 = new bool[3];
			// A second column is added with chance 3/7. When it is not added, a second row is
			// added with chance 3/5, so the shape never has both.
			bool flag2 = false;
			int num28 = RandLib.Range(0, 3);
			array2[num28] = true;
			num28 = RandLib.Range(0, 7);
			if (num28 <= 2)
			{
				flag2 = true;
				array2[num28] = true;
			}
			num28 = RandLib.Range(0, 3);
			array3[num28] = true;
			if (!flag2)
			{
				num28 = RandLib.Range(0, 5);
				if (num28 <= 2)
				{
					array3[num28] = true;
				}
			}
			for (int l = 0; l < 3; l++)
			{
				if (array2[l])
				{
					array[l] = true;
					array[3 + l] = true;
					array[6 + l] = true;
				}
			}
			for (int m = 0; m < 3; m++)
			{
				if (array3[m])
				{
					array[m * 3] = true;
					array[m * 3 + 1] = true;
					array[m * 3 + 2] = true;
				}
			}
			int num29 = 0;
			for (int n = 0; n < 9; n++)
			{
				if (array[n])
				{
					num29++;
				}
			}
			int[] array6 = new int[num29];
			num29 = 0;
			for (int num30 = 0; num30 < 9; num30++)
			{
				if (array[num30])
				{
					int num31 = num30 % 3;
					int num32 = num30 / 3;
					array6[num29++] = (num27 + num32) * 6 + num26 + num31;
				}
			}
			return array6;
		}
		}
	}

	private void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
	{
		if (_enemyInstance == enemyInstance)
		{
			isEnemyAttacked = true;
		}
	}

	/// <summary>
	/// A new shape is drawn only when the round had real moves (or rounds are being cut short) and
	/// either the shape was met or this enemy attacked.
	/// </summary>
	private void EndWholeRoundFunc()
	{
		if ((Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound) && (canAttackThisRound || isEnemyAttacked))
		{
			NewCurrentShape();
			canAttackThisRound = false;
			isEnemyAttacked = false;
		}
	}

	public void DrawArrow(Vector3[] pos)
	{
		effectGO = new GameObject();
		effectT = effectGO.transform;
		float num = 0f;
		float num2 = 0f;
		timeCount = 0f;
		UpdateControl.myEvent -= DisPLayUpdate;
		effectSquareMat.color = new Color(1f, 1f, 1f, 0f);
		periphery_T = new List<Transform>();
		// Each border point gets a corner piece, and each edge to the next point gets a stretched
		// side piece, so the last point only closes the loop.
		for (int i = 0; i < pos.Length - 1; i++)
		{
			GameObject gameObject = CreateRect.Create(0.08f, effectSquareMat, effectSquareUV);
			gameObject.layer = 8;
			Transform transform = gameObject.transform;
			transform.position = pos[i];
			periphery_T.Add(transform);
			transform.Translate(0f, 0f, -0.1f);
			num += transform.position.x;
			num2 += transform.position.y;
			if (Mathf.Approximately(pos[i].x, pos[i + 1].x))
			{
				gameObject = CreateRect.Create(0.08f, Mathf.Abs(pos[i].y - pos[i + 1].y) / 2f - 16f / 240f, effectSquareMat, effectRectUV, 64);
			}
			else
			{
				gameObject = CreateRect.Create(Mathf.Abs(pos[i].x - pos[i + 1].x) / 2f - 16f / 240f, 0.08f, effectSquareMat, effectRectRotatedUV, 64);
			}
			gameObject.layer = 8;
			transform = gameObject.transform;
			transform.position = (pos[i] + pos[i + 1]) / 2f;
			periphery_T.Add(transform);
			num += transform.position.x;
			num2 += transform.position.y;
		}
		// Moves the root to the mean of all piece positions, so scaling the root shrinks the
		// outline toward its centre.
		effectT.position += new Vector3(num / (float)periphery_T.Count, num2 / (float)periphery_T.Count, periphery_T[0].position.z);
		for (int j = 0; j < periphery_T.Count; j++)
		{
			// Each piece gets its own parent, so the burst can move the parent while the piece
			// spins around its own centre.
			GameObject gameObject2 = new GameObject();
			Transform transform2 = gameObject2.transform;
			transform2.position = periphery_T[j].position;
			periphery_T[j].parent = transform2;
			transform2.Translate(0f, 0f, 10f);
			transform2.parent = effectT;
			parentList_T.Add(transform2);
		}
		effectT.localScale = new Vector3(1.3f, 1.3f, 1.3f);
		effectT.position = new Vector3(effectT.position.x, effectT.position.y, -14.3f);
		UpdateControl.myEvent += DisPLayUpdate;
	}

	/// <summary>
	/// Over 0.3 s the outline shrinks from scale 1.3 to 1.0 and fades in from clear to fully
	/// visible; the last frame pins the end state before unhooking.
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
