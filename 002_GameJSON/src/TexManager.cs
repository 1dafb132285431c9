/*
 * Manages four packed texture atlases and draws sprites cut from them as rectangle meshes. Each
 * sprite is named by one int id: the upper 16 bits pick the atlas and the lower 16 bits pick the
 * sprite inside it, and every per-sprite table below is indexed that way. An atlas's textures load
 * the first time any caller asks for it. Each caller registers an owner key with that request, and
 * Release unloads the atlas once its last key is gone. Materials are cached per atlas and shader.
 * A caller normally goes through Draw or GetMaterial first, then calls Release with the same id
 * and key when finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All state is static, so every caller in the program shares the same loaded textures, cached
/// materials and key lists.
/// </summary>
public class TexManager{
    /// <summary>
    /// Folder prefix; GetTexture builds the load path as a leading slash, this prefix, then the
    /// atlas name from texName or alphaTexName.
    /// </summary>
    const string filePath = "PackedTexture/";
    const int maskForGettingTexId = (-1) << 16;
    /// <summary>
    /// 65535, which keeps only the sprite index in the low 16 bits; the atlas index comes from id
    /// &gt;&gt; 16. For example, id (2 &lt;&lt; 16) | 5 = 131077 selects atlas 2, sprite 5.
    /// </summary>
    const int maskForGettingUVId = (1 << 16) - 1;

    /// <summary>
    /// Owner keys per atlas, used as a reference count: GetTexture adds a key once, Release removes
    /// it, and the atlas is unloaded when its list becomes empty.
    /// </summary>
    static List<object>[] keys = new List<object>[4] { new List<object>(), new List<object>(), new List<object>(), new List<object>() };
    /// <summary>
    /// Main texture name per atlas index; the position here must match the same atlas's entry in
    /// alphaTexName, widthToHeight, uvs, vertices, texs, alphaTexs, mat and keys.
    /// </summary>
    static string[] texName = new string[] { 
        "MiniGameBar_T512_RGBA4", 
        "MS_T512_RGB4", 
        "MultiPlaylIcon_T1024_RGB4", 
        "Slicing_T1024_RGB4"};
    /// <summary>
    /// Separate alpha texture per atlas; null for atlas 0 means no alpha texture, which makes
    /// GetMaterial pick ShaderLib.normalShader by default and skip setting _AlphaTex.
    /// </summary>
    static string[] alphaTexName = new string[] { 
        null, 
        "MS_T256_A8", 
        "MultiPlaylIcon_T512_A8", 
        "Slicing_T512_A8"};
    /// <summary>
    /// Height divided by width for each sprite, used as height = width * value. For atlas 1 sprite
    /// 0 the UV rectangle is 0.8476563 - 0.7441406 = 0.1035157 wide and 0.9414063 - 0.7460938 =
    /// 0.1953125 tall, a ratio of about 1.8868, the stored 1.886792. Row lengths (18, 18, 64, 9)
    /// must match the uvs rows.
    /// </summary>
    static float[][] widthToHeight = new float[][]{
        new float[] { 1.058824f, 1.058824f, 1.058824f, 1.058824f, 1.058824f, 1.058824f, 1.058824f, 1.058824f, 1.058824f, 1.058824f, 1.058824f, 1.058824f, 1.058824f, 1.058824f, 1.058824f, 1.058824f, 1.058824f, 1.058824f },
        new float[] { 1.886792f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1.037736f, 1.037736f },
        new float[] { 0.1628571f, 0.265f, 1f, 0.9774436f, 0.9774436f, 0.9774436f, 1.058824f, 1.058824f, 1.058824f, 1.058824f, 1.058824f, 1.058824f, 0.2676056f, 1f, 1f, 1f, 1.010526f, 1f, 0.6969697f, 0.265f, 0.265f, 1f, 1f, 1.021583f, 1f, 1f, 1f, 0.1390625f, 0.1390625f, 0.265f, 1.566667f, 0.28f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 0.1652174f, 1f, 1.216216f, 2.142857f, 1.184211f, 1.323529f, 1.216216f, 1.25f, 1.285714f, 1.216216f, 1.323529f, 1.285714f, 0.09166667f, 1f },
        new float[] { 0.1992188f, 8.717391f, 1.284375f, 1.284375f, 1.284375f, 1.284375f, 1.284375f, 1.284375f, 1.017964f }};
    /// <summary>
    /// Loaded main texture per atlas; null until GetTexture first loads it and again after Release
    /// or ReleaseAll unloads it.
    /// </summary>
    static Texture[] texs = new Texture[4];
    /// <summary>
    /// Loaded alpha texture per atlas; stays null for atlas 0, which has no alpha name.
    /// </summary>
    static Texture[] alphaTexs = new Texture[4];
    /// <summary>
    /// Four UV corners per sprite in normalized atlas coordinates, ordered bottom-left, top-left,
    /// top-right, bottom-right. SetMesh writes its vertices in the same order. Adding a sprite
    /// means adding an entry here and in widthToHeight at the same index, and growing the matching
    /// vertices row.
    /// </summary>
    static Vector2[][][] uvs = new Vector2[][][] {
        new Vector2[][]{
            new Vector2[4] { new Vector2(0, 0), new Vector2(0, 0.1757813f), new Vector2(0.1660156f, 0.1757813f), new Vector2(0.1660156f, 0) },
            new Vector2[4] { new Vector2(0, 0.1757813f), new Vector2(0, 0.3515625f), new Vector2(0.1660156f, 0.3515625f), new Vector2(0.1660156f, 0.1757813f) },
            new Vector2[4] { new Vector2(0, 0.3515625f), new Vector2(0, 0.5273438f), new Vector2(0.1660156f, 0.5273438f), new Vector2(0.1660156f, 0.3515625f) },
            new Vector2[4] { new Vector2(0, 0.5273438f), new Vector2(0, 0.703125f), new Vector2(0.1660156f, 0.703125f), new Vector2(0.1660156f, 0.5273438f) },
            new Vector2[4] { new Vector2(0, 0.703125f), new Vector2(0, 0.8789063f), new Vector2(0.1660156f, 0.8789063f), new Vector2(0.1660156f, 0.703125f) },
            new Vector2[4] { new Vector2(0.1660156f, 0), new Vector2(0.1660156f, 0.1757813f), new Vector2(0.3320313f, 0.1757813f), new Vector2(0.3320313f, 0) },
            new Vector2[4] { new Vector2(0.3320313f, 0), new Vector2(0.3320313f, 0.1757813f), new Vector2(0.4980469f, 0.1757813f), new Vector2(0.4980469f, 0) },
            new Vector2[4] { new Vector2(0.4980469f, 0), new Vector2(0.4980469f, 0.1757813f), new Vector2(0.6640625f, 0.1757813f), new Vector2(0.6640625f, 0) },
            new Vector2[4] { new Vector2(0.6640625f, 0), new Vector2(0.6640625f, 0.1757813f), new Vector2(0.8300781f, 0.1757813f), new Vector2(0.8300781f, 0) },
            new Vector2[4] { new Vector2(0.8300781f, 0), new Vector2(0.8300781f, 0.1757813f), new Vector2(0.9960938f, 0.1757813f), new Vector2(0.9960938f, 0) },
            new Vector2[4] { new Vector2(0.1660156f, 0.1757813f), new Vector2(0.1660156f, 0.3515625f), new Vector2(0.3320313f, 0.3515625f), new Vector2(0.3320313f, 0.1757813f) },
            new Vector2[4] { new Vector2(0.1660156f, 0.3515625f), new Vector2(0.1660156f, 0.5273438f), new Vector2(0.3320313f, 0.5273438f), new Vector2(0.3320313f, 0.3515625f) },
            new Vector2[4] { new Vector2(0.1660156f, 0.5273438f), new Vector2(0.1660156f, 0.703125f), new Vector2(0.3320313f, 0.703125f), new Vector2(0.3320313f, 0.5273438f) },
            new Vector2[4] { new Vector2(0.1660156f, 0.703125f), new Vector2(0.1660156f, 0.8789063f), new Vector2(0.3320313f, 0.8789063f), new Vector2(0.3320313f, 0.703125f) },
            new Vector2[4] { new Vector2(0.3320313f, 0.1757813f), new Vector2(0.3320313f, 0.3515625f), new Vector2(0.4980469f, 0.3515625f), new Vector2(0.4980469f, 0.1757813f) },
            new Vector2[4] { new Vector2(0.4980469f, 0.1757813f), new Vector2(0.4980469f, 0.3515625f), new Vector2(0.6640625f, 0.3515625f), new Vector2(0.6640625f, 0.1757813f) },
            new Vector2[4] { new Vector2(0.6640625f, 0.1757813f), new Vector2(0.6640625f, 0.3515625f), new Vector2(0.8300781f, 0.3515625f), new Vector2(0.8300781f, 0.1757813f) },
            new Vector2[4] { new Vector2(0.8300781f, 0.1757813f), new Vector2(0.8300781f, 0.3515625f), new Vector2(0.9960938f, 0.3515625f), new Vector2(0.9960938f, 0.1757813f) } },
        new Vector2[][]{
            new Vector2[4] { new Vector2(0.7441406f, 0.7460938f), new Vector2(0.7441406f, 0.9414063f), new Vector2(0.8476563f, 0.9414063f), new Vector2(0.8476563f, 0.7460938f) },
            new Vector2[4] { new Vector2(0.75f, 0), new Vector2(0.75f, 0.2441406f), new Vector2(0.9941406f, 0.2441406f), new Vector2(0.9941406f, 0) },
            new Vector2[4] { new Vector2(0, 0.25f), new Vector2(0, 0.4941406f), new Vector2(0.2441406f, 0.4941406f), new Vector2(0.2441406f, 0.25f) },
            new Vector2[4] { new Vector2(0, 0.4980469f), new Vector2(0, 0.7421875f), new Vector2(0.2441406f, 0.7421875f), new Vector2(0.2441406f, 0.4980469f) },
            new Vector2[4] { new Vector2(0, 0.7460938f), new Vector2(0, 0.9902344f), new Vector2(0.2441406f, 0.9902344f), new Vector2(0.2441406f, 0.7460938f) },
            new Vector2[4] { new Vector2(0.2480469f, 0.25f), new Vector2(0.2480469f, 0.4941406f), new Vector2(0.4921875f, 0.4941406f), new Vector2(0.4921875f, 0.25f) },
            new Vector2[4] { new Vector2(0.2480469f, 0.4980469f), new Vector2(0.2480469f, 0.7421875f), new Vector2(0.4921875f, 0.7421875f), new Vector2(0.4921875f, 0.4980469f) },
            new Vector2[4] { new Vector2(0.2480469f, 0.7460938f), new Vector2(0.2480469f, 0.9902344f), new Vector2(0.4921875f, 0.9902344f), new Vector2(0.4921875f, 0.7460938f) },
            new Vector2[4] { new Vector2(0, 0), new Vector2(0, 0.2460938f), new Vector2(0.2460938f, 0.2460938f), new Vector2(0.2460938f, 0) },
            new Vector2[4] { new Vector2(0.25f, 0), new Vector2(0.25f, 0.2460938f), new Vector2(0.4960938f, 0.2460938f), new Vector2(0.4960938f, 0) },
            new Vector2[4] { new Vector2(0.5f, 0), new Vector2(0.5f, 0.2460938f), new Vector2(0.7460938f, 0.2460938f), new Vector2(0.7460938f, 0) },
            new Vector2[4] { new Vector2(0.4960938f, 0.25f), new Vector2(0.4960938f, 0.4941406f), new Vector2(0.7402344f, 0.4941406f), new Vector2(0.7402344f, 0.25f) },
            new Vector2[4] { new Vector2(0.7441406f, 0.25f), new Vector2(0.7441406f, 0.4941406f), new Vector2(0.9882813f, 0.4941406f), new Vector2(0.9882813f, 0.25f) },
            new Vector2[4] { new Vector2(0.4960938f, 0.4980469f), new Vector2(0.4960938f, 0.7421875f), new Vector2(0.7402344f, 0.7421875f), new Vector2(0.7402344f, 0.4980469f) },
            new Vector2[4] { new Vector2(0.4960938f, 0.7460938f), new Vector2(0.4960938f, 0.9902344f), new Vector2(0.7402344f, 0.9902344f), new Vector2(0.7402344f, 0.7460938f) },
            new Vector2[4] { new Vector2(0.7441406f, 0.4980469f), new Vector2(0.7441406f, 0.7421875f), new Vector2(0.9882813f, 0.7421875f), new Vector2(0.9882813f, 0.4980469f) },
            new Vector2[4] { new Vector2(0.8515625f, 0.7460938f), new Vector2(0.8515625f, 0.8535156f), new Vector2(0.9550781f, 0.8535156f), new Vector2(0.9550781f, 0.7460938f) },
            new Vector2[4] { new Vector2(0.8515625f, 0.8574219f), new Vector2(0.8515625f, 0.9648438f), new Vector2(0.9550781f, 0.9648438f), new Vector2(0.9550781f, 0.8574219f) } },
        new Vector2[][]{
            new Vector2[4] { new Vector2(0.6269531f, 0), new Vector2(0.6269531f, 0.05566406f), new Vector2(0.96875f, 0.05566406f), new Vector2(0.96875f, 0) },
            new Vector2[4] { new Vector2(0.6142578f, 0.546875f), new Vector2(0.6142578f, 0.5986328f), new Vector2(0.8095703f, 0.5986328f), new Vector2(0.8095703f, 0.546875f) },
            new Vector2[4] { new Vector2(0, 0.1777344f), new Vector2(0, 0.4091797f), new Vector2(0.2314453f, 0.4091797f), new Vector2(0.2314453f, 0.1777344f) },
            new Vector2[4] { new Vector2(0, 0.7294922f), new Vector2(0, 0.8564453f), new Vector2(0.1298828f, 0.8564453f), new Vector2(0.1298828f, 0.7294922f) },
            new Vector2[4] { new Vector2(0, 0.8583984f), new Vector2(0, 0.9853516f), new Vector2(0.1298828f, 0.9853516f), new Vector2(0.1298828f, 0.8583984f) },
            new Vector2[4] { new Vector2(0.2333984f, 0.2333984f), new Vector2(0.2333984f, 0.3603516f), new Vector2(0.3632813f, 0.3603516f), new Vector2(0.3632813f, 0.2333984f) },
            new Vector2[4] { new Vector2(0.1318359f, 0.7294922f), new Vector2(0.1318359f, 0.8173828f), new Vector2(0.2148438f, 0.8173828f), new Vector2(0.2148438f, 0.7294922f) },
            new Vector2[4] { new Vector2(0.1318359f, 0.8583984f), new Vector2(0.1318359f, 0.9462891f), new Vector2(0.2148438f, 0.9462891f), new Vector2(0.2148438f, 0.8583984f) },
            new Vector2[4] { new Vector2(0.6992188f, 0.8515625f), new Vector2(0.6992188f, 0.9394531f), new Vector2(0.7822266f, 0.9394531f), new Vector2(0.7822266f, 0.8515625f) },
            new Vector2[4] { new Vector2(0.6142578f, 0.7617188f), new Vector2(0.6142578f, 0.8496094f), new Vector2(0.6972656f, 0.8496094f), new Vector2(0.6972656f, 0.7617188f) },
            new Vector2[4] { new Vector2(0.6142578f, 0.8515625f), new Vector2(0.6142578f, 0.9394531f), new Vector2(0.6972656f, 0.9394531f), new Vector2(0.6972656f, 0.8515625f) },
            new Vector2[4] { new Vector2(0.6992188f, 0.7617188f), new Vector2(0.6992188f, 0.8496094f), new Vector2(0.7822266f, 0.8496094f), new Vector2(0.7822266f, 0.7617188f) },
            new Vector2[4] { new Vector2(0.6142578f, 0.4892578f), new Vector2(0.6142578f, 0.5449219f), new Vector2(0.8222656f, 0.5449219f), new Vector2(0.8222656f, 0.4892578f) },
            new Vector2[4] { new Vector2(0.2333984f, 0.7431641f), new Vector2(0.2333984f, 0.8681641f), new Vector2(0.3583984f, 0.8681641f), new Vector2(0.3583984f, 0.7431641f) },
            new Vector2[4] { new Vector2(0, 0.4111328f), new Vector2(0, 0.5869141f), new Vector2(0.1757813f, 0.5869141f), new Vector2(0.1757813f, 0.4111328f) },
            new Vector2[4] { new Vector2(0.2333984f, 0.8701172f), new Vector2(0.2333984f, 0.9951172f), new Vector2(0.3583984f, 0.9951172f), new Vector2(0.3583984f, 0.8701172f) },
            new Vector2[4] { new Vector2(0.1376953f, 0.5888672f), new Vector2(0.1376953f, 0.6826172f), new Vector2(0.2304688f, 0.6826172f), new Vector2(0.2304688f, 0.5888672f) },
            new Vector2[4] { new Vector2(0.8447266f, 0.90625f), new Vector2(0.8447266f, 0.9726563f), new Vector2(0.9111328f, 0.9726563f), new Vector2(0.9111328f, 0.90625f) },
            new Vector2[4] { new Vector2(0.1318359f, 0.9482422f), new Vector2(0.1318359f, 0.9931641f), new Vector2(0.1962891f, 0.9931641f), new Vector2(0.1962891f, 0.9482422f) },
            new Vector2[4] { new Vector2(0.6142578f, 0.6005859f), new Vector2(0.6142578f, 0.6523438f), new Vector2(0.8095703f, 0.6523438f), new Vector2(0.8095703f, 0.6005859f) },
            new Vector2[4] { new Vector2(0.6142578f, 0.6542969f), new Vector2(0.6142578f, 0.7060547f), new Vector2(0.8095703f, 0.7060547f), new Vector2(0.8095703f, 0.6542969f) },
            new Vector2[4] { new Vector2(0.4873047f, 0.3623047f), new Vector2(0.4873047f, 0.4873047f), new Vector2(0.6123047f, 0.4873047f), new Vector2(0.6123047f, 0.3623047f) },
            new Vector2[4] { new Vector2(0.6142578f, 0.3623047f), new Vector2(0.6142578f, 0.4873047f), new Vector2(0.7392578f, 0.4873047f), new Vector2(0.7392578f, 0.3623047f) },
            new Vector2[4] { new Vector2(0, 0.5888672f), new Vector2(0, 0.7275391f), new Vector2(0.1357422f, 0.7275391f), new Vector2(0.1357422f, 0.5888672f) },
            new Vector2[4] { new Vector2(0.8447266f, 0.8339844f), new Vector2(0.8447266f, 0.9042969f), new Vector2(0.9150391f, 0.9042969f), new Vector2(0.9150391f, 0.8339844f) },
            new Vector2[4] { new Vector2(0.8447266f, 0.7617188f), new Vector2(0.8447266f, 0.8320313f), new Vector2(0.9150391f, 0.8320313f), new Vector2(0.9150391f, 0.7617188f) },
            new Vector2[4] { new Vector2(0.9169922f, 0.7617188f), new Vector2(0.9169922f, 0.8320313f), new Vector2(0.9873047f, 0.8320313f), new Vector2(0.9873047f, 0.7617188f) },
            new Vector2[4] { new Vector2(0, 0), new Vector2(0, 0.08691406f), new Vector2(0.625f, 0.08691406f), new Vector2(0.625f, 0) },
            new Vector2[4] { new Vector2(0, 0.08886719f), new Vector2(0, 0.1757813f), new Vector2(0.625f, 0.1757813f), new Vector2(0.625f, 0.08886719f) },
            new Vector2[4] { new Vector2(0.6142578f, 0.7080078f), new Vector2(0.6142578f, 0.7597656f), new Vector2(0.8095703f, 0.7597656f), new Vector2(0.8095703f, 0.7080078f) },
            new Vector2[4] { new Vector2(0.7841797f, 0.7617188f), new Vector2(0.7841797f, 0.8535156f), new Vector2(0.8427734f, 0.8535156f), new Vector2(0.8427734f, 0.7617188f) },
            new Vector2[4] { new Vector2(0.8212891f, 0.1777344f), new Vector2(0.8212891f, 0.21875f), new Vector2(0.9677734f, 0.21875f), new Vector2(0.9677734f, 0.1777344f) },
            new Vector2[4] { new Vector2(0.7412109f, 0.3623047f), new Vector2(0.7412109f, 0.4873047f), new Vector2(0.8662109f, 0.4873047f), new Vector2(0.8662109f, 0.3623047f) },
            new Vector2[4] { new Vector2(0.4873047f, 0.8701172f), new Vector2(0.4873047f, 0.9951172f), new Vector2(0.6123047f, 0.9951172f), new Vector2(0.6123047f, 0.8701172f) },
            new Vector2[4] { new Vector2(0.3652344f, 0.2333984f), new Vector2(0.3652344f, 0.3583984f), new Vector2(0.4902344f, 0.3583984f), new Vector2(0.4902344f, 0.2333984f) },
            new Vector2[4] { new Vector2(0.4921875f, 0.2333984f), new Vector2(0.4921875f, 0.3583984f), new Vector2(0.6171875f, 0.3583984f), new Vector2(0.6171875f, 0.2333984f) },
            new Vector2[4] { new Vector2(0.6191406f, 0.2333984f), new Vector2(0.6191406f, 0.3583984f), new Vector2(0.7441406f, 0.3583984f), new Vector2(0.7441406f, 0.2333984f) },
            new Vector2[4] { new Vector2(0.8730469f, 0.2333984f), new Vector2(0.8730469f, 0.3583984f), new Vector2(0.9980469f, 0.3583984f), new Vector2(0.9980469f, 0.2333984f) },
            new Vector2[4] { new Vector2(0.2333984f, 0.3623047f), new Vector2(0.2333984f, 0.4873047f), new Vector2(0.3583984f, 0.4873047f), new Vector2(0.3583984f, 0.3623047f) },
            new Vector2[4] { new Vector2(0.2333984f, 0.4892578f), new Vector2(0.2333984f, 0.6142578f), new Vector2(0.3583984f, 0.6142578f), new Vector2(0.3583984f, 0.4892578f) },
            new Vector2[4] { new Vector2(0.7460938f, 0.2333984f), new Vector2(0.7460938f, 0.3583984f), new Vector2(0.8710938f, 0.3583984f), new Vector2(0.8710938f, 0.2333984f) },
            new Vector2[4] { new Vector2(0.2333984f, 0.6162109f), new Vector2(0.2333984f, 0.7412109f), new Vector2(0.3583984f, 0.7412109f), new Vector2(0.3583984f, 0.6162109f) },
            new Vector2[4] { new Vector2(0.3603516f, 0.3623047f), new Vector2(0.3603516f, 0.4873047f), new Vector2(0.4853516f, 0.4873047f), new Vector2(0.4853516f, 0.3623047f) },
            new Vector2[4] { new Vector2(0.3603516f, 0.4892578f), new Vector2(0.3603516f, 0.6142578f), new Vector2(0.4853516f, 0.6142578f), new Vector2(0.4853516f, 0.4892578f) },
            new Vector2[4] { new Vector2(0.3603516f, 0.6162109f), new Vector2(0.3603516f, 0.7412109f), new Vector2(0.4853516f, 0.7412109f), new Vector2(0.4853516f, 0.6162109f) },
            new Vector2[4] { new Vector2(0.3603516f, 0.7431641f), new Vector2(0.3603516f, 0.8681641f), new Vector2(0.4853516f, 0.8681641f), new Vector2(0.4853516f, 0.7431641f) },
            new Vector2[4] { new Vector2(0.3603516f, 0.8701172f), new Vector2(0.3603516f, 0.9951172f), new Vector2(0.4853516f, 0.9951172f), new Vector2(0.4853516f, 0.8701172f) },
            new Vector2[4] { new Vector2(0.8681641f, 0.3623047f), new Vector2(0.8681641f, 0.4873047f), new Vector2(0.9931641f, 0.4873047f), new Vector2(0.9931641f, 0.3623047f) },
            new Vector2[4] { new Vector2(0.4873047f, 0.4892578f), new Vector2(0.4873047f, 0.6142578f), new Vector2(0.6123047f, 0.6142578f), new Vector2(0.6123047f, 0.4892578f) },
            new Vector2[4] { new Vector2(0.4873047f, 0.6162109f), new Vector2(0.4873047f, 0.7412109f), new Vector2(0.6123047f, 0.7412109f), new Vector2(0.6123047f, 0.6162109f) },
            new Vector2[4] { new Vector2(0.6269531f, 0.08886719f), new Vector2(0.6269531f, 0.1445313f), new Vector2(0.9638672f, 0.1445313f), new Vector2(0.9638672f, 0.08886719f) },
            new Vector2[4] { new Vector2(0.9169922f, 0.8339844f), new Vector2(0.9169922f, 0.9042969f), new Vector2(0.9873047f, 0.9042969f), new Vector2(0.9873047f, 0.8339844f) },
            new Vector2[4] { new Vector2(0.1777344f, 0.4570313f), new Vector2(0.1777344f, 0.5009766f), new Vector2(0.2138672f, 0.5009766f), new Vector2(0.2138672f, 0.4570313f) },
            new Vector2[4] { new Vector2(0.9707031f, 0), new Vector2(0.9707031f, 0.04394531f), new Vector2(0.9912109f, 0.04394531f), new Vector2(0.9912109f, 0) },
            new Vector2[4] { new Vector2(0.1777344f, 0.4111328f), new Vector2(0.1777344f, 0.4550781f), new Vector2(0.2148438f, 0.4550781f), new Vector2(0.2148438f, 0.4111328f) },
            new Vector2[4] { new Vector2(0.9355469f, 0.4892578f), new Vector2(0.9355469f, 0.5332031f), new Vector2(0.96875f, 0.5332031f), new Vector2(0.96875f, 0.4892578f) },
            new Vector2[4] { new Vector2(0.1777344f, 0.5029297f), new Vector2(0.1777344f, 0.546875f), new Vector2(0.2138672f, 0.546875f), new Vector2(0.2138672f, 0.5029297f) },
            new Vector2[4] { new Vector2(0.8623047f, 0.4892578f), new Vector2(0.8623047f, 0.5332031f), new Vector2(0.8974609f, 0.5332031f), new Vector2(0.8974609f, 0.4892578f) },
            new Vector2[4] { new Vector2(0.9658203f, 0.08886719f), new Vector2(0.9658203f, 0.1328125f), new Vector2(1, 0.1328125f), new Vector2(1, 0.08886719f) },
            new Vector2[4] { new Vector2(0.8242188f, 0.4892578f), new Vector2(0.8242188f, 0.5332031f), new Vector2(0.8603516f, 0.5332031f), new Vector2(0.8603516f, 0.4892578f) },
            new Vector2[4] { new Vector2(0.1982422f, 0.9482422f), new Vector2(0.1982422f, 0.9921875f), new Vector2(0.2314453f, 0.9921875f), new Vector2(0.2314453f, 0.9482422f) },
            new Vector2[4] { new Vector2(0.8994141f, 0.4892578f), new Vector2(0.8994141f, 0.5332031f), new Vector2(0.9335938f, 0.5332031f), new Vector2(0.9335938f, 0.4892578f) },
            new Vector2[4] { new Vector2(0.2333984f, 0.1777344f), new Vector2(0.2333984f, 0.2314453f), new Vector2(0.8193359f, 0.2314453f), new Vector2(0.8193359f, 0.1777344f) },
            new Vector2[4] { new Vector2(0.4873047f, 0.7431641f), new Vector2(0.4873047f, 0.8681641f), new Vector2(0.6123047f, 0.8681641f), new Vector2(0.6123047f, 0.7431641f) } },
        new Vector2[][]{
            new Vector2[4] { new Vector2(0.3144531f, 0.8066406f), new Vector2(0.3144531f, 0.8564453f), new Vector2(0.5644531f, 0.8564453f), new Vector2(0.5644531f, 0.8066406f) },
            new Vector2[4] { new Vector2(0.9433594f, 0), new Vector2(0.9433594f, 0.3916016f), new Vector2(0.9882813f, 0.3916016f), new Vector2(0.9882813f, 0) },
            new Vector2[4] { new Vector2(0, 0), new Vector2(0, 0.4013672f), new Vector2(0.3125f, 0.4013672f), new Vector2(0.3125f, 0) },
            new Vector2[4] { new Vector2(0, 0.4033203f), new Vector2(0, 0.8046875f), new Vector2(0.3125f, 0.8046875f), new Vector2(0.3125f, 0.4033203f) },
            new Vector2[4] { new Vector2(0.3144531f, 0), new Vector2(0.3144531f, 0.4013672f), new Vector2(0.6269531f, 0.4013672f), new Vector2(0.6269531f, 0) },
            new Vector2[4] { new Vector2(0.6289063f, 0), new Vector2(0.6289063f, 0.4013672f), new Vector2(0.9414063f, 0.4013672f), new Vector2(0.9414063f, 0) },
            new Vector2[4] { new Vector2(0.3144531f, 0.4033203f), new Vector2(0.3144531f, 0.8046875f), new Vector2(0.6269531f, 0.8046875f), new Vector2(0.6269531f, 0.4033203f) },
            new Vector2[4] { new Vector2(0.6289063f, 0.4033203f), new Vector2(0.6289063f, 0.8046875f), new Vector2(0.9414063f, 0.8046875f), new Vector2(0.9414063f, 0.4033203f) },
            new Vector2[4] { new Vector2(0, 0.8066406f), new Vector2(0, 0.9726563f), new Vector2(0.1630859f, 0.9726563f), new Vector2(0.1630859f, 0.8066406f) } } };
    /// <summary>
    /// The outer arrays are sized 18, 18, 64 and 9 to match uvs, but every inner array starts null
    /// and nothing in this class fills them. As a result GetVertices returns null and Draw builds
    /// its rectangle through CreateRect from half extents.
    /// </summary>
    static Vector3[][][] vertices = new Vector3[][][] { new Vector3[18][] , new Vector3[18][], new Vector3[64][], new Vector3[9][] };
    /// <summary>
    /// Material cache per atlas, searched by shader. The cached materials are shared by every
    /// caller, so changing one returned by GetMaterial changes all sprites of that atlas drawn with
    /// it.
    /// </summary>
    static List<Material>[] mat = new List<Material>[4] { new List<Material>(), new List<Material>(), new List<Material>(), new List<Material>() };
    

        /// <summary>
        /// Derives width from height by dividing by the sprite's ratio; for atlas 1 sprite 0, a
        /// height of 1.886792 gives a width of 1.
        /// </summary>
        public static void SetMeshRelateToheight(int id, Mesh mesh, float height) {
           SetMesh(id, mesh, height / widthToHeight[id >> 16][id & maskForGettingUVId], height);
        }
        /// <summary>
        /// Derives height as width times the sprite's ratio, then builds the quad.
        /// </summary>
        public static void SetMesh(int id, Mesh mesh, float width) {
            SetMesh(id, mesh, width, width * widthToHeight[id >> 16][id & maskForGettingUVId]);
        }
        /// <summary>
        /// Builds a quad centred on the origin in the XY plane at z = 0. For width 2 and height 1
        /// the corners are (-1,-0.5), (-1,0.5), (1,0.5), (1,-0.5). Only vertices and uv are
        /// assigned here, and both hold four entries in matching order.
        /// </summary>
        public static void SetMesh(int id, Mesh mesh, float width, float height) {
            mesh.vertices = new Vector3[] {
                new Vector3(-width / 2f, -height / 2f, 0),
                new Vector3(-width / 2f, height / 2f, 0),
                new Vector3(width / 2f, height / 2f, 0),
                new Vector3(width / 2f, -height / 2f, 0)};
            // The UV corners follow the same bottom-left, top-left, top-right, bottom-right order
            // as the vertices above, so each corner of the atlas rectangle lands on the matching
            // mesh corner.
            mesh.uv = GetUV(id);
        }

        public static GameObject Draw(int id, object key, float width, Shader shader = null) {
            // -1 for height tells the final Draw overload to derive height from width and the
            // sprite's ratio.
            return Draw(id, key, width, -1, shader);
        }
        public static GameObject Draw(int id, object key, float width, float height, Shader shader = null) {
            // GetMaterial also registers key for this atlas, so the caller must later call Release
            // with the same id and key to let the atlas unload.
            return Draw(id, key, width, height, GetMaterial(id, key, shader));
        }
        public static GameObject Draw(int id, object key, float width, Material mat) {
            // Neither this overload nor the one it calls registers key, so the atlas stays loaded
            // only while some key added through GetMaterial or GetTexture holds it.
            return Draw(id, key, width, -1, mat);
        }

        public static GameObject Draw(int id, object key, float width, float height, Material mat) {
            // Any negative height triggers the derivation, not just -1; a height of exactly 0 is
            // kept and yields a flat rectangle.
            if (height < 0f) {
                height = width * widthToHeight[id >> 16][id & maskForGettingUVId];
            }
            GameObject rect;
            // With no stored vertex outline, CreateRect receives half the width and half the
            // height along with the sprite's UVs.
            if (GetVertices(id) == null) {
                rect = CreateRect.Create(width / 2f, height / 2f, mat, GetUV(id), 64);
            } else {
				// Each stored vertex gets x multiplied by width and y multiplied by height before
				// the rectangle is built from them.
				Vector3[] vertices = GetVertices (id);
				for (int i = 0; i < vertices.Length; i++) {
					vertices [i].x *= width;
					vertices [i].y *= height;
				}
				rect = CreateRect.Create(vertices, mat, GetUV(id));
            }
            return rect;     
        }

        /// <summary>
        /// Returns a material for the sprite's atlas, reusing a cached one when it has the
        /// requested shader, and always registers key for the atlas.
        /// </summary>
        public static Material GetMaterial(int id, object key, Shader shader = null) {
            int which = id >> 16;
            // Without an explicit shader, atlases with an alpha texture use the alpha-map shader
            // and atlas 0 uses ShaderLib.normalShader.
            if (shader == null) {
                if (alphaTexName[which] != null) {
                    shader = Shader.Find("Eltator/alphaMap_A");
                } else {
                    shader = ShaderLib.normalShader;
                }
            }
            // FindLast compares shader references and returns null when no cached material of this
            // atlas uses that shader.
            Material mat = TexManager.mat[which].FindLast(m => (m.shader == shader));
            // A cache hit still calls GetTexture so that key is recorded and Release counts this
            // caller.
            if (mat != null) {
                GetTexture(id, key);
            }
            // On a miss a new material is created; GetTexture loads both textures of the atlas, so
            // the alpha lookup on the next lines finds its texture already loaded.
            if (mat == null) {
                mat = new Material(shader);
                mat.mainTexture = GetTexture(id, key);
                if (alphaTexName[which] != null) {
                    // _AlphaTex is the property name set only for atlases that have a separate
                    // alpha texture.
                    mat.SetTexture("_AlphaTex", GetAlphaTexture(id, key));
                }             
                TexManager.mat[which].Add(mat);       
            }
            return mat;
        }

        /// <summary>
        /// Lazily loads the atlas's main texture and, when it has one, its alpha texture, then
        /// records key as an owner.
        /// </summary>
        public static Texture GetTexture(int id, object key) {
            int which = id >> 16;
            // Both textures load together the first time, so alphaTexs is set whenever texs is set
            // for an atlas with an alpha name.
            if (texs[which] == null) {
                texs[which] = GameplayResourcesLoader.LoadTex('/' + filePath + texName[which]);
                if (alphaTexName[which] != null) {
                    alphaTexs[which] = GameplayResourcesLoader.LoadTex('/' + filePath + alphaTexName[which]);
                }
            }
            // Contains uses the key's equality, so a key is stored once however many times it
            // draws; a single Release for that key is then enough.
            if (!keys[which].Contains(key)) {
                keys[which].Add(key);
            }
            return texs[which];
        }

        /// <summary>
        /// Returns null for atlas 0. GetTexture, and with it the key registration, runs here only
        /// when the alpha texture is not loaded yet.
        /// </summary>
        public static Texture GetAlphaTexture(int id, object key) {
            int which = id >> 16;
            if (alphaTexs[which] == null) {
                GetTexture(id, key);
            }
            return alphaTexs[which];
        }

        /// <summary>
        /// Drops key as an owner of the sprite's atlas and unloads that atlas when no owner is
        /// left.
        /// </summary>
        public static void Release(int id, object key) {
            int which = id >> 16;
            // Removes only the first matching entry; GetTexture never stores duplicates, so this
            // clears the key entirely.
            int index = keys[which].IndexOf(key);
            if (index != -1) {
                keys[which].RemoveAt(index);
            }
            // This check runs even when key was not in the list, so releasing from an atlas with
            // no owners also takes the unload path.
            if (keys[which].Count == 0) {
                Resources.UnloadAsset(texs[which]);
                if (alphaTexs[which] != null) {
                    Resources.UnloadAsset(alphaTexs[which]);
                }
                texs[which] = null;
                alphaTexs[which] = null;
                // Clearing the cache makes the next GetMaterial build a new material bound to
                // freshly loaded textures instead of reusing one that points at unloaded ones.
                mat[which].Clear();
            }
        }

        /// <summary>
        /// Unloads every loaded atlas at once, regardless of how many owner keys remain.
        /// </summary>
        public static void ReleaseAll() {
            for (int which = 0; which < texs.Length; which++) {
                // Materials are cleared for every atlas, including ones whose textures are not
                // loaded.
                mat[which].Clear();
                if (texs[which] != null) {
                    Resources.UnloadAsset(texs[which]);
                    if (alphaTexs[which] != null) {
                        Resources.UnloadAsset(alphaTexs[which]);
                    }
                    texs[which] = null;
                    alphaTexs[which] = null;
                    // Keys are cleared only for atlases whose main texture was loaded, inside this
                    // branch.
                    keys[which].Clear();
                }
            }
        }

        public static void DebugCurrentLoadedTex() {
        }

        /// <summary>
        /// Returns the table's own array for the sprite; writing into it changes the UVs used by
        /// every later draw of that sprite.
        /// </summary>
        public static Vector2[] GetUV(int id) {
            return uvs[id >> 16][id & maskForGettingUVId];
        }

        /// <summary>
        /// Returns null for every sprite while the inner vertices arrays stay unset; Draw uses that
        /// null to choose CreateRect with half extents.
        /// </summary>
        public static Vector3[] GetVertices(int id) {
            return vertices[id >> 16][id & maskForGettingUVId];
        }

        /// <summary>
        /// Inverse of GetHeight: height divided by the sprite's ratio. For id (3 &lt;&lt; 16) | 1 =
        /// 196609 the ratio is 8.717391, so a height of 8.717391 gives a width of 1.
        /// </summary>
        public static float GetWidth(int id, float height) {
            return height / widthToHeight[id >> 16][id & maskForGettingUVId];
        }

        /// <summary>
        /// Width times the sprite's ratio; for id 196609 a width of 1 gives a height of 8.717391.
        /// An atlas index above 3, or any negative id, falls outside the tables and throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static float GetHeight(int id, float width) {
            return width * widthToHeight[id >> 16][id & maskForGettingUVId];
        }
}
