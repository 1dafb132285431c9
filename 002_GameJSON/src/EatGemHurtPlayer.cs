/*
 * Punishes the player for eating gems of one element, in one of two modes chosen at construction.
 * In the default mode, eaten level-1 and level-2 gems are counted. At round end or on a successful
 * retry, the counts become capped damage measured against the player's max HP. In recovery mode,
 * matching board gems are tagged with a cloned HurtByRecoveryStatus, new drops are flagged through
 * Puzzle.protectedData, and positive player HP changes are cancelled. _Activate subscribes four
 * handlers, and _DeActivate removes them, clears the flags and deactivates every tag it finds.
 */
using UnityEngine;

public class EatGemHurtPlayer : NewEnemyAttribute
{
	/// <summary>
	/// Each tuning value and counter is kept in a wrapper object and reached only through the
	/// property after it, so the rest of the class reads plain floats and ints.
	/// </summary>
	private OBDEZA.MFloatParam _e_lv1DamagePercent = new OBDEZA.MFloatParam();
	protected float _lv1DamagePercent
	{
		get { return _e_lv1DamagePercent.Value; }
		set { _e_lv1DamagePercent.Value = value; }
	}
	private OBDEZA.MFloatParam _e_lv2DamagePercent = new OBDEZA.MFloatParam();
	protected float _lv2DamagePercent
	{
		get { return _e_lv2DamagePercent.Value; }
		set { _e_lv2DamagePercent.Value = value; }
	}
	private OBDEZA.MFloatParam _e_maxPercent = new OBDEZA.MFloatParam();
	protected float _maxPercent
	{
		get { return _e_maxPercent.Value; }
		set { _e_maxPercent.Value = value; }
	}
	private OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
	private int _element
	{
		get { return _e_element.Value; }
		set { _e_element.Value = value; }
	}
	private OBDEZA.MIntParam _e_lv1Count = new OBDEZA.MIntParam();
	protected int _lv1Count
	{
		get { return _e_lv1Count.Value; }
		set { _e_lv1Count.Value = value; }
	}
	private OBDEZA.MIntParam _e_lv2Count = new OBDEZA.MIntParam();
	protected int _lv2Count
	{
		get { return _e_lv2Count.Value; }
		set { _e_lv2Count.Value = value; }
	}

    /// <summary>
    /// When set, DeActivate calls _DeActivate itself before handing over to the base class.
    /// </summary>
    private bool _useAsWaveSkill;
    

    private bool _damageBasedOnPlayerRecovery;
    /// <summary>
    /// Template status, assigned only in recovery mode. Every tagged gem receives its own MyClone
    /// copy of it.
    /// </summary>
    private GemStatus _hurtByRecoveryStatus;

    public EatGemHurtPlayer(int element, float lv1DamagePercent, float lv2DamagePercent, float maxPercent, bool damageBasedOnRecoveryRate = false, bool useAsWaveSkill = false, int waveSkillid = 0)
    {
		// The prefab is loaded on every construction and instantiated beside the HP bar in
		// _Activate.
		HpBarEffectPrefab = Resources.Load ("BossPoisonHPEffectPURPLE") as GameObject;
        // A zero id leaves WaveSkillIconId untouched even when useAsWaveSkill is true.
        if (useAsWaveSkill && waveSkillid != 0)
        {
            WaveSkillIconId = waveSkillid;
        }
        _element = element;
        _lv1DamagePercent = lv1DamagePercent;
        _lv2DamagePercent = lv2DamagePercent;
        _maxPercent = maxPercent;

        _useAsWaveSkill = useAsWaveSkill;

        _damageBasedOnPlayerRecovery = damageBasedOnRecoveryRate;
        if (_damageBasedOnPlayerRecovery)
        {
            // In recovery mode, the level-1 percentage is the only rate handed to the status; the
            // level-2 and maximum values play no part in it.
            _hurtByRecoveryStatus = new HurtByRecoveryStatus(_lv1DamagePercent);
        }
    }

	public GameObject HpBarEffectPrefab;
	public GameObject HpBarEffectInstance;

    protected override void _Activate()
    {
		// The effect takes x and y from the HP recover effect and sits 0.1 in front of the HP bar
		// on z, then is parented to the bar.
		HpBarEffectInstance = UnityEngine.Object.Instantiate (HpBarEffectPrefab, new Vector3 (Labyrinth.instance.HPRecoverEffect.transform.position.x, Labyrinth.instance.HPRecoverEffect.transform.position.y, Labyrinth.newHPBarT.position.z - .1f), Quaternion.identity) as GameObject;
		HpBarEffectInstance.transform.parent = Labyrinth.newHPBarT;
        SkillInstance.retrySuccessEvent += RetrySuccessFunc;
        SkillInstance.endWholeRoundEvent += EndRound;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.alterPlayerHPEvent += AlterPlayerHPFunc;
        // These three fields mark that dropped gems should carry the tag; _DeActivate resets them
        // to false, -1 and -1.
        if (_damageBasedOnPlayerRecovery)
        {
            Puzzle.protectedData.mustDropHurtByRecovery = true;
            Puzzle.protectedData.mustDropHurtByRecoveryElement = _element;
            Puzzle.protectedData.mustDropHurtByRecoveryPercentage = _lv1DamagePercent;
        }

        // Board gems are tagged only when no restore is in progress, and the HaveStatus check
        // keeps a gem from getting a second tag.
        if (!RestoreGameplay.isRestoring && _damageBasedOnPlayerRecovery)
        {
            for (int i = 0; i < 30; i++)
            {
                if (Puzzle.protectedInstance.puzzleGems[i] != null && Puzzle.protectedInstance.puzzleGems[i].element == _element 
                    && !Puzzle.protectedInstance.puzzleGems[i].HaveStatus<HurtByRecoveryStatus>())
                {
                    GemStatus s = _hurtByRecoveryStatus.MyClone();
                    Puzzle.protectedInstance.puzzleGems[i].AddStatus(s);
                }
            }
        }
        // The game is saved at the end of activation in both modes.
        RestoreGameplay.SaveGame();
    }
	
	public void RetrySuccessFunc()
    {
        // This branch repeats the EndRound damage calculation, so the counts gathered so far are
        // charged on a successful retry and then cleared.
        if(!_damageBasedOnPlayerRecovery)
        {
            float damage = _lv1Count * _lv1DamagePercent + _lv2Count * _lv2DamagePercent;
            if (damage > _maxPercent)
            {
                damage = _maxPercent;
            }
            if (damage > 0)
            {
                float damageMagnitude = damage * PlayerData.mMaxHP;
                if (damageMagnitude >= PlayerData.mCurrentHP)
                {
                    // A hit of at least the current HP is set to exactly current HP plus 1; for
                    // example, 120 against 80 current HP becomes 81.
                    damageMagnitude = PlayerData.mCurrentHP + 1;
                }
				// The magnitude is passed to MinusPlayerHP negated.
				Labyrinth.instance.MinusPlayerHP(-damageMagnitude);
            }
            _lv1Count = 0;
            _lv2Count = 0;
        }
        if (_damageBasedOnPlayerRecovery)
        {
            //for 4 x 6 block
            if (Puzzle.vertLineCount > 5)
            {
                // With more than five vertical lines, slots 18 to 47 are scanned instead of 0 to
                // 29; both ranges cover 30 slots.
                for (int i = 18; i < 48; i++)
                {
                    if (Puzzle.protectedInstance.puzzleGems[i] != null && Puzzle.protectedInstance.puzzleGems[i].element == _element
                    && !Puzzle.protectedInstance.puzzleGems[i].HaveStatus<HurtByRecoveryStatus>())
                    {
                        GemStatus s = _hurtByRecoveryStatus.MyClone();
                        Puzzle.protectedInstance.puzzleGems[i].AddStatus(s);
                    }
                }
            }
            //for 5 x 6 blocks - old behaivor
            else
            {
                for (int i = 0; i < 30; i++)
                {
                    if (Puzzle.protectedInstance.puzzleGems[i] != null && Puzzle.protectedInstance.puzzleGems[i].element == _element
                    && !Puzzle.protectedInstance.puzzleGems[i].HaveStatus<HurtByRecoveryStatus>())
                    {
                        GemStatus s = _hurtByRecoveryStatus.MyClone();
                        Puzzle.protectedInstance.puzzleGems[i].AddStatus(s);
                    }
                }
            }
        }
    }

    public override void DeActivate(ref bool skipEnd)
    {
        // Wave skills tear down here before base.DeActivate runs, so the effect, flags, handlers
        // and tags are cleared at this point.
        if (_useAsWaveSkill)
        {
            _DeActivate();
        }
        base.DeActivate(ref skipEnd);
    }

    protected override void _DeActivate()
    {
		if (HpBarEffectInstance != null) 
		{
			// The effect object is destroyed after a 2 second delay rather than at once, and only
			// if it was created.
			UnityEngine.Object.Destroy (HpBarEffectInstance, 2.0f);
		}
        if(_damageBasedOnPlayerRecovery)
        {
            Puzzle.protectedData.mustDropHurtByRecovery = false;
            Puzzle.protectedData.mustDropHurtByRecoveryElement = -1;
            Puzzle.protectedData.mustDropHurtByRecoveryPercentage = -1;
        }
        SkillInstance.retrySuccessEvent -= RetrySuccessFunc;
        SkillInstance.endWholeRoundEvent -= EndRound;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.alterPlayerHPEvent -= AlterPlayerHPFunc;
        // Slots 0 to 29 are cleared, or 0 to 47 on the layout that tags slots 18 to 47.
        for (int i = 0; i < (Puzzle.vertLineCount > 5 ? 48 : 30); i++)
        {
            if (Puzzle.protectedInstance.puzzleGems[i] != null && Puzzle.protectedInstance.puzzleGems[i].HaveStatus<HurtByRecoveryStatus>())
            {
                // Each tag gets DeactiveateWithoutHurt first and then DeActivate, in that order.
                Puzzle.protectedInstance.puzzleGems[i].GetStatus<HurtByRecoveryStatus>().DeactiveateWithoutHurt();
                Puzzle.protectedInstance.puzzleGems[i].GetStatus<HurtByRecoveryStatus>().DeActivate();
            }
        }
    }
    private void AlterPlayerHPFunc(ref float magnitude, bool forceHeal)
    {
        // In recovery mode, any positive change is forced to 0 through the ref parameter, and the
        // healing display and recover effect are stopped. Zero or negative changes, and all
        // changes in the default mode, pass through unchanged.
        if(_damageBasedOnPlayerRecovery && magnitude > 0)
        {
            magnitude = 0f;
            Labyrinth.playerHealingDisplayHandler.aimDisplay = 0;
            Labyrinth.playerHealingDisplayHandler.offDisplay = 0;
            Labyrinth.playerHealingDisplayHandler.EndDisplay(null);
			Labyrinth.instance.HpERcoverEffectStop ();
        }

    }
    protected void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {        
        // Counting happens only in the default mode; in recovery mode, eaten gems leave both
        // counters untouched.
        if (!_damageBasedOnPlayerRecovery)
        {
            for (int i = 0; i < numEaten; i++)
            {
                if (eatenGem[i].element == _element)
                {
                    if (eatenGem[i].gemLv == 1)
                    {
                        _lv1Count++;
                    }
                    else
                    {
                        _lv2Count++;
                    }
                }
            }
        }        
    }
    protected virtual void EndRound()
    {
        if (!_damageBasedOnPlayerRecovery)
        {
            // For example, with rates 0.02 and 0.05, four level-1 and two level-2 gems give 0.18.
            // A 0.15 maximum caps that, and 0.15 times 1000 max HP is 150 damage.
            float damage = _lv1Count * _lv1DamagePercent + _lv2Count * _lv2DamagePercent;
            if (damage > _maxPercent)
            {
                damage = _maxPercent;
            }
            if (damage > 0)
            {
                float damageMagnitude = damage * PlayerData.mMaxHP;
                if (damageMagnitude >= PlayerData.mCurrentHP)
                {
                    damageMagnitude = PlayerData.mCurrentHP + 1;
                }
				Labyrinth.instance.MinusPlayerHP(-damageMagnitude);
            }

            // The counts reset each round, so gems eaten in one round are never charged twice.
            _lv1Count = 0;
            _lv2Count = 0;
        }
        if (_damageBasedOnPlayerRecovery)
        {
            // Tags are added at round end only when Puzzle.protectedData.haveMoved is set, using
            // the same slot ranges as RetrySuccessFunc.
            if (Puzzle.protectedData.haveMoved)
            {

                //for 4 x 6 blocks
                if (Puzzle.vertLineCount > 5)
                {
                    for (int i = 18; i < 48; i++)
                    {
                        if (Puzzle.protectedInstance.puzzleGems[i] != null && Puzzle.protectedInstance.puzzleGems[i].element == _element
                        && !Puzzle.protectedInstance.puzzleGems[i].HaveStatus<HurtByRecoveryStatus>())
                        {
                            GemStatus s = _hurtByRecoveryStatus.MyClone();
                            Puzzle.protectedInstance.puzzleGems[i].AddStatus(s);
                        }
                    }
                }
                //for 5 x 6 blocks - old behaivor
                else
                {
                    for (int i = 0; i < 30; i++)
                    {
                        if (Puzzle.protectedInstance.puzzleGems[i] != null && Puzzle.protectedInstance.puzzleGems[i].element == _element
                        && !Puzzle.protectedInstance.puzzleGems[i].HaveStatus<HurtByRecoveryStatus>())
                        {
                            GemStatus s = _hurtByRecoveryStatus.MyClone();
                            Puzzle.protectedInstance.puzzleGems[i].AddStatus(s);
                        }
                    }
                }
            }
        }
    }
}
