/*
 * Active skill that immediately cuts the cooldowns of randomly chosen allies. Activate resolves a
 * pool of candidate monsters. For each tier i, it rolls a reduction amount and a target count from
 * the paired min and max lists, then draws that many distinct monsters from the pool. One particle
 * coroutine per target flies from the caster and applies the reduction when it lands. An optional
 * SkillCondition gates CheckCanUse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReduceCD_AS_V3 : ActiveSkill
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

    /// <summary>
    /// Loaded from Resources each time an instance is constructed.
    /// </summary>
    private UnityEngine.Object       effectPrefab = UnityEngine.Resources.Load("MiniGame/chargePlayerPS_Whilte");

    OBDEZA.MIntParam _e_isSlotMachineSkill = new OBDEZA.MIntParam();

    bool _isSlotMachineSkill { get => _e_isSlotMachineSkill.Value != 0; set => _e_isSlotMachineSkill.Value = value==true?1:0; }

    SkillCondition _skillCondition;

    public ReduceCD_AS_V3(PlayerMonsterGetType type, int[] args, int[] minCDReducedList, int[] maxCDReducedList, int[] minNumOfPlayerList, int[] maxNumOfPlayerList, GetPlayersObj getPlayersObj = null, bool isSlotMachineSkill = false, SkillCondition skillCondition = null)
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
    /// The condition is activated against the first level monster before IsValid is read, so it is
    /// evaluated fresh on every check. An invalid condition blocks use before the base checks run.
    /// </summary>
    public override bool CheckCanUse()
    {
        if(_skillCondition!=null)
        {
            _skillCondition.Activate(Labyrinth.LevelPlayerMonster[0]);
            if( !_skillCondition.IsValid() )
            {
                return false;
            }
        }

        return base.CheckCanUse();
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        _playerMonsterInstance = playerMonster;

        // The pool comes from GetPlayerMonstersByType unless a GetPlayersObj was supplied, in
        // which case its Value fills both arrays.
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


        // All tiers share one pool, and entries are removed as they are picked, so a monster is
        // chosen at most once per activation. Example: with a pool of 4, if tier 0 rolls 3 targets
        // and tier 1 rolls 2, tier 1 gets only 1.
        List<PlayerMonsterInstance> ds = new List<PlayerMonsterInstance>();
        for(int i=0; i<availablePlayerMonsterInstance.Length; i=i+1)
        {
            ds.Add(availablePlayerMonsterInstance[i]);
        }

        // The tier count comes from _minCDReducedList, so the other three lists need at least that
        // many entries.
        for(int i=0; i<_minCDReducedList.Count; i=i+1)
        {
            List<PlayerMonsterInstance> currentResult = new List<PlayerMonsterInstance>();

            int reduceCDAmount = RandLib.Range(_minCDReducedList[i],   _maxCDReducedList[i]+1, RandType.None  );

            int numOfPlayer    = RandLib.Range(_minNumOfPlayerList[i],   _maxNumOfPlayerList[i]+1, RandType.None  );

            // Stops early once the pool is empty, so fewer than numOfPlayer monsters may be hit.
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
    }

    /// <summary>
    /// Spawns the effect at the caster, 10 lower on z, and animates x and y to the target over 0.6
    /// s while z stays fixed. When the curve ends, the particles stop, the target's passive skill
    /// is used, and the object is destroyed 0.5 s later.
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
        // The wait matches the 0.6 s curve, so the cooldown drops as the effect arrives; each
        // target's coroutine then saves the game on its own.
        yield return new UnityEngine.WaitForSeconds(0.6f);
        pm.ReduceCD(reduceCDAmount);
        RestoreGameplay.SaveGame();
    }
}
