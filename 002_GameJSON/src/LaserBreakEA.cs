/*
 * Implements an enemy attribute that draws a laser across one board row or column and reacts when
 * the player drags a gem through that line. The constructor or `Init` picks the line, and `Init`
 * spawns the laser and subscribes `MoveGemFunc` to gem movement and `LaserUpdate` to the per-frame
 * event. A hit can cost HP, end the player's move and activate a skill outcome that is deactivated
 * at the end of the round. When a per-round orientation table is given, each whole-round end fades
 * the laser out through `LaserDestoryUpdate`, which then calls `Init` again to place a new one
 * while the enemy still has HP.
 */
using UnityEngine;

public class LaserBreakEA : NewEnemyAttribute
{
	/// <summary>
	/// Indices of the laser lines, holding rows when horizontal and columns when vertical; `Save`
	/// writes these out and `Init` reads the first entry to place the laser.
	/// </summary>
	private int[]	_column;
	private bool    _isHonrizontal;
	private bool    _stopMove;

	private readonly float _damageHPPercent;

	private int     numOfRandomCol;
	private Vector3[]   lowerYPos;
    private GameObject extra3LineMucusGroup;

    private bool    _firstAndLastLineOnly;
    private SkillOutcome _skillOutcome;
    private bool    _initAnyway;

    // Laser
    GameObject laserHitEffect = Resources.Load<GameObject>("LaserBreak_EA/LaserHitEffect") as GameObject;
    GameObject Laser_H = Resources.Load<GameObject>("LaserBreak_EA/Laser_H") as GameObject;
    GameObject Laser_V = Resources.Load<GameObject>("LaserBreak_EA/Laser_V") as GameObject;
    GameObject laser;
    Material laser_Mat;
    float alpha;
    private Vector3[] topGemPos = new Vector3[6];

    /// <summary>
    /// With a null `column`, one line is picked at random and weighted; `randomOneLine` then
    /// reduces any given list to a single entry chosen uniformly.
    /// </summary>
    public LaserBreakEA (int[] column, bool[] honrizontalPerRound, bool isHonrizontal= false, bool stopMove= false, float damageHPPercent= 0, SkillOutcome skillOutcome= null, bool initAnyway= false, bool  randomOneLine= false, bool firstAndLastLineOnly= false)
	{
		if (column == null)
		{
			numOfRandomCol     = 1;
			_column = new int[numOfRandomCol];
			for (int i= 0; i < _column.Length; i++)
			{
				if (firstAndLastLineOnly)
				{
					// Picks either the first line (0) or the last one: the last row of the
					// 5-row band when horizontal, column 5 when vertical.
					_column[i]	= RandLib.Range(0, 2, weightIndex: 1) > 0? (isHonrizontal)? 4: 5: 0;
				}
				else
				{
					// Rows range over the 5-row band; columns always over the 6 board columns.
					_column[i]	= RandLib.Range(0, (isHonrizontal)? 5: 6, weightIndex: 1);
				}
			}
		}
		else
		{
			_column			= column;
		}

        if(randomOneLine)
        {
            _column = new int[1] { _column[Random.Range(0, _column.Length)] };
        }

		_honrizontalPerRound			= honrizontalPerRound;
		_damageHPPercent			    = damageHPPercent;
		_isHonrizontal				    = isHonrizontal;
		_stopMove					    = stopMove;
		_skillOutcome				    = skillOutcome;
		_initAnyway					    = initAnyway;
		_firstAndLastLineOnly		    = firstAndLastLineOnly;
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON209);

		// `Init` only runs here when the flag or `_initAnyway` is set; otherwise `Load` triggers
		// it.
		if (RestoreGameplay.useNewEnemy || _initAnyway)
		{
			Init();
		}

		if (_honrizontalPerRound != null)
		{
			SkillInstance.endWholeRoundEvent += EndWholeRound;
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// The layout is the length followed by each index, so a save of {2} writes 1, 2.
		saveArray[saveArrayCounter++]	= _column.Length;
		for (int i= 0; i < _column.Length; i++)
		{
			saveArray[saveArrayCounter++]	= _column[i];
		}
	}

	public override void Load(int[] saveArray)
	{
		if (saveArray != null)
		{
			// Values are copied by position into the existing `_column` array, so its length comes
			// from construction, not from the saved data.
			for (int i= 0; i < _column.Length; i++)
			{
				_column[i]	= saveArray[i];
			}
		}

		Init();
	}

	private bool inited;
	private int _lastRound;
	private bool[] _honrizontalPerRound;
	private void     Init()
	{
		// `RemoveEffect` clears this guard so the laser can be rebuilt for a new round.
		if (inited)
			return;
		inited = true;

        alpha = 1;
        if (_honrizontalPerRound != null)
        {
            // If the round table has no entry for the current ready round, no laser is created,
            // but `inited` stays true.
            if(_honrizontalPerRound.Length < _enemyInstance.mData.mReadyRound + 1)
            {
                return;
            }
            _lastRound = _enemyInstance.mData.mReadyRound;
            _isHonrizontal = _honrizontalPerRound[_enemyInstance.mData.mReadyRound];
            numOfRandomCol = 1;
            _column = new int[numOfRandomCol];
            for (int i = 0; i < _column.Length; i++)
            {
                if (_firstAndLastLineOnly)
                {
                    _column[i] = RandLib.Range(0, 2, weightIndex: 1) > 0 ? _isHonrizontal ? 4 : 5 : 0;
                }
                else
                {
                    _column[i] = RandLib.Range(0, _isHonrizontal ? 5 : 6, weightIndex: 1);
                }
            }
        }

        // On boards taller than five rows, horizontal lines are shifted down by three rows.
        int offsetXorY = Puzzle.vertLineCount <= 5 ? 0 : 3;
        // The spawn gem index is `(row + offset) * 6` when horizontal, which is the first gem of
        // that row, or the column index when vertical, which is a gem in row 0. For example, row 2
        // on an 8-row board gives gem 30. The half-width shift moves the laser left or up to the
        // board's edge.
        laser = Object.Instantiate(_isHonrizontal ? Laser_H : Laser_V, PuzzleGem.positions[(_column[0] + (_isHonrizontal ? offsetXorY : 0)) * (_isHonrizontal ? 6 : 1)] + new Vector3(_isHonrizontal ? -Puzzle.puzzleWorldWidth / 2f : 0f, _isHonrizontal ? 0f : Puzzle.puzzleWorldWidth / 2f, -0.3f), _isHonrizontal ? Quaternion.Euler(new Vector3(0f, 0f, 90f)) : Quaternion.identity) as GameObject;
        // All child renderers share one copied material, so the later tint and texture scrolling
        // apply to the whole laser at once.
        laser_Mat = new Material(laser.GetComponent<Renderer>().material);
        laser_Mat.color = new Color(0.6f, 0.6f, 0.6f, 0.6f);
        foreach (var r in laser.GetComponentsInChildren<Renderer>())
        {
            r.material = laser_Mat;
        }
        if (laser.name == "Laser_V(Clone)")
        {
            laser.transform.parent = Labyrinth.newHPBarT;
        }
        else
        {
            laser.transform.parent = RestoreGameplay.gameObjectDestoryEachGameT;
        }

        // Removing the handler before adding it keeps a repeated `Init` from subscribing it twice.
        SkillInstance.movingGemEvent -= MoveGemFunc;
		SkillInstance.movingGemEvent += MoveGemFunc;
        UpdateControl.myEvent += LaserUpdate;
    }

	private void EndWholeRound()
	{
        RemoveEffect();
    }

	protected override void _DeActivate()
	{
		SkillInstance.movingGemEvent -= MoveGemFunc;
		if (_honrizontalPerRound != null)
		{
			SkillInstance.endWholeRoundEvent -= EndWholeRound;
		}

		ForceRemoveEffect();
	}

	private void MoveGemFunc(int xIndex, int yIndex, ref bool instantStop)
	{
		// A disabled time bar means the move has already been stopped, which keeps one drag from
		// triggering the laser several times.
		if (!Puzzle.timeBar.enabled ||  (_honrizontalPerRound != null 
                                        && _honrizontalPerRound.Length < _enemyInstance.mData.mReadyRound + 1))
		{ 
			return;
		}

		// Stored rows are temporarily offset to match board rows on tall boards and are restored
		// after the check. For example, with 8 rows, row 2 is tested as `yIndex` 5.
		if (Puzzle.vertLineCount > 5 && _isHonrizontal)
		{
			for (int i= 0; i < _column.Length; i++)
			{
				_column[i]	+= Puzzle.vertLineCount - 5;
			}
		}

		if ((!_isHonrizontal && System.Array.IndexOf(_column, xIndex) != -1) 
            || (_isHonrizontal && System.Array.IndexOf(_column, yIndex) != -1))
		{
			if (_damageHPPercent != 0)
			{
				Hurt(ref instantStop);
			}
			if (_stopMove)
			{
				StopMove(ref instantStop);
				if (_skillOutcome != null)
				{
					_skillOutcome.Activate(null, null);
					// This handler removes itself after one call, so the outcome lasts until the
					// current whole round ends.
					SkillInstance.endWholeRoundEvent	+= EndWholeRoundForSkillOutcome;
				}
			}

            // The gem index uses six gems per row, matching the layout used when the laser was
            // spawned.
            GameObject laserHitEffectT = Object.Instantiate(laserHitEffect, Puzzle.instance.puzzleGems[yIndex* 6 + xIndex].myT.position, Quaternion.Euler(315, 180, 180)) as GameObject;
            Object.Destroy(laserHitEffectT, 1);
            AudioController.sfx.Play(Sound1.instance.middleAttackEffect[2], stopAllSameAudio: true);
        }

		if (Puzzle.vertLineCount > 5 && _isHonrizontal)
		{
			for (int i= 0; i < _column.Length; i++)
			{
				_column[i]	-= Puzzle.vertLineCount - 5;
			}
		}
	}

	private void Hurt(ref bool instantStop)
	{
		// The amount is a fraction of maximum HP. For example, 0.1 with a maximum of 1000 passes
		// -100.
		Labyrinth.instance.MinusPlayerHP(-_damageHPPercent* PlayerData.mMaxHP);
		if (PlayerData.mCurrentHP <= 0)
		{
			// A negative time left, together with `StopMove`, ends the player's turn once HP
			// reaches zero.
			Puzzle.timeBar.timeLeft	= -1;
			Labyrinth.playerDamageDisplayHandler.EndAllDamage();
		}

		if (PlayerData.mCurrentHP <= 0)
		{
			StopMove(ref instantStop);
		}
	}

	private void StopMove(ref bool instantStop)
	{
		// Setting `instantStop` tells the caller to halt the drag. Disabling the time bar makes
		// later `MoveGemFunc` calls return early.
		instantStop			= true;
		Puzzle.timeBar.enabled	= false;
		CoroutineControl.instance.StartCoroutine(EndTime());
	}
	private System.Collections.IEnumerator EndTime()
	{
		// The round is ended one frame later, after the current movement handling has finished.
		yield return new WaitForEndOfFrame();

		Puzzle.instance.endPlayerRoundFromTimeBar();
	}

    void LaserDestoryUpdate()
    {
        // Alpha falls by 1.5 per second, so the fade lasts about 0.67 s. Scaling by 0.6 starts the
        // fade at the laser's initial 0.6 alpha.
        alpha -= Time.deltaTime* 1.5f;
        laser_Mat.SetColor("_TintColor", new Color(laser_Mat.color.r, laser_Mat.color.g, laser_Mat.color.b, alpha * 0.6f));
        if(alpha <= 0)
        {
            Object.Destroy(laser);
            UpdateControl.myEvent -= LaserDestoryUpdate;
            UpdateControl.myEvent -= LaserUpdate;

            // This rebuild follows `RemoveEffect` having cleared `inited`; a dead enemy gets no
            // new laser.
            if (_honrizontalPerRound != null && _enemyInstance != null && _enemyInstance.mData.mCurrentHP > 0)
            {
                Init();
            }
        }
    }

    void LaserUpdate()
    {
        // Scrolling the texture vertically with time animates the beam.
        laser_Mat.SetTextureOffset("_MainTex", new Vector2(0, Time.time));
    }

    void ForceRemoveEffect()
    {
        if(laser != null)
        {
            laser.transform.parent = RestoreGameplay.gameObjectDestoryEachGameT;
            UpdateControl.myEvent += LaserDestoryUpdate;
        }
    }

    void RemoveEffect()
    {
        // When the enemy is gone or the game is lost, the laser only fades out and no new line is
        // chosen.
        if (_enemyInstance == null || _enemyInstance.mData.mCurrentHP <= 0 || RestoreGameplay.gameState == GameState.LOSE)
        {
            if (laser != null)
            {
                laser.transform.parent = RestoreGameplay.gameObjectDestoryEachGameT;
                UpdateControl.myEvent += LaserDestoryUpdate;
            }
            return;
        }

        // If the player has not moved this round, the current laser and line stay in place.
        if (!Puzzle.protectedData.haveMoved && _enemyInstance != null)
        {
            return;
        }

		inited = false;
        SkillInstance.movingGemEvent -= MoveGemFunc;

        if (laser != null)
        {
            UpdateControl.myEvent += LaserDestoryUpdate;
            if (_honrizontalPerRound != null)
            {
                if (_honrizontalPerRound.Length >= _enemyInstance.mData.mReadyRound + 1)
                {
                    numOfRandomCol = 1;
                    _column = new int[numOfRandomCol];
                    // Change location for next round
                    if (_honrizontalPerRound[_enemyInstance.mData.mReadyRound])
                    {
                        if (_firstAndLastLineOnly)
                        {
                            _column[0] = RandLib.Range(0, 2, weightIndex: 1) > 0 ? 4 : 0;
                        }
                        else
                        {
                            _column[0] = RandLib.Range(0, 5, weightIndex: 1);
                        }
                    }
                    else
                    {
                        if (_firstAndLastLineOnly)
                        {
                            _column[0] = RandLib.Range(0, 2, weightIndex: 1) > 0 ? 5 : 0;
                        }
                        else
                        {
                            _column[0] = RandLib.Range(0, 6, weightIndex: 1);
                        }
                    }
                }

                if (System.Array.IndexOf(_honrizontalPerRound, _lastRound) != -1)
                {
                    GameObject mucusT = SkillInstance.AddBlock();
                    Object.Destroy(mucusT, 0.75f);
                }
            }
        }
            else
            {
                // With no laser present, `Init` runs directly, because there is nothing to fade
                // before rebuilding.
                Init();
            }
    }

	private void EndWholeRoundForSkillOutcome()
	{
		if (_skillOutcome != null)
		{
			_skillOutcome.DeActivate();
		}
		SkillInstance.endWholeRoundEvent	-= EndWholeRoundForSkillOutcome;
	}
}
