/*
 * Makes one or more party monsters copy another party monster's aim power just before the player
 * attack. _Activate picks the source (monsterA) and copies (monsterB) either from two monster ids
 * in the team skill values or, for types above 0, through InitTargetMonsters, then hooks
 * PerformPlayerAttack2Func to the attack event that fits coop or single play. Types 3 and 4 pick
 * the source again on every attack; the others keep what activation chose.
 */
using UnityEngine;
using OBDEZA;

public class CopyAttack_TS : PartySkill
{
    /// <summary>
    /// Values are compared against the monster data id, both through the enum casts and, for
    /// PR_LUCIFER, as the raw number in PerformPlayerAttack2Func.
    /// </summary>
    enum MONSTER { LUCIFER = 293, PR_LUCIFER = 998, EVOLVED_LUNA = 368, PR_LUNA = 822 }

    PlayerMonsterInstance monsterA;
    PlayerMonsterInstance[] monsterB;
    PlayerMonsterInstance[] playerMonsterInstance;

    // 0 : general copy type (second func is teamskill type)
    // 1 : lucifer copy luna aim
    // 2 : copy leader aim
    // 3 : copy strongest aim
    // 4 : copy special lucifer/pr copy luna
    MIntParam _e_type = new MIntParam();

    public CopyAttack_TS(int type = 0)
    {
        _type = type;
    }
    int _type
    {
        get { return _e_type.Value; }
        set { _e_type.Value = value; }
    }

    protected override void _Activate()
    {
        playerMonsterInstance = GetValidPlayerMonster(_cardIDs);
        if (_type > 0)
        {
            InitTargetMonsters();
        }
        else
        {
            if (_teamSkill.typeValue.Length < 2)
            {
                return;
            }
            // A value that fails to parse leaves its id at 0.
            int[] monsterID = new int[2];
            int.TryParse(_teamSkill.typeValue[0], out monsterID[0]);
            int.TryParse(_teamSkill.typeValue[1], out monsterID[1]);
            for (int i = 0; i < playerMonsterInstance.Length; i++)
            {
                if (playerMonsterInstance[i].mData.mData.monsterId == monsterID[0])
                {
                    monsterA = playerMonsterInstance[i];
                    break;
                }
            }
            if (monsterA == null)
            {
                return;
            }
            // The target is the first monster with the second parsed id.
            for (int i = 0; i < playerMonsterInstance.Length; i++)
            {
                if (playerMonsterInstance[i].mData.mData.monsterId == monsterID[1])
                {
                    monsterB = new PlayerMonsterInstance[1];
                    monsterB[0] = playerMonsterInstance[i];
                    break;
                }
            }
        }
        // Coop mode uses the event raised after sync, so the copy is applied on the synced state.
        if (Game.runtimeData.isCoopMode)
            SkillInstance.performPlayerAttackAfterSync2Event += PerformPlayerAttack2Func;
        else
            SkillInstance.performPlayerAttack2Event += PerformPlayerAttack2Func;
    }

    void PerformPlayerAttack2Func()
    {
        // Starts below any real aim power, so the first candidate checked always wins the
        // comparison.
        float maxAim = -1;
        switch (_type)
        {
            case 3:
                monsterA = null;
                monsterB = null;
                // Type 3: the highest aim among monsters not blocked this round becomes the
                // source; with a strict greater-than, ties keep the earlier monster, and every
                // other card becomes a copy.
                for (int i = 0; i < playerMonsterInstance.Length; i++)
                {
                    if (playerMonsterInstance[i] != null && !playerMonsterInstance[i].blockAttackThisRound && playerMonsterInstance[i].mData.mAimPower > maxAim)
                    {
                        maxAim = playerMonsterInstance[i].mData.mAimPower;
                        monsterA = playerMonsterInstance[i];
                    }
                }
                if (monsterA != null)
                {
                    monsterB = playerMonsterInstance.Remove(monsterA);
                }
                break;
            case 4:
                monsterA = null;
                // Type 4 keeps the target chosen in InitTargetMonsters and only chooses the source
                // again.
                if (monsterB != null && monsterB.Length == 1 && monsterB[0] != null)
                {
                    MONSTER mB = (MONSTER)monsterB[0].mData.id;
                    for (int i = 0; i < playerMonsterInstance.Length; i++)
                    {
                        if (playerMonsterInstance[i] != null)
                        {
                            MONSTER m = (MONSTER)playerMonsterInstance[i].mData.id;
                            if (m == MONSTER.LUCIFER)
                            {
                                if (monsterA == null)
                                {
                                    monsterA = playerMonsterInstance[i];
                                    // With EVOLVED_LUNA as target, the first LUCIFER or PR_LUCIFER
                                    // in the party is taken and the search stops.
                                    if (mB == MONSTER.EVOLVED_LUNA)
                                        break;
                                }
                            }
                            else if (m == MONSTER.PR_LUCIFER)
                            {
                                if (monsterA == null)
                                {
                                    monsterA = playerMonsterInstance[i];
                                    if (mB == MONSTER.EVOLVED_LUNA)
                                        break;
                                    if (mB == MONSTER.PR_LUNA && !monsterA.blockAttackThisRound)
                                        maxAim = monsterA.mData.mAimPower;
                                }
                                else if (monsterA.mData.id != 998)
                                {
                                    monsterA = playerMonsterInstance[i];
                                    if (!monsterA.blockAttackThisRound)
                                        maxAim = monsterA.mData.mAimPower;
                                }
                                else if (!playerMonsterInstance[i].blockAttackThisRound && playerMonsterInstance[i].mData.mAimPower > maxAim)
                                {
                                    monsterA = playerMonsterInstance[i];
                                    maxAim = monsterA.mData.mAimPower;
                                }
                            }
                        }
                    }
                }
                break;
            default:
                break;

        }
        if (monsterA == null || monsterB == null)
        {
            return;
        }
        for (int i = 0; i < monsterB.Length; i++)
        {
            // Copies that are blocked or already share the source's aim are skipped, so the jump
            // effect and attack delay fire only on a real change.
            if (monsterB[i] != null && !monsterB[i].blockAttackThisRound && monsterB[i].mData.mAimPower != monsterA.mData.mAimPower)
            {
                monsterB[i].mData.mAimPower = monsterA.mData.mAimPower;
                monsterB[i].JumpDigital();
                Labyrinth.delayPlayerAttack = true;
                // A blocked source also blocks each copy it changes this round.
                if (monsterA.blockAttackThisRound)
                    monsterB[i].blockAttackThisRound = true;
            }
        }
    }

    void InitTargetMonsters()
    {
        switch (_type)
        {
            case 1:
            case 4:
                // Types 1 and 4: the first LUCIFER or PR_LUCIFER becomes the source and the first
                // luna variant the only target.
                for (int i = 0; i < playerMonsterInstance.Length; i++)
                {
                    if (playerMonsterInstance[i] != null)
                    {
                        switch ((MONSTER)playerMonsterInstance[i].mData.id)
                        {
                            case MONSTER.LUCIFER:
                            case MONSTER.PR_LUCIFER:
                                if (monsterA == null)
                                    monsterA = playerMonsterInstance[i];
                                break;
                            case MONSTER.EVOLVED_LUNA: // 368, 分化耶洛夫
                            case MONSTER.PR_LUNA:      // 822, PR耶洛夫
                                if (monsterB == null)
                                {
                                    monsterB = new PlayerMonsterInstance[1];
                                    monsterB[0] = playerMonsterInstance[i];
                                }
                                break;
                        }
                    }
                }
                break;
            case 2:
                // Type 2 needs at least two cards and a non-null first card; card 0 is the source
                // and cards 1 onward are copies, and null slots stay null in monsterB.
                if (playerMonsterInstance.Length > 1 && playerMonsterInstance[0] != null)
                {
                    monsterA = playerMonsterInstance[0];
                    monsterB = new PlayerMonsterInstance[playerMonsterInstance.Length - 1];
                    for (int i = 1; i < playerMonsterInstance.Length; i++)
                    {
                        if (playerMonsterInstance[i] != null)
                        {
                            monsterB[i - 1] = playerMonsterInstance[i];
                        }
                    }
                }
                break;
            default:
                break;
        }
    }
}
