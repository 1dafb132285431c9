/*
 * Shares textures loaded by name among material components and releases them once no enabled
 * component counts on them. Init must run first, since every static table starts null. On enable,
 * a component reuses a cached texture or loads it through ResourcesManager.TextureLoader, raises
 * that name's count and registers itself. On disable, it decrements only what it counted and at
 * zero drops the cache entry, except for Gameplay main textures. UnloadAssetsOfType frees every
 * name recorded under one MiscTexture at once and clears the slots of registered components, so
 * their later disable does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MiscTextureMaterialLoader: MonoBehaviour
{
    /// <summary>
    /// Texture per name, shared by every loader; a Gameplay main texture can stay here with a count
    /// of zero.
    /// </summary>
    protected static Dictionary<string, Texture2D> LoadedTextureCache;
    /// <summary>
    /// Number of enabled loaders that counted each name; entries are added and removed together
    /// with LoadedTextureCache.
    /// </summary>
    protected static Dictionary<string, int> LoadedTextureCount;
    /// <summary>
    /// Loaders that counted at least one texture, visited by UnloadAssetsOfType to clear their
    /// slots.
    /// </summary>
    protected static List<MiscTextureMaterialLoader> Loaders;
    /// <summary>
    /// Names grouped by the Type of the loader that first loaded them; a later loader of another
    /// Type that reuses the cache adds nothing here.
    /// </summary>
    protected static Dictionary<MiscTexture, List<string>> LoadedTextureNameCache;

    public string MainTextureName;
    public string AlphaTextureName;
    public bool MainTextureNameSameAsMaterialName;
    public Material Material;
    public bool UnloadOnDisable;
    public MiscTexture Type;
    /// <summary>
    /// True only while this instance's increment is outstanding, so OnDisable never decrements for
    /// a texture it did not count.
    /// </summary>
    private bool mainTextureCounted;
    private bool alphaTextureCounted;
    
    
    public static void UnloadAssetsOfType(MiscTexture type)
    {
        // A Type with no recorded names has nothing to free.
        if (!LoadedTextureNameCache.ContainsKey(type)) return;
        foreach (var tex in LoadedTextureNameCache[type])
        {
            // A name can appear more than once in the list after being reloaded, so a name already
            // freed is skipped here.
            if (LoadedTextureCache.ContainsKey(tex))
            {
                Resources.UnloadAsset(LoadedTextureCache[tex]);
                LoadedTextureCache[tex] = null;
                LoadedTextureCache.Remove(tex);
                LoadedTextureCount.Remove(tex);
            }

            foreach (var loader in Loaders)
            {
                // Unity's == reports destroyed components as null.
                if (loader == null) continue;
                if (loader.MainTextureName == tex)
                {
                    loader.Material.SetTexture("_MainTex", null);
                    // Clearing the flag cancels this loader's pending decrement, since the count
                    // entry is already gone.
                    loader.mainTextureCounted = false;
                }
                if (loader.AlphaTextureName == tex)
                {
                    loader.Material.SetTexture("_AlphaTex", null);
                    loader.alphaTextureCounted = false;
                }
            }
        }
        List<string> freed = LoadedTextureNameCache[type];
        // Drops destroyed loaders and any that referenced a freed name; they may stay enabled, but
        // their disable now decrements nothing.
        Loaders.RemoveAll(l => l == null || freed.Contains(l.MainTextureName) || freed.Contains(l.AlphaTextureName));
        LoadedTextureNameCache[type] = null;
        LoadedTextureNameCache.Remove(type);

        Resources.UnloadUnusedAssets();
    }
    

    public static void Init()
    {
        if (LoadedTextureCache == null)
        {
            LoadedTextureCache = new Dictionary<string, Texture2D>();
        }
        if (LoadedTextureCount == null)
        {
            LoadedTextureCount = new Dictionary<string, int>();
        }
        if (LoadedTextureNameCache == null)
        {
            LoadedTextureNameCache = new Dictionary<MiscTexture, List<string>>();
        }

        if (Loaders == null)
        {
            Loaders = new List<MiscTextureMaterialLoader>();   
        }
    }

    private void OnEnable()
    {
        if (gameObject != null)
        {
            ParticleSystemRenderer psr = gameObject.GetComponent<ParticleSystemRenderer>();
            // The renderer's material overrides the Material field; Unity names that per-renderer
            // instance with an "(Instance)" suffix, which is stripped when the main name follows
            // the material.
            if (psr != null)
            {
                Material = psr.material;
                if (MainTextureNameSameAsMaterialName)
                {

                    string mn = Material.name.Replace("(Instance)", String.Empty).Trim();
                    MainTextureName = mn;
                    // ex) 
                    //   Crack_3rd_victory_Median_material (Instance) 
                    //     = > Crack_3rd_victory_Median_material
                    //   Sword_smith_material (Instance) 
                    //     = > Sword_smith_material
                }
            }
        }
        // Without a material nothing is counted and the loader is not registered.
        if (Material != null)
        {
            bool loaded = false;
            // Reuse a cached texture if the slot is empty or already holds it; each enabled loader
            // counts once per texture.
            if (MainTextureName != null && MainTextureName != String.Empty && LoadedTextureCache.ContainsKey(MainTextureName) && LoadedTextureCache[MainTextureName] != null
                && Material.HasProperty("_MainTex") && (Material.GetTexture("_MainTex") == null || Material.GetTexture("_MainTex") == LoadedTextureCache[MainTextureName]))
            {
                Material.SetTexture("_MainTex", LoadedTextureCache[MainTextureName]);
                // Example: a second loader enabling on a name the first one loaded raises its
                // count from 1 to 2, and disabling both brings it back to 0.
                LoadedTextureCount[MainTextureName] = LoadedTextureCount[MainTextureName] + 1;
                mainTextureCounted = true;
                loaded = true;
            }
            else if (MainTextureName != null && MainTextureName != String.Empty && Material.HasProperty("_MainTex") && !LoadedTextureCache.ContainsKey(MainTextureName))
            {
                // Reached only when the name is not cached at all; a cached name whose slot
                // already holds a different texture matches neither branch and leaves the slot
                // uncounted.
                Texture2D t = ResourcesManager.TextureLoader.LoadMiscTexture(MainTextureName);
                
                Material.SetTexture("_MainTex", t);
                LoadedTextureCache.Add(MainTextureName, t);
                LoadedTextureCount.Add(MainTextureName, 1);
                mainTextureCounted = true;
                // The new name is recorded under this loader's Type so that UnloadAssetsOfType can
                // find it.
                if (!LoadedTextureNameCache.ContainsKey(Type))
                {
                    LoadedTextureNameCache.Add(Type, new List<string>());
                }
                LoadedTextureNameCache[Type].Add(MainTextureName);
                loaded = true;
            }
            // The alpha slot follows the same reuse-or-load rules, independently of the main slot.
            if (AlphaTextureName != null && AlphaTextureName != String.Empty && LoadedTextureCache.ContainsKey(AlphaTextureName) && LoadedTextureCache[AlphaTextureName] != null
                && Material.HasProperty("_AlphaTex") && (Material.GetTexture("_AlphaTex") == null || Material.GetTexture("_AlphaTex") == LoadedTextureCache[AlphaTextureName]))
            {
                Material.SetTexture("_AlphaTex", LoadedTextureCache[AlphaTextureName]);
                LoadedTextureCount[AlphaTextureName] = LoadedTextureCount[AlphaTextureName] + 1;
                alphaTextureCounted = true;
                loaded = true;
            }
            else if (AlphaTextureName != null && AlphaTextureName != String.Empty && Material.HasProperty("_AlphaTex") && !LoadedTextureCache.ContainsKey(AlphaTextureName))
            {
                Texture2D t = ResourcesManager.TextureLoader.LoadMiscTexture(AlphaTextureName);
                Material.SetTexture("_AlphaTex", t);
                LoadedTextureCache.Add(AlphaTextureName, t);
                LoadedTextureCount.Add(AlphaTextureName, 1);
                alphaTextureCounted = true;
                if (!LoadedTextureNameCache.ContainsKey(Type))
                {
                    LoadedTextureNameCache.Add(Type, new List<string>());
                }
                LoadedTextureNameCache[Type].Add(AlphaTextureName);
                loaded = true;
            }
            if (loaded)
            {
                Loaders.Add(this);
            }
        }
    }

    private void OnDisable()
    {
        if (Material != null)
        {
            bool loaded = false;
            bool unload = false;
            // Decrements only if the name is still cached; UnloadAssetsOfType may already have
            // removed it and cleared the flag.
            if (mainTextureCounted && MainTextureName != null && MainTextureName != String.Empty && Material.HasProperty("_MainTex") && LoadedTextureCache.ContainsKey(MainTextureName))
            {
                loaded = true;
                // A disable decrements only when OnEnable counted this loader for the texture.
                LoadedTextureCount[MainTextureName] = LoadedTextureCount[MainTextureName] - 1;
                if (LoadedTextureCount[MainTextureName] == 0)
                {
                    // Gameplay main textures stay cached at count 0, so the next enable reuses
                    // them and brings the count back to 1 without reloading.
                    if (Type != MiscTexture.Gameplay)
                    {
                        Resources.UnloadAsset(LoadedTextureCache[MainTextureName]);
                        LoadedTextureCache[MainTextureName] = null;
                        LoadedTextureCache.Remove(MainTextureName);
                        LoadedTextureCount.Remove(MainTextureName);
                    }
                    // With UnloadOnDisable the slot is cleared and, except for Gameplay, the name
                    // is dropped from its Type list; otherwise the material keeps the texture.
                    if (UnloadOnDisable)
                    {
                        Material.SetTexture("_MainTex", null);
                        if (Type != MiscTexture.Gameplay && LoadedTextureNameCache.ContainsKey(Type))
                        {
                            LoadedTextureNameCache[Type].RemoveAll(n => n == MainTextureName);
                        }
                        unload = true;
                    }
                }
            }
            if (alphaTextureCounted && AlphaTextureName != null && AlphaTextureName != String.Empty && Material.HasProperty("_AlphaTex") && LoadedTextureCache.ContainsKey(AlphaTextureName))
            {
                loaded = true;
                LoadedTextureCount[AlphaTextureName] = LoadedTextureCount[AlphaTextureName] - 1;
                if (LoadedTextureCount[AlphaTextureName] == 0)
                {
                    // The alpha entry is dropped at zero for every Type, and the asset is not
                    // passed to Resources.UnloadAsset.
                    LoadedTextureCache[AlphaTextureName] = null;
                    LoadedTextureCache.Remove(AlphaTextureName);
                    LoadedTextureCount.Remove(AlphaTextureName);
                    if (UnloadOnDisable)
                    {
                        Material.SetTexture("_AlphaTex", null);
                        if (LoadedTextureNameCache.ContainsKey(Type))
                        {
                            LoadedTextureNameCache[Type].RemoveAll(n => n == AlphaTextureName);
                        }
                        unload = true;
                    }
                }
            }
            // Reset so that a second disable cannot decrement again.
            mainTextureCounted = false;
            alphaTextureCounted = false;
            if (unload)
            {
                // Unused assets are swept only when a slot was cleared.
                Resources.UnloadUnusedAssets();
            }
            if (loaded)
            {
                // List.Remove drops only the first occurrence of this loader.
                Loaders.Remove(this);
            }
        }
    }
}
