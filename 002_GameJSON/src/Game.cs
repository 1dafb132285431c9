/*
 * Declares part of the Game partial class, which implements IProfilingDelegate: a few static and
 * instance fields, plus P/Invoke bindings into a native library named "tosafe". Eight of the
 * bindings take nine string arguments. The rest take one string, a uint, an int, or a config
 * struct by reference, and return a string or nothing.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

using UnityEngine;
using UnityEngine.SceneManagement;


using GameJSON;
using TOSProfiler;



public partial class Game : IProfilingDelegate
{
    #region Static Variables

    /// <summary>
    /// Static, so a single timer is shared by every Game instance.
    /// </summary>
    private static Timer IAPProductListTimer;

    /// <summary>
    /// An instance field despite the region name, so each Game holds its own value.
    /// </summary>
    private TestScenario.Name myCurrentTestScenario;

    private static Dictionary<string, object> _pendingOpenGraphFeed;

    /// <summary>
    /// One static slot for a Game reference, shared across the process.
    /// </summary>
    private static Game _instance;

    #endregion

    #region Native Interface

    /// <summary>
    /// The runtime loads "tosafe" on the first call to any of these bindings, and throws
    /// DllNotFoundException there if the library cannot be found.
    /// </summary>
    [DllImport("tosafe")]
    private static extern string function_5615 (string a, string b, string c, string d, string e, string f, string g, string h, string i);

    [DllImport("tosafe")]
    private static extern string function_5635 (string a, string b, string c, string d, string e, string f, string g, string h, string i);

    [DllImport("tosafe")]
    public static extern string function_5636 (string a, string b, string c, string d, string e, string f, string g, string h, string i);

    [DllImport("tosafe")]
    public static extern void function_5638 (string a, string b, string c, string d, string e, string f, string g, string h, string i);

    [DllImport("tosafe")]
    public static extern string function_5639 (string a, string b, string c, string d, string e, string f, string g, string h, string i);

    /// <summary>
    /// Passed by ref so the native side works on the caller's struct directly, which requires its
    /// layout to match what the library expects.
    /// </summary>
    [DllImport("tosafe")]
    public static extern void function_5590 (ref Core.ConfigInternal config);

    [DllImport("tosafe")]
    public static extern string function_5591 (string a);

    [DllImport("tosafe")]
    public static extern string function_5592 (string a);

    [DllImport("tosafe")]
    public static extern string function_5661 (string a);

    [DllImport("tosafe")]
    public static extern string function_5662 (string a);

    [DllImport("tosafe")]
    public static extern string function_5640 (string a);

    [DllImport("tosafe")]
    public static extern string function_5641 (string a);

    [DllImport("tosafe")]
    public static extern string function_5642 (uint a);

    [DllImport("tosafe")]
    public static extern string function_5643 (string a, string b, string c, string d, string e, string f, string g, string h, string i);

    [DllImport("tosafe")]
    public static extern string function_5646 (uint a);

    [DllImport("tosafe")]
    public static extern string function_5577 (string a, string b, string c, string d, string e, string f, string g, string h, string i);

    [DllImport("tosafe")]
    public static extern void function_5597 (int a);

    [DllImport("tosafe")]
    public static extern string function_5598 (string a, string b, string c, string d, string e, string f, string g, string h, string i);

    #endregion
}
