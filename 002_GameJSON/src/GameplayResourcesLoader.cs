/*
 * Loads gameplay textures and a single prefab, trying the asset bundle manager first and Unity's
 * Resources folder second.
 */
using UnityEngine;

public class GameplayResourcesLoader
{
    public static Texture2D LoadTex(string path)
    {
        Texture2D texture2D;
        if ((texture2D = ResourcesManager.BundleManager.LoadMainAsset<Texture2D>(path)) == null)
        {
            // Substring(1) drops the leading character, so "/GameplayAssetBundleResources/X"
            // becomes "GameplayAssetBundleResources/X".
            texture2D = (Texture2D)Resources.Load(path.Substring(1));
        }
        if (texture2D == null)
        {
            // A blank 1x1 texture stands in for a failed load, so this method never returns null.
            texture2D = new Texture2D(1, 1);
        }
        return texture2D;
    }

    public static GameObject LoadPrefab(PrefabID id)
    {
        GameObject result = null;
        // Any id other than Death02_BombGemBossEffect returns null.
        if (id != PrefabID.Death02_BombGemBossEffect)
        {
            return null;
        }
        result = (GameObject)Resources.Load("BossResources/Death02_BombGemBossEffect");
        result.GetComponent<HTSpriteSheet>().spriteSheetMaterial.mainTexture = GameplayResourcesLoader.LoadTex("/GameplayAssetBundleResources/Death02_8x4_32_T_512_RGBA4");
        return result;
    }

    public enum PrefabID
    {
        Death02_BombGemBossEffect
    }
}
