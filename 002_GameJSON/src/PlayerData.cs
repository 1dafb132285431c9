/*
 * Tracks team-wide player state: the team built from cards, pooled max and current HP, heal
 * amounts, defence and parry modifiers, and lookups into the labyrinth's status lists. The
 * constructor first replaces the static HP and modifier holders, then builds the team, then fills
 * HP and base heal from it. That order matters because the counting methods read the team arrays
 * that ReadyTeam fills. Most HP and heal members are static, so a new PlayerData resets values
 * shared by all code that reads them. Later recalculations work from Labyrinth.LevelPlayerMonster
 * instead of the card-built team.
 */
using OBDEZA;

public partial class PlayerData
{
    public enum ManagedAttributeChangePriority
    {
        NOT_SHARING = -99,
        FOLLOW_ATTACK = -50,
        ABSORB_ATTACK = -11,
        GENERAL = 2,
    }
    public static PartySkill[] partySkills;
	Card _mHelperCard;
	public PlayerMonsterData[] mTeamMember;
	public PlayerMonsterData mTeamHelper;
    /// <summary>
    /// Static holders behind the float properties below; the constructor replaces each one with a
    /// fresh instance.
    /// </summary>
    static MFloatParam _mOriMaxHP = new MFloatParam(), _mMaxHP = new MFloatParam(), _mCurrentHP = new MFloatParam(), _mOriHeal = new MFloatParam();
    public static float mOriMaxHP { get { return _mOriMaxHP.Value; } set { _mOriMaxHP.Value = value; } }
	public static float mMaxHP { get { return _mMaxHP.Value; } set { _mMaxHP.Value = value; } }
	public static float mCurrentHP { get { return _mCurrentHP.Value; } set { _mCurrentHP.Value = value; } }
    public static float mOriHeal { get { return _mOriHeal.Value; } set { _mOriHeal.Value = value; } }
    public static float mHeal
    {
        get
        {
            float heal = 0;
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                heal += Labyrinth.LevelPlayerMonster[i].mData.mRecover;
            }
            return heal;
        }
    }

    public static float mFinalHeal
    {
        get
        {
            // A one-element array is used as the running total; a plain float local would behave
            // the same.
            float[] totalHeal = new float[] { 0 };
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                // Each monster adds recover times its multiplier times its owned share; for
                // example, 100 × 1.5 × 0.5 adds 75.
                totalHeal[0] += Labyrinth.LevelPlayerMonster[i].mData.mRecover * Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier * ValuePercent(Labyrinth.LevelPlayerMonster[i]);
            }
            return totalHeal[0];
        }
    }
    public static float playerDenfenceMultipliers { get { return playerDenfenceManager.Value; } }
    public static ManagedFloat playerDenfenceManager = new ManagedFloat(0, false);
    public static bool[] HaveElementMonsters = new bool[6];
	public static float parryRate { get { return parryManager.Value; } }
	public static ManagedFloat parryManager = new ManagedFloat(0, false);

    public static ManagedActivation managedAttributeChange = new ManagedActivation();

    /// <summary>
    /// _mHelperCard must be assigned before ReadyTeam, because ReadyTeam reads it to build the
    /// helper.
    /// </summary>
    public PlayerData(Card[] card,Card helperCard, int[] overridePic = null)
    {
        playerDenfenceManager = new ManagedFloat(0, false);
        _mOriMaxHP = new MFloatParam();
        _mMaxHP = new MFloatParam();
        _mCurrentHP = new MFloatParam();
        _mOriHeal = new MFloatParam();
        parryManager = new ManagedFloat(0, false);
		_mHelperCard = helperCard;
        ReadyTeam(card, overridePic);
        // At the start, current, max and original max HP all equal the summed team HP.
        float HP = CountPlayerHP();
        mCurrentHP = HP;
        mMaxHP = HP;
        mOriMaxHP = HP;
        mOriHeal = CountHeal();

        managedAttributeChange.Reset();
    }

    /// <summary>
    /// Returns 1 outside coop mode. In coop mode it returns the fraction of the monster's width
    /// slots, starting at its _team index, that belong to this client. For example, with _team 3
    /// and widthPortion 2, if only monsterIndex[3] matches clientPlayerIndex, the result is 1/2 =
    /// 0.5.
    /// </summary>
    public static float ValuePercent(PlayerMonsterInstance playerMonster)
    {
        float percent = 1;
        if (Game.runtimeData.isCoopMode)
        {
            int totalPortion = 0;
            for (int portion = playerMonster._team; portion < playerMonster._team + playerMonster.mData.widthPortion; portion++)
            {
                if(CoopModeController.instance.monsterIndex[portion] == CoopModeController.instance.clientPlayerIndex)
                {
                    totalPortion += 1;
                }
            }    
            percent = (float)totalPortion / (float)playerMonster.mData.widthPortion;
        }
        return percent;
    }
    
    /// <summary>
    /// Rebuilds max HP from the live level monsters with their HP multipliers, and refills current
    /// HP to the new maximum.
    /// </summary>
    public static void InitMaxHP()
    {
        float HP = 0;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            HP += Labyrinth.LevelPlayerMonster[i].mData.mHP * Labyrinth.LevelPlayerMonster[i].mData.mHPMultiplier;
        }
        mCurrentHP = mMaxHP = HP;
    }

    /// <summary>
    /// The parameter hides the static mCurrentHP inside this method, so the static is written as
    /// PlayerData.mCurrentHP. After rebuilding max HP, the earlier current HP is kept if it is
    /// lower than the new maximum. A positive argument then overrides it. For example, with current
    /// 800 and a new max of 1000, current stays 800 and the bar moves to 0.8.
    /// </summary>
    public static void ReInitMaxHP(float mCurrentHP = 0)
    {
        float HP = PlayerData.mCurrentHP;
        InitMaxHP();
        if (HP < PlayerData.mCurrentHP)
        {
            PlayerData.mCurrentHP = HP;
        }
        if (mCurrentHP > 0)
        {
            PlayerData.mCurrentHP = mCurrentHP;
        }
        Labyrinth.playerHP_JText.text = (int)PlayerData.mCurrentHP + "/" + (int)mMaxHP;
        if (PlayerData.mCurrentHP > 0)
        {
            // While the player is alive, the bar ratio is kept at no less than 0.01, so some HP
            // stays visible.
            Labyrinth.newHPBar.ChangeTo(PlayerData.mCurrentHP / mMaxHP < 0.01f ? 0.01f : PlayerData.mCurrentHP / mMaxHP, 0.4f);
        }
        else
        {
            Labyrinth.newHPBar.ChangeTo(0, 0.4f);
        }
        Labyrinth.CalculateDisplayKiller();
    }

    /// <summary>
    /// Elements 1 to 5 of HaveElementMonsters are cleared, then set again for each element found in
    /// the team.
    /// </summary>
    public void ReadyTeam(Card[] cards, int[] overridePic = null)
    {
        for (int i = 1; i < 6; i++)
        {
            HaveElementMonsters[i] = false;
        }

        //maximum of 6 team monster
        mTeamMember = new PlayerMonsterData[6];

        //initialize all team member first
        for (int i = 0; i < cards.Length; i++)
        {
            if (cards[i] != null)
            {
                mTeamMember[i] = new PlayerMonsterData(i, cards[i], overridePic);
                HaveElementMonsters[mTeamMember[i].mElement] = true;
            }
            else
                mTeamMember[i] = null;
        }

        if (_mHelperCard != null)
        {
            // The helper is built with slot index 5.
            mTeamHelper = new PlayerMonsterData(5, _mHelperCard, overridePic);
            HaveElementMonsters[mTeamHelper.mElement] = true;
        }
        else { mTeamHelper = null; }
    }

    public PlayerMonsterData GetTeamMember(int index)
    {
        return mTeamMember[index];
    }

    public PlayerMonsterData GetTeamHelper()
    {
        return mTeamHelper;
    }

    /// <summary>
    /// Adds the HP of member slots 0 to 4 and the helper; slot 5 of mTeamMember is not counted.
    /// Empty slots are skipped.
    /// </summary>
    public float CountPlayerHP()
    {
        float HP = 0;
        for(int i = 0; i < 5; ++i)
        {
            if (mTeamMember[i] != null)
            {
                HP += mTeamMember[i].mHP;
            }        
        }
        if(mTeamHelper != null)
        {
            HP += mTeamHelper.mHP;
        }

        return HP;
    }
    /// <summary>
    /// Sums base recover over the same slots as CountPlayerHP; the constructor stores the result in
    /// mOriHeal.
    /// </summary>
    public float CountHeal()
    {
        float healAmt = 0;
        for(int i = 0; i < 5; ++i)
        {
            if (mTeamMember[i] != null)
            {
                healAmt += mTeamMember[i].mRecover;
            }
        }
        if(mTeamHelper != null)
        {
            healAmt += mTeamHelper.mRecover;
        }
		
        return healAmt;
    }

    /// <summary>
    /// Skips null entries across the whole playerMonsterStatus array.
    /// </summary>
    public static bool HavePlayerMonsterStatus(int id)
    {
        for(int i = 0; i < Labyrinth.playerMonsterStatus.Length; i++)
        {
            if (Labyrinth.playerMonsterStatus[i] != null && Labyrinth.playerMonsterStatus[i].id == id)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only the first statusCounter entries are searched, so later array slots are ignored.
    /// </summary>
    public static bool HaveStatus(int id)
    {
        for (int i = 0; i < Labyrinth.statusCounter; i++)
        {
            if (Labyrinth.status[i].id == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True if any active status shares at least one group ID with groupID.
    /// </summary>
    public static bool HaveStatusGroup(int[] groupID)
    {
        for (int i = 0; i < Labyrinth.statusCounter; i++)
        {
            if (ArrayLib.HaveMutualElement(Labyrinth.status[i].grouping, groupID))
            {
                return true;
            }
        }
        return false;
    }

    public static bool HaveBadStatus(int id)
    {
        for (int i = 0; i < Labyrinth.statusBadCounter; i++)
        {
            if (Labyrinth.statusBad[i].id == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first bad status with a matching id, or null when none of the first
    /// statusBadCounter entries match.
    /// </summary>
    public static PlayerStatus GetBadStatus(int id)
    {
        for (int i = 0; i < Labyrinth.statusBadCounter; i++)
        {
            if (Labyrinth.statusBad[i].id == id)
            {
                return Labyrinth.statusBad[i];
            }
        }
        return null;
    }
}
