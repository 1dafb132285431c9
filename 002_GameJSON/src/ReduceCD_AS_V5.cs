/*
 * Deferred variant of the cooldown-cutting skill. Activate only resolves the candidate pool, arms
 * the optional SkillCondition and subscribes BeforeEndWholeRoundFunc. The random tiered reductions
 * happen at the end of a whole round in which the player moved. The handler unsubscribes itself
 * after applying reductions or once the condition is invalid. _activating marks a pending run:
 * Save writes it, and Load re-arms the subscription and rebuilds the pool from
 * _defaultPlayerMonsterInstance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReduceCD_AS_V5 : ActiveSkill
{
    private OBDEZA.MIntArray _minCDReducedList;
    private OBDEZA.MIntArray _maxCDReducedList;
    private OBDEZA.MIntArray _minNumOfPlayerList;
    private OBDEZA.MIntArray _maxNumOfPlayerList;

    private PlayerMonsterInstance    _playerMonsterInstance;

    private readonly PlayerMonsterGetType _type;
    private readonly int[] _args;
    private GetPlayersObj _getPlayersObj;
    protected PlayerMonsterInstance[] availablePlayerMonsterInstance;
    protected PlayerMonsterInstance[] oriAvailablePlayerMonsterInstance;

    private UnityEngine.Object       effectPrefab = UnityEngine.Resources.Load("MiniGame/chargePlayerPS_Whilte");

    OBDEZA.MIntParam _e_isSlotMachineSkill = new OBDEZA.MIntParam();

    bool _isSlotMachineSkill { get => _e_isSlotMachineSkill.Value != 0; set => _e_isSlotMachineSkill.Value = value==true?1:0; }

    SkillCondition _skillCondition;

    public ReduceCD_AS_V5(PlayerMonsterGetType type, int[] args, int[] minCDReducedList, int[] maxCDReducedList, int[] minNumOfPlayerList, int[] maxNumOfPlayerList, GetPlayersObj getPlayersObj = null, bool isSlotMachineSkill = false, SkillCondition skillCondition = null)
    {
        this._type                = type;
        this._args                = args;
        this._minCDReducedList    = new OBDEZA.MIntArray(minCDReducedList);
        this._maxCDReducedList    = new OBDEZA.MIntArray(maxCDReducedList);
        this._minNumOfPlayerList  = new OBDEZA.MIntArray(minNumOfPlayerList);
        this._maxNumOfPlayerList  = new OBDEZA.MIntArray(maxNumOfPlayerList);
        this._getPlayersObj       = getPlayersObj;
        this._isSlotMachineSkill  = isSlotMachineSkill;
        this._skillCondition      = skillCondition;
    }

    protected void Set(PlayerMonsterInstance playerMonsterInstance)
    {
        availablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance, GetPlayersOption.None);
    }

    protected void SetOri(PlayerMonsterInstance playerMonsterInstance)
    {
        oriAvailablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance, GetPlayersOption.None);
    }

    /// <summary>
    /// Usability is left to the base check; _skillCondition is consulted only at round end.
    /// </summary>
    public override bool CheckCanUse()
    {
        return base.CheckCanUse();
    }

    /// <summary>
    /// True from Activate, or from a Load that restores true, until the round-end handler finishes
    /// or cancels. It is the only state Save keeps.
    /// </summary>
    bool _activating;
    public void BeforeEndWholeRoundFunc()
    {
        // A round without a move leaves the handler subscribed, so the effect waits for a later
        // round with movement.
        if( ! Puzzle.protectedData.haveMoved )
        {
            return;
        }

        // An invalid condition cancels the pending run without reducing anything and clears
        // _activating, so a later save no longer re-arms it.
        if(_skillCondition!=null && !_skillCondition.IsValid() )
        {
            SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
            _activating = false;
            return;
        }

        // Uses the pool captured at Activate or Load time rather than one resolved now. The pool
        // is shared across tiers, so each monster is picked at most once per run. Example: with a
        // pool of 3 and two tiers each rolling 2, the second tier gets only 1.
        List<PlayerMonsterInstance> ds = new List<PlayerMonsterInstance>();
        for(int i=0; i<availablePlayerMonsterInstance.Length; i=i+1)
        {
            ds.Add(availablePlayerMonsterInstance[i]);
        }

        for(int i=0; i<_minCDReducedList.Count; i=i+1)
        {
            List<PlayerMonsterInstance> currentResult = new List<PlayerMonsterInstance>();

            int reduceCDAmount = RandLib.Range(_minCDReducedList[i],   _maxCDReducedList[i]+1, RandType.None  );

            int numOfPlayer    = RandLib.Range(_minNumOfPlayerList[i],   _maxNumOfPlayerList[i]+1, RandType.None  );

            while(ds.Count>0 && currentResult.Count < numOfPlayer)
            {
                int index = RandLib.Range(0, ds.Count, RandType.None);

                currentResult.Add(ds[index]);
                ds.RemoveAt(index);
            }

            for(int j=0; j<currentResult.Count; j=j+1)
            {
                CoroutineControl.instance.StartCoroutine(CreateNewLineParticle(currentResult[j].myT.position, reduceCDAmount, currentResult[j]));
            }
        }

        _activating = false;

        // Unsubscribing here makes the effect fire once per activation.
        SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;

        if(_skillCondition!=null)
        {
            _skillCondition.DeActivate();
        }

        // Saves with _activating now false, so a reload does not re-arm the run; each coroutine
        // saves again when its reduction lands.
        RestoreGameplay.SaveGame();
    }
    /// <summary>
    /// Subscribes and sets _activating first, then resolves the pool and arms the condition. It
    /// saves at the end so a reload can restore the pending state.
    /// </summary>
    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
        _activating = true;


        _playerMonsterInstance = playerMonster;

        if(_getPlayersObj==null)
        {
            Set(_playerMonsterInstance);
            SetOri(_playerMonsterInstance);
        }
        else
        {
            _getPlayersObj.SetPlayerMonsterInstance(_playerMonsterInstance);
            availablePlayerMonsterInstance = _getPlayersObj.Value;
            oriAvailablePlayerMonsterInstance = availablePlayerMonsterInstance;
        }

        if(_skillCondition!=null)
        {
            _skillCondition.Activate(_playerMonsterInstance);
        }

        RestoreGameplay.SaveGame();
    }

    /// <summary>
    /// Flies a particle from just off the caster to the target over 0.6 s. The wait matches that
    /// duration, so the cooldown drops as the effect lands, and the game is then saved.
    /// </summary>
    IEnumerator CreateNewLineParticle(Vector3 finalPos, int reduceCDAmount, PlayerMonsterInstance pm = null)
    {
        Vector3 pos = new Vector3(_playerMonsterInstance.myT.position.x, _playerMonsterInstance.myT.position.y, _playerMonsterInstance.myT.position.z-10);
        GameObject go = GameObject.Instantiate(effectPrefab, pos, Quaternion.identity) as GameObject;
        Transform t = go.transform;
        AniLib.Self_AniCurve
        (
            (Vector3 v, ref bool isEnd)=>
            {
                t.position = v;
            },
            new Keyframe[  ]
            {
                new Keyframe( 0.0f , pos.x ),
                new Keyframe( 0.6f , finalPos.x , 5.0f , 0.0f)
            },
            new Keyframe[  ]
            {
                new Keyframe( 0.0f , pos.y ),
                new Keyframe( 0.6f , finalPos.y , -5.0f , 0.0f)
            },
            new Keyframe[  ]
            {
                new Keyframe( 0.0f , pos.z ),
                new Keyframe( 0.6f , pos.z) ,
            }
        ).CreateEnd
        (
            AniEndAction.DestroyGameObject,
            (Transform tt) =>
            {
                go.GetComponent<ParticleSystem>().Stop();
                if(pm!=null)
                {
                    pm.UsePassiveSkill();
                }
                UnityEngine.Object.Destroy(go, 0.5f);
                
            }
        );
        yield return new UnityEngine.WaitForSeconds(0.6f);
        pm.ReduceCD(reduceCDAmount);
        RestoreGameplay.SaveGame();
    }

    /// <summary>
    /// Only the pending flag is written; Load rebuilds the caster, pool and condition.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = _activating?1:0;
    }

    /// <summary>
    /// A saved 1 re-arms the condition, resubscribes the handler and rebuilds the pool, all from
    /// _defaultPlayerMonsterInstance. A saved 0 leaves the skill idle.
    /// </summary>
    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        _activating =( saveArray[saveArrayCounter++]==1?true:false );
        if(_activating)
        {
            if(_skillCondition!=null)
            {
                _skillCondition.Activate(_defaultPlayerMonsterInstance);
            }
            SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;

            _playerMonsterInstance = _defaultPlayerMonsterInstance;

            if(_getPlayersObj==null)
            {
                Set(_playerMonsterInstance);
                SetOri(_playerMonsterInstance);
            }
            else
            {
                _getPlayersObj.SetPlayerMonsterInstance(_playerMonsterInstance);
                availablePlayerMonsterInstance = _getPlayersObj.Value;
                oriAvailablePlayerMonsterInstance = availablePlayerMonsterInstance;
            }


        }
    }
}
