/*
 * Keeps a gem from being erased while this status is active and marks it with a skill effect.
 * Activation plays a sound, sets the gem's cannotBeErased flag keyed to this status, spawns the
 * effect at the gem's cell and starts a short camera shake. Deactivation clears that flag and
 * stops the effect's particles.
 */
using System.Collections;

using UnityEngine;

public class BrokenScreenGemStatus : GemStatus {
    int _id;

    GameObject _prefab;


    GameObject _gameObject;
    ParticleSystem[] ps_List;





    EnemyInstance _enemyInstance;


    public BrokenScreenGemStatus(int id = -1) {
        _index = 13;
        _prefab = Resources.Load("BossSkillEffect/BrokenScreenSkillEffect") as GameObject;

        _id = id;
    }

    protected override void _Activate() {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_BrokenScreen), true, false);

        puzzleGem.cannotBeErased.SetTrue(this);
        // Board positions are indexed row by row with six columns, so column 2, row 3 gives 2 + 3
        // * 6 = 20.
        _gameObject = GameObject.Instantiate(_prefab, PuzzleGem.positions[puzzleGem.colIndex + puzzleGem.rowIndex * 6], Quaternion.identity) as GameObject;
        PlayResidentEffect();
    }

    protected override void _DeActivate() {
        puzzleGem.cannotBeErased.SetFalse(this);

        ParticleSystem[] ps_List = _gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in ps_List) {
            ps.Stop();
        }
    }

    public void AssignEnemyInstance(EnemyInstance enemyInstance) {
    }

    void PlayResidentEffect() {
        _gameObject.SetActive(true);

        ParticleSystem[] ps_List = _gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in ps_List) {
            ps.Play();
        }

        CoroutineControl.instance.StartCoroutine(VibrateCamera());
    }

    IEnumerator VibrateCamera() {
        Animate_Vibrate vibrate = LabyrinthCamera.thisCamera.gameObject.AddComponent<Animate_Vibrate>();
        //バイブ
        vibrate.init(
            0.001f, //距离
            8, //次数
            0.0075f, //速度
            0.2f, // wait time
            AniEndAction.DESTROY, //结束执行的动作
            null
            );

        vibrate.timeScale = 0.15f;
        vibrate.distanceScale = 0.1f;
        vibrate.enabled = true;

        // The enemy-attack wait is set to -1 a tenth of a second into the shake. The vibrate
        // component is then removed after CoroutineControl.wait1.
        yield return new WaitForSeconds(0.1f);
        Labyrinth.waitToPerformEnemyAttackTime = -1f;

        yield return CoroutineControl.wait1;
        GameObject.Destroy(vibrate);
    }
}
