/*
 * Cycles the enemy's element through a configured order, spending every other attack of this enemy
 * on a change attempt. When every skill condition holds, that attack is cancelled, the element
 * changes and the success outcomes run; otherwise the fail outcomes run. Activation subscribes to
 * skill events, spawns a state effect with one child effect per element id, and matches
 * currentElementIndex to the enemy's element. _ChangeElement fades an icon in through
 * EffectUpdate, advances the index, recolours and re-skins the enemy, then fades the icon out
 * through EffectUpdate2, which shares the alpha field. isAttackTurn and currentElementIndex go
 * through Save and Load.
 */
using UnityEngine;
using System.Collections;

public class EnemyChangeElement_SC_For_SO : NewEnemyAttribute
{
    /// <summary>
    /// Field initializers run on every construction, so each instance loads these three prefabs
    /// from Resources before the constructor body runs.
    /// </summary>
    GameObject elementState_Preb = Resources.Load("ElementStateEffect") as GameObject;
    GameObject elementIcon_Preb = Resources.Load("ElementIcon") as GameObject;
    GameObject changeElement_Preb = Resources.Load("groundImpact_1") as GameObject;

    /// <summary>
    /// Element ids in cycle order; currentElementIndex always points into this array.
    /// </summary>
    int[] _elementChangeByOrder;
    SkillCondition[] _skillConditions;
    SkillOutcome[] _skillOutcomes_success, _skillOutcomes_fail;

    GameObject elementIcon_GO, elementState_GO, elementPlayParticle_GO;
    Transform elementIcon_T;
    /// <summary>
    /// Index 0 is the effect's root, because GetComponentsInChildren returns the object itself
    /// first. Later entries are looked up directly by element id, so child order must follow
    /// element ids.
    /// </summary>
    Transform[] elementStateParticle_T;
    int currentElementIndex = 0;
    ParticleSystem element_PS;
    tk2dSprite eI_tk2ds;

    float alpha = 0f;

    /// <summary>
    /// Flipped on each of this enemy's attacks; when it flips to false, that attack becomes a
    /// change attempt.
    /// </summary>
    bool isAttackTurn = true ;

    public EnemyChangeElement_SC_For_SO(int[] elementChangeByOrder, SkillCondition[] skillConditions, SkillOutcome[] skillOutcomes_success, SkillOutcome[] skillOutcomes_fail)
    {
        _elementChangeByOrder = elementChangeByOrder;
        _skillConditions = skillConditions;
        _skillOutcomes_success = skillOutcomes_success;
        _skillOutcomes_fail = skillOutcomes_fail;
    }

    protected override void _Activate()
    {
        // Every subscription here is removed in _DeActivate, so both lists must stay in step.
        SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackEventFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.endBattleZoneEvent += DeActivate;
        SkillInstance.skillChangeElementEvent += DoPlayParticleEffect;

        #region playparticle
        // Spawned at the effect anchor converted to GUI camera space; the z is then moved to the
        // non-batched GUI layer.
        elementState_GO = GameObject.Instantiate(elementState_Preb, GUILib.cameraPosToGUICameraPos(BriviriaParticleBank.instance.EffectPos_T.position)
            +new Vector3(0f,0f,0f)
            ,Quaternion.identity) as GameObject;
        elementIcon_T = elementState_GO.transform;
        elementIcon_T.position = new Vector3( 
            elementState_GO.transform.position.x,
            elementState_GO.transform.position.y,
            GUILib.getLayerZPos(GUIDepthLayer.nonBatched));

        elementStateParticle_T = elementState_GO.GetComponentsInChildren<Transform>();
        foreach (Transform particle_i in elementStateParticle_T)
        {
            // Every child is hidden except the root; PlayParticleEffect later shows only the one
            // matching the current element.
            if (particle_i != elementStateParticle_T[0])
                particle_i.gameObject.SetActive(false);
        }
        CoroutineControl.instance.StartCoroutine(PlayParticleEffect());
        
        // Parented under the transform that holds skill effects destroyed on deactivation.
        elementState_GO.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
        #endregion
        // IndexOf gives -1 when the enemy's element is not in the order. Example: order {2,3,4}
        // with element 5 gives -1, so the index becomes 0 and the enemy switches to element 2.
        currentElementIndex = System.Array.IndexOf(_elementChangeByOrder, _enemyInstance.mData.mElement);
        if (currentElementIndex == -1)
        {
            currentElementIndex = 0;
            _enemyInstance.mData.mElement = _elementChangeByOrder[currentElementIndex];
            _enemyInstance.ChangeElementAppearance(_elementChangeByOrder[currentElementIndex]);
        }

        // The enemy's death ends the attribute as well as the end of the battle zone.
        _enemyInstance.dieEvent += DeActivate;

        CoroutineControl.instance.StartCoroutine(PlayParticleEffect());

        // Conditions are bound to this enemy here, before any IsValid call on its attacks.
        for( int i = 0; i < _skillConditions.Length; i++)
            _skillConditions[i].Activate(_enemyInstance);
    }

    void DeActivate(EnemyInstance _ei)
    {
        _DeActivate();
    }

    void EndWholeRoundFunc()
    {
        // Resets only after a round in which the player moved, so the next attack of this enemy is
        // again a change attempt.
        if (Puzzle.protectedData.haveMoved)
            isAttackTurn = true ;
    }

    protected override void _DeActivate()
    {
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackEventFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.skillChangeElementEvent -= DoPlayParticleEffect;
        SkillInstance.endBattleZoneEvent -= DeActivate;
        // The state effect is destroyed two seconds later rather than at once.
        CoroutineControl.instance.StartCoroutine(RemoveEffect2());
    }

    void SeparateEnemyAttackEventFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        // With no enemy bound, the attribute shuts itself down instead of acting.
        if (_enemyInstance == null)
        {
            DeActivate();
            return;
        }
        if (enemyInstance == _enemyInstance)
        {
            // Trace: true becomes false, so this attack tries a change; the next attack flips it
            // back to true and attacks normally. If the player moved, EndWholeRoundFunc sets true
            // again, so the first attack of each such round is a change attempt.
            isAttackTurn = !isAttackTurn;
            if (!isAttackTurn)
            {
                bool venusConditionValid = true;

            for (int i = 0; i < _skillConditions.Length; i++)
                    if (!_skillConditions[i].IsValid())
                        venusConditionValid = false ;

                if (venusConditionValid)
                {
                    // Cancels this enemy's normal attack in place of the element change.
                    enemyStillPerformAttack = false;
                    CoroutineControl.instance.StartCoroutine(_ChangeElement());
                    for (int i = 0; i < _skillOutcomes_success.Length; i++)
                        _skillOutcomes_success[i].Activate(null, null, false);
                }
                else
                {
                    for (int i = 0; i < _skillOutcomes_fail.Length; i++)
                        _skillOutcomes_fail[i].Activate(null, null, false);
                }
            }
        }

    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Writes three slots: the type tag, the turn flag as 1 or 0, then the element index.
        saveArray[saveArrayCounter++] = (int)EA_DataControl_Index.element;
        saveArray[saveArrayCounter++] = isAttackTurn ? 1 : 0;
        saveArray[saveArrayCounter++] = currentElementIndex;
    }

    public override void Load(int[] saveArray)
    {
        // With no saved data, state is rebuilt from the enemy's current element without touching
        // its appearance.
        if (saveArray == null)
        {
            isAttackTurn = true;
            currentElementIndex = System.Array.IndexOf(_elementChangeByOrder, _enemyInstance.mData.mElement);
            if (currentElementIndex == -1)
            {
                currentElementIndex = 0;
            }
            return;
        }

            // Reads the flag from slot 0 and the index from slot 1. The index must lie within the
            // order array, because it is used directly.
            isAttackTurn = saveArray[0] == 0 ? false : true;

            currentElementIndex = saveArray[1];
        _enemyInstance.mData.mElement = _elementChangeByOrder[currentElementIndex];
        _enemyInstance.ChangeElementAppearance(_elementChangeByOrder[currentElementIndex]);
    }

    IEnumerator RemoveEffect()
    {
        yield return new WaitForSeconds(2f);
        GameObject.Destroy(elementState_GO);
    }

    IEnumerator RemoveEffect2()
    {
        yield return new WaitForSeconds(2f);
        GameObject.Destroy(elementState_GO);
    }

    IEnumerator _ChangeElement()
    {
        
        // Raised for the length of the icon display and lowered after the element is settled, so
        // the increment and decrement must stay paired.
        Labyrinth.blockEndWholeRoundCounter++;
        elementIcon_GO = GameObject.Instantiate(
            elementIcon_Preb,
            BriviriaParticleBank.instance.EffectPos_T.position + new Vector3(0f,2f,0f),
            Quaternion.identity) as GameObject;
        elementIcon_GO.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
        eI_tk2ds = elementIcon_GO.GetComponent<tk2dSprite>();
        // Starts the spin and fade-in of the icon each frame.
        UpdateControl.myEvent += EffectUpdate;

        // If the enemy has the change-element status, the icon shows the current element and the
        // index does not advance.
        if (_enemyInstance.haveChangeElementStatus)
        {
            switch (_enemyInstance.mData.mElement)
            {
                case 2: /// fire
                    eI_tk2ds.spriteId = eI_tk2ds.GetSpriteIdByName("FireIcon");
                    break;
                case 3: /// earth
                    eI_tk2ds.spriteId = eI_tk2ds.GetSpriteIdByName("EarthIcon");
                    break;
                case 4: /// lignt
                    eI_tk2ds.spriteId = eI_tk2ds.GetSpriteIdByName("LightIcon");
                    break;
                case 5: /// dark
                    eI_tk2ds.spriteId = eI_tk2ds.GetSpriteIdByName("DarkIcon");
                    break;
                default: /// water
                    eI_tk2ds.spriteId = eI_tk2ds.GetSpriteIdByName("WaterIcon");
                    break;

            }
            yield return CoroutineControl.wait1;

        }
        else
        {
            // The icon is picked for element id plus one. Example: element 2 selects case 3, the
            // earth icon.
            switch (_enemyInstance.mData.mElement+1)
            {
                case 2: /// fire
                    eI_tk2ds.spriteId = eI_tk2ds.GetSpriteIdByName("FireIcon");
                    break;
                case 3: /// earth
                    eI_tk2ds.spriteId = eI_tk2ds.GetSpriteIdByName("EarthIcon");
                    break;
                case 4: /// lignt
                    eI_tk2ds.spriteId = eI_tk2ds.GetSpriteIdByName("LightIcon");
                    break;
                case 5: /// dark
                    eI_tk2ds.spriteId = eI_tk2ds.GetSpriteIdByName("DarkIcon");
                    break;
                default: /// water
                    eI_tk2ds.spriteId = eI_tk2ds.GetSpriteIdByName("WaterIcon");
                    break;

            }
            yield return CoroutineControl.wait1;

            // Wraps around the order. Example: with 3 entries, index 2 becomes 3 and wraps to 0.
            currentElementIndex++;
            if (currentElementIndex >= _elementChangeByOrder.Length)
                currentElementIndex = 0;
            _enemyInstance.mData.mElement = _elementChangeByOrder[currentElementIndex];
        }
        Labyrinth.blockEndWholeRoundCounter--;
        CoroutineControl.instance.StartCoroutine(PlayParticleEffect());
        GameObject effect = GameObject.Instantiate(changeElement_Preb, BriviriaParticleBank.instance.EffectPos_T.position, Quaternion.identity) as GameObject;
        Transform[] effect_T = effect.GetComponentsInChildren<Transform>();
        // Starts at 1 to skip the root. Expects at least five more transforms, each with a
        // ParticleSystem, tinted with the colour of the new element.
        for(int i = 1; i <6; i++)
        {
            effect_T[i].GetComponent<ParticleSystem>().startColor = Element.ELEMENTCOLOR[_enemyInstance.mData.mElement];
        }

        yield return new WaitForSeconds(0.1f);
        // The appearance changes 0.1 s after the burst, then the icon starts fading out.
        _enemyInstance.ChangeElementAppearance(_enemyInstance.mData.mElement);
        UpdateControl.myEvent += EffectUpdate2;
    }

    public void DoPlayParticleEffect(EnemyInstance enemyInstance, int element)
    {
        CoroutineControl.instance.StartCoroutine(PlayParticleEffect());
    }

    IEnumerator PlayParticleEffect()
    {
        
        // The short wait lets a new element id settle before the matching child is picked.
        yield return new WaitForSeconds(0.1f);
        GameObject oElementPlayParticle_GO = elementPlayParticle_GO;
        // Stops the previous element's particles, unless it is the same object as the new one.
        // GetComponentsInParent includes the object itself.
        if (oElementPlayParticle_GO != null && oElementPlayParticle_GO != elementStateParticle_T[_enemyInstance.mData.mElement].gameObject)
        {
            if (oElementPlayParticle_GO.GetComponentsInParent<ParticleSystem>() != null)
            {
                foreach (ParticleSystem pSParticle_i in oElementPlayParticle_GO.GetComponentsInParent<ParticleSystem>())
                    pSParticle_i.Stop();
            }
        }

        // The element id is used as the transform index, because index 0 is the root.
        elementPlayParticle_GO = elementStateParticle_T[_enemyInstance.mData.mElement].gameObject;
        elementPlayParticle_GO.SetActive(true);
        yield return new WaitForSeconds(2f);
        // The old effect is hidden only after two seconds, giving its stopped particles time to
        // die out.
        if(oElementPlayParticle_GO != null && oElementPlayParticle_GO != elementPlayParticle_GO)
        oElementPlayParticle_GO.SetActive(false);

    }

    public void EffectUpdate()
    {
        // alpha rises by 1 per second. At 1800 degrees per unit of alpha, the icon makes five full
        // turns while fading in.
        alpha += 1f * Time.deltaTime;
        if (elementIcon_GO == null)
        {
            UpdateControl.myEvent -= EffectUpdate;
            alpha = 1f;
            return;
        }

        elementIcon_GO.transform.eulerAngles = new Vector3(0f, alpha * 1800f, 0f);

        if (eI_tk2ds != null)
        {
            eI_tk2ds.color = new Color(1f, 1f, 1f, alpha);

            // At full alpha, the colour is clamped, the rotation reset and the handler removed.
            if (alpha >= 1f)
            {
                alpha = 1f;
                eI_tk2ds.color = new Color(1f, 1f, 1f, alpha);
                elementIcon_GO.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                UpdateControl.myEvent -= EffectUpdate;
            }
        }
    }
    public void EffectUpdate2()
    {

        // Fades from the alpha left by EffectUpdate to 0 at 1 per second, then destroys the icon
        // and leaves alpha at 0 for the next change.
        alpha -= 1f * Time.deltaTime;
        
        if (elementIcon_GO == null)
        {
            UpdateControl.myEvent -= EffectUpdate2;
            alpha = 0f;
            return;
        }

        if (eI_tk2ds != null)
        {
            eI_tk2ds.color = new Color(1f, 1f, 1f, alpha);

            if (alpha <= 0f)
            {
                alpha = 0f;
                eI_tk2ds.color = new Color(1f, 1f, 1f, alpha);
                UpdateControl.myEvent -= EffectUpdate2;
                GameObject.Destroy(elementIcon_GO);
            }
        }
    }
}
