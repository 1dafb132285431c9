using System;
using UnityEngine;

/// <summary>
/// Boss attribute: every hit counts toward _hitAmount shields, and damage is forced to 1 until all
/// shields are broken and a whole round has ended (canAttack).
/// </summary>
public class CountHitAttackEA_V2 : NewEnemyAttribute
{
    private Int32 _hitAmount;
    private Int32 _hitCount;
    private GameObject shield;
    private GameObject[] shieldList;
    private Transform[] parentList;
    private ParticleSystem[] shieldEnergy;
    private MeshFilter[] meshFilter;
    private Transform totalParent;
    private Int32[] shieldHp;
    private Int32 effectState;

    private Int32 count;
    private Single effectScale;
    private Single oStartSize;
    private Int32 _hitAmountHpCounter;

    private tk2dTextMesh _effectTextNumber;

    private SkillOutcome _skillOutcomeWhenHitEnough;
    private Boolean canAttack;
    
    private GameObject smokeEffect;
    private GameObject fakeEnemy;

	/// <summary>
	/// hitAmountHpCounter is the number of hits each shield absorbs; it must be non-zero because
	/// EffectInit divides and takes a remainder by it.
	/// </summary>
	public CountHitAttackEA_V2(Int32 hitAmount, Int32 hitAmountHpCounter = 5, SkillOutcome skillOutcomeWhenHitEnough = null)
	{
		_hitAmount = hitAmount;
        _hitAmountHpCounter = hitAmountHpCounter;
		_skillOutcomeWhenHitEnough = skillOutcomeWhenHitEnough;
	}

    protected override void _Activate()
	{
        _enemyInstance.DisplayBossIcon(IconIndex.ICON028);

		SkillInstance.alterToEnemyDamageAfterDefenceEvent += Hit;
		SkillInstance.getHurtDamageEvent += HitCount;

        // Shield and particle sizes scale with the enemy's height; heightPortion 8 gives a scale
        // of 2.
        effectScale = _enemyInstance.mData.heightPortion / 4f;

        SkillInstance.fingerDownEvent += FingerDownEvent;
        SkillInstance.fingerUpEvent += FingerUpEvent;

        // Even after all shields break, full damage waits until the end of the next whole round.
        canAttack = false;

        // When the old enemy path is used, no shield visuals are built; EffectInit also runs from
        // Load.
        if (RestoreGameplay.useNewEnemy)
        {
            EffectInit();
        }
	}
    /// <summary>
    /// The counter is hidden while the player drags gems so it does not cover the board.
    /// </summary>
    private void FingerDownEvent(Int32 x, Int32 y)
    {
        HideTextEffect();
    }
	private void FingerUpEvent()
	{
        ShowTextEffect();
	}
	private void HideTextEffect()
	{
        if (_effectTextNumber != null)
        {
			_effectTextNumber.gameObject.SetActive(false);
        }
	}
	private void ShowTextEffect()
	{
        if (_effectTextNumber != null)
        {
			_effectTextNumber.gameObject.SetActive(true);
        }
	}
	private void UpdateTextEffect()
	{
        if (_effectTextNumber != null)
        {
            // Remaining hits, clamped to 0.._hitAmount; zero shows blank text so no "0" stays on
            // screen.
            Int32 hitsLeft = Mathf.Clamp(_hitAmount - _hitCount, 0, _hitAmount);
            _effectTextNumber.text = hitsLeft <= 0 ? String.Empty : hitsLeft.ToString();
            _effectTextNumber.Commit();
        }
	}
	private void EffectInit()
	{
        // A smoke effect left over from a finished cycle is stopped and removed before the shields
        // are rebuilt.
        if (smokeEffect != null)
        {
            foreach (ParticleSystem c in smokeEffect.GetComponentsInChildren<ParticleSystem>())
            {
                c.Stop();
            }
            Destroy(fakeEnemy);
            Destroy(smokeEffect, 6);
        }

        Int32 hitsToShare = _hitAmount - _hitCount;

        // Shield count is the remaining hits divided per shield, rounded up: 12 remaining with 5
        // per shield gives 2, plus 1 for the remainder, so 3 shields.
        count = _hitAmount / _hitAmountHpCounter;
        effectState = 1;

        totalParent = new GameObject().transform;

        totalParent.position = GUILib.cameraPosToGUICameraPos(_enemyInstance.effectPos);
        _effectTextNumber = (Instantiate(Resources.Load("BossResources/BossSkillGenericText"), new Vector3(_enemyInstance.effectPos.x, _enemyInstance.effectPos.y, _enemyInstance.effectPos.z - 0.1f), Quaternion.identity) as GameObject).GetComponent<tk2dTextMesh>();
        UpdateTextEffect();

        if ((_hitAmount - _hitCount) % _hitAmountHpCounter != 0)
        {
            count++;
        }

        shieldList = new GameObject[count];
        parentList = new Transform[count];
        shieldEnergy = new ParticleSystem[count];
        meshFilter = new MeshFilter[count];
        shieldHp = new Int32[count];
        // count becomes the index of the last shield; hits always drain shields from the last
        // index down.
        count--;

        for (Int32 i = 0; i < shieldList.Length; i++)
        {
            shieldList[i] = Instantiate(Resources.Load("ShieldPlane/ShieldPlane"), totalParent.position, Quaternion.identity) as GameObject;
            meshFilter[i] = shieldList[i].GetComponent<MeshFilter>();

            if (meshFilter[i].mesh.colors.Length == 0)
            {
                Color[] colors = new Color[meshFilter[i].mesh.vertexCount];
                Color originalColor = new Color(1f, 1f, 1f, 1f);

                for (Int32 j = 0; j < colors.Length; j++)
                {
                    colors[j] = originalColor;
                }

                meshFilter[i].mesh.colors = colors;
            }

            parentList[i] = new GameObject().transform;
            parentList[i].position = totalParent.position;
            shieldList[i].transform.parent = parentList[i];
            parentList[i].parent = totalParent;
            // Shields are spread evenly around the ring; 3 shields sit at 0, 120 and 240 degrees.
            parentList[i].transform.localEulerAngles = new Vector3(0, 0, 360f / shieldList.Length  * i);
            // Each shield takes up to hitAmountHpCounter hits and the last one takes the
            // remainder; 12 with 5 per shield gives 5, 5, 2.
            shieldHp[i] = hitsToShare > _hitAmountHpCounter ? _hitAmountHpCounter : hitsToShare;
            hitsToShare -= shieldHp[i];
            parentList[i].localScale = new Vector3(effectScale, effectScale, effectScale);
            shieldEnergy[i] = parentList[i].GetComponentsInChildren<ParticleSystem>()[0];
            // Only shield 0's scaled start size is kept in oStartSize, and every shield's energy
            // size is set relative to it.
            shieldEnergy[i].startSize = shieldEnergy[i].startSize * effectScale;
            if (i == 0)
            {
                oStartSize = shieldEnergy[i].startSize;
            }

            // An empty shield cannot be hit, so count moves past it to keep pointing at a shield
            // that still has hit points.
            if (shieldHp[i] == 0)
            {
                shieldEnergy[i].Stop();
                count--;
            }
            else
            {
                // The particle size is proportional to the shield's remaining hit points; 2 of 5
                // gives 40% of full size.
                shieldEnergy[i].startSize = oStartSize * shieldHp[i] / _hitAmountHpCounter;
            }
        }

        totalParent.position = new Vector3(totalParent.position.x, totalParent.position.y, GUILib.getLayerZPos(GUIDepthLayer.background2));

        UpdateControl.myEvent += EffectUpdate;
	}

    /// <summary>
    /// Runs every frame: state 1 slides the shields outward, state 2 fades them out and then
    /// destroys them, state 0 only spins the ring.
    /// </summary>
    public void EffectUpdate()
    {
        totalParent.localEulerAngles += new Vector3(0, 0, 45f * Time.deltaTime);
        for (Int32 i = 0; i < shieldList.Length; i++)
        {
            if (effectState == 1)
            {
                shieldList[i].transform.localPosition = Vector3.Lerp(shieldList[i].transform.localPosition, new Vector3(0, .75f * effectScale, 0), Time.deltaTime * 2);
                if (shieldList[i].transform.localPosition.y >= .75f * effectScale)
                {
                    shieldList[i].transform.localPosition = new Vector3(0, .75f * effectScale, 0);
                    // The rise is complete only when the last shield reaches its place, so the
                    // state goes to 0 then.
                    if (i + 1 == shieldList.Length)
                    {
                        effectState = 0;
                    }
                }
            }
            else if (effectState == 2)
            {
                Color[] colors = meshFilter[i].mesh.colors;
                for (Int32 j = 0; j < meshFilter[i].mesh.colors.Length; j++)
                {
                    // Alpha drops 1.5 per second, so a fade takes about two thirds of a second.
                    colors[j] -= new Color(0, 0, 0, Time.deltaTime * 1.5f);
                }
                meshFilter[i].mesh.colors = colors;
                // Cleanup waits for the last shield to become transparent, because every shield
                // fades at the same rate.
                if (i + 1 == shieldList.Length && meshFilter[i].mesh.colors[0].a <= 0)
                {
                    UpdateControl.myEvent -= EffectUpdate;
                    Destroy(totalParent.gameObject);
                    
                    if (_effectTextNumber != null)
                    {
                        Destroy(_effectTextNumber.gameObject);
                    }
                }
            }
        }
    }

	protected override void _DeActivate()
	{
        SkillInstance.fingerDownEvent -= FingerDownEvent;
        SkillInstance.fingerUpEvent -= FingerUpEvent;

		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= Hit;
		SkillInstance.getHurtDamageEvent -= HitCount;
		SkillInstance.separateEnemyAttackEvent -= EnemyAttack;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		if (_skillOutcomeWhenHitEnough != null)
		{
			_skillOutcomeWhenHitEnough.DeActivate();
		}

		if (_effectTextNumber != null)
		{
			Destroy(_effectTextNumber.gameObject);
		}

        // Setting state 2 lets the running per-frame update fade the shields out and unsubscribe
        // itself.
        effectState = 2;
        if (smokeEffect != null)
        {
            foreach (ParticleSystem c in smokeEffect.GetComponentsInChildren<ParticleSystem>())
            {
                c.Stop();
            }
            Destroy(fakeEnemy);
            Destroy(smokeEffect, 6);
        }
	}

	private void Hit(PlayerMonsterInstance attacker, ref Single damage, ref Single oldDamage, Int32 element, EnemyInstance enemyInstance, Boolean isTesting = false, Int32 attackType = -1)
	{
		if (_enemyInstance == enemyInstance)
		{
			// Damage stays at 1 until every shield is broken and the round has ended, even after
			// the shield count is reached.
			if (_hitCount < _hitAmount || !canAttack)
			{
		  		damage = oldDamage = 1;
			}
		}
	}

	private void HitCount(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, Single damage, Int32 element, Int32 attackType)
	{
		if (_enemyInstance == enemyInstance)
		{
			if (_hitCount < _hitAmount)
			{
				_hitCount++;
                // count always indexes the outermost shield that still has hit points.
                shieldHp[count]--;
                shieldEnergy[count].startSize = oStartSize * shieldHp[count] / _hitAmountHpCounter;
                if (shieldHp[count] == 0)
                {
                    shieldEnergy[count].Stop();
                    count--;
                }

				if (_hitCount == _hitAmount)
				{
					if (_skillOutcomeWhenHitEnough != null)
					{
						_skillOutcomeWhenHitEnough.Activate(null, _enemyInstance);
					}
                    // From this point the boss's next separate attack resets the whole cycle, and
                    // the end of this round opens it to full damage.
                    SkillInstance.separateEnemyAttackEvent += EnemyAttack;
                    SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
                    effectState = 2;
                    SmokeEffect();
                }
            }

			UpdateTextEffect();
		}
	}

    public override void Save(Int32[] saveArray, ref Int32 saveArrayCounter)
    {
        // The first value is the number of entries that follow (2); Load reads the block without
        // this header.
        saveArray[saveArrayCounter++] = 2;
        saveArray[saveArrayCounter++] = _hitCount;
        saveArray[saveArrayCounter++] = canAttack ? 1 : 0;
    }


    public override void Load(Int32[] saveArray)
    {
        if (saveArray == null)
        {
            return;
        }
        _hitCount = saveArray[0];
        canAttack = saveArray[1] == 1;

        // When the saved state had all shields broken, only the smoke is restored and no shields
        // are rebuilt; if damage was not yet open, the end of the round is awaited again.
        if (_hitCount == _hitAmount)
        {
            effectState = 2;
            SkillInstance.separateEnemyAttackEvent += EnemyAttack;
            if (!canAttack)
            {
                SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
            }

            SmokeEffect();
        }
        else 
        {
            EffectInit();
        }
    }

    /// <summary>
    /// When the boss attacks after its vulnerable window, all handlers are detached and attached
    /// again, hits go back to 0, the boss heals to full HP and new shields are built.
    /// </summary>
    private void EnemyAttack(EnemyInstance enemyInstance, ref Boolean enemyStillPerformAttack, ref Single additionalSeparateTime, ref Single overrideDamage, ref Single additionalTimeBeforeAttack)
    {
        SkillInstance.separateEnemyAttackEvent -= EnemyAttack;

        SkillInstance.fingerDownEvent -= FingerDownEvent;
        SkillInstance.fingerUpEvent -= FingerUpEvent;

        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= Hit;
        SkillInstance.getHurtDamageEvent -= HitCount;
        SkillInstance.separateEnemyAttackEvent -= EnemyAttack;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        if (_effectTextNumber != null)
        {
            Destroy(_effectTextNumber.gameObject);
        }

        effectState = 2;
        if (_skillOutcomeWhenHitEnough != null)
        {
            _skillOutcomeWhenHitEnough.DeActivate();
        }

        effectState = 1;
        _hitCount = 0;

        SkillInstance.alterToEnemyDamageAfterDefenceEvent += Hit;
        SkillInstance.getHurtDamageEvent += HitCount;

        effectScale = _enemyInstance.mData.heightPortion / 4f;

        SkillInstance.fingerDownEvent += FingerDownEvent;
        SkillInstance.fingerUpEvent += FingerUpEvent;

        canAttack = false;

        // A dead, hidden or dying boss is not healed.
        if (!_enemyInstance.isDead && !_enemyInstance.hided && !_enemyInstance.waitingToDie)
        {
            _enemyInstance.Heal(_enemyInstance.mData.mMaxHP - _enemyInstance.mData.mCurrentHP);
        }

        EffectInit();
    }

    private void EndWholeRoundFunc()
	{
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        canAttack = true;
	}

    private void SmokeEffect()
    {
        if (smokeEffect != null)
        {
            Destroy(fakeEnemy);
            Destroy(smokeEffect);
        }
		if (null != _enemyInstance)
		{
            smokeEffect = Instantiate(Resources.Load("BossSkillEffect/Smoke_Line"), _enemyInstance.myT.position, Quaternion.identity) as GameObject;
            smokeEffect.transform.position = new Vector3(_enemyInstance.myR.transform.position.x, _enemyInstance.myR.transform.position.y, _enemyInstance.myR.transform.position.z + 0.05f);
			foreach (ParticleSystem ps in smokeEffect.GetComponentsInChildren<ParticleSystem>())
			{
				ps.Play();
			}

			// The copied face flashes red, with all child objects hidden, to show that the boss is
			// vulnerable.
			fakeEnemy = (GameObject)GameObject.Instantiate(_enemyInstance.GetFace().gameObject);
			fakeEnemy.transform.position = new Vector3(smokeEffect.transform.position.x, smokeEffect.transform.position.y, smokeEffect.transform.position.z + 0.05f);
			fakeEnemy.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			fakeEnemy.GetComponent<Animate_Color>().enabled = true;
			fakeEnemy.GetComponent<Animate_Color>().colors[0] = new Color(1, 0, 0);
			fakeEnemy.GetComponent<Animate_Color>().timeInBetween = 0.66f;

			foreach (Transform t in fakeEnemy.GetComponentsInChildren<Transform>())
			{
                if(t.gameObject != fakeEnemy)
				    t.gameObject.SetActive(false);
			}
		}
    }
}
