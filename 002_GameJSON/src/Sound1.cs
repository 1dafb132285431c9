/*
 * Resolves sound effects named by the Sound1AudioClip enum to AudioClips. Awake stores the
 * instance and preloads one Resources clip per enum value into cachedClips, indexed by the enum's
 * integer value. LoadSound1 returns the cached clip when present. Otherwise it loads an asset
 * bundle through BundleManager, using a path built by GetPath.SFX, and caches the clip in the same
 * slot. The enum's names double as file names and its order as list indexes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ResourcesManager;



public partial class Sound1 : JO
{
    /// <summary>
    /// Each member's name is the file name looked up under PreloadedSound1 and in bundles, and its
    /// integer value is its slot in cachedClips. Inserting or reordering members shifts the numbers
    /// of all later ones. Unity stores serialized enum fields such as moveGemSoundEffect as
    /// integers, so saved values would then point at a different sound.
    /// </summary>
    public enum Sound1AudioClip
    {
        smallAttackEffect,
        bossAppear,
        middleAttackEffect1,
        middleAttackEffect2,
        middleAttackEffect3,
        middleAttackEffect4,
        middleAttackEffect5,
        middleAttackEffect6,
        middleAttackEffect7,
        middleAttackEffect8,
        middleAttackEffect9,
        middleAttackEffect10,
        middleAttackEffect11,
        middleAttackEffect12,
        bigAttackEffect1,
        bigAttackEffect2,
        bigAttackEffect3,
        bigAttackEffect4,
        bigAttackEffect5,
        bigAttackEffect6,
        warning,
        monsterDie,
        dropCard,
        pickUpCard,
        dropMoney,
        dropTreasureBox,
        footStep,
        gameStart,
        gameOver,
        victory,
        rebirth,
        hpRecover,
        attackNumberJump,
        extraAttackNumberJump,
        moveGem,
        moveGemSP,
        combo1,
        combo2,
        combo3,
        combo4,
        combo5,
        combo6,
        combo7,
        combo8,
        combo9,
        combo10,
        skill_changeElement,
        addOppositeElementDamage,
        skill_recoverHP,
        eat5Gem,
        skill_retribute,
        countDown,
        skill_freeze,
        skill_petrify,
        poisonEachRound,
        suckHPEachRound,
        explodeGem,
        readyActiveSkill,
        useBasicActiveSkill,
        mitigateDefenceEachRound,
        skill_multiplyDamage,
        instantKill,
        cutIn,
        useHPToDamageSkill,
        iconAudio,
        playerAttackDuckSound,
        enemyAttackDuckSound,
        fireOn,
        godFinger,
        diceDiceTerrain,
        ENEMY_ESCAPE,
        ENEMY_ESCAPE_HINT,
        MIST_FLYBY,
        hitTargetEnemy, 
        hitEnemy, 
        hitWall,
        startMoveGem,
        resurrect,
        shootBullet,
        BlackFlame_Single_SE,
        BlackFlame_All_SE,
        Stick_All_SE,//prickAll_sfx
        Stick_Single_SE,//prickAttack_sfx
        lotterySpinning,
        lotteryWin,
        Dice_Monster_Attack_All,//diceAlloffAttack_sfx
        Dice_Monster_Attack_Single,//diceoffAttack_sfx
        SLash_SE,//slashATK_sfx
        spear_throw,//spearThrow_sfx
        heart1_sfx,
        Carrot_Single_SE,//carrotAtk_sfx
        Carrot_All_SE,//carrotAllofAtk_sfx
        SoundWave_Full_SE,
        SoundWave_Single_SE,
        Sanskrit_Single_SE,
        Sanskrit_All_SE,
        Lucifer_All_SE,
        Lucifer_Single_SE,
        Bagua_All_SE,
        Bagua_Single_SE,
        Owl_FlipFlops_Single_SE,
        Owl_FlipFlops_Full_SE,
        HotWheel_Single_SE,
        HotWheel_All_SE,
        Waterspout_Single_SE,
        Waterspout_All_SE,
        Punch_Single_SE,
        Punch_All_SE,
        NineTrail_All_SE,
        IceAttack_SE,//冰系全屬性攻擊
        IceAttack_SE_All,//冰系全體屬性攻擊
        Rose_Single_attack,//玫瑰卡牌單體攻擊音效

        bubble_impact,//水系衝擊音效
        fire_impact,//火系衝擊音效
        LightBurst_SE,//光系衝擊音效
        dark_impact,//暗系衝擊音效
        poison_impact,//毒系衝擊音效


        Integration,
        KOFKO,
        KOFExtraWave,
        KOFReady,
        KOFGO,
        KOFRound,
        KOFRound1,
        KOFRound2,
        KOFRound3,
        KOF_DrawCard_Annouce,
        KOF_DrawCard_CharSelect,
        KOF_DrawCard_Confirm,
        KOF_DrawCard_OnScreen,
        KOF_DrawCard_Winner,

        YAMI_3,
        BAKU_2,
        KIRU_2,
        KIRU_S3,
        ENBU,
        REPPA,
        SUBWAY_BAT,


        frost_impact,//冰系衝擊音效



        lift_gate,// 電梯關門音效
        lift_run,// 電梯啟動音效
        MECH_SYNC,
        Craw_SE,
        ID_39,
        ID_Grass_2,
        ID_Fire_2,
        CF_se_flight00,
        CF_se_warmLighting01,
        CF_se_pop02,
        CF_se_popShoot03,
        CF_se_popStrong03,
        arena_fire_rev,
        arena_smoke_rev,
        spotlight_on_rev,
        energyAttack,
        EastGorteauLight,
        cave_car,
        Libra_Wind,
        Libra_Landing,
        Libra_Glass,
        ID_45,
        ID_Light_2,
        SpecialLogin,
        cheer,
        bomb_hit,
        spark,
        purpleFlame,
        skill_BrokenScreen,

        //--- Yuyu Hakusho(start) ---//
        YuYuHakusho_ClickToStart,
        YuYuHakusho_WaitingResult,
        YuYuHakusho_CloseTV,

        woosh_ball,
        collapse,
        yuyu_thunder_move_m,
        yuyu_thunder_start_m,
        electricity_spark,
        thunder_floor_move,
        yuyu_ball_attack,
        yuyu_ball_ready,


        SOLD,
        EASTER_2017_COIN,

        open_gate,
        jail_move,
        maxdamage_display,
        monster_scream,
        stone_column_break,
        blimp,
        ground_collapse,
        ground_laser,
        drop_dust_stone,
        seal10_explosion,
        //--- Yuyu Hakusho (end) ---//

        //--- Konosuba (start) ---//
        konosuba_megumin_explosion,
        konosuba_megumin_explosion_after_talk,
        konosuba_kazuma_steal_sound,
        konoSuba_Start,
        konoSuba_Laser,
        konoSuba_Mech,
        konosuba_PantsuSteal,
        //--- Konosuba (end) ---//

        fluctuationPunch,
        starAttack,
        desert_wind,
        electroWave,
        groundImpact,

        final_battle_sword,
       
        dragon_punch,
        dragon_roar,
        red_bomb_fire,


        //--- Final Battle (start) ---//
        ft_blackOut,
        ft_castle,
        ft_magicCircle,
        //--- Final Battle (end) ---//



        powAbility_single_none,

        powAbility_single_water,
        powAbility_full_water,

        powAbility_single_fire,
        powAbility_full_fire,

        powAbility_single_grass,
        powAbility_full_grass,

        powAbility_single_light,
        powAbility_full_light,

        powAbility_single_dark,
        powAbility_full_dark

    }
    /// <summary>
    /// Defaults to moveGem and can be set per object in the inspector.
    /// </summary>
    public Sound1AudioClip moveGemSoundEffect = Sound1AudioClip.moveGem;

    /// <summary>
    /// Holds one entry per enum value once preloading has run, with null where no preloaded
    /// resource exists; LoadSound1 fills those null slots from bundles.
    /// </summary>
    public List<AudioClip> cachedClips;
    public static Sound1 instance;

    public AudioClip[] middleAttackEffect, bigAttackEffect, combo;
    public AudioClip[] lotterySound;

    void Awake()
    {
        instance = this;

        PreLoadSound1();
    }

    /// <summary>
    /// Rebuilds the cache from scratch, so calling it again drops clips that LoadSound1 had added
    /// from bundles.
    /// </summary>
    public void PreLoadSound1()
    {
        cachedClips = new List<AudioClip>();
        // Enum.GetValues returns values sorted by their numeric value, so with the default
        // consecutive numbering each clip's list index equals its (int) value.
        var values = Enum.GetValues(typeof(Sound1AudioClip));

        foreach (var value in values)
        {
            // Resources.Load returns null when nothing exists at that path, and the null is still
            // added to keep later entries aligned. Example: if bossAppear is missing, slot 1 holds
            // null and middleAttackEffect1 still lands in slot 2.
            AudioClip clip = (AudioClip)Resources.Load("PreloadedSound1/" + value.ToString());
            cachedClips.Add(clip);
        }
    }

    /// <summary>
    /// Requires PreLoadSound1 to have run, because cachedClips is read without a null check.
    /// Returns null when the bundle or its clip can't be loaded and leaves the slot empty, so a
    /// later call tries again.
    /// </summary>
    public AudioClip LoadSound1(Sound1AudioClip clip)
    {
        // The Count check keeps an index past the end of the list from throwing; after a full
        // preload, every enum value is in range.
        if (cachedClips.Count > (int)clip && cachedClips[(int)clip] != null) return cachedClips[(int)clip];

        AudioClip ret = null;
        // The enum name goes through _GetResourcesName with isBundle true to get the bundle path
        // for BundleManager.
        AssetBundle assetBundle = BundleManager.Load(_GetResourcesName(clip.ToString(), true));
        if (assetBundle != null)
        {
            // Uses the bundle's main asset; the as cast yields null when that asset is not an
            // AudioClip.
            ret = (assetBundle.mainAsset as AudioClip);
            if (ret != null)
            {
                // Writes into the existing slot rather than adding, which relies on the preload
                // having filled the list up to this index.
                cachedClips[(int)clip] = ret;
                return ret;
            }
            else return null;
        }
        else return null;
    }

    /// <summary>
    /// Thin wrapper over GetPath.SFX; isBundle, false by default, selects the bundle form of the
    /// path.
    /// </summary>
    static string _GetResourcesName(string sfx, bool isBundle = false)
    {
        return TOS.Common.GetPath.SFX(sfx, isBundle);
    }
}
