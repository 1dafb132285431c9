/*
 * Shows a boss icon and, once per enemy, clears the mini-game floor's points while firing a visual
 * effect from the floor's charge point toward the enemy's face. The _isActive flag makes the clear
 * happen at most once, and Save and Load carry that flag so a restored game does not clear again.
 */
using UnityEngine;

public class ClearMiniGamePointEA : NewEnemyAttribute
{
    private bool _isActive;

    public ClearMiniGamePointEA()
    {
    }

    protected override void _Activate()
    {
        if (_enemyInstance != null)
        {
            _enemyInstance.DisplayBossIcon(IconIndex.ICON275);
        }

        if (RestoreGameplay.useNewEnemy)
        {
            ClearPoint();
        }
    }

    protected override void _DeActivate()
    {
    }

    private void ClearPoint()
    {
        // The flag is set even when no mini-game floor exists, so a later call never retries the
        // clear.
        if (_isActive == false)
        {
            if (MiniGame_FloorAttribute.instance != null)
            {
                CoroutineControl.instance.StartCoroutine(MiniGame_FloorAttribute.instance.ClearPoint());

                MagicBall magicBall = ((GameObject)GameObject.Instantiate(Resources.Load("BossResources/RemoveAllPlayerSkillEABossEffect"))).AddComponent<MagicBall>();
                magicBall.InitAttackPlayer(MiniGame_FloorAttribute.instance.chargeEnergyBreak.transform.position, GUILib.cameraPosToGUICameraPos(_enemyInstance.GetFace().position), -1f, 1, _enemyInstance, true);
            }

            _isActive = true;
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = 1;//infoLength
        saveArray[saveArrayCounter++] = _isActive == true ? 1 : 0;
    }

    public override void Load(int[] saveArray)
    {
        if (saveArray == null)
        { return; }

        // Loading the flag before calling ClearPoint means a saved 1 skips the clear, while a
        // saved 0 runs it now.
        _isActive = saveArray[0] == 1 ? true : false;

        ClearPoint();
    }
}
