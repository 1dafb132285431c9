/*
 * Marks chosen player monsters with an execution effect while this enemy attribute is active.
 * Activation plays a sound, fires the attached skill outcomes against the owning enemy, and
 * parents one effect object to each selected monster's card icon. Teardown waits for the
 * exit-gameplay event, or runs at once when monsters are being merged.
 */
using UnityEngine;

public class ExecutionEA : NewEnemyAttribute
{
    private readonly SkillOutcome[] _skillOutcome;
    private readonly PlayerMonsterGetType _type;
    private readonly int[] _args;

    private PlayerMonsterInstance[] availableMonsterInstance;
    private GameObject[] _effect;
    private GameObject _prefab;

    public ExecutionEA(PlayerMonsterGetType type, int[] args, SkillOutcome[] skillOutcome)
    {
        _type = type;
        _args = args;
        _skillOutcome = skillOutcome;
    }

    protected override void _Activate()
    {
        // A restored game skips all setup, and Save stores nothing, so no outcomes or effects are
        // recreated after a restore.
        if (RestoreGameplay.isRestoring)
        {
            return;
        }

        init();
    }

    private void init()
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.instantKill), true, false);
        availableMonsterInstance =
            SkillInstance.GetPlayerMonstersByType(_type, _args, null, GetPlayersOption.None, null);

        if (_skillOutcome is {Length: > 0})
        {
            for (int i = 0; i < _skillOutcome.Length; i++)
            {
                _skillOutcome[i].Activate(null, _enemyInstance, null);
            }
        }

        // One effect per selected monster; subtracting (0, 0, -1) places each one 1 unit further
        // along z than its card icon.
        _effect = new GameObject[availableMonsterInstance.Length];
        _prefab = Resources.Load("BossSkillEffect/Skill_Execution") as GameObject;
        for (int i = 0; i < availableMonsterInstance.Length; i++)
        {
            _effect[i] = GameObject.Instantiate(_prefab,
                availableMonsterInstance[i].cardIcon.transform.position - new Vector3(0, 0, -1),
                Quaternion.identity);
            _effect[i].transform.parent = availableMonsterInstance[i].cardIcon.transform;
        }

        // ActualDeActive unsubscribes itself first, so one registration gives one teardown.
        SkillInstance.actualExitGameplayEvent += ActualDeActive;
    }

    protected override void _DeActivate()
    {
        // Outside merging, deactivation does nothing and cleanup waits for
        // actualExitGameplayEvent.
        if (RestoreGameplay.isMergingMonster || RestoreGameplay.isIntegratingOrMergingMonster)
        {
            ActualDeActive();
        }
    }

    private void ActualDeActive()
    {
        SkillInstance.actualExitGameplayEvent -= ActualDeActive;
        if (_skillOutcome is {Length: > 0})
        {
            for (int i = 0; i < _skillOutcome.Length; i++)
            {
                _skillOutcome[i].DeActivate();
            }
        }

        // The null check covers a teardown when init never ran, such as a merge after a restore.
        for (int i = 0; availableMonsterInstance != null && i < availableMonsterInstance.Length; i++)
        {
            GameObject.Destroy(_effect[i]);
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        //do nothing
    }
}
