/*
 * Clears skill locks that enemies place on the player team. CheckCanUse and Activate walk the same
 * attribute list from GetEnemeyWithSpecificAttribute with type none. They look at
 * BlockActiveSkill_EA and BlockSomeActiveSkillEA, found either directly or nested as HideEnemy_EA,
 * then TimeLimitEnemyAttributeEA, then either NegativeStatusEA_V2 and its SO_EnemyAttribute
 * outcome, or the blocker itself. A blocker with an active chain is unblocked for the players
 * chosen by _type and _args, and any attribute not unlocked this way gets FreezeSkillActivate
 * instead. Activate then optionally removes SET_SKILL_CD statuses from battle-zone enemies, runs
 * an optional follow-up skill and saves.
 */
using UnityEngine;

public class RemoveFreezeSkill : ActiveSkill
{
    private readonly bool _removeEnemyStatus;

    /// <summary>
    /// _type and _args pick which player monsters are unblocked; _activeSkill, if set, runs after
    /// the unlocking.
    /// </summary>
    private PlayerMonsterGetType _type;
    private int[] _args;
    private ActiveSkill _activeSkill;

    public RemoveFreezeSkill(bool removeEnemyStatus = true, PlayerMonsterGetType type = PlayerMonsterGetType.WHOLE_TEAM, int[] args = null, ActiveSkill activeSkill = null)
    {
        _removeEnemyStatus = removeEnemyStatus;
        // Every instance is marked as impossible to block.
        cannotBeBlocked = true;
        _args = args;
        _type = type;
        _activeSkill = activeSkill;
    }

    public override bool CheckCanUse()
    {
        EnemyAttribute[] enemyAttributes = null;
        int[] levelZonePossArray = null;
        // The loop below reads Length without a null check, so this call must fill the array.
        SkillInstance.GetEnemeyWithSpecificAttribute(EnemyAttributeType.none, ref enemyAttributes, ref levelZonePossArray);
        // Checks run in order and the first decisive one returns, so a false from a permanent
        // wave-skill block ends the search before any later attribute is seen.
        for (int i = 0; i < enemyAttributes.Length; i++)
        {
            BlockActiveSkill_EA ba = enemyAttributes[i] as BlockActiveSkill_EA;
            if (ba != null)
            {
                if (ba.HaveChainActive())
                {
                    return true;
                }
            }

            BlockSomeActiveSkillEA bsas = enemyAttributes[i] as BlockSomeActiveSkillEA;
            if (bsas != null)
            {
                // A permanent wave-skill block makes the skill unusable when the default monster
                // already cannot use skills.
                if (bsas._blockForever && bsas._useAsWaveSkill && _defaultPlayerMonsterInstance != null && _defaultPlayerMonsterInstance.playerCanUseSkill.isFalse)
                {
                    return false;
                }
                if (bsas.HaveChainActive())
                {
                    return true;
                }
            }

            // Any attribute that reports it can freeze skills makes the skill usable.
            if (enemyAttributes[i] != null && enemyAttributes[i].CanFreezeSkill())
            {
                return true;
            }
            // A hidden enemy can carry a time-limited attribute that wraps a negative status whose
            // outcome installs a blocker, or that wraps a BlockActiveSkill_EA directly; both paths
            // are unwrapped here.
            HideEnemy_EA he = enemyAttributes[i] as HideEnemy_EA;
            if (he != null)
            {
                TimeLimitEnemyAttributeEA tlea = he.GetEnemyAttribute() as TimeLimitEnemyAttributeEA;
                if (tlea != null)
                {
                    NegativeStatusEA_V2 na = tlea.GetEnemyAttribute() as NegativeStatusEA_V2;
                    if (na != null)
                    {
                        SO_EnemyAttribute so = na._skillOutcome as SO_EnemyAttribute;
                        if (so != null)
                        {
                            BlockSomeActiveSkillEA hiddenBsas = so._enemyAttribute as BlockSomeActiveSkillEA;
                            if (hiddenBsas != null)
                            {
                                // The same permanent wave-skill rule as above, applied to the
                                // nested blocker.
                                if (hiddenBsas._blockForever && hiddenBsas._useAsWaveSkill && _defaultPlayerMonsterInstance != null && _defaultPlayerMonsterInstance.playerCanUseSkill.isFalse)
                                {
                                    return false;
                                }
                                if (hiddenBsas.HaveChainActive())
                                {
                                    return true;
                                }
                            }

                            BlockActiveSkill_EA hiddenBa = so._enemyAttribute as BlockActiveSkill_EA;
                            if (hiddenBa != null)
                            {
                                if (hiddenBa.HaveChainActive())
                                {
                                    return true;
                                }
                            }

                        }
                    }
                    else
                    {
                        // This path is used when the time-limited attribute wraps a
                        // BlockActiveSkill_EA instead of a negative status.
                        BlockActiveSkill_EA blockAS = tlea.GetEnemyAttribute() as BlockActiveSkill_EA;
                        if (blockAS != null)
                        {
                            if (blockAS.HaveChainActive())
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            if (enemyAttributes[i] != null && enemyAttributes[i].CanFreezeSkill())
            {
                return true;
            }
        }
        // With no attribute match, a SET_SKILL_CD status on any battle-zone enemy still makes the
        // skill usable, matching the status that Activate removes.
        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
        {
            if (Labyrinth.BattleZoneEnemy[i].GetStatusByGrouping(new int[]{(int)Group.SET_SKILL_CD}) != null)
            {
                return true;
            }
        }

        return false;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        EnemyAttribute[] enemyAttributes = null;
        int[] levelZonePosArray = null;

        SkillInstance.GetEnemeyWithSpecificAttribute(EnemyAttributeType.none, ref enemyAttributes, ref levelZonePosArray);

        // The player set is computed once and shared by every unblock and freeze call below.
        var players = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance, GetPlayersOption.None);

        for (int i = 0; i < enemyAttributes.Length; i++)
        {
            // Tracks per attribute whether a chain blocker was found, which decides the fallback
            // at the end.
            bool isUnlocked = false;

            BlockActiveSkill_EA ba = enemyAttributes[i] as BlockActiveSkill_EA;
            if (ba != null)
            {
                if (ba.HaveChainActive())
                {
                    // With no players selected, the blocker is left as it is but still marked
                    // unlocked, so the freeze fallback is skipped as well.
                    if (players != null && players.Length > 0)
                    {
                        ba.AllUnblock(players);
                    }
                    isUnlocked = true;
                }
            }

            BlockSomeActiveSkillEA bsas = enemyAttributes[i] as BlockSomeActiveSkillEA;
            if (bsas != null)
            {
                if (bsas.HaveChainActive())
                {
                    if (players != null && players.Length > 0)
                    {
                        bsas.AllUnblock(players);
                    }
                    isUnlocked = true;
                }
            }

            // Mirrors the nested unwrapping in CheckCanUse so that hidden blockers are also
            // released.
            HideEnemy_EA he = enemyAttributes[i] as HideEnemy_EA;
            if (he != null)
            {
                TimeLimitEnemyAttributeEA tlea = he.GetEnemyAttribute() as TimeLimitEnemyAttributeEA;
                if (tlea != null)
                {
                    NegativeStatusEA_V2 na = tlea.GetEnemyAttribute() as NegativeStatusEA_V2;
                    if (na != null)
                    {
                        SO_EnemyAttribute so = na._skillOutcome as SO_EnemyAttribute;
                        if (so != null)
                        {
                            BlockSomeActiveSkillEA hiddenBsas = so._enemyAttribute as BlockSomeActiveSkillEA;
                            if (hiddenBsas != null)
                            {
                                if (hiddenBsas.HaveChainActive())
                                {
                                    if (players != null && players.Length > 0)
                                    {
                                        hiddenBsas.AllUnblock(players);
                                    }
                                    isUnlocked = true;
                                }
                            }

                            BlockActiveSkill_EA hiddenBa = so._enemyAttribute as BlockActiveSkill_EA;
                            if (hiddenBa != null)
                            {
                                if (hiddenBa.HaveChainActive())
                                {
                                    if (players != null && players.Length > 0)
                                    {
                                        hiddenBa.AllUnblock(players);
                                    }
                                    isUnlocked = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        BlockActiveSkill_EA blockAS = tlea.GetEnemyAttribute() as BlockActiveSkill_EA;
                        if (blockAS != null)
                        {
                            if (blockAS.HaveChainActive())
                            {
                                if (players != null && players.Length > 0)
                                {
                                    blockAS.AllUnblock(players);
                                }
                                isUnlocked = true;
                            }
                        }
                    }
                }
            }

            // Attributes with no active chain blocker, including those of any other kind, get
            // FreezeSkillActivate with the same players.
            if (isUnlocked == false && enemyAttributes[i] != null)
            {
                enemyAttributes[i].FreezeSkillActivate(players);
            }
        }
        
        if (_removeEnemyStatus)
        {
            for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
            {
                // The lookup yields a single status, so at most one SET_SKILL_CD status is removed
                // per enemy on each activation.
                EnemyStatus sts = Labyrinth.BattleZoneEnemy[i].GetStatusByGrouping(new int[]{(int) Group.SET_SKILL_CD});
                if (sts != null)
                {
                    // The status is deactivated before its icon is removed from the enemy.
                    sts.DeActivate();
                    Labyrinth.BattleZoneEnemy[i].RemoveStatusIcon(sts);
                }
            }
        }

        // The follow-up skill gets the same activating monster and runs before the save, so the
        // save includes its immediate effects.
        if (_activeSkill != null)
        {
            _activeSkill.Activate(playerMonsterInstance);
        }

        RestoreGameplay.SaveGame(false);
    }
}
