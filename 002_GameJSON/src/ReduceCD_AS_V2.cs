/*
 * Implements an active skill that rolls one cooldown reduction and a random set of target
 * monsters, then sends a particle from the caster to each target. When a particle arrives, the
 * target's cooldown is lowered by that amount. Activate gets the candidates either from
 * SkillInstance.GetPlayerMonstersByType or from an optional GetPlayersObj. It then starts one
 * CreateNewLineParticle coroutine per target. Each coroutine waits out the 0.6-second flight, then
 * calls ReduceCD and saves the game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//mod 1 skill able to reduce CD
public class ReduceCD_AS_V2 : ActiveSkill
{
    /// <summary>
    /// Caster set by Activate; every particle starts from its position, so it must be set before
    /// any coroutine starts.
    /// </summary>
    PlayerMonsterInstance _playerMonsterInstance;

    private readonly PlayerMonsterGetType _type;
    private readonly int[] _args;
    GetPlayersObj _getPlayersObj;

    protected PlayerMonsterInstance[] availablePlayerMonsterInstance;
    protected PlayerMonsterInstance[] oriAvailablePlayerMonsterInstance;

    private OBDEZA.MIntParam
        _e_minCDReduced = new OBDEZA.MIntParam(),
        _e_maxCDReduced = new OBDEZA.MIntParam(),
        _e_minNumOfPlayer = new OBDEZA.MIntParam(),
        _e_maxNumOfPlayer = new OBDEZA.MIntParam();

    private UnityEngine.Object effectPrefab = Resources.Load("MiniGame/chargePlayerPS_Whilte");

    private OBDEZA.MIntParam _e_isSlotMachineSkill = new OBDEZA.MIntParam();

    public ReduceCD_AS_V2(PlayerMonsterGetType type, int[] args, int minCDReduced, int maxCDReduced, int minNumOfPlayer, int maxNumOFPlayer,
        GetPlayersObj getPlayersObj = null, bool isSlotMachineSkill = false)
    {
        _type = type;
        _args = args;
        _minCDReduced = minCDReduced;
        _maxCDReduced = maxCDReduced;
        _minNumOfPlayer = minNumOfPlayer;
        _maxNumOfPlayer = maxNumOFPlayer;
        _getPlayersObj = getPlayersObj;
        _isSlotMachineSkill = isSlotMachineSkill;
    }

    int _minCDReduced
    {
        get
        {
            return _e_minCDReduced.Value;
        }
        set
        {
            _e_minCDReduced.Value = value;
        }
    }

    int _maxCDReduced
    {
        get
        {
            return _e_maxCDReduced.Value;
        }
        set
        {
            _e_maxCDReduced.Value = value;
        }
    }
    int _minNumOfPlayer
    {
        get
        {
            return _e_minNumOfPlayer.Value;
        }
        set
        {
            _e_minNumOfPlayer.Value = value;
        }
    }
    int _maxNumOfPlayer
    {
        get
        {
            return _e_maxNumOfPlayer.Value;
        }
        set
        {
            _e_maxNumOfPlayer.Value = value;
        }
    }

    /// <summary>
    /// Stored as 1 for true and 0 for false; any nonzero value reads back as true.
    /// </summary>
    bool _isSlotMachineSkill
    {
        get
        {
            return _e_isSlotMachineSkill.Value != 0;
        }
        set
        {
            _e_isSlotMachineSkill.Value = value ? 1 : 0;
        }
    }

    protected void Set(PlayerMonsterInstance playerMonsterInstance)
    {
        availablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance, GetPlayersOption.None);
    }

    protected void SetOri(PlayerMonsterInstance playerMonsterInstance)
    {
        oriAvailablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance, GetPlayersOption.None);
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        _playerMonsterInstance = playerMonster;
        // With a GetPlayersObj, it is first told the caster, and both target fields then hold the
        // same array it returns.
        if (_getPlayersObj == null)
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

        // One is added to the upper bound, so min 1 and max 3 gives Range(1, 4); every target of
        // this activation gets the same amount.
        int _cD = RandLib.Range(_minCDReduced, _maxCDReduced + 1);//reduce CD random amount of Turn randomly

        PlayerMonsterInstance[] pmInstArray = availablePlayerMonsterInstance;

        // Targets are narrowed only when there are more candidates than the minimum. With min 2,
        // max 3 and five candidates, RandArray draws two or three; with two candidates, both are
        // used.
        if (availablePlayerMonsterInstance.Length > _minNumOfPlayer)
        {
            int pmNum = RandLib.Range(_minNumOfPlayer, _maxNumOfPlayer + 1);
            pmInstArray = RandLib.RandArray<PlayerMonsterInstance>(availablePlayerMonsterInstance, pmNum);
        }

        for (int i = 0; i < pmInstArray.Length; i++)
        {
            MonoBehaviour coroutineController = CoroutineControl.instance;
            coroutineController.StartCoroutine(CreateNewLineParticle(pmInstArray[i].myT.position, _cD, pmInstArray[i]));
        }

    }

    IEnumerator CreateNewLineParticle(Vector3 finalPos, int reduceCDAmount, PlayerMonsterInstance pm = null)
    {
        Transform t;
        GameObject go;
        // The particle starts at the caster's x and y, 10 units lower in z, and the z curve keeps
        // that depth for the whole flight.
        Vector3 initPos = new Vector3(_playerMonsterInstance.myT.position.x, _playerMonsterInstance.myT.position.y, _playerMonsterInstance.myT.position.z - 10);
        go = (GameObject)UnityEngine.Object.Instantiate(effectPrefab, initPos, Quaternion.identity);

        t = go.transform;

        AniLib.Self_AniCurve(
            (Vector3 v, ref bool isEnd) => t.position = v,
            new Keyframe[]
            {
                new Keyframe(0, initPos.x),
                new Keyframe(0.6f, finalPos.x, 5, 0)
            },
            new Keyframe[]
            {
                new Keyframe(0, initPos.y),
                new Keyframe(0.6f, finalPos.y, -5, 0),
            },
            new Keyframe[]
            {
                new Keyframe(0, initPos.z),
                new Keyframe(0.6f, initPos.z)
            }).CreateEnd(AniEndAction.Destroy, delegate
            {
                // Stopping the particle system before Destroy leaves 0.5 seconds for particles
                // already emitted to finish; the target's passive skill fires here.
                go.GetComponent<ParticleSystem>().Stop();
                if (pm != null)
                    pm.UsePassiveSkill();
                UnityEngine.Object.Destroy(go, 0.5f);
            });
        // This matches the 0.6-second curve length, so the cooldown change and the save happen
        // when the particle reaches its target.
        yield return new WaitForSeconds(0.6f);

        pm.ReduceCD(reduceCDAmount);
        RestoreGameplay.SaveGame(false);
    }
}
