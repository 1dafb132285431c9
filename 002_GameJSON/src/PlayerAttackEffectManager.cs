/*
 * Builds and caches one PlayerAttackEffect per MonsterAttackEffectType. Each one is filled, for
 * every element key, with prefabs, delays and audio clips through SetEffectSetting and
 * SetAllAttackEffectSetting. GetInstance lazily creates one shared manager and allocates its cache
 * array. LoedEffect fills the cache slot for a type the first time it is asked, loading assets
 * through Resources.Load, Sound1 and BriviriaParticleBank. GetPlayerAttackEffect reads that slot
 * back, so a type must be loaded before it is read. Reset drops the shared instance, so the next
 * GetInstance starts with an empty cache.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A lazily created singleton reached through GetInstance. It holds the effect cache and the
/// element-key-to-name table that the loop-driven cases of LoedEffect use to build resource paths.
/// </summary>
public class PlayerAttackEffectManager
{
    /// <summary>
    /// The shared manager returned by GetInstance. It stays null until the first GetInstance call,
    /// and again after Reset. It is static, so every caller of GetInstance sees the same cache.
    /// </summary>
    private static PlayerAttackEffectManager _instance = null;
    /// <summary>
    /// Cache indexed by (int)MonsterAttackEffectType. A null entry means the type has not been
    /// loaded yet, or that it fell into the default case. Init allocates it, so an instance built
    /// with the public constructor alone has a null array until Init runs.
    /// </summary>
    private PlayerAttackEffect[] _playerAttackEffects;

    /// <summary>
    /// Maps each element key to the text appended to resource paths in the RockBreak and PowAbility
    /// cases. FireDragonFist, FireDragonRoar and FlamingBurstingBlade use it only for its keys. It
    /// is walked by position with ElementAt, so its entry order decides which element each loop
    /// step handles.
    /// </summary>
    private Dictionary<int, string> elementToStringDictionary;

    /// <summary>
    /// Fills the element table with six entries, one per ElementType member used in this file. The
    /// constructor does not allocate the effect cache; that is left to Init, which only GetInstance
    /// calls.
    /// </summary>
    public PlayerAttackEffectManager()
    {
        // Keys are cast to int because SetEffectSetting and SetAllAttackEffectSetting take the
        // element as an int, and the loops below pass these keys straight through.
        elementToStringDictionary = new Dictionary<int, string>()
        {
            {(int) ElementType.None, "None"},
            {(int) ElementType.Water, "Water"},
            {(int) ElementType.Fire, "Fire"},
            {(int) ElementType.Grass, "Grass"},
            {(int) ElementType.Light, "Light"},
            {(int) ElementType.Dark, "Dark"},
        };
    }

    /// <summary>
    /// Returns the shared manager, creating it on first use. Creation runs the constructor (element
    /// table) and then Init (cache array), so the object returned here is ready for LoedEffect.
    /// </summary>
    public static PlayerAttackEffectManager GetInstance()
    {
        // Fast path: once created, the same instance and its filled cache are returned until Reset
        // clears _instance.
        if (_instance != null)
            return _instance;

        // The field is assigned before Init runs. Init only allocates an array and calls nothing
        // else, so no code observes the half-built instance.
        _instance = new PlayerAttackEffectManager();
        _instance.Init();

        return _instance;
    }

    /// <summary>
    /// Clears the static singleton and this object's cache. The next GetInstance then builds a
    /// fresh manager whose slots are all null, so every type must be loaded again. A reference to
    /// the old manager kept across Reset has a null cache, so LoedEffect and GetPlayerAttackEffect
    /// on it would throw a NullReferenceException.
    /// </summary>
    public void Reset()
    {
        _instance                 = null;
        _playerAttackEffects = null;
    }

    /// <summary>
    /// Allocates the cache with every slot null. It is called only from GetInstance, right after
    /// construction.
    /// </summary>
    private void Init()
    {
        // The array length bounds the types that can be used. (int)type must be from 0 to 62, or
        // LoedEffect and GetPlayerAttackEffect throw IndexOutOfRangeException. If a type with a
        // larger value is added, this length must grow with it.
        _playerAttackEffects = new PlayerAttackEffect[63];
    }

    /// <summary>
    /// Loads and caches the effect data for one attack type. It picks a switch case by type,
    /// creates a PlayerAttackEffect, and for each element key calls SetEffectSetting and
    /// SetAllAttackEffectSetting with that case's prefabs, delays and clips, sometimes followed by
    /// SetDelayNextAttack. The result is stored at _playerAttackEffects[(int)type]. Repeat calls
    /// for an already loaded type return at once without touching Resources or Sound1. It needs the
    /// array from Init, so it must be called on the instance from GetInstance.
    /// </summary>
    public void LoedEffect(MonsterAttackEffectType type)
    {
        // The cache guard makes the method idempotent: asset loading happens once per type until
        // Reset. Default-case types store null, so they pass this guard and run the switch again
        // on each call.
        if(_playerAttackEffects[(int)type] != null)
            return;

        // A new object is built per call and is put in the cache only by the case that runs, so
        // nothing partly configured is visible to GetPlayerAttackEffect until the store line of
        // that case.
        var playerAttackEffect = new PlayerAttackEffect();
        // Declared without a value: every case that reads delay assigns it first, and C# definite
        // assignment would reject a read before that.
        float delay;
        // These object locals start as null and are shared by the whole switch. Only one case runs
        // per call, so a case that passes hitSingle or hitFull without assigning them passes null
        // (Bubble, Fireball, WhiteRose and others below).
        UnityEngine.Object singlePrefab = null;
        UnityEngine.Object allPrefabse = null;
        UnityEngine.Object hitSingle = null;
        UnityEngine.Object hitFull = null;

        // Used by cases that give every element the same single-side clip. It is loaded once
        // before the loop or before the six calls, instead of inside each call.
        AudioClip audioSingleClip = null;
        // soundType, singlePath and allPath are set only by the loop-driven cases from
        // FireDragonFist onward. There they pick one clip and one or two path prefixes shared by
        // all element keys.
        Sound1.Sound1AudioClip soundType;
        string singlePath, allPath;

        // Each case ends by writing the slot for type, including default, which writes null. A new
        // MonsterAttackEffectType needs a case here, or GetPlayerAttackEffect returns null for it.
        switch (type)
        {
        // Six element colours of one laser: each element gets its own beam prefab and its own pair
        // of hit prefabs. All six share the same delay and the same two audio sources.
        case MonsterAttackEffectType.Laser:
            // Shared by all six calls of this case; there is no all-attack setting, so only
            // SetEffectSetting data exists for Laser.
            delay = .15f;
            // The `as AudioClip` cast yields null instead of throwing if the loaded object is
            // missing or is not an AudioClip, so that argument can be null without any error here.
            playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("Laser/BlueLaser"), delay, Resources.Load("LaserHitEffect/WaterSmall"), Resources.Load("LaserHitEffect/WaterMiddle"), true, Resources.Load("Laser/laser21") as AudioClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
            playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("Laser/RedLaser"), delay, Resources.Load("LaserHitEffect/FireSmall"), Resources.Load("LaserHitEffect/FireMiddle"), true, Resources.Load("Laser/laser21") as AudioClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
            playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("Laser/GreenLaser"), delay, Resources.Load("LaserHitEffect/GrassSmall"), Resources.Load("LaserHitEffect/GrassMiddle"), true, Resources.Load("Laser/laser21") as AudioClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
            playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("Laser/YellowLaser"), delay, Resources.Load("LaserHitEffect/LightSmall"), Resources.Load("LaserHitEffect/LightMiddle"), true, Resources.Load("Laser/laser21") as AudioClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
            playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("Laser/PuprleLaser"), delay, Resources.Load("LaserHitEffect/DarkSmall"), Resources.Load("LaserHitEffect/DarkMiddle"), true, Resources.Load("Laser/laser21") as AudioClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
            playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("Laser/WhiteLaser"), delay, Resources.Load("LaserHitEffect/WhiteSmall"), Resources.Load("LaserHitEffect/WhiteMiddle"), true, Resources.Load("Laser/laser21") as AudioClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));

            // No SetAllAttackEffectSetting call is made for Laser, so whatever that side holds is
            // the PlayerAttackEffect default.
            _playerAttackEffects[(int) type] = playerAttackEffect;
            break;
        // Every element key receives the same prefab, delay and clip. Both hit arguments and the
        // first audio argument are null, so only the second audio argument carries a clip.
        case MonsterAttackEffectType.BigLaser:
            delay = .275f;
            // Resources.Load runs once per call, six times for one path. Unity returns the same
            // loaded asset each time, so the six entries refer to one prefab.
            playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("LaserBean/LaserBean3"), delay, null, null, true, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
            playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("LaserBean/LaserBean3"), delay, null, null, true, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
            playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("LaserBean/LaserBean3"), delay, null, null, true, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
            playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("LaserBean/LaserBean3"), delay, null, null, true, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
            playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("LaserBean/LaserBean3"), delay, null, null, true, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
            playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("LaserBean/LaserBean3"), delay, null, null, true, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));

            _playerAttackEffects[(int) type] = playerAttackEffect;
            break;
        // Odin fills both sides. The single side uses one shoot prefab for all elements with
        // per-element hit prefabs. The all side uses a second shoot prefab with a per-element big
        // prefab, through the four-argument SetAllAttackEffectSetting overload.
        case MonsterAttackEffectType.Odin:
            delay = .3f;
            // The None key uses the _None hit assets, while the shoot prefab is the same Dark one
            // used by every element of this case.
            playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("Odin/Odin_Shoot_Dark"), delay, Resources.Load("Odin/Odin_Middle_None"), Resources.Load("Odin/Odin_Small_None"), true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spear_throw), Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
            playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("Odin/Odin_Shoot_Dark"), delay, Resources.Load("Odin/Odin_Middle_Dark"), Resources.Load("Odin/Odin_Small_Dark"), true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spear_throw), Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
            playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("Odin/Odin_Shoot_Dark"), delay, Resources.Load("Odin/Odin_Middle_Light"), Resources.Load("Odin/Odin_Small_Light"), true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spear_throw), Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
            playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("Odin/Odin_Shoot_Dark"), delay, Resources.Load("Odin/Odin_Middle_Fire"), Resources.Load("Odin/Odin_Small_Fire"), true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spear_throw), Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
            playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("Odin/Odin_Shoot_Dark"), delay, Resources.Load("Odin/Odin_Middle_Water"), Resources.Load("Odin/Odin_Small_Water"), true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spear_throw), Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
            playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("Odin/Odin_Shoot_Dark"), delay, Resources.Load("Odin/Odin_Middle_Grass"), Resources.Load("Odin/Odin_Small_Grass"), true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spear_throw), Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));

            // delay is reassigned between the two groups. The single side gets 0.3 and the all
            // side 0.6; calls already made keep the value they were given.
            delay = .6f;
            // This overload takes only the element, delay and two objects, so no audio clip is
            // given for Odin's all side here.
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("Odin/Odin_Shoot2_Dark"), Resources.Load("Odin/Odin_Big_None"));
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("Odin/Odin_Shoot2_Dark"), Resources.Load("Odin/Odin_Big_Dark"));
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("Odin/Odin_Shoot2_Dark"), Resources.Load("Odin/Odin_Big_Fire"));
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("Odin/Odin_Shoot2_Dark"), Resources.Load("Odin/Odin_Big_Water"));
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("Odin/Odin_Shoot2_Dark"), Resources.Load("Odin/Odin_Big_Grass"));
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("Odin/Odin_Shoot2_Dark"), Resources.Load("Odin/Odin_Big_Light"));

            _playerAttackEffects[(int) type] = playerAttackEffect;
            break;
        // Craw gives each element its own claw prefab and the Craw_SE clip, with no hit prefabs.
        // The None key reuses the Fire prefab, so None and Fire look the same.
        case MonsterAttackEffectType.Craw:
            delay = .2f;
            // The null in the last argument means Craw sets no clip in that position; only the
            // first audio argument carries a clip.
            playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("Craw/Prefabs/Effect/Craw_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE), null);
            playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("Craw/Prefabs/Effect/Craw_Water"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE), null);
            playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("Craw/Prefabs/Effect/Craw_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE), null);
            playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("Craw/Prefabs/Effect/Craw_Grass"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE), null);
            playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("Craw/Prefabs/Effect/Craw_Light"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE), null);
            playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("Craw/Prefabs/Effect/Craw_Dark"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE), null);

            // The all-attack delay is the same 0.2 as the single side. It is restated so this
            // block stays correct if the value above changes.
            delay = .2f;
            // The six-argument overload: element, delay, prefab, two null objects, then the clip.
            // The None key again reuses the Fire asset.
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("Craw/Prefabs/Effect/Craw_Fire_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE));
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("Craw/Prefabs/Effect/Craw_Water_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE));
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("Craw/Prefabs/Effect/Craw_Fire_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE));
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("Craw/Prefabs/Effect/Craw_Grass_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE));
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("Craw/Prefabs/Effect/Craw_Light_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE));
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("Craw/Prefabs/Effect/Craw_Dark_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE));

            _playerAttackEffects[(int) type] = playerAttackEffect;
            break;
        // Same layout as Craw with Slash assets and SLash_SE, and a shorter delay of 0.1. The None
        // key reuses Slash_Fire.
        case MonsterAttackEffectType.Slash:
            delay = .1f;
            // The clip enum member is spelled SLash_SE; the code must use that exact member name.
            playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("Slash/Slash_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE), null);
            playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("Slash/Slash_Water"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE), null);
            playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("Slash/Slash_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE), null);
            playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("Slash/Slash_Grass"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE), null);
            playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("Slash/Slash_Light"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE), null);
            playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("Slash/Slash_Dark"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE), null);

            delay = .1f;
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("Slash/Slash_Fire_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE));
            // Resource paths are used exactly as written, so the _ALlAttack spelling here must
            // match the asset name for Resources.Load to find it. A path that does not match makes
            // Resources.Load return null.
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("Slash/Slash_Water_ALlAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE));
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("Slash/Slash_Fire_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE));
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("Slash/Slash_Grass_ALlAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE));
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("Slash/Slash_Light_ALlAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE));
            playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("Slash/Slash_Dark_ALlAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE));

            _playerAttackEffects[(int) type] = playerAttackEffect;
            break;
        // Every element gets identical data. The loop passes the raw index 0 to 5 as the element
        // key, matching the six element keys in the element table.
        case MonsterAttackEffectType.MagicStone:
            delay = .4f;
            // The bound of 6 gives indexes 0 through 5. This equals the six ElementType keys
            // registered in the constructor.
            for (int i = 0; i < 6; i++)
            {
                // The same MagicStone2 asset fills both hit arguments. There is no all-attack
                // block, so that side keeps its defaults.
                playerAttackEffect.SetEffectSetting(i, Resources.Load("MagicStoneAttack/MagicStone"), delay, Resources.Load("MagicStoneHitEffect/MagicStone2"), Resources.Load("MagicStoneHitEffect/MagicStone2"), true, Resources.Load("Laser/laser21") as AudioClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
            }

            _playerAttackEffects[(int) type] = playerAttackEffect;
            break;
        // One heart prefab and one pair of hit prefabs for every element, with the heart1_sfx clip
        // in the first audio argument and nothing in the second.
        case MonsterAttackEffectType.HeartShoot:
            delay = .3f;
            for (int i = 0; i < 6; i++)
            {
                // The three Resources.Load calls and the LoadSound1 call repeat on each of the six
                // loop steps; the results do not vary by element.
                playerAttackEffect.SetEffectSetting(i, Resources.Load("HeartShoot/HeartShoot"), delay, Resources.Load("HeartShootHitEffect/HeartShootHitEffect1"), Resources.Load("HeartShootHitEffect/HeartShootHitEffect2"), true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.heart1_sfx), null);
            }

            _playerAttackEffects[(int) type] = playerAttackEffect;
            break;

        // Loads the single and all prefabs and the single clip once into locals, then reuses them
        // across the six elements. The only per-element data is the hit pair from
        // BriviriaParticleBank.
        case MonsterAttackEffectType.Lucifer:
            delay = .15f;
            // singlePrefab is a shared local, set here and passed unchanged to every element
            // below.
            singlePrefab = Resources.Load("Lucifer/Lucifer_Attack_Single");
            allPrefabse = Resources.Load("Lucifer/Lucifer_Attack_All");
            audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Lucifer_Single_SE);
            // The bank index follows the element order used throughout: 0 None, 1 Water, 2 Fire, 3
            // Grass, 4 Light, 5 Dark. Both smallEffects and middleEffects must hold at least six
            // entries, or these lines throw. Unlike the other cases, the hit effects come from
            // BriviriaParticleBank instead of Resources.Load.
            playerAttackEffect.SetEffectSetting((int)ElementType.None, singlePrefab, delay, BriviriaParticleBank.instance.smallEffects[0], BriviriaParticleBank.instance.middleEffects[0], true, audioSingleClip, null);
            playerAttackEffect.SetEffectSetting((int)ElementType.Water, singlePrefab, delay, BriviriaParticleBank.instance.smallEffects[1], BriviriaParticleBank.instance.middleEffects[1], true, audioSingleClip, null);
            playerAttackEffect.SetEffectSetting((int)ElementType.Fire, singlePrefab, delay, BriviriaParticleBank.instance.smallEffects[2], BriviriaParticleBank.instance.middleEffects[2], true, audioSingleClip, null);
            playerAttackEffect.SetEffectSetting((int)ElementType.Grass, singlePrefab, delay, BriviriaParticleBank.instance.smallEffects[3], BriviriaParticleBank.instance.middleEffects[3], true, audioSingleClip, null);
            playerAttackEffect.SetEffectSetting((int)ElementType.Light, singlePrefab, delay, BriviriaParticleBank.instance.smallEffects[4], BriviriaParticleBank.instance.middleEffects[4], true, audioSingleClip, null);
            playerAttackEffect.SetEffectSetting((int)ElementType.Dark, singlePrefab, delay, BriviriaParticleBank.instance.smallEffects[5], BriviriaParticleBank.instance.middleEffects[5], true, audioSingleClip, null);

            delay = .15f;
            // `var audioFullClip` is declared inside this case but is in scope for the whole
            // switch block. Bagua and later cases assign it before reading it, which is why they
            // use it without a declaration.
            var audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Lucifer_All_SE);
            // Both hit arguments are null and one shared all-side clip is used for every element.
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.None, delay, allPrefabse, null, null, audioFullClip);
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Water, delay, allPrefabse, null, null, audioFullClip);
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Fire, delay, allPrefabse, null, null, audioFullClip);
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Grass, delay, allPrefabse, null, null, audioFullClip);
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Light, delay, allPrefabse, null, null, audioFullClip);
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Dark, delay, allPrefabse, null, null, audioFullClip);

            // Called after all element settings are in place, with 0.2 and 0 as its two values.
            playerAttackEffect.SetDelayNextAttack(0.2f, 0);
            _playerAttackEffects[(int) type] = playerAttackEffect;
            break;

        // Bagua loads a distinct shoot prefab and a distinct hit pair per element, and takes one
        // clip for each side from Sound1 before the calls that use it.
        case MonsterAttackEffectType.Bagua:
            delay = .25f;
            // Loaded once and reused by the six SetEffectSetting calls, so Sound1 is queried once
            // for the single side.
            audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Bagua_Single_SE);
            playerAttackEffect.SetEffectSetting((int)ElementType.None, Resources.Load("AttackEffect/Bagua/Bagua_Shoot_Single_None"), delay, Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Small_None"), Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Middle_None"), true, audioSingleClip, null);
            playerAttackEffect.SetEffectSetting((int)ElementType.Water, Resources.Load("AttackEffect/Bagua/Bagua_Shoot_Single_Water"), delay, Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Small_Water"), Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Middle_Water"), true, audioSingleClip, null);
            playerAttackEffect.SetEffectSetting((int)ElementType.Fire, Resources.Load("AttackEffect/Bagua/Bagua_Shoot_Single_Fire"), delay, Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Small_Fire"), Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Middle_Fire"), true, audioSingleClip, null);
            playerAttackEffect.SetEffectSetting((int)ElementType.Grass, Resources.Load("AttackEffect/Bagua/Bagua_Shoot_Single_Grass"), delay, Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Small_Grass"), Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Middle_Grass"), true, audioSingleClip, null);
            playerAttackEffect.SetEffectSetting((int)ElementType.Light, Resources.Load("AttackEffect/Bagua/Bagua_Shoot_Single_Light"), delay, Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Small_Light"), Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Middle_Light"), true, audioSingleClip, null);
            playerAttackEffect.SetEffectSetting((int)ElementType.Dark, Resources.Load("AttackEffect/Bagua/Bagua_Shoot_Single_Dark"), delay, Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Small_Dark"), Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Middle_Dark"), true, audioSingleClip, null);

            // The all side uses 0.1, shorter than the single side's 0.25.
            delay = .1f;
            audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Bagua_All_SE);
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.None, delay, Resources.Load("AttackEffect/Bagua/Bagua_Shoot_All_None"), null, null, audioFullClip);
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Water, delay, Resources.Load("AttackEffect/Bagua/Bagua_Shoot_All_Water"), null, null, audioFullClip);
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Fire, delay, Resources.Load("AttackEffect/Bagua/Bagua_Shoot_All_Fire"), null, null, audioFullClip);
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Grass, delay, Resources.Load("AttackEffect/Bagua/Bagua_Shoot_All_Grass"), null, null, audioFullClip);
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Light, delay, Resources.Load("AttackEffect/Bagua/Bagua_Shoot_All_Light"), null, null, audioFullClip);
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Dark, delay, Resources.Load("AttackEffect/Bagua/Bagua_Shoot_All_Dark"), null, null, audioFullClip);

            // The slot is written before SetDelayNextAttack here. SoundWave below uses the same
            // order.
            _playerAttackEffects[(int)type] = playerAttackEffect;

            // Sets 0.1 and 0 as the two values, the same pattern of a zero second value as Lucifer
            // and SoundWave.
            playerAttackEffect.SetDelayNextAttack(0.1f, 0);
            break;

        // One shoot prefab, one hit pair and one clip serve all six elements, loaded once into
        // locals before the calls.
        case MonsterAttackEffectType.Sanskrit:
            delay = .1f;
            singlePrefab = Resources.Load("AttackEffect/Sanskrit/Sanskrit_Shoot_Single");
            // hitSingle and hitFull feed the fourth and fifth arguments; paths ending in _Small
            // and _Middle go to those positions in that order.
            hitSingle = Resources.Load("AttackEffect/Sanskrit/Sanskrit_Hit_Single_Small");
            hitFull = Resources.Load("AttackEffect/Sanskrit/Sanskrit_Hit_Single_Middle");
            audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Sanskrit_Single_SE);
            playerAttackEffect.SetEffectSetting((int)ElementType.None, singlePrefab, delay, hitSingle, hitFull, true, audioSingleClip, null);
            playerAttackEffect.SetEffectSetting((int)ElementType.Water, singlePrefab, delay, hitSingle, hitFull, true, audioSingleClip, null);
            playerAttackEffect.SetEffectSetting((int)ElementType.Fire, singlePrefab, delay, hitSingle, hitFull, true, audioSingleClip, null);
            playerAttackEffect.SetEffectSetting((int)ElementType.Grass, singlePrefab, delay, hitSingle, hitFull, true, audioSingleClip, null);
            playerAttackEffect.SetEffectSetting((int)ElementType.Light, singlePrefab, delay, hitSingle, hitFull, true, audioSingleClip, null);
            playerAttackEffect.SetEffectSetting((int)ElementType.Dark, singlePrefab, delay, hitSingle, hitFull, true, audioSingleClip, null);

            delay = .1f;
            // `var allPrefab` is a separate local from allPrefabse; it is declared here and used
            // only in this case.
            var allPrefab = Resources.Load("AttackEffect/Sanskrit/Sanskrit_Shoot_All");
            audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Sanskrit_All_SE);
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.None, delay, allPrefab, null, null, audioFullClip);
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Water, delay, allPrefab, null, null, audioFullClip);
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Fire, delay, allPrefab, null, null, audioFullClip);
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Grass, delay, allPrefab, null, null, audioFullClip);
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Light, delay, allPrefab, null, null, audioFullClip);
            playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Dark, delay, allPrefab, null, null, audioFullClip);


            _playerAttackEffects[(int) type] = playerAttackEffect;
            break;

            
		// Carrot uses shared prefabs loaded once. For the hit pair it uses entry 4 of both
		// BriviriaParticleBank arrays for every index, so those arrays need at least five entries.
		case MonsterAttackEffectType.Carrot:
			singlePrefab = Resources.Load("Carrot/CarrotAttack_Single");
			allPrefabse = Resources.Load("Carrot/CarrotAttack_All");

            // This call comes before the loop. Its position does not change which settings the
            // loop writes, since the loop never touches these two values.
            playerAttackEffect.SetDelayNextAttack(0.1f, 0.1f);
			// This loop and several that follow run i from 0 through 6, seven steps. Each step
			// loads the single and all clips again and calls both setters for that index.
			for (int i = 0; i <= 6; i++) {
				delay = .4f;
				audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Carrot_Single_SE);
				// The same bank entry 4 is used regardless of i. By the order stated for the
				// Lucifer case, that is the Light slot.
				playerAttackEffect.SetEffectSetting(i, singlePrefab, delay, BriviriaParticleBank.instance.smallEffects[4], BriviriaParticleBank.instance.middleEffects[4], true, audioSingleClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));

				delay = .4f;
				audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Carrot_All_SE);
				playerAttackEffect.SetAllAttackEffectSetting(i, delay, allPrefabse, null, null, audioFullClip);
			}	

			_playerAttackEffects[(int)type] = playerAttackEffect;
			break;

		// Per-element SoundWave shoot prefabs, paired with hit prefabs borrowed from the Bagua
		// folder for the matching element.
		case MonsterAttackEffectType.SoundWave:

			delay = .3f;
			audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SoundWave_Single_SE);

			// The hit paths point into AttackEffect/Bagua, so these hits depend on the Bagua
			// assets staying at those paths.
			playerAttackEffect.SetEffectSetting((int)ElementType.None, Resources.Load("SoundWave/SoundWave_None"), delay, Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Small_None"), Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Middle_None"), true, audioSingleClip, null);
			playerAttackEffect.SetEffectSetting((int)ElementType.Water, Resources.Load("SoundWave/SoundWave_Water"), delay, Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Small_Water"), Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Middle_Water"), true, audioSingleClip, null);
			playerAttackEffect.SetEffectSetting((int)ElementType.Fire, Resources.Load("SoundWave/SoundWave_Fire"), delay, Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Small_Fire"), Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Middle_Fire"), true, audioSingleClip, null);
			playerAttackEffect.SetEffectSetting((int)ElementType.Grass, Resources.Load("SoundWave/SoundWave_Grass"), delay, Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Small_Grass"), Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Middle_Grass"), true, audioSingleClip, null);
			playerAttackEffect.SetEffectSetting((int)ElementType.Light, Resources.Load("SoundWave/SoundWave_Light"), delay, Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Small_Light"), Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Middle_Light"), true, audioSingleClip, null);
			playerAttackEffect.SetEffectSetting((int)ElementType.Dark, Resources.Load("SoundWave/SoundWave_Dark"), delay, Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Small_Dark"), Resources.Load("AttackEffect/Bagua/Bagua_Hit_Single_Middle_Dark"), true, audioSingleClip, null);


			delay = .3f;
			audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SoundWave_Full_SE);
			// useSigleHitEffect is set to true in only three cases here: SoundWave, IceAttack and
			// DiceMonster. Every other type keeps the PlayerAttackEffect default.
			playerAttackEffect.useSigleHitEffect = true;

			playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.None, delay, Resources.Load("SoundWave/SoundWave_None_AllAttack"), null, null, audioFullClip);
			playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Water, delay, Resources.Load("SoundWave/SoundWave_Water_AllAttack"), null, null, audioFullClip);
			playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Fire, delay, Resources.Load("SoundWave/SoundWave_Fire_AllAttack"), null, null, audioFullClip);
			playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Grass, delay, Resources.Load("SoundWave/SoundWave_Grass_AllAttack"), null, null, audioFullClip);
			playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Light, delay, Resources.Load("SoundWave/SoundWave_Light_AllAttack"), null, null, audioFullClip);
			playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Dark, delay, Resources.Load("SoundWave/SoundWave_Dark_AllAttack"), null, null, audioFullClip);

			_playerAttackEffects[(int)type] = playerAttackEffect;

			playerAttackEffect.SetDelayNextAttack(0.2f, 0);
			break;

		// Four shared Owl assets are loaded once and reused across indexes 0 through 6. The loop
		// sets delays of 0.4 (single side) and 0.1 (all side).
		case MonsterAttackEffectType.Owl_FlipFlops:
			singlePrefab = Resources.Load("Owl_FlipFlops/Owl_FlipFlops_Single");
			allPrefabse = Resources.Load("Owl_FlipFlops/Owl_FlipFlops_AllAttack");
			hitSingle = Resources.Load("Owl_FlipFlops/Owl_FlipFlops_Small");
			hitFull = Resources.Load("Owl_FlipFlops/Owl_FlipFlops_Middle");

			// delay is reassigned twice per step because the two setters need different values.
			// The second assignment happens after SetEffectSetting has already taken 0.4.
			for (int i = 0; i <= 6; i++) {
				delay = .4f;
				audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Owl_FlipFlops_Single_SE);

				playerAttackEffect.SetEffectSetting(i, singlePrefab, delay, hitSingle, hitFull, true, audioSingleClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));

				delay = .1f;
				audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Owl_FlipFlops_Full_SE);
				playerAttackEffect.SetAllAttackEffectSetting(i, delay, allPrefabse, null, null, audioFullClip);
			}	

		// Runs after the loop and before the slot is stored, with 0.1 for both values.
		playerAttackEffect.SetDelayNextAttack(0.1f, 0.1f);
		   _playerAttackEffects[(int)type] = playerAttackEffect;
			break;

		// HotWheel loads its clips once outside the loop and gives hitFull to the all side rather
		// than to the single side's fifth argument.
		case MonsterAttackEffectType.HotWheel:
			singlePrefab = Resources.Load("HotWheel/HotWheel");
			allPrefabse = Resources.Load("HotWheel/HotWheel_ALL");
			hitSingle = Resources.Load("HotWheel/HotWheelAttackEffect");
			hitFull = Resources.Load("HotWheel/HotWheelAttackEffect_ALL");

			playerAttackEffect.SetDelayNextAttack(0.1f, 0.1f);

			audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.HotWheel_Single_SE);
			audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.HotWheel_All_SE);

			for (int i = 0; i <= 6; i++) {
				// .4f * 2 / 3 is evaluated in float: 0.4 × 2 = 0.8, then 0.8 / 3 ≈ 0.2667.
				delay = .4f * 2 / 3;

				// hitSingle fills both hit arguments of the single side; hitFull is used only in
				// the all-side call below.
				playerAttackEffect.SetEffectSetting(i, singlePrefab, delay, hitSingle, hitSingle, true, audioSingleClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));

				delay = .625f;
				// hitFull goes in the fourth argument of the six-argument overload, where most
				// other cases pass null.
				playerAttackEffect.SetAllAttackEffectSetting(i, delay, allPrefabse, hitFull, null, audioFullClip);
			}	

			_playerAttackEffects[(int)type] = playerAttackEffect;
			break;

		// Fan mirrors HotWheel step for step with Fan assets, including the 0.2667 and 0.625
		// delays and the HotWheel clips.
		case MonsterAttackEffectType.Fan:
			singlePrefab = Resources.Load("Fan/Prefab/Fan_Attack");
			allPrefabse = Resources.Load("Fan/Prefab/Fan_All_Attack");
			hitSingle = Resources.Load("Fan/Prefab/FanAttackEffect");
			hitFull = Resources.Load("Fan/Prefab/FanAttackEffect_ALL");

			playerAttackEffect.SetDelayNextAttack(0.1f, 0.1f);
			// Writes the newly created PlayerAttackEffect to the Unity console once per Fan load.
			// It has no effect on the stored data.
			UnityEngine.Debug.Log(playerAttackEffect);

			// Fan reuses the HotWheel_Single_SE and HotWheel_All_SE clips; no Fan-specific clip is
			// loaded.
			audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.HotWheel_Single_SE);
			audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.HotWheel_All_SE);

			for (int i = 0; i <= 6; i++) {
				delay = .4f * 2 / 3;

				playerAttackEffect.SetEffectSetting(i, singlePrefab, delay, hitSingle, hitSingle, true, audioSingleClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));

				delay = .625f;
				playerAttackEffect.SetAllAttackEffectSetting(i, delay, allPrefabse, hitFull, null, audioFullClip);
			}

			_playerAttackEffects[(int)type] = playerAttackEffect;
			break;

		// Shared Waterspout assets for indexes 0 through 6. The delays are 0.65 (single side) and
		// 0.4 (all side), and the next-attack values are 0.2 for both.
		case MonsterAttackEffectType.Waterspount:
			singlePrefab = Resources.Load("Waterspout/Prefab/WaterBall_Attack");
			allPrefabse = Resources.Load("Waterspout/Prefab/Waterspout_All_Attack");
			hitSingle = Resources.Load("Waterspout/Prefab/WaterBall_Brust_Small");
			hitFull = Resources.Load("Waterspout/Prefab/WaterBall_Brust_Middle");

			for (int i = 0; i <= 6; i++) {
				// The single side's delay is the longest of the loop-based cases that follow
				// Carrot.
				delay = .65f;
				audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Waterspout_Single_SE);

				playerAttackEffect.SetEffectSetting(i, singlePrefab, delay, hitSingle, hitFull, true, audioSingleClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));

				// .2f * 2 evaluates to 0.4.
				delay = .2f * 2 ;
				audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Waterspout_All_SE);
				playerAttackEffect.SetAllAttackEffectSetting(i, delay, allPrefabse, null, null, audioFullClip);
			}	

			// Both values are 0.2, set after the loop and before the slot is stored.
			playerAttackEffect.SetDelayNextAttack(0.2f, 0.2f);
			_playerAttackEffects[(int)type] = playerAttackEffect;
			break;




		// Shared Punch assets for indexes 0 through 6, with one prefab in both hit arguments. Both
		// delays are 0.2.
		case MonsterAttackEffectType.Punch:
			singlePrefab = Resources.Load("Punch/Prefab/Punch_Attack");
			// The path contains a space before the 1 ("Punch_All_Attack 1"); Resources.Load needs
			// the exact asset name, space included.
			allPrefabse = Resources.Load("Punch/Prefab/Punch_All_Attack 1");
			hitSingle = Resources.Load("Punch/Prefab/Punch_HitEffect");
			hitFull = Resources.Load("Punch/Prefab/Punch_HitEffect");

			// This value is overwritten inside the loop before any read, so every step passes 0.2
			// for the single side and 0.2 for the all side.
			delay = .2f;
			for (int i = 0; i <= 6; i++) {
				delay = .2f * 1;
				audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Punch_Single_SE);

				playerAttackEffect.SetEffectSetting(i, singlePrefab, delay, hitSingle, hitFull, true, audioSingleClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));

				delay = .2f;
				audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Punch_All_SE);
				playerAttackEffect.SetAllAttackEffectSetting(i, delay, allPrefabse, null, null, audioFullClip);
			}	

			// 0.1 for both values, the same as PunchMagic and PunchLight.
			playerAttackEffect.SetDelayNextAttack(0.1f, 0.1f);
			_playerAttackEffects[(int)type] = playerAttackEffect;
			break;

		// Same structure, delays and clips as Punch; only the PunchMagic prefabs differ.
		case MonsterAttackEffectType.PunchMagic:
			singlePrefab = Resources.Load("Punch/Prefab/PunchMagic_Attack");
			allPrefabse = Resources.Load("Punch/Prefab/PunchMagic_All_Attack 1");
			hitSingle = Resources.Load("Punch/Prefab/PunchMagic_HitEffect");
			hitFull = Resources.Load("Punch/Prefab/PunchMagic_HitEffect");

			delay = .2f;
			for (int i = 0; i <= 6; i++) {
				delay = .2f * 1;
				audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Punch_Single_SE);

				playerAttackEffect.SetEffectSetting(i, singlePrefab, delay, hitSingle, hitFull, true, audioSingleClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));

				delay = .2f;
				audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Punch_All_SE);
				playerAttackEffect.SetAllAttackEffectSetting(i, delay, allPrefabse, null, null, audioFullClip);
			}	

			playerAttackEffect.SetDelayNextAttack(0.1f, 0.1f);
			_playerAttackEffects[(int)type] = playerAttackEffect;
			break;

		// Same structure as Punch with assets under PunchLight/Prefab, still using the
		// Punch_Single_SE and Punch_All_SE clips.
		case MonsterAttackEffectType.PunchLight:
			singlePrefab = Resources.Load("PunchLight/Prefab/PunchLight_Attack");
			allPrefabse = Resources.Load("PunchLight/Prefab/PunchLight_All_Attack 1");
			hitSingle = Resources.Load("PunchLight/Prefab/PunchLight_HitEffect");
			hitFull = Resources.Load("PunchLight/Prefab/PunchLight_HitEffect");

			delay = .2f;
			for (int i = 0; i <= 6; i++) {
				delay = .2f * 1;
				audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Punch_Single_SE);

				playerAttackEffect.SetEffectSetting(i, singlePrefab, delay, hitSingle, hitFull, true, audioSingleClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));

				delay = .2f;
				audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Punch_All_SE);
				playerAttackEffect.SetAllAttackEffectSetting(i, delay, allPrefabse, null, null, audioFullClip);
			}	

			playerAttackEffect.SetDelayNextAttack(0.1f, 0.1f);
			_playerAttackEffects[(int)type] = playerAttackEffect;
			break;

		// Stick uses its own prefabs but the Punch_HitEffect2 asset for both hits. Its delays are
		// 0.3 (single side) and 0.4 (all side), and its next-attack values are 0.6.
		case MonsterAttackEffectType.Stick:
			singlePrefab = Resources.Load("Stick/Prefab/Stick_Attack");
			allPrefabse = Resources.Load("Stick/Prefab/Stick_All_Attack");
			// The hit asset comes from the Punch folder, so Stick depends on that asset staying at
			// this path.
			hitSingle = Resources.Load("Punch/Prefab/Punch_HitEffect2");
			hitFull = Resources.Load("Punch/Prefab/Punch_HitEffect2");

			delay = .2f;
			for (int i = 0; i <= 6; i++) {
				delay = .3f * 1;
				audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Stick_Single_SE);

				// Unlike the other loop cases, the second clip is read from element 4 of
				// Sound1.instance.middleAttackEffect directly, not through LoadSound1. That
				// collection must hold at least five entries.
				playerAttackEffect.SetEffectSetting(i, singlePrefab, delay, hitSingle, hitFull, true, audioSingleClip, Sound1.instance.middleAttackEffect[4]);

				delay = .4f;
				audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Stick_All_SE);
				playerAttackEffect.SetAllAttackEffectSetting(i, delay, allPrefabse, null, null, audioFullClip);
			}	

			// 0.6 for both values, the largest next-attack values set in this method.
			playerAttackEffect.SetDelayNextAttack(0.6f, 0.6f);
			_playerAttackEffects[(int)type] = playerAttackEffect;
			break;

		// Same layout as Stick with StickDark assets and the Stick clips.
		case MonsterAttackEffectType.StickDark:
			singlePrefab = Resources.Load("StickDark/Prefab/StickDark_Attack");
			allPrefabse = Resources.Load("StickDark/Prefab/StickDark_All_Attack");
			// The hit arguments load the same StickDark_Attack asset as the single prefab, so one
			// asset serves in three positions.
			hitSingle = Resources.Load("StickDark/Prefab/StickDark_Attack");
			hitFull = Resources.Load("StickDark/Prefab/StickDark_Attack");

			delay = .2f;
			for (int i = 0; i <= 6; i++) {
				delay = .3f * 1;
				audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Stick_Single_SE);

				playerAttackEffect.SetEffectSetting(i, singlePrefab, delay, hitSingle, hitFull, true, audioSingleClip, Sound1.instance.middleAttackEffect[4]);

				delay = .4f;
				audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Stick_All_SE);
				playerAttackEffect.SetAllAttackEffectSetting(i, delay, allPrefabse, null, null, audioFullClip);
			}	

			playerAttackEffect.SetDelayNextAttack(0.6f, 0.6f);
			_playerAttackEffects[(int)type] = playerAttackEffect;
			break;

		// The single side copies the Craw setup (Craw prefabs, Craw_SE, delay 0.2). The all side
		// uses one NineTrail prefab for indexes 0 through 6.
		case MonsterAttackEffectType.NineTrail:
			delay = .2f;
			// As in Craw, the None key reuses the Craw_Fire prefab.
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("Craw/Prefabs/Effect/Craw_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("Craw/Prefabs/Effect/Craw_Water"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("Craw/Prefabs/Effect/Craw_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("Craw/Prefabs/Effect/Craw_Grass"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("Craw/Prefabs/Effect/Craw_Light"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("Craw/Prefabs/Effect/Craw_Dark"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Craw_SE), null);

			// The all-side prefab and clip are loaded once, before the loop that hands them to
			// each index.
			allPrefabse = Resources.Load("NineTrail/NineTrail_All_Attack");
			audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.NineTrail_All_SE);
			// This loop goes up to 6 and only sets the all side. The single side was filled above
			// through the six element keys.
			for (int i = 0; i <= 6; i++) {
				delay = .4f;
				playerAttackEffect.SetAllAttackEffectSetting(i, delay, allPrefabse, null, null, audioFullClip);
			}

			playerAttackEffect.SetDelayNextAttack(0.6f, 0.6f);
			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;


		// Shared BlackFlame assets for indexes 0 through 6. The single side uses a 0.4 delay, the
		// all side 0.2, and the next-attack values are 0.6.
		case MonsterAttackEffectType.BlackFlame:
			singlePrefab = Resources.Load("BlackFlame/BlackFlame_Attack");
			allPrefabse = Resources.Load("BlackFlame/BlackFlame_Attack_All");
			hitSingle = Resources.Load("BlackFlame/BlackFlame_HitEffect");
			hitFull = Resources.Load("BlackFlame/BlackFlame_HitEffect");

			delay = .2f;
			for (int i = 0; i <= 6; i++) {
				// 0.3 is stored here but replaced by 0.4 two lines below, before SetEffectSetting
				// reads delay. The single side therefore gets 0.4.
				delay = .3f * 1;
				audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.BlackFlame_Single_SE);
				delay = .4f;
				playerAttackEffect.SetEffectSetting(i, singlePrefab, delay, hitSingle, hitFull, true, audioSingleClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));

				// The all side gets 0.2, reassigned after the single-side call has already used
				// 0.4.
				delay = .2f;
				audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.BlackFlame_All_SE);
				playerAttackEffect.SetAllAttackEffectSetting(i, delay, allPrefabse, null, null, audioFullClip);
			}	

			playerAttackEffect.SetDelayNextAttack(0.6f, 0.6f);
			_playerAttackEffects[(int)type] = playerAttackEffect;
			break;

		// Identical flow and numbers to BlackFlame, loading the BlackFlameStrong assets instead
		// and keeping the BlackFlame clips.
		case MonsterAttackEffectType.BlackFlameStrong:
			singlePrefab = Resources.Load("BlackFlame/BlackFlameStrong_Attack");
			allPrefabse = Resources.Load("BlackFlame/BlackFlameStrong_Attack_All");
			hitSingle = Resources.Load("BlackFlame/BlackFlameStrong_HitEffect");
			hitFull = Resources.Load("BlackFlame/BlackFlameStrong_HitEffect");

			delay = .2f;
			for (int i = 0; i <= 6; i++) {
				delay = .3f * 1;
				audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.BlackFlame_Single_SE);
				delay = .4f;
				playerAttackEffect.SetEffectSetting(i, singlePrefab, delay, hitSingle, hitFull, true, audioSingleClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));

				delay = .2f;
				audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.BlackFlame_All_SE);
				playerAttackEffect.SetAllAttackEffectSetting(i, delay, allPrefabse, null, null, audioFullClip);
			}	

			playerAttackEffect.SetDelayNextAttack(0.6f, 0.6f);
			_playerAttackEffects[(int)type] = playerAttackEffect;
			break;

		// IceAttack gives each element its own shot prefab and one hit asset used in both hit
		// arguments. The None key reuses the Water assets.
		case MonsterAttackEffectType.IceAttack:
			delay = .3f;
			audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.IceAttack_SE);
			// The same Ice_HitEffect_Water asset appears in both hit positions for the None and
			// Water keys.
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("IceAttack/IceAttack_Water"), delay, Resources.Load("IceAttack/Ice_HitEffect_Water"), Resources.Load("IceAttack/Ice_HitEffect_Water"), true, audioSingleClip, null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("IceAttack/IceAttack_Water"), delay, Resources.Load("IceAttack/Ice_HitEffect_Water"), Resources.Load("IceAttack/Ice_HitEffect_Water"), true, audioSingleClip, null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("IceAttack/IceAttack_Fire"), delay, Resources.Load("IceAttack/Ice_HitEffect_Fire"), Resources.Load("IceAttack/Ice_HitEffect_Fire"), true, audioSingleClip, null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("IceAttack/IceAttack_Grass"), delay, Resources.Load("IceAttack/Ice_HitEffect_Grass"), Resources.Load("IceAttack/Ice_HitEffect_Grass"), true, audioSingleClip, null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("IceAttack/IceAttack_Light"), delay, Resources.Load("IceAttack/Ice_HitEffect_Light"), Resources.Load("IceAttack/Ice_HitEffect_Light"), true, audioSingleClip, null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("IceAttack/IceAttack_Dark"), delay, Resources.Load("IceAttack/Ice_HitEffect_Dark"), Resources.Load("IceAttack/Ice_HitEffect_Dark"), true, audioSingleClip, null);

			delay = .3f;
			audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.IceAttack_SE_All);
			// One of the three cases that set useSigleHitEffect; it is set before the all-side
			// calls, which pass a hit asset in their fourth argument.
			playerAttackEffect.useSigleHitEffect = true;
			// The all side passes the IceAttack/New Prefab asset as the fourth argument for every
			// element. That path has to exist exactly as written, space included.
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("IceAttack/IceAttack_Water_All"), Resources.Load("IceAttack/New Prefab"), null, audioFullClip);
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("IceAttack/IceAttack_Water_All"), Resources.Load("IceAttack/New Prefab"), null, audioFullClip);
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("IceAttack/IceAttack_Fire_All"), Resources.Load("IceAttack/New Prefab"), null, audioFullClip);
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("IceAttack/IceAttack_Grass_All"), Resources.Load("IceAttack/New Prefab"), null, audioFullClip);
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("IceAttack/IceAttack_Light_All"), Resources.Load("IceAttack/New Prefab"), null, audioFullClip);
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("IceAttack/IceAttack_Dark_All"), Resources.Load("IceAttack/New Prefab"), null, audioFullClip);

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// WhiteRose loads only two prefabs. hitSingle and hitFull are never assigned in this case,
		// so both hit arguments receive null for every index.
		case MonsterAttackEffectType.WhiteRose:
			singlePrefab = Resources.Load("Rose/WhiteRose");
			allPrefabse = Resources.Load("Rose/WhiteRose_All");
			for (int i = 0; i <= 6; i++) {
				delay = .15f;
				audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Rose_Single_attack);
				// The single-side clip is reloaded on every loop step, with middleAttackEffect4 in
				// the second audio position.
				playerAttackEffect.SetEffectSetting(i, singlePrefab, delay, hitSingle, hitFull, true, audioSingleClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));

				delay = .1f;
				// The all side reuses the single-side clip, audioSingleClip, rather than loading a
				// separate one.
				playerAttackEffect.SetAllAttackEffectSetting(i, delay, allPrefabse, null, null, audioSingleClip);
			}	

			// 0.2 and 0, set after the loop.
			playerAttackEffect.SetDelayNextAttack(0.2f, 0.0f);
			_playerAttackEffects[(int)type] = playerAttackEffect;
			break;
		// Same flow as WhiteRose with the RedRose prefabs; the hit arguments are likewise null.
		case MonsterAttackEffectType.RedRose:
			singlePrefab = Resources.Load("Rose/RedRose");
			allPrefabse = Resources.Load("Rose/RedRose_All");
			for (int i = 0; i <= 6; i++) {
				delay = .15f;
				audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Rose_Single_attack);
				playerAttackEffect.SetEffectSetting(i, singlePrefab, delay, hitSingle, hitFull, true, audioSingleClip, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));

				delay = .1f;
				playerAttackEffect.SetAllAttackEffectSetting(i, delay, allPrefabse, null, null, audioSingleClip);
			}	

			playerAttackEffect.SetDelayNextAttack(0.2f, 0.0f);
			_playerAttackEffects[(int)type] = playerAttackEffect;
			break;


		// DiceMonster uses a per-element shot prefab and one HitEffect_Empty asset in both hit
		// positions for every element. The all-side delay comes from a constant on
		// GamePlayEffectDiceMonster.
		case MonsterAttackEffectType.DiceMonster:
			delay = .3f;
			audioSingleClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Dice_Monster_Attack_Single);
			// The same HitEffect_Empty path is loaded in both hit positions for all six elements.
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_None"), delay, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), true, audioSingleClip, null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_Water"), delay, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), true, audioSingleClip, null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_Fire"), delay, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), true, audioSingleClip, null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_Grass"), delay, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), true, audioSingleClip, null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_Light"), delay, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), true, audioSingleClip, null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_Dark"), delay, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), true, audioSingleClip, null);
         // The all-side delay comes from GamePlayEffectDiceMonster.DICE_ALL_ATTACK_FLY_TIME, so
         // changing that constant changes this value too.
         delay = GamePlayEffectDiceMonster.DICE_ALL_ATTACK_FLY_TIME;
         audioFullClip = Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Dice_Monster_Attack_All);
         // One of the three cases that set useSigleHitEffect before configuring the all side.
         playerAttackEffect.useSigleHitEffect = true;
         playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.None, delay, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_None_All"), Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), null, audioFullClip);
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_Water_All"), Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), null, audioFullClip);
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_Fire_All"), Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), null, audioFullClip);
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_Grass_All"), Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), null, audioFullClip);
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_LIGHT_All"), Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), null, audioFullClip);
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_DARK_All"), Resources.Load("GamePlayEffectDiceMonster/GamePlayEffectDiceMonster_HitEffect_Empty"), null, audioFullClip);

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// Same layout as Slash with SwordSlash prefabs and the SLash_SE clip; the None key reuses
		// the Fire asset.
		case MonsterAttackEffectType.SwordSlash:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("SwordSlash/SwordSlash_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("SwordSlash/SwordSlash_Water"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("SwordSlash/SwordSlash_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("SwordSlash/SwordSlash_Grass"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("SwordSlash/SwordSlash_Light"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("SwordSlash/SwordSlash_Dark"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("SwordSlash/SwordSlash_Fire_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("SwordSlash/SwordSlash_Water_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("SwordSlash/SwordSlash_Fire_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("SwordSlash/SwordSlash_Grass_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("SwordSlash/SwordSlash_Light_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("SwordSlash/SwordSlash_Dark_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SLash_SE));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// hitFull is never assigned in this case, so both hit arguments are null. The two Bubble
		// entries for None and Water share one prefab.
		case MonsterAttackEffectType.Bubble:
			delay = .1f;
			// The bubble_impact clip sits in the first audio position and the second is null.
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("ElementalMissile/Bubble/Bubble"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bubble_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("ElementalMissile/Bubble/Bubble"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bubble_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("ElementalMissile/Bubble/Bubble_Fire"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bubble_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("ElementalMissile/Bubble/Bubble_Grass"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bubble_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("ElementalMissile/Bubble/Bubble_Light"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bubble_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("ElementalMissile/Bubble/Bubble_Dark"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bubble_impact), null);

			delay = .1f;
			// The all side loads BubbleIce prefabs and uses the IceAttack_SE clip rather than
			// bubble_impact.
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("ElementalMissile/Bubble/BubbleIce_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.IceAttack_SE));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("ElementalMissile/Bubble/BubbleIce_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.IceAttack_SE));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("ElementalMissile/Bubble/BubbleIce_Fire_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.IceAttack_SE));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("ElementalMissile/Bubble/BubbleIce_Grass_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.IceAttack_SE));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("ElementalMissile/Bubble/BubbleIce_Light_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.IceAttack_SE));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("ElementalMissile/Bubble/BubbleIce_Dark_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.IceAttack_SE));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;


		// Per-element Fireball prefabs with null hits, since hitFull is unassigned here. None and
		// Fire both use the plain Fireball prefab.
		case MonsterAttackEffectType.Fireball:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("ElementalMissile/Fireball/Fireball"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fire_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("ElementalMissile/Fireball/Fireball_Water"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fire_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("ElementalMissile/Fireball/Fireball"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fire_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("ElementalMissile/Fireball/Fireball_Grass"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fire_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("ElementalMissile/Fireball/Fireball_Light"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fire_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("ElementalMissile/Fireball/Fireball_Dark"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fire_impact), null);

			delay = .1f;
			// The all side takes middleAttackEffect2 as its clip, while the single side uses
			// fire_impact.
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("ElementalMissile/Fireball/Fireball_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("ElementalMissile/Fireball/Fireball_Water_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("ElementalMissile/Fireball/Fireball_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("ElementalMissile/Fireball/Fireball_Grass_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("ElementalMissile/Fireball/Fireball_Light_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("ElementalMissile/Fireball/Fireball_Dark_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect2));


			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;


		// Per-element GrassTwirl prefabs with null hits. None and Grass share the plain asset, and
		// both sides use middleAttackEffect4.
		case MonsterAttackEffectType.GrassTwirl:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("ElementalMissile/GrassTwirl/GrassTwirl"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("ElementalMissile/GrassTwirl/GrassTwirl_Water"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("ElementalMissile/GrassTwirl/GrassTwirl_Fire"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("ElementalMissile/GrassTwirl/GrassTwirl"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("ElementalMissile/GrassTwirl/GrassTwirl_Light"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("ElementalMissile/GrassTwirl/GrassTwirl_Dark"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("ElementalMissile/GrassTwirl/GrassTwirl_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("ElementalMissile/GrassTwirl/GrassTwirl_Water_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("ElementalMissile/GrassTwirl/GrassTwirl_Fire_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("ElementalMissile/GrassTwirl/GrassTwirl_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("ElementalMissile/GrassTwirl/GrassTwirl_Light_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("ElementalMissile/GrassTwirl/GrassTwirl_Dark_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect4));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// Per-element LightBurst prefabs with null hits. None and Light share the plain asset; the
		// single side uses middleAttackEffect11 and the all side LightBurst_SE.
		case MonsterAttackEffectType.LightBurst:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("ElementalMissile/LightBurst/LightBurst"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect11), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("ElementalMissile/LightBurst/LightBurst_Water"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect11), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("ElementalMissile/LightBurst/LightBurst_Fire"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect11), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("ElementalMissile/LightBurst/LightBurst_Grass"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect11), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("ElementalMissile/LightBurst/LightBurst"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect11), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("ElementalMissile/LightBurst/LightBurst_Dark"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect11), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("ElementalMissile/LightBurst/LightBurst_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.LightBurst_SE));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("ElementalMissile/LightBurst/LightBurst_Water_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.LightBurst_SE));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("ElementalMissile/LightBurst/LightBurst_Fire_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.LightBurst_SE));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("ElementalMissile/LightBurst/LightBurst_Grass_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.LightBurst_SE));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("ElementalMissile/LightBurst/LightBurst_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.LightBurst_SE));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("ElementalMissile/LightBurst/LightBurst_Dark_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.LightBurst_SE));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// Per-element Cosmic prefabs with null hits. None and Dark share the plain asset, and
		// dark_impact is used on both sides.
		case MonsterAttackEffectType.Cosmic:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("ElementalMissile/Cosmic/Cosmic"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dark_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("ElementalMissile/Cosmic/Cosmic_Water"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dark_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("ElementalMissile/Cosmic/Cosmic_Fire"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dark_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("ElementalMissile/Cosmic/Cosmic_Grass"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dark_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("ElementalMissile/Cosmic/Cosmic_Light"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dark_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("ElementalMissile/Cosmic/Cosmic"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dark_impact), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("ElementalMissile/Cosmic/Cosmic_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dark_impact));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("ElementalMissile/Cosmic/Cosmic_Water_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dark_impact));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("ElementalMissile/Cosmic/Cosmic_Fire_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dark_impact));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("ElementalMissile/Cosmic/Cosmic_Grass_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dark_impact));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("ElementalMissile/Cosmic/Cosmic_Light_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dark_impact));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("ElementalMissile/Cosmic/Cosmic_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.dark_impact));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// Per-element Poison prefabs with null hits. None and Grass share the plain asset, and
		// poison_impact is used on both sides.
		case MonsterAttackEffectType.Poison:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("Poison/Poison"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.poison_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("Poison/Poison_Water"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.poison_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("Poison/Poison_Fire"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.poison_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("Poison/Poison"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.poison_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("Poison/Poison_Light"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.poison_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("Poison/Poison_Dark"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.poison_impact), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("Poison/Poison_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.poison_impact));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("Poison/Poison_Water_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.poison_impact));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("Poison/Poison_Fire_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.poison_impact));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("Poison/Poison_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.poison_impact));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("Poison/Poison_Light_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.poison_impact));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("Poison/Poison_Dark_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.poison_impact));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// Per-element FlowerLight prefabs with null hits. None and Light share the plain asset,
		// and middleAttackEffect5 is used on both sides.
		case MonsterAttackEffectType.FlowerLight:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("FlowerLight/FlowerLight"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("FlowerLight/FlowerLight_Water"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("FlowerLight/FlowerLight_Fire"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("FlowerLight/FlowerLight_Grass"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("FlowerLight/FlowerLight"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("FlowerLight/FlowerLight_Dark"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("FlowerLight/FlowerLight_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("FlowerLight/FlowerLight_Water_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("FlowerLight/FlowerLight_Fire_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("FlowerLight/FlowerLight_Grass_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("FlowerLight/FlowerLight_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("FlowerLight/FlowerLight_Dark_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// Chaos ignores the element. Every key gets S_Thunder_strike_s on the single side and
		// S_Purple_hit_s on the all side, with null hits and middleAttackEffect5.
		case MonsterAttackEffectType.Chaos:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("Chaos/S_Thunder_strike_s"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("Chaos/S_Thunder_strike_s"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("Chaos/S_Thunder_strike_s"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("Chaos/S_Thunder_strike_s"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("Chaos/S_Thunder_strike_s"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("Chaos/S_Thunder_strike_s"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("Chaos/S_Purple_hit_s"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("Chaos/S_Purple_hit_s"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("Chaos/S_Purple_hit_s"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("Chaos/S_Purple_hit_s"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("Chaos/S_Purple_hit_s"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("Chaos/S_Purple_hit_s"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect5));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// Uses the Craw prefabs as Craw does, with KIRU_2 for the single side and KIRU_S3 for the
		// all side.
		case MonsterAttackEffectType.CrawKOF:
			delay = .2f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("Craw/Prefabs/Effect/Craw_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KIRU_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("Craw/Prefabs/Effect/Craw_Water"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KIRU_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("Craw/Prefabs/Effect/Craw_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KIRU_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("Craw/Prefabs/Effect/Craw_Grass"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KIRU_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("Craw/Prefabs/Effect/Craw_Light"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KIRU_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("Craw/Prefabs/Effect/Craw_Dark"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KIRU_2), null);

			delay = .2f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("Craw/Prefabs/Effect/Craw_Fire_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KIRU_S3));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("Craw/Prefabs/Effect/Craw_Water_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KIRU_S3));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("Craw/Prefabs/Effect/Craw_Fire_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KIRU_S3));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("Craw/Prefabs/Effect/Craw_Grass_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KIRU_S3));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("Craw/Prefabs/Effect/Craw_Light_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KIRU_S3));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("Craw/Prefabs/Effect/Craw_Dark_AllAttack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.KIRU_S3));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// Per-element AquaBurst prefabs with null hits. None and Water share the plain asset;
		// frost_impact plays on the single side and middleAttackEffect8 on the all side.
		case MonsterAttackEffectType.AquaBurst:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("AquaBurst/AquaBurst"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.frost_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("AquaBurst/AquaBurst"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.frost_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("AquaBurst/AquaBurst-Fire"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.frost_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("AquaBurst/AquaBurst-Grass"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.frost_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("AquaBurst/AquaBurst-Light"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.frost_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("AquaBurst/AquaBurst-Dark"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.frost_impact), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("AquaBurst/AquaBurst-Allattack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect8));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("AquaBurst/AquaBurst-Allattack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect8));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("AquaBurst/AquaBurst-Fire_Allattack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect8));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("AquaBurst/AquaBurst-Grass_Allattack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect8));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("AquaBurst/AquaBurst-Light_Allattack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect8));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("AquaBurst/AquaBurst-Dark_Allattack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect8));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// Per-element ThunderLight prefabs with null hits; the None key uses the Water assets. The
		// clips match AquaBurst: frost_impact and middleAttackEffect8.
		case MonsterAttackEffectType.ThunderLight:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("ThunderLight/ThunderLight-Water"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.frost_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("ThunderLight/ThunderLight-Water"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.frost_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("ThunderLight/ThunderLight-Fire"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.frost_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("ThunderLight/ThunderLight-Grass"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.frost_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("ThunderLight/ThunderLight-Light"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.frost_impact), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("ThunderLight/ThunderLight-Dark"), delay, hitFull, hitFull, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.frost_impact), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("ThunderLight/ThunderLight-Water-Allattack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect8));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("ThunderLight/ThunderLight-Water-Allattack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect8));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("ThunderLight/ThunderLight-Fire-Allattack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect8));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("ThunderLight/ThunderLight-Grass-Allattack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect8));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("ThunderLight/ThunderLight-Light-Allattack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect8));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("ThunderLight/ThunderLight-Dark-Allattack"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.middleAttackEffect8));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// Per-element EightGod NormalHit prefabs with no hit assets; the None key uses the Water
		// prefabs. ID_Grass_2 is the clip for both sides.
		case MonsterAttackEffectType.EightGodNormalHit:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("EightGod/EightGodNormalHit_Single_Water"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Grass_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("EightGod/EightGodNormalHit_Single_Water"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Grass_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("EightGod/EightGodNormalHit_Single_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Grass_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("EightGod/EightGodNormalHit_Single_Grass"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Grass_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("EightGod/EightGodNormalHit_Single_Light"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Grass_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("EightGod/EightGodNormalHit_Single_Dark"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Grass_2), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("EightGod/EightGodNormalHit_Full_Water"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Grass_2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("EightGod/EightGodNormalHit_Full_Water"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Grass_2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("EightGod/EightGodNormalHit_Full_Fire"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Grass_2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("EightGod/EightGodNormalHit_Full_Grass"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Grass_2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("EightGod/EightGodNormalHit_Full_Light"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Grass_2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("EightGod/EightGodNormalHit_Full_Dark"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Grass_2));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;
		
		// Same shape as EightGodNormalHit using the FlashHit prefabs and the ID_39 clip; the None
		// key again uses the Water prefabs.
		case MonsterAttackEffectType.EightGodFlashHit:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("EightGod/FlashHit_Single_Water"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_39), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("EightGod/FlashHit_Single_Water"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_39), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("EightGod/FlashHit_Single_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_39), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("EightGod/FlashHit_Single_Grass"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_39), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("EightGod/FlashHit_Single_Light"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_39), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("EightGod/FlashHit_Single_Dark"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_39), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("EightGod/FlashHit_Full_Water"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_39));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("EightGod/FlashHit_Full_Water"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_39));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("EightGod/FlashHit_Full_Fire"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_39));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("EightGod/FlashHit_Full_Grass"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_39));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("EightGod/FlashHit_Full_Light"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_39));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("EightGod/FlashHit_Full_Dark"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_39));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;
		
		// One LightingBall_Single prefab and one LightingBall_Full prefab for every element, with
		// ID_Fire_2 on both sides.
		case MonsterAttackEffectType.LighingBall:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("EightGod/LightingBall_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Fire_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("EightGod/LightingBall_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Fire_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("EightGod/LightingBall_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Fire_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("EightGod/LightingBall_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Fire_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("EightGod/LightingBall_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Fire_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("EightGod/LightingBall_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Fire_2), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("EightGod/LightingBall_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Fire_2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("EightGod/LightingBall_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Fire_2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("EightGod/LightingBall_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Fire_2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("EightGod/LightingBall_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Fire_2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("EightGod/LightingBall_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Fire_2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("EightGod/LightingBall_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Fire_2));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;
		
		// Per-element EnergyAttack prefabs, including a distinct None asset, with no hit assets
		// and the energyAttack clip on both sides.
		case MonsterAttackEffectType.EnergyAttack:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("EnergyAttack/EnergyAttack_Single_None"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("EnergyAttack/EnergyAttack_Single_Water"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("EnergyAttack/EnergyAttack_Single_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("EnergyAttack/EnergyAttack_Single_Grass"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("EnergyAttack/EnergyAttack_Single_Light"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("EnergyAttack/EnergyAttack_Single_Dark"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("EnergyAttack/EnergyAttack_Full_None"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("EnergyAttack/EnergyAttack_Full_Water"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("EnergyAttack/EnergyAttack_Full_Fire"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("EnergyAttack/EnergyAttack_Full_Grass"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("EnergyAttack/EnergyAttack_Full_Light"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("EnergyAttack/EnergyAttack_Full_Dark"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// A single Gon_EnergyAttackSpecial prefab is used for both sides and every element, with
		// the bomb_hit clip.
		case MonsterAttackEffectType.GonEnergyAttack:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int)ElementType.None, Resources.Load("EnergyAttack/Gon_EnergyAttackSpecial"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bomb_hit), null);
			playerAttackEffect.SetEffectSetting((int)ElementType.Water, Resources.Load("EnergyAttack/Gon_EnergyAttackSpecial"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bomb_hit), null);
			playerAttackEffect.SetEffectSetting((int)ElementType.Fire, Resources.Load("EnergyAttack/Gon_EnergyAttackSpecial"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bomb_hit), null);
			playerAttackEffect.SetEffectSetting((int)ElementType.Grass, Resources.Load("EnergyAttack/Gon_EnergyAttackSpecial"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bomb_hit), null);
			playerAttackEffect.SetEffectSetting((int)ElementType.Light, Resources.Load("EnergyAttack/Gon_EnergyAttackSpecial"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bomb_hit), null);
			playerAttackEffect.SetEffectSetting((int)ElementType.Dark, Resources.Load("EnergyAttack/Gon_EnergyAttackSpecial"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bomb_hit), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.None, delay, Resources.Load("EnergyAttack/Gon_EnergyAttackSpecial"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bomb_hit));
			playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Water, delay, Resources.Load("EnergyAttack/Gon_EnergyAttackSpecial"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bomb_hit));
			playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Fire, delay, Resources.Load("EnergyAttack/Gon_EnergyAttackSpecial"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bomb_hit));
			playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Grass, delay, Resources.Load("EnergyAttack/Gon_EnergyAttackSpecial"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bomb_hit));
			playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Light, delay, Resources.Load("EnergyAttack/Gon_EnergyAttackSpecial"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bomb_hit));
			playerAttackEffect.SetAllAttackEffectSetting((int)ElementType.Dark, delay, Resources.Load("EnergyAttack/Gon_EnergyAttackSpecial"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.bomb_hit));

			_playerAttackEffects[(int)type] = playerAttackEffect;
			break;

		// One Electricity_Single and one Electricity_Full prefab for every element, with
		// ID_Light_2 on both sides.
		case MonsterAttackEffectType.Electricity:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("Electricity/Electricity_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Light_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("Electricity/Electricity_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Light_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("Electricity/Electricity_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Light_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("Electricity/Electricity_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Light_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("Electricity/Electricity_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Light_2), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("Electricity/Electricity_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Light_2), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("Electricity/Electricity_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Light_2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("Electricity/Electricity_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Light_2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("Electricity/Electricity_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Light_2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("Electricity/Electricity_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Light_2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("Electricity/Electricity_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Light_2));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("Electricity/Electricity_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ID_Light_2));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// Per-element Spark prefabs with the spark clip. The delay is 0.05 on both sides, the
		// shortest in this method.
		case MonsterAttackEffectType.Spark:
			delay = .05f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("Spark/Spark_Single_None"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spark), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("Spark/Spark_Single_Water"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spark), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("Spark/Spark_Single_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spark), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("Spark/Spark_Single_Grass"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spark), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("Spark/Spark_Single_Light"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spark), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("Spark/Spark_Single_Dark"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spark), null);

			delay = .05f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("Spark/Spark_Full_None"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spark));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("Spark/Spark_Full_Water"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spark));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("Spark/Spark_Full_Fire"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spark));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("Spark/Spark_Full_Grass"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spark));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("Spark/Spark_Full_Light"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spark));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("Spark/Spark_Full_Dark"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.spark));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// One PurpleFlame_Single and one PurpleFlame_Full prefab for every element, with the
		// purpleFlame clip.
		case MonsterAttackEffectType.PurpleFlame:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("PurpleFlame/PurpleFlame_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.purpleFlame), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("PurpleFlame/PurpleFlame_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.purpleFlame), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("PurpleFlame/PurpleFlame_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.purpleFlame), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("PurpleFlame/PurpleFlame_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.purpleFlame), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("PurpleFlame/PurpleFlame_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.purpleFlame), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("PurpleFlame/PurpleFlame_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.purpleFlame), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("PurpleFlame/PurpleFlame_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.purpleFlame));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("PurpleFlame/PurpleFlame_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.purpleFlame));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("PurpleFlame/PurpleFlame_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.purpleFlame));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("PurpleFlame/PurpleFlame_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.purpleFlame));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("PurpleFlame/PurpleFlame_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.purpleFlame));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("PurpleFlame/PurpleFlame_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.purpleFlame));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// One Reigan_Single and one Reigan_Full prefab for every element, with the
		// yuyu_ball_attack clip.
		case MonsterAttackEffectType.Reigan:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("Reigan/Reigan_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("Reigan/Reigan_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("Reigan/Reigan_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("Reigan/Reigan_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("Reigan/Reigan_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("Reigan/Reigan_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("Reigan/Reigan_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("Reigan/Reigan_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("Reigan/Reigan_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("Reigan/Reigan_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("Reigan/Reigan_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("Reigan/Reigan_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// Same as Reigan but loading the BigReigan prefabs.
		case MonsterAttackEffectType.BigReigan:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("Reigan/BigReigan_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("Reigan/BigReigan_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("Reigan/BigReigan_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("Reigan/BigReigan_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("Reigan/BigReigan_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("Reigan/BigReigan_Single"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("Reigan/BigReigan_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("Reigan/BigReigan_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("Reigan/BigReigan_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("Reigan/BigReigan_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("Reigan/BigReigan_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("Reigan/BigReigan_Full"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_ball_attack));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;

		// The LightTornado prefab is used for both sides of every element, with the arena_fire_rev
		// clip.
		case MonsterAttackEffectType.LightTornado:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("LightTornado/LightTornado"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.arena_fire_rev), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("LightTornado/LightTornado"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.arena_fire_rev), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("LightTornado/LightTornado"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.arena_fire_rev), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("LightTornado/LightTornado"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.arena_fire_rev), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("LightTornado/LightTornado"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.arena_fire_rev), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("LightTornado/LightTornado"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.arena_fire_rev), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("LightTornado/LightTornado"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.arena_fire_rev));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("LightTornado/LightTornado"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.arena_fire_rev));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("LightTornado/LightTornado"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.arena_fire_rev));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("LightTornado/LightTornado"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.arena_fire_rev));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("LightTornado/LightTornado"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.arena_fire_rev));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("LightTornado/LightTornado"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.arena_fire_rev));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;
		// Per-element SpaceVoid prefabs whose names join the side and the element with a hyphen
		// and an underscore, such as SpaceVoid-Single_Water. It uses the energyAttack clip.
		case MonsterAttackEffectType.SpaceVoid:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("SpaceVoid/SpaceVoid-Single_None"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("SpaceVoid/SpaceVoid-Single_Water"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("SpaceVoid/SpaceVoid-Single_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("SpaceVoid/SpaceVoid-Single_Grass"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("SpaceVoid/SpaceVoid-Single_Light"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("SpaceVoid/SpaceVoid-Single_Dark"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("SpaceVoid/SpaceVoid-Full_None"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("SpaceVoid/SpaceVoid-Full_Water"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("SpaceVoid/SpaceVoid-Full_Fire"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("SpaceVoid/SpaceVoid-Full_Grass"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("SpaceVoid/SpaceVoid-Full_Light"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("SpaceVoid/SpaceVoid-Full_Dark"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));

			_playerAttackEffects[(int) type] = playerAttackEffect;
			break;


		// Same pattern as SpaceVoid with LightFall paths such as LightFall-Full_Dark, also using
		// the energyAttack clip.
		case MonsterAttackEffectType.LightFall:
			delay = .1f;
			playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("LightFall/LightFall-Single_None"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("LightFall/LightFall-Single_Water"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("LightFall/LightFall-Single_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("LightFall/LightFall-Single_Grass"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("LightFall/LightFall-Single_Light"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);
			playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("LightFall/LightFall-Single_Dark"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack), null);

			delay = .1f;
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("LightFall/LightFall-Full_None"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("LightFall/LightFall-Full_Water"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("LightFall/LightFall-Full_Fire"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("LightFall/LightFall-Full_Grass"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("LightFall/LightFall-Full_Light"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));
			playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("LightFall/LightFall-Full_Dark"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.energyAttack));

			_playerAttackEffects[(int)type] = playerAttackEffect;
			break;




       // Per-element FluctuationPunch prefabs with the fluctuationPunch clip on both sides and no
       // hit assets.
       case MonsterAttackEffectType.FluctuationPunch:
           delay = .1f;
           playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("FluctuationPunch/FluctuationPunch_Single_None"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fluctuationPunch), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("FluctuationPunch/FluctuationPunch_Single_Water"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fluctuationPunch), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("FluctuationPunch/FluctuationPunch_Single_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fluctuationPunch), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("FluctuationPunch/FluctuationPunch_Single_Grass"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fluctuationPunch), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("FluctuationPunch/FluctuationPunch_Single_Light"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fluctuationPunch), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("FluctuationPunch/FluctuationPunch_Single_Dark"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fluctuationPunch), null);

           delay = .1f;
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("FluctuationPunch/FluctuationPunch_Full_None"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fluctuationPunch));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("FluctuationPunch/FluctuationPunch_Full_Water"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fluctuationPunch));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("FluctuationPunch/FluctuationPunch_Full_Fire"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fluctuationPunch));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("FluctuationPunch/FluctuationPunch_Full_Grass"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fluctuationPunch));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("FluctuationPunch/FluctuationPunch_Full_Light"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fluctuationPunch));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("FluctuationPunch/FluctuationPunch_Full_Dark"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.fluctuationPunch));

           _playerAttackEffects[(int) type] = playerAttackEffect;
           break;


       // Per-element StarAttack prefabs with the starAttack clip on both sides.
       case MonsterAttackEffectType.StarAttack:
           // Logs a fixed text to the Unity console each time StarAttack is loaded. Because of the
           // cache guard, that is once per load until Reset.
           UnityEngine.Debug.Log("StarAttack");
           delay = .1f;
           playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("StarAttack/StarAttack_Single_None"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.starAttack), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("StarAttack/StarAttack_Single_Water"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.starAttack), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("StarAttack/StarAttack_Single_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.starAttack), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("StarAttack/StarAttack_Single_Grass"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.starAttack), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("StarAttack/StarAttack_Single_Light"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.starAttack), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("StarAttack/StarAttack_Single_Dark"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.starAttack), null);

           delay = .1f;
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("StarAttack/StarAttack_Full_None"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.starAttack));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("StarAttack/StarAttack_Full_Water"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.starAttack));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("StarAttack/StarAttack_Full_Fire"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.starAttack));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("StarAttack/StarAttack_Full_Grass"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.starAttack));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("StarAttack/StarAttack_Full_Light"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.starAttack));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("StarAttack/StarAttack_Full_Dark"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.starAttack));

           _playerAttackEffects[(int) type] = playerAttackEffect;
           break;


       // Per-element ElectroWave prefabs with the electroWave clip on both sides.
       case MonsterAttackEffectType.ElectroWave:
           delay = .1f;
           playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("ElectroWave/ElectroWave_Single_None"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.electroWave), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("ElectroWave/ElectroWave_Single_Water"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.electroWave), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("ElectroWave/ElectroWave_Single_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.electroWave), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("ElectroWave/ElectroWave_Single_Grass"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.electroWave), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("ElectroWave/ElectroWave_Single_Light"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.electroWave), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("ElectroWave/ElectroWave_Single_Dark"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.electroWave), null);

           delay = .1f;
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("ElectroWave/ElectroWave_Full_None"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.electroWave));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("ElectroWave/ElectroWave_Full_Water"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.electroWave));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("ElectroWave/ElectroWave_Full_Fire"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.electroWave));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("ElectroWave/ElectroWave_Full_Grass"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.electroWave));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("ElectroWave/ElectroWave_Full_Light"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.electroWave));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("ElectroWave/ElectroWave_Full_Dark"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.electroWave));

           _playerAttackEffects[(int) type] = playerAttackEffect;
           break;


       // Per-element GroundImpact prefabs with the groundImpact clip on both sides.
       case MonsterAttackEffectType.GroundImpact:
           delay = .1f;
           playerAttackEffect.SetEffectSetting((int) ElementType.None, Resources.Load("GroundImpact/GroundImpact_Single_None"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.groundImpact), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Water, Resources.Load("GroundImpact/GroundImpact_Single_Water"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.groundImpact), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Fire, Resources.Load("GroundImpact/GroundImpact_Single_Fire"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.groundImpact), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Grass, Resources.Load("GroundImpact/GroundImpact_Single_Grass"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.groundImpact), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Light, Resources.Load("GroundImpact/GroundImpact_Single_Light"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.groundImpact), null);
           playerAttackEffect.SetEffectSetting((int) ElementType.Dark, Resources.Load("GroundImpact/GroundImpact_Single_Dark"), delay, null, null, true, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.groundImpact), null);

           delay = .1f;
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.None, delay, Resources.Load("GroundImpact/GroundImpact_Full_None"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.groundImpact));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Water, delay, Resources.Load("GroundImpact/GroundImpact_Full_Water"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.groundImpact));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Fire, delay, Resources.Load("GroundImpact/GroundImpact_Full_Fire"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.groundImpact));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Grass, delay, Resources.Load("GroundImpact/GroundImpact_Full_Grass"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.groundImpact));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Light, delay, Resources.Load("GroundImpact/GroundImpact_Full_Light"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.groundImpact));
           playerAttackEffect.SetAllAttackEffectSetting((int) ElementType.Dark, delay, Resources.Load("GroundImpact/GroundImpact_Full_Dark"), null, null, Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.groundImpact));

           _playerAttackEffects[(int) type] = playerAttackEffect;
           break;

        // Loop-driven form: one single path, one all path and one clip enum, applied to each key
        // of elementToStringDictionary. Adding an element to the table extends this case without
        // code changes here.
        case MonsterAttackEffectType.FireDragonFist:
            delay = .1f;
            singlePath = "FairyTailAttackEffect/FireDragonFist_Single";
            allPath = "FairyTailAttackEffect/FireDragonFist_Full";
            soundType = Sound1.Sound1AudioClip.dragon_punch;

            // Walks the table by position; ElementAt comes from System.Linq and takes the i-th
            // entry in enumeration order.
            for (int i = 0; i < elementToStringDictionary.Count; i++)
            {
                // Only data.Key is used in this case; value is read but the path is the same for
                // every element.
                var data = elementToStringDictionary.ElementAt(i);
                var key = data.Key;
                var value = data.Value;
                // Resources.Load and LoadSound1 run on every step with the same arguments, so
                // every key gets the same prefab and clip.
                playerAttackEffect.SetEffectSetting(key, Resources.Load(singlePath), delay, null, null, true, Sound1.instance.LoadSound1(soundType), null);
            }

            // A second pass over the table sets the all side with the Full prefab and the same
            // clip.
            delay = .1f;
            for (int i = 0; i < elementToStringDictionary.Count; i++)
            {
                var data = elementToStringDictionary.ElementAt(i);
                var key = data.Key;
                var value = data.Value;
                playerAttackEffect.SetAllAttackEffectSetting(key, delay, Resources.Load(allPath), null, null, Sound1.instance.LoadSound1(soundType));
            }

            _playerAttackEffects[(int)type] = playerAttackEffect;

            break;

        // Same loop form as FireDragonFist, but singlePath and allPath name the same
        // FireDragonRoar asset, so both sides use one prefab. The clip is dragon_roar.
        case MonsterAttackEffectType.FireDragonRoar:
            delay = .1f;
            singlePath = "FairyTailAttackEffect/FireDragonRoar";
            allPath = "FairyTailAttackEffect/FireDragonRoar";
            soundType = Sound1.Sound1AudioClip.dragon_roar;

            for (int i = 0; i < elementToStringDictionary.Count; i++)
            {
                var data = elementToStringDictionary.ElementAt(i);
                var key = data.Key;
                var value = data.Value;
                playerAttackEffect.SetEffectSetting(key, Resources.Load(singlePath), delay, null, null, true, Sound1.instance.LoadSound1(soundType), null);
            }

            delay = .1f;
            for (int i = 0; i < elementToStringDictionary.Count; i++)
            {
                var data = elementToStringDictionary.ElementAt(i);
                var key = data.Key;
                var value = data.Value;
                playerAttackEffect.SetAllAttackEffectSetting(key, delay, Resources.Load(allPath), null, null, Sound1.instance.LoadSound1(soundType));
            }

            _playerAttackEffects[(int)type] = playerAttackEffect;

            break;

        // Same loop form with 0.2 delays, FlamingBurstingBlade single and full prefabs, and the
        // red_bomb_fire clip.
        case MonsterAttackEffectType.FlamingBurstingBlade:
            delay = .2f;
            singlePath = "FairyTailAttackEffect/FlamingBurstingBlade_Single";
            allPath = "FairyTailAttackEffect/FlamingBurstingBlade_Full";
            soundType = Sound1.Sound1AudioClip.red_bomb_fire;

            for (int i = 0; i < elementToStringDictionary.Count; i++)
            {
                var data = elementToStringDictionary.ElementAt(i);
                var key = data.Key;
                var value = data.Value;
                playerAttackEffect.SetEffectSetting(key, Resources.Load(singlePath), delay, null, null, true, Sound1.instance.LoadSound1(soundType), null);
            }

            delay = .2f;
            for (int i = 0; i < elementToStringDictionary.Count; i++)
            {
                var data = elementToStringDictionary.ElementAt(i);
                var key = data.Key;
                var value = data.Value;
                playerAttackEffect.SetAllAttackEffectSetting(key, delay, Resources.Load(allPath), null, null, Sound1.instance.LoadSound1(soundType));
            }

            _playerAttackEffects[(int)type] = playerAttackEffect;

            break;


        // Unlike the loops above, the element name from the table is appended to the path. A new
        // element therefore needs matching RockBreak_Single_ and RockBreak_Full_ assets.
        case MonsterAttackEffectType.RockBreak:
            delay = .10f;
            singlePath = "RockBreak/RockBreak_Single_";
            allPath = "RockBreak/RockBreak_Full_";
            soundType = Sound1.Sound1AudioClip.middleAttackEffect4;

            for (int i = 0; i < elementToStringDictionary.Count; i++)
            {
                var data = elementToStringDictionary.ElementAt(i);
                var key = data.Key;
                var value = data.Value;
                // Example: for the Water entry, singlePath + value gives
                // "RockBreak/RockBreak_Single_Water". If no asset has that path, Resources.Load
                // returns null and null is what gets stored.
                playerAttackEffect.SetEffectSetting(key, Resources.Load(singlePath + value), delay, null, null, true, Sound1.instance.LoadSound1(soundType), null);
            }

            delay = .10f;
            for (int i = 0; i < elementToStringDictionary.Count; i++)
            {
                var data = elementToStringDictionary.ElementAt(i);
                var key = data.Key;
                var value = data.Value;
                // Same suffixing for the all side, e.g. "RockBreak/RockBreak_Full_Dark" for the
                // Dark entry.
                playerAttackEffect.SetAllAttackEffectSetting(key, delay, Resources.Load(allPath + value), null, null, Sound1.instance.LoadSound1(soundType));
            }

            _playerAttackEffects[(int)type] = playerAttackEffect;

            break;


        // PowAbility builds per-element paths like RockBreak and takes two clips per element from
        // a parallel list, one for each side. Each loop step handles both sides.
        case MonsterAttackEffectType.PowAbility:
            delay = .20f;
            singlePath = "PowAbility/PowAbility_Single_";
            allPath = "PowAbility/PowAbility_Full_";
            // Twelve entries, two per element, in the table's order: a single-side clip then an
            // all-side clip. The None pair uses powAbility_single_none for both.
            var audioClips = new List<Sound1.Sound1AudioClip>()
            {
                Sound1.Sound1AudioClip.powAbility_single_none,
                Sound1.Sound1AudioClip.powAbility_single_none,
				
                Sound1.Sound1AudioClip.powAbility_single_water,
                Sound1.Sound1AudioClip.powAbility_full_water,
				
                Sound1.Sound1AudioClip.powAbility_single_fire,
                Sound1.Sound1AudioClip.powAbility_full_fire,
				
                Sound1.Sound1AudioClip.powAbility_single_grass,
                Sound1.Sound1AudioClip.powAbility_full_grass,
				
                Sound1.Sound1AudioClip.powAbility_single_light,
                Sound1.Sound1AudioClip.powAbility_full_light,
				
                Sound1.Sound1AudioClip.powAbility_single_dark,
                Sound1.Sound1AudioClip.powAbility_full_dark,
            };

            // The list is indexed by loop position, so it relies on ElementAt(i) yielding the
            // table in the order the constructor added entries (None, Water, Fire, Grass, Light,
            // Dark).
            for (int i = 0; i < elementToStringDictionary.Count; i++)
            {
                var data = elementToStringDictionary.ElementAt(i);
                var key = data.Key;
                var value = data.Value;
                var index = i;
                // Worked example: i = 2 reads audioClips[4], powAbility_single_fire. That clip
                // goes in the last argument, with null in the first audio position, unlike most
                // cases.
                playerAttackEffect.SetEffectSetting(key, Resources.Load(singlePath + value), delay, null, null, true, null, Sound1.instance.LoadSound1(audioClips[index*2]));
                // Uses the five-argument SetAllAttackEffectSetting overload. Example: i = 2 reads
                // audioClips[5], powAbility_full_fire, with path
                // "PowAbility/PowAbility_Full_Fire".
                playerAttackEffect.SetAllAttackEffectSetting(key, delay, Resources.Load(allPath + value), null, Sound1.instance.LoadSound1(audioClips[index*2+1]));
            }

            _playerAttackEffects[(int)type] = playerAttackEffect;

            break;

        // Any type without a case here logs and stores null. GetPlayerAttackEffect then returns
        // null for it, and the cache guard lets later LoedEffect calls reach this branch again.
        default:
            UnityEngine.Debug.Log("Default");
            // Writes null even if the slot was already null, keeping the slot empty for types this
            // switch does not handle.
            _playerAttackEffects[(int)type] = null;
            break;
        }
    }

    /// <summary>
    /// Returns the cached effect without loading anything. It gives null for a type not yet passed
    /// to LoedEffect, or one handled by the default case, so callers must load first and check for
    /// null.
    /// </summary>
    public PlayerAttackEffect GetPlayerAttackEffect(MonsterAttackEffectType effectType)
    {
        // Indexing by (int)effectType has the same 0 to 62 range as the cache, and throws if the
        // cache is null.
        return _playerAttackEffects[(int) effectType];
    }
}
