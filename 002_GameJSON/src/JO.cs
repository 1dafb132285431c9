/*
 * Base class that gives subclasses shared static references and scratch variables. Because they
 * are static, each value is one field shared by every instance and subclass. Sound's Awake, for
 * example, loops on i, so code that loops on i while calling such a method shares the same
 * counter.
 */
using UnityEngine;

public class JO : iMonoBehaviour
{
    #region assetbank
    protected static AssetBank assetBank;
    #endregion



    #region manager
    protected static GamePlay gamePlay;
    protected static Puzzle puzzle;

    #endregion


    #region tmpVar

    public static Transform tmpT;
    protected static int tmpInt;
    protected static int tmp2Int;
    protected static bool tmpBool;
    protected static Renderer tmpR;
    protected static Rigidbody tmpRB;
    protected static float tmpFloat;
    protected static Transform[] tmpTArray;
    public static GameObject tmpGO;
    protected static TextMesh tmpTextMesh;
    protected static Renderer tmpRenderer;
    protected static Vector3 tmpVector3;
    static protected GUI_Button tmpMyGUIButton;

    protected static int i, j, k, a, b, c;
    #endregion



    #region tmpStatic
    static protected Shader pureColorShader;

    static protected Vector3 downVector3 = new Vector3(0f, -1f, 0f);
    /// <summary>
    /// Index 0 is opaque white and index 1 is fully transparent white.
    /// </summary>
    static protected Color[] changeAlphaColorArray = new Color[] { new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f) };
    #endregion


}
