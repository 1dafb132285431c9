/*
 * Enemy attribute that marks a random group of board cells (index = row * 6 + column), draws its
 * outline, and cuts damage to the enemy unless a combo has matched that group during the puzzle
 * round. The unreduced damage builds up in accumulatedDamage, which a positive _damagePercent
 * turns into extra enemy attacks when the shape was not matched. EatComboFunc sets
 * canAttackThisRound when the eaten gems fit the shape and scatters the outline pieces with a
 * short physics animation, and EndWholeRoundFunc later picks a new shape. _Activate hooks the
 * events and builds the UVs and material that NewCurrentShape and DrawArrow use; currentShape then
 * comes from NewCurrentShape or Load.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FixedShapeEA_V2 : NewEnemyAttribute
{
	int _difficulty;
	bool _onlyCountLv2;
	bool _canDamageWithOver;
	/// <summary>
	/// Cell indices of the active shape; its length is also the smallest combo size EatComboFunc
	/// accepts.
	/// </summary>
	int[] currentShape;

	/// <summary>
	/// Set once a combo fits the shape; lifts the damage cut during the puzzle round and stops
	/// retaliation.
	/// </summary>
	bool canAttackThisRound;
	bool isEnemyAttacked;
	bool _needSameElement;

	GameObject effectGO;
	Texture effectTex;
	Vector2[] effectSquareUV;
	Vector2[] effectRectUV;
	Vector2[] effectRectRotatedUV;
	Material effectSquareMat;

	/// <summary>
	/// Parallel lists sharing indices: outline pieces, the holder each piece hangs under, and the
	/// per-piece velocity PhysicUpdate applies.
	/// </summary>
	List<Transform> periphery_T=new List<Transform>();
	List<Transform> parentList_T=new List<Transform>();
	List<Vector3> Force=new List<Vector3>();

	float _damagePercent;
	int _numTimeAttack;
	bool _useEnemyAttackValue;
	/// <summary>
	/// Pre-reduction damage summed since the last EndWholeRoundFunction; the retaliation base
	/// unless _useEnemyAttackValue is set.
	/// </summary>
	float accumulatedDamage;
	/// <summary>
	/// Negative disables it; zero or more switches retaliation to hits sized from this fraction of
	/// PlayerData.mMaxHP.
	/// </summary>
	float _isDamagePlayerPercent;

	public FixedShapeEA_V2(int difficulty, bool onlyCountLv2 = false, bool canDamageWithOver = false, bool needSameElement = false, float damagePercent = 0, int numTimeAttack = 1, bool useEnemyAttackValue = false, float isDamagePlayerPercent = -1)
	{
		_difficulty = difficulty;
		_onlyCountLv2 = onlyCountLv2;
		_canDamageWithOver = canDamageWithOver;
		_needSameElement = needSameElement;
		_damagePercent = damagePercent;
		_numTimeAttack = numTimeAttack;
		_useEnemyAttackValue = useEnemyAttackValue;
		_isDamagePlayerPercent = isDamagePlayerPercent;
	}

	/// <summary>
	/// Writes the length followed by each cell and advances saveArrayCounter by Length + 1; e.g.
	/// {3,4,5} writes 3,3,4,5.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = currentShape.Length;
		for (int a = 0; a < currentShape.Length; ++a)
			saveArray[saveArrayCounter++] = currentShape[a];	
	}

	/// <summary>
	/// Takes every element of saveArray as a cell and redraws the outline with that array as the
	/// override shape.
	/// </summary>
	public override void Load(int[] saveArray)
	{
		if (saveArray == null) return;

		currentShape = new int[saveArray.Length];
		for (int a = 0; a < saveArray.Length; ++a)
			currentShape[a] = saveArray[a];

		NewCurrentShape(currentShape);
	}

	/// <summary>
	/// Silver art when _canDamageWithOver, gold otherwise; with _needSameElement, elements 1 to 5
	/// pick an element-specific texture and any other value the plain one. An overrrideElement of
	/// -1 means the enemy's current element, and each call builds a fresh Material that DrawArrow
	/// fades in.
	/// </summary>
	void RefreshEffectTex(int overrrideElement = -1)
	{
		int element = overrrideElement == -1 ? _enemyInstance.GetElement() : overrrideElement;
		if(_canDamageWithOver)
		{
			if(_needSameElement)
			{
				switch(element)
				{
					case 1: effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_silver_water_T128_RGBA4");
						break;
					case 2: effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_silver_fire_T128_RGBA4");
						break;
					case 3: effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_silver_grass_T128_RGBA4");
						break;
					case 4: effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_silver_light_T128_RGBA4");
						break;
					case 5: effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_silver_dark_T128_RGBA4");
						break;
					default: effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_silver_T128_RGBA4");
						break;
				}
			}
			else
			{
				effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_silver_T128_RGBA4");
			}
		}
		else
		{
			if(_needSameElement)
			{
				switch(element)
				{
					case 1: effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_gold_water_T128_RGBA4");
						break;
					case 2: effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_gold_fire_T128_RGBA4");
						break;
					case 3: effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_gold_grass_T128_RGBA4");
						break;
					case 4: effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_gold_light_T128_RGBA4");
						break;
					case 5: effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_gold_dark_T128_RGBA4");
						break;
					default: effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_gold_T128_RGBA4");
						break;
				}
			}
			else
			{
				effectTex = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_gold_T128_RGBA4");
			}
		}
		effectSquareMat = new Material(ShaderLib.normalShader);
		effectSquareMat.mainTexture = effectTex;
	}

	protected override void _Activate()
	{
		// The instance is not kept; GetCurrentDifficultShape reaches a grid rotator only through
		// GridRotationCal.lastInstance.
		new GridRotationCal(6);

		_enemyInstance.DisplayBossIcon(IconIndex.ICON051);

		// These four handlers serve every variant; the two below only matter when retaliation is
		// enabled.
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;

		if(_damagePercent > 0)
		{
			SkillInstance.endWholeRoundEvent += EndWholeRoundFunction;
			SkillInstance.performEnemyAttackEvent += PerformEnemyAttackFunction;
		}

		RefreshEffectTex();

		// A different square region of the atlas is used when _onlyCountLv2 is set.
		if (!_onlyCountLv2)
			effectSquareUV = MaterialLib.GetUV(20.5f, 20, 33, 33, 128);
		else
			effectSquareUV = MaterialLib.GetUV(20.5f, 64, 33, 33, 128);
		effectRectUV = MaterialLib.GetUV(110.5f, 64.5f, 40, 129, 128);
		// Same corners with their order shifted by one, used for the horizontal edges in
		// DrawArrow.
		effectRectRotatedUV = new Vector2[] { effectRectUV[1], effectRectUV[2], effectRectUV[3], effectRectUV[0] };

		Puzzle.InitGetBorderObject();

		canAttackThisRound = false;
		// Without useNewEnemy, the shape is expected to arrive through Load.
		if (RestoreGameplay.useNewEnemy)
			NewCurrentShape();

		SkillInstance.skillChangeElementEvent += skillChangeElementEvent;
	}

	/// <summary>
	/// Keeps the current cells (refresh false) but redraws them with the texture of the new
	/// element.
	/// </summary>
	void skillChangeElementEvent(EnemyInstance enemyInstance, int element)
	{
		if (enemyInstance != _enemyInstance) return;
		NewCurrentShape(null, false, element);
	}

	protected override void _DeActivate()
	{
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;

		// Removing a handler that was never added does nothing, so these lines are harmless when
		// _damagePercent is 0.
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunction;
		SkillInstance.performEnemyAttackEvent -= PerformEnemyAttackFunction;

		SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;  

		UpdateControl.myEvent -= PhysicUpdate;
		UpdateControl.myEvent -= DisPLayUpdate;

		SkillInstance.skillChangeElementEvent -= skillChangeElementEvent;

		Object.Destroy(effectGO);
	}

	/// <summary>
	/// A void event handler cannot yield, so the timed hit sequence runs as a coroutine on
	/// CoroutineControl.
	/// </summary>
	void PerformEnemyAttackFunction()
	{
		CoroutineControl.instance.StartCoroutine(PerformEnemyAttackFunction2());
	}

	IEnumerator PerformEnemyAttackFunction2()
	{
		// Retaliates only if damage built up, the shape was not matched this round, and the enemy
		// is alive, not waiting to die and not hidden.
		if (accumulatedDamage > 0 && !canAttackThisRound && !_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
		{
			int tmpNumTimeAttack = _numTimeAttack;
			// A block on multipleAttack limits the sequence to one hit.
			if(EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.multipleAttack))
			{
				tmpNumTimeAttack = 1;
			}

			// Reserves time for the hits unless 0.4 s or more is already set; e.g. 3 hits give 0.2
			// * 3 + 0.2 = 0.8 s.
			if (Labyrinth.waitToPerformEnemyAttackTime < 0.4f)
				Labyrinth.waitToPerformEnemyAttackTime = 0.2f * tmpNumTimeAttack + 0.2f;

			if(_isDamagePlayerPercent >= 0)
			{
				
				// Adds one SetAbsoluteDamage subscription per hit; it writes the max-HP-based
				// value into the player damage and unsubscribes itself on its first non-testing
				// call.
				for (int i = 0; i < tmpNumTimeAttack; ++i)
				{
					SkillInstance.alterToPlayerDamage3Event += SetAbsoluteDamage;
					Labyrinth.instance.EnemyStartAttack(_enemyInstance, -_isDamagePlayerPercent * PlayerData.mMaxHP);
					yield return new WaitForSeconds(_enemyInstance.GetEnemyAttackEffect() == null ? 0.2f : _enemyInstance.GetEnemyAttackEffect().GetHitDelayTime() + 0.2f);
				}
			}
			else
			{
				// Base is the enemy's attack stat or the accumulated damage, times _damagePercent;
				// e.g. 10000 accumulated at 0.5 gives 5000.
				float damage = 0;
	            if(_useEnemyAttackValue)
	            {
	                damage = _enemyInstance.mData.mAttack * _damagePercent;
	            }
	            else
	            {
	                damage = accumulatedDamage * _damagePercent;
	            }

	            // HaveBlockedThisType fills entendValue, and each value scales the damage as a
	            // percentage; {50} turns 5000 into 2500, {50, 50} into 1250.
	            if(EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.retribute, ref entendValue))
	            {
		            for(int i = 0; i < entendValue.Length; ++i)
		            {
		                damage = damage * entendValue[i] / 100f;
		            }
		        }

				for (int i = 0; i < tmpNumTimeAttack; ++i)
				{
					Labyrinth.instance.EnemyStartAttack(_enemyInstance, damage);
					// Hits are spaced by the attack effect's hit delay plus 0.2 s, or 0.2 s when
					// there is no effect.
					yield return new WaitForSeconds(_enemyInstance.GetEnemyAttackEffect() == null ? 0.2f : _enemyInstance.GetEnemyAttackEffect().GetHitDelayTime() + 0.2f);
				}
			}
		}
	}

	void SetAbsoluteDamage(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		damage = -_isDamagePlayerPercent * PlayerData.mMaxHP;

		// Testing calls leave the handler attached so the real hit is still overridden.
		if(!isTesting)
		{
			SkillInstance.alterToPlayerDamage3Event -= SetAbsoluteDamage;
		}
	}

    /// <summary>
    /// Hooked only when _damagePercent &gt; 0; empties the retaliation pool and resets the shared
    /// wait time to -1 each whole round.
    /// </summary>
    void EndWholeRoundFunction()
    {
        accumulatedDamage = 0;
		Labyrinth.waitToPerformEnemyAttackTime = -1;   
    }

    int[] entendValue;
    void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oDamage, int elemet, EnemyInstance enemyInstance, bool isTesting, int attackType)
	{
		// Applies to this enemy unless the shape was matched and the puzzle round is in progress.
		if (enemyInstance == _enemyInstance && (!canAttackThisRound || !Puzzle.duringPuzzleRound))
		{
            // A positive rate, capped at 1, scales the hit instead of the hard cut; e.g. 5000 at
            // 0.3 lands as 1500 while 5000 is pooled.
            float modify = EnemyAttribute.GetModifyEnemeyAttributeRate(EnemyAttributeType.fixedShape);

            if (modify > 0)
            {
                if (modify >= 1)
                    modify = 1;

                // Testing passes only preview damage, so they must not grow the pool.
                if (!isTesting)
                    accumulatedDamage += damage;
                damage *=  modify;
            }
            else if (damage > 1)
			{
				// Without a positive rate, the hit is cut to 1 and the full amount is pooled; hits
				// of 1 or less pass unchanged and are not pooled.
				if (!isTesting)
					accumulatedDamage += damage;
				damage = 1;
			}
		}
	}

	void StartProcessPlayerRoundFunc()
	{
		Object.Destroy(effectGO);
	}

	/// <summary>
	/// The material is rebuilt before EndEffect clears the old pieces and lists, so DrawArrow
	/// appends to empty lists whose indices line up with Force. With refresh false, currentShape is
	/// kept; otherwise it becomes the override or a new random shape.
	/// </summary>
	void NewCurrentShape(int[] overrideShape = null, bool refresh = true, int overrrideElement = -1)
	{
        RefreshEffectTex(overrrideElement);

		EndEffect();

        Object.Destroy(effectGO);
		if (refresh)
		{
			if (overrideShape == null)
				currentShape = GetCurrentShape();
			else
				currentShape = overrideShape;
		}

		// GetborderPoint turns the cells into outline points, and DrawArrow joins each consecutive
		// pair with an edge.
		Vector3[] pos = Puzzle.GetborderPoint(currentShape);

		DrawArrow(pos);

		pos[0] = new Vector3(pos[0].x, pos[0].y, GUILib.getLayerZPos(GUIDepthLayer.projectile));
	}

	/// <summary>
	/// Combos with fewer gems than the shape never qualify, and once the shape is matched, later
	/// combos this round are ignored.
	/// </summary>
	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (currentShape.Length > numEaten) return;
		if (!canAttackThisRound)
		{
			int countMatch = 0;

			for (int i = 0; i < numEaten; ++i)
			{
				// With _needSameElement, only gems of the enemy's element count; with
				// _onlyCountLv2, gems of gemLv 1 are skipped as well.
				if (!_needSameElement || (_needSameElement && eatenGem[i].element == _enemyInstance.GetElement()))
				{
					if (_onlyCountLv2 && eatenGem[i].gemLv == 1) continue;
					// Maps world position to a cell; e.g. 2.4 rows down and 3.7 widths across
					// truncate to row 2, column 3, cell 15.
					int row_unit = (int)(-((eatenGem[i].myT.position.y + Puzzle.puzzleUpperPartWorldHeight) / Puzzle.puzzleWorldWidth));
					int column = (int)(eatenGem[i].myT.position.x / Puzzle.puzzleWorldWidth);
					// The int cast truncates toward zero, so a point just above the board would
					// land in row 0; forcing row -1 keeps it out of the shape.
					if (-((eatenGem[i].myT.position.y + Puzzle.puzzleUpperPartWorldHeight) / Puzzle.puzzleWorldWidth) < 0) row_unit = -1;
					int newVal = row_unit * 6 + column;

					// A gem counts at most once, at the first shape cell it equals.
					for (int j = 0; j < currentShape.Length; ++j)
					{
						if (newVal == currentShape[j])
						{
							countMatch += 1;
							break;
						}
					}
				}
			}


			// Over mode needs at least as many matching gems as shape cells, with extra gems
			// allowed; e.g. a 7-gem combo covering all 6 cells passes.
			if (_canDamageWithOver)
			{
				if (countMatch >= currentShape.Length)
				{
					canAttackThisRound = true;
					PhysicDown(pos);
				}
			}
			else
			{
				// Exact mode needs every gem of the combo to match, so any skipped or outside gem
				// fails it; the same 7-gem combo fails, while 6 gems on the 6 cells pass.
				if (countMatch == numEaten)
				{
					canAttackThisRound = true;
					PhysicDown(pos);
				}
			}
		}
	}

	/// <summary>
	/// Pushes each outline piece away from the combo centre with random jitter, scaled by 1/10;
	/// e.g. a piece 2 units right with no jitter gets x 0.2.
	/// </summary>
	void PhysicDown(Vector3 centerPos)
	{
		Force = new List<Vector3>();
		for (int i = 0; i < periphery_T.Count; ++i)
		{
			float x, y;
			x = periphery_T[i].position.x - centerPos.x + Random.Range(-1.0f, 1.0f);
			y = periphery_T[i].position.y - centerPos.y + Random.Range(0.0f, 1.0f);
			Force.Add(new Vector3(x / 10, y / 10, 0));
		}
		UpdateControl.myEvent += PhysicUpdate;
		CoroutineControl.instance.StartCoroutine(StopPhysicUpdate());
	}

	/// <summary>
	/// Holders move at Force * 30 per second while gravity lowers Force.y by 1 per second, and
	/// pieces spin at Force.x * -6000 degrees per second; x 0.2 gives 6 units and -1200 degrees per
	/// second.
	/// </summary>
	void PhysicUpdate()
	{
		for (int i = 0; i < periphery_T.Count; ++i)
		{
			Force[i] -= new Vector3(0, Time.deltaTime, 0);                                                                  //施加重力
			parentList_T[i].Translate(Force[i].x * Time.deltaTime * 30, Force[i].y * Time.deltaTime * 30, 0);              //移動！
			periphery_T[i].Rotate(0, 0, Force[i].x * Time.deltaTime * -6000);                                               //旋轉
		}
	}

	IEnumerator StopPhysicUpdate()                                                             //一秒鐘后收工
	{
		yield return CoroutineControl.wait1;
		UpdateControl.myEvent -= PhysicUpdate;
	}

	/// <summary>
	/// Clearing the lists matters because DrawArrow appends holders to parentList_T without
	/// resetting it, and PhysicUpdate indexes all three lists together.
	/// </summary>
	void EndEffect()
	{
		UpdateControl.myEvent -= PhysicUpdate;
		if (periphery_T.Count > 0)
		{
			periphery_T.Clear();
		}
		if (Force.Count > 0)
			Force.Clear();
		if (parentList_T.Count > 0)
			parentList_T.Clear();
		canAttackThisRound = false;
		Object.Destroy(effectGO);
	}

	/// <summary>
	/// Takes one of three 7-cell templates from a 3x3 box, offsets it, rotates it through
	/// GridRotationCal.lastInstance by a random step, and shifts it back a row if any cell exceeds
	/// 29.
	/// </summary>
	int[] GetCurrentDifficultShape()
	{
		// The second template fills two of the three slots.
		int[][] shapeList = new int[3][]
		{
			new int[7]{ 0, 1, 2, 7, 12, 13, 14 },
			new int[7]{ 0, 6, 12, 13, 2, 8, 14 },

			new int[7]{ 0, 6, 12, 13, 2, 8, 14 }
		};

		int move_x = RandLib.Range(0, 4, 1);
		int move_y = RandLib.Range(0, 3, 1);
		// e.g. move_x 2 and move_y 1 give 8, turning {0,1,2,7,12,13,14} into {8,9,10,15,20,21,22}.
		int initalPos = move_x + move_y * 6;

		int[] shape = shapeList[RandLib.Range(0, shapeList.Length, 1)];
		// The templates are rebuilt on each call, so adding the offset in place does not carry
		// into later calls.
		for (int a = 0; a < shape.Length; ++a)
			shape[a] += initalPos;


		shape = GridRotationCal.lastInstance.Rotate(shape, RandLib.Range(0, 4, 1));

		//move down
		for (int a = 0; a < shape.Length; ++a)
			if (shape[a] > 29)
			{
				// One subtraction of 6 moves every cell back one row, and only the first cell over
				// 29 triggers it.
				for (int b = 0; b < shape.Length; b++)
					shape[b] -= 6;
				break;
			}

		return shape;
	}

	/// <summary>
	/// Of ten outcomes, 0 gives a full row, 1 a five-cell column, and the rest a cross of one
	/// column and one row inside a 3x3 box.
	/// </summary>
	int[] GetCurrentShapeSimple()
	{
		switch (RandLib.Range(0, 10, 1))
		{
			case 0:
				{
					int YAxis = RandLib.Range(0, 5, 1) * 6;
					return new int[] { YAxis, YAxis + 1, YAxis + 2, YAxis + 3, YAxis + 4, YAxis + 5 };
				}
			case 1:
				{
					int XAxis = RandLib.Range(0, 6, 1);
					return new int[] { XAxis, XAxis + 6, XAxis + 12, XAxis + 18, XAxis + 24 };
				}
			default:
				{
					// val marks cells of the 3x3 box, so the cell where the chosen column and row
					// meet is counted once.
					bool[] val = new bool[9];
					int move_x = RandLib.Range(0, 4, 1);
					int move_y = RandLib.Range(0, 3, 1);
					int counter = 0;
					bool[] xRow = new bool[3] { false, false, false },
						yRow = new bool[3] { false, false, false };
					int rand = RandLib.Range(0, 3, 1);
					xRow[rand] = true;
					rand = RandLib.Range(0, 3, 1);
					yRow[rand] = true;

					for (int i = 0; i < 3; ++i)
					{
						if (xRow[i])
						{
							val[i] = true;
							val[3 + i] = true;
							val[6 + i] = true;
						}
					}

					for (int i = 0; i < 3; ++i)
					{
						if (yRow[i])
						{
							val[i * 3] = true;
							val[i * 3 + 1] = true;
							val[i * 3 + 2] = true;
						}
					}

					for (int i = 0; i < 9; ++i)
						if (val[i])
							counter++;

					int count = 0;
					int[] newArray = new int[counter];

					for (int i = 0; i < 9; ++i)
					{
						if (val[i])
						{
							int column = i % 3;
							int row_unit = i / 3;
							// e.g. column 1, row 0, move_x 2 and move_y 1 yield {8,9,10,15,21}, a
							// T.
							newArray[count++] = (move_y + row_unit) * 6 + (move_x + column);
						}
					}
					return newArray;
				}
		}
	}


	int[] GetCurrentShape()
	{
		// Difficulty 1 or 3 uses the simple set and 4 or more the template set; any other value, 2
		// included, uses the ten-way choice below.
		if (_difficulty == 1 || _difficulty == 3)
		{
			return GetCurrentShapeSimple();
		}

		if (_difficulty >= 4)
			return GetCurrentDifficultShape();


		switch (RandLib.Range(0, 10, 1))
		{
			case 0:
				{
					int YAxis = RandLib.Range(0, 5, 1) * 6;
					return new int[] { YAxis, YAxis + 1, YAxis + 2, YAxis + 3, YAxis + 4, YAxis + 5 };
				}
			case 1:
				{
					int XAxis = RandLib.Range(0, 6, 1);
					return new int[] { XAxis, XAxis + 6, XAxis + 12, XAxis + 18, XAxis + 24 };
				}
			case 2:
				{
					// Two vertical 3-cell bars in adjacent columns at different heights, with
					// XAxis bumped on a tie; e.g. moveTo 0, YAxis 1 and XAxis 1 bumped to 2 give
					// {6,12,18,13,19,25}.
					int moveTo = RandLib.Range(0, 5, 1);
					int YAxis = RandLib.Range(0, 3, 1);
					int XAxis = RandLib.Range(0, 2, 1);
					if (YAxis == XAxis) XAxis += 1;
					return new int[] { moveTo + YAxis * 6, 6 + moveTo + YAxis * 6, 12 + moveTo + YAxis * 6, 1 + moveTo + XAxis * 6, 1 + 6 + moveTo + XAxis * 6, 1 + 12 + moveTo + XAxis * 6 };
				}
			case 3:
				{
					// Two horizontal 3-cell bars in adjacent rows that start at different columns;
					// e.g. all zero with XAxis1 bumped to 1 gives {0,1,2,7,8,9}.
					int YAxis = RandLib.Range(0, 4, 1) * 6;
					int XAxis = RandLib.Range(0, 3, 1);
					int XAxis1 = RandLib.Range(0, 2, 1);
					if (XAxis == XAxis1) XAxis1 += 1;
					int randSide = RandLib.Range(0, 2, 1);
					return new int[] { YAxis + XAxis + randSide, YAxis + 1 + XAxis + randSide, YAxis + 2 + XAxis + randSide, YAxis + 6 + XAxis1 + randSide, YAxis + 6 + 1 + XAxis1 + randSide, YAxis + 6 + 2 + XAxis1 + randSide };
				}
			case 4:
				{
					// A column and a row inside a 4x4 box; flip decides which one gets a fourth
					// cell, and val keeps their shared cell once.
					bool[] val = new bool[16];
					int move_x = RandLib.Range(0, 3, 1);
					int move_y = RandLib.Range(0, 2, 1);
					int counter = 0;
					bool flip = RandLib.Bool(1);
					int rand = RandLib.Range(0, 4, 1);
					int rand1 = RandLib.Range(0, 4, 1);

					val[rand] = true;
					val[rand + 4] = true;
					val[rand + 8] = true;
					if (flip) val[rand + 12] = true;

					val[rand1 * 4] = true;
					val[rand1 * 4 + 1] = true;
					val[rand1 * 4 + 2] = true;
					if (!flip) val[rand1 * 4 + 3] = true;

					for (int i = 0; i < 16; ++i)
						if (val[i])
							counter++;

					int count = 0;
					int[] newArray = new int[counter];

					for (int i = 0; i < 16; ++i)
					{
						if (val[i])
						{
							int column = i % 4;
							int row_unit = i / 4;
							newArray[count++] = (move_y + row_unit) * 6 + (move_x + column);
						}
					}
					return newArray;

				}
			default:
				{
					bool[] val = new bool[9];
					int move_x = RandLib.Range(0, 4, 1);
					int move_y = RandLib.Range(0, 3, 1);
					int counter = 0;
					bool[] xRow = new bool[3] { false, false, false },
						yRow = new bool[3] { false, false, false };
					// Like the simple cross, but it may add a second column, and only when it does
					// not, a second row; a second pick equal to the first adds nothing.
					bool middle = false;
					int rand = RandLib.Range(0, 3, 1);
					xRow[rand] = true;

					rand = RandLib.Range(0, 7, 1);
					if (rand <= 2)
					{
						middle = true;
						xRow[rand] = true;
					}

					rand = RandLib.Range(0, 3, 1);
					yRow[rand] = true;
					if (!middle)
					{
						rand = RandLib.Range(0, 5, 1);
						if (rand <= 2)
							yRow[rand] = true;
					}

					for (int i = 0; i < 3; ++i)
					{
						if (xRow[i])
						{
							val[i] = true;
							val[3 + i] = true;
							val[6 + i] = true;
						}
					}

					for (int i = 0; i < 3; ++i)
					{
						if (yRow[i])
						{
							val[i * 3] = true;
							val[i * 3 + 1] = true;
							val[i * 3 + 2] = true;
						}
					}

					for (int i = 0; i < 9; ++i)
						if (val[i])
							counter++;

					int count = 0;
					int[] newArray = new int[counter];

					for (int i = 0; i < 9; ++i)
					{
						if (val[i])
						{
							int column = i % 3;
							int row_unit = i / 3;
							newArray[count++] = (move_y + row_unit) * 6 + (move_x + column);
						}
					}
					return newArray;
				}
		}
	}

    void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
	{
		// Records that this enemy attacked, which lets EndWholeRoundFunc replace the shape even
		// without a match.
		if (_enemyInstance == enemyInstance)
			isEnemyAttacked = true;
	}

	void EndWholeRoundFunc()
	{
		// The shape changes only after the player moved or reduceEnemyRound is set, and only if it
		// was matched or the enemy attacked.
		if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
		{
			if (canAttackThisRound || isEnemyAttacked)
			{
				NewCurrentShape();
				canAttackThisRound = false;
				isEnemyAttacked = false;
			}
		}
	}

	/// <summary>
	/// For each consecutive pair of border points, places a square at the first point and an edge
	/// bar at the midpoint, vertical when the x values match and horizontal with the rotated UVs
	/// otherwise. effectT is centred on the average piece position, each piece gets its own holder
	/// under it so PhysicUpdate can move holders while pieces spin, and the outline starts at scale
	/// 1.3 and fully transparent.
	/// </summary>
	public void DrawArrow(Vector3[] pos)
	{
        effectGO = new GameObject();
        effectT = effectGO.transform;
        Transform t;
        GameObject newgo;

        float sx = 0;
		float sy = 0;

		timeCount = 0;

		// Unhooked first so a redraw does not leave two animation handlers registered.
		UpdateControl.myEvent -= DisPLayUpdate;

		effectSquareMat.color = new Color(1, 1, 1, 0);
		periphery_T = new List<Transform>();

		for (int i = 0; i < pos.Length - 1; ++i)
		{
			newgo = CreateRect.Create(0.08f, effectSquareMat, effectSquareUV);
			newgo.layer = 8;
			t = newgo.transform;
			t.position = pos[i];
			periphery_T.Add(t);
			t.Translate(0, 0, -0.1f);
			sx += t.position.x;
			sy += t.position.y;
			if (Mathf.Approximately(pos[i].x, pos[i + 1].x))
            {
				newgo = CreateRect.Create(0.08f, Mathf.Abs(pos[i].y - pos[i + 1].y) / 2f - (0.08f / 1.2f), effectSquareMat, effectRectUV, 64);
            }
			else
            {
				newgo = CreateRect.Create(Mathf.Abs(pos[i].x - pos[i + 1].x) / 2f - (0.08f / 1.2f), 0.08f, effectSquareMat, effectRectRotatedUV, 64);
            }

            newgo.layer = 8;
            t = newgo.transform;
            t.position = (pos[i] + pos[i + 1]) / 2;
            periphery_T.Add(t);
			sx += t.position.x;
			sy += t.position.y;
		}
		// Averages over all 2 * (pos.Length - 1) pieces, so at least two border points are needed.
		effectT.position += new Vector3(sx / periphery_T.Count, sy / periphery_T.Count, periphery_T[0].position.z);

		for (int i = 0; i < periphery_T.Count; ++i)
		{
			Transform f = new GameObject().transform;
			f.position = periphery_T[i].position;
			periphery_T[i].parent = f;
			f.Translate(0, 0, 10);
			f.parent = effectT;
			parentList_T.Add(f);
		}

		effectT.localScale = new Vector3(1.3f, 1.3f, 1.3f);
		effectT.position = new Vector3(effectT.position.x, effectT.position.y, -14.3f);

		UpdateControl.myEvent += DisPLayUpdate;
	}

    Transform effectT;
    float timeCount;
	/// <summary>
	/// Over 0.3 s, the scale falls from 1.3 to 1.0 and alpha rises as timeCount * 3; e.g. at 0.1 s,
	/// scale 1.2 and alpha 0.3. The clamped last frame leaves alpha at 0.9, then the handler
	/// unhooks itself and resets timeCount.
	/// </summary>
	void DisPLayUpdate()
	{
		timeCount += Time.deltaTime;
		if (timeCount < 0.3)
			effectT.localScale = new Vector3(1.3f, 1.3f, 1.3f) - new Vector3(timeCount, timeCount, timeCount);
		else if (timeCount > 0.3f)
		{
			timeCount = 0.3f;
			effectT.localScale = new Vector3(1.3f, 1.3f, 1.3f) - new Vector3(timeCount, timeCount, timeCount);
		}

		if (timeCount * 3 < 1)
			effectSquareMat.color = new Color(1, 1, 1, timeCount * 3);
		else
			effectSquareMat.color = new Color(1, 1, 1, 1);

		if (timeCount >= 0.3f)
		{
			UpdateControl.myEvent -= DisPLayUpdate;
			timeCount = 0;
		}
	}
}
