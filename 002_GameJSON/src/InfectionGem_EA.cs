/*
 * Only while in the labyrinth, creates the shared InfectionGemStatusManager on first activation,
 * seeding it with a clone of this attribute's infection status and this enemy, then saves the
 * game.
 */
using UnityEngine;


public class InfectionGem_EA : NewEnemyAttribute
{
    private InfectionGemStatus _gemStatus;
    public InfectionGem_EA(InfectionGemStatus.InfectionType infectionType, int[] args = null , float reduceBlood = -0.2f)
    {
        _gemStatus = new InfectionGemStatus(infectionType, args,reduceBlood);
    }


    protected override void _Activate()
    {
        if (RestoreGameplay.gameState != RestoreGameplay.GameState.InLabyrinth) return;
        Debug.LogError("NO RestoreGameplay");
        // An existing manager is left as it is, so only the first activating attribute decides its
        // status.
        if(InfectionGemStatusManager.Instance == null)
        {
            InfectionGemStatusManager.Instance = new InfectionGemStatusManager();
            InfectionGemStatusManager.Instance.init((InfectionGemStatus)_gemStatus.MyClone(), _enemyInstance);
        }
        RestoreGameplay.SaveGame(false);

    }

    protected override void _DeActivate()
    {
    }
}
