/// <summary>
/// Counts how many player monsters hit its enemy with attack type 4, then strikes back at them when
/// the enemy attacks. Activate subscribes the handlers to skill events. The after-defence damage
/// hook marks each such attacker once in attacked and increases gemAttackCount. When that count is
/// above zero, the enemy-attack hook runs a coroutine that plays fireball effects and passes the
/// count times _damage to MinusPlayerHP. Whether death removes the handlers at once or defers that
/// to DieFunc depends on willAttackAfterDead.
/// </summary>
public class CombustionEA:EnemyAttribute
{
    EnemyInstance _enemyInstance;
    float _damage;
    UnityEngine.GameObject hpEffectGO;
    UnityEngine.Transform[] particleArray;
    /// <summary>
    /// One flag per entry of Labyrinth.LevelPlayerMonster, matched by index; it is sized once in
    /// Activate, so its indexes line up only while that list keeps the same length.
    /// </summary>
    bool[] attacked;
    UnityEngine.Transform[] hpEffectArray;

    /// <summary>
    /// Number of monsters flagged in attacked; it is raised only when a flag turns true and is
    /// reset to zero after each strike back.
    /// </summary>
    int gemAttackCount;



    UnityEngine.GameObject fireEffect_1_GO = UnityEngine.Resources.Load("FireBall") as UnityEngine.GameObject;
    UnityEngine.GameObject fireEffect_2_GO = UnityEngine.Resources.Load("FireBallBrust2") as UnityEngine.GameObject;
    bool _willAttackAfterDead;

    public CombustionEA(float damage, bool willAttackAfterDead = false)
    {
        _damage = damage;
        _willAttackAfterDead = willAttackAfterDead;
    }

    public override void Activate(EnemyInstance enemyInstance)
    {
        enemyInstance.DisplayBossIcon(IconIndex.ICON101);

        SkillInstance.endBattleZoneEvent += DeActivate;
        SkillInstance.exitGameplayEvent += DeActivate;



        // With willAttackAfterDead the handlers stay hooked past death, so a pending strike back
        // can still fire; otherwise death unhooks them immediately.
        if (_willAttackAfterDead)
        {
            enemyInstance.dieEvent += DieFunc;
        }
        else
        {
            enemyInstance.dieEvent += DeActivate;
        }

        _enemyInstance = enemyInstance;

        attacked = new bool[Labyrinth.LevelPlayerMonster.Count];

        SkillInstance.performEnemyAttackEvent += PerformEnemyAttackFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += _theFunction;

        gemAttackCount = 0;
    }

    void DieFunc(EnemyInstance enemyInstance = null)
    {
        bool skipEnd=false;
        // Outside a puzzle round the handlers are removed now; the endWholeRoundEvent subscription
        // is still added either way, so DeActivate runs again when the round ends.
        if (!Puzzle.duringPuzzleRound)
        {
            DeActivate(ref skipEnd);
        }
        SkillInstance.endWholeRoundEvent += DeActivate;

    }

    public override void Load(int[] saveArray)
    {
        // When a restore sets reduceEnemyRound, every monster is treated as having attacked, so
        // the next enemy attack strikes all of them.
        if (RestoreGameplay.reduceEnemyRound)
        {
            gemAttackCount = Labyrinth.LevelPlayerMonster.Count;
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
                attacked[i] = true;
        }
    }

    public override void DeActivate(ref bool skipEnd)
    {
        DeActivate();
    }

    void DeActivate(EnemyInstance ei)
    {
        DeActivate();
    }

    void DeActivate()
    {
        // If the enemy data has evolution and no merge is in progress, this returns without
        // removing any handler.
        if (_enemyInstance.mData.haveEvolution && !RestoreGameplay.isMergingMonster)
        {
            return;
        }

        SkillInstance.endBattleZoneEvent -= DeActivate;
        SkillInstance.exitGameplayEvent -= DeActivate;


        SkillInstance.performEnemyAttackEvent -= PerformEnemyAttackFunc;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _theFunction;

        SkillInstance.endWholeRoundEvent -= DeActivate;

    }
    
    void _theFunction(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
        if (_enemyInstance == null)
        {
            DeActivate();
            return;
        }


        if ((!isTesting) && _enemyInstance == enemyInstance)
        {
            int attackerIndex = Labyrinth.LevelPlayerMonster.IndexOf(attacker);




            // Only attacks that pass IsAttackType(4, ...) count, and a later hit from an already
            // flagged monster adds nothing until the flags are cleared.
            if (!AttackType.IsAttackType(4, attackType))
            {
                return;
            }

            if (!attacked[attackerIndex])
            {
                gemAttackCount++;
                attacked[attackerIndex] = true;
            }
        }
    }

    public void PerformEnemyAttackFunc()
    {
        if (gemAttackCount == 0)
        {
            return;
        }

        // Raises the shared wait to at least 0.8 seconds, longer than the 0.5 second pause inside
        // GetDamage.
        if (Labyrinth.waitToPerformEnemyAttackTime < 0.8f)
        {
            Labyrinth.waitToPerformEnemyAttackTime = 0.8f;
        }

        CoroutineControl.instance.StartCoroutine(GetDamage());
    }

    System.Collections.IEnumerator GetDamage()
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
        {
            if (attacked[i])
            {
                MagicBall circleBoom = UnityEngine.Object.Instantiate(fireEffect_1_GO).AddComponent<MagicBall>();
                // Side alternates by index: even indexes use 2, odd indexes use 1.
                circleBoom.leftOrRight = ((i % 2 == 0) ? 2 : 1);
                circleBoom.bonusTime = 0.2f;
                circleBoom.InitAttackPlayer(Labyrinth.LevelPlayerMonster[i].myT.position,
                                            GUILib.cameraPosToGUICameraPos(_enemyInstance.GetFace().position), -1, 1, _enemyInstance, true);
            }
        }

        yield return new UnityEngine.WaitForSeconds(0.5f);

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
        {

            if (attacked[i])
            {
                // Flags are cleared here as each burst spawns, so the next round starts with no
                // marked attackers.
                attacked[i] = false;
                UnityEngine.Object.Instantiate(fireEffect_2_GO, Labyrinth.LevelPlayerMonster[i].myT.position + new UnityEngine.Vector3(0, 0, -2), UnityEngine.Quaternion.identity);
            }
        }

        // Example: with three flagged monsters and _damage of 40, this passes -120, and the count
        // then returns to zero.
        Labyrinth.instance.MinusPlayerHP(-gemAttackCount * _damage, false, false);
        gemAttackCount = 0;

    }
}
